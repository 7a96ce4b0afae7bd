/*
 * Numbered 0 to 2 in declared order; a default value is SELFKILL.
 */
namespace LogicBattleTool
{
	public enum DeadType
	{
		SELFKILL,
		BEKILL,
		WAITREVIVAL
	}
}
