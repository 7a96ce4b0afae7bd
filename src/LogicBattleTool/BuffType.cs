/*
 * Buff kinds numbered 0 to 9; NONE is 0 and so the default.
 */
namespace LogicBattleTool
{
	public enum BuffType
	{
		NONE,
		ATTRIBUTE,
		STATE,
		DEMAGE,
		CHANGE_SKILL,
		CHANGE_MODEL,
		HALO,
		SPECIAL_SKILL,
		ADD_SKILL,
		SHELL
	}
}
