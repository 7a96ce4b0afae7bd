/*
 * Numbered 1 to 8 in declared order; zero names no member.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
	public enum LJTriggerTypeEnum
	{
		XDL = 1,
		Arena,
		SkillPoint,
		Mail,
		Reset,
		LoginLog,
		CityBox,
		Stamina
	}
}
