/*
 * Numbered 1 to 3 in declared order; zero names no member.
 */
namespace LogicBattleTool
{
	public enum SkillType
	{
		NORMAL_ATTACK = 1,
		SKILL,
		FINAL_SKILL
	}
}
