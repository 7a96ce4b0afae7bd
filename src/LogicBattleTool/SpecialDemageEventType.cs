/*
 * Numbered 0 to 9 in declared order; a default value is NONE.
 */
namespace LogicBattleTool
{
	public enum SpecialDemageEventType
	{
		NONE,
		SPUTTERING,
		REBOUND,
		PARRY_PHYSICAL,
		PARRY_MAGIC,
		REFRACTION,
		SUCK_BLOOD,
		DEMAGE_CONNECT,
		REBOUND_SHOOT,
		SOUL_CONNECT
	}
}
