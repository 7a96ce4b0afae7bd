/*
 * Numbered 1 to 5, Common to Skill3; zero names no member.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
	public enum LJSkillTypeEnum
	{
		Common = 1,
		Active,
		Skill1,
		Skill2,
		Skill3
	}
}
