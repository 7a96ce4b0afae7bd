/*
 * Numbered 0 to 3 in declared order; a default value is DEAD_POS.
 */
namespace LogicBattleTool
{
	public enum EDropCenter
	{
		DEAD_POS,
		RIGHT_CENTER,
		LEFT_CENTER,
		CENTER
	}
}
