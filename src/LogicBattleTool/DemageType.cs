/*
 * Numbered 0 to 3 in declared order; a default value is NONE.
 */
namespace LogicBattleTool
{
	public enum DemageType
	{
		NONE,
		PHYSICAL,
		MAGIC,
		HOLY
	}
}
