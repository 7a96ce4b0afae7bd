/*
 * Event kinds numbered 0 to 15 in declared order; a default value is NONE.
 */
namespace LogicBattleTool
{
	public enum SkillSpecialEventType
	{
		NONE,
		DEMAGE,
		BUFF,
		MOVE,
		BEMOVED,
		SOMMON,
		COPY,
		REFRESH_CD,
		DISPERSE,
		DEMAGE_CONNECT,
		SUCK_ENERGY,
		REBOUND_SHOOT,
		ENERGY,
		CHANGE_ALLSKILL,
		SOUL_CONNECT,
		REVIVAL
	}
}
