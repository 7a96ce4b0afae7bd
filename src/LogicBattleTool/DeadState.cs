/*
 * Numbered 0 to 2 in declared order; a default value is Born.
 */
namespace LogicBattleTool
{
	public enum DeadState
	{
		Born,
		Dead,
		Revival
	}
}
