/*
 * Outcomes numbered 0 to 3, so a default value is NONE.
 */
namespace LogicBattleTool
{
	public enum BattleResult
	{
		NONE,
		WIN,
		LOSE,
		TIMEEND
	}
}
