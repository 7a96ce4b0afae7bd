/*
 * Numbered 1 to 5, ON_DEMAGE to ON_REVIVAL; zero names no member.
 */
namespace LogicBattleTool
{
	public enum SpecialSkillUseType
	{
		ON_DEMAGE = 1,
		ON_HPCHANGE,
		ON_DEAD,
		ON_BEKILL,
		ON_REVIVAL
	}
}
