/*
 * Numbered 0 to 8 in declared order; a default value is NONE.
 */
namespace LogicBattleTool
{
	public enum SkillDemageTargetRangeEnum
	{
		NONE,
		SINGLE,
		ROUND_TARGET,
		ROUND_MAP_ENEMY,
		ROUND_MAP_FRIEND,
		RECT_ENEMY,
		ROUND_TARGET_MAP,
		ALL_SUMMON,
		ALL_ATTACK_RANGE
	}
}
