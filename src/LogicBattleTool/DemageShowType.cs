/*
 * Numbered 0 to 9 in declared order; a default value is NONE.
 */
namespace LogicBattleTool
{
	public enum DemageShowType
	{
		NONE,
		SKILL,
		BUFF,
		SPUTTERING,
		REBOUND,
		REFRACTION,
		CONNECT,
		SHOOT,
		ENERGYITEM,
		SOULCONNECT
	}
}
