/*
 * Numbered 0 to 3; ALL is 0 and so the default value.
 */
namespace LogicBattleTool
{
	public enum ESex
	{
		ALL,
		MAN,
		WOMAN,
		MONSTER
	}
}
