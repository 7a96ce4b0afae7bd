/*
 * Buff states in two bands: plain states lie strictly between NORMAL_MIN 0 and NORMAL_MAX 11,
 * immunities strictly between IMM_MIN 100 and IMM_MAX 113.
 */
namespace LogicBattleTool
{
	public enum BuffStateType
	{
		NORMAL_MIN = 0,
		FAINT = 1,
		STOP = 2,
		SILENT = 3,
		CANNOTSELECT = 4,
		TAUNT = 5,
		UNDEAD = 6,
		CANNOTMOVE = 7,
		CHARM = 8,
		SHEEP = 9,
		PETRIFACTION = 10,
		NORMAL_MAX = 11,
		IMM_MIN = 100,
		IMM_FAINT = 101,
		IMM_STOP = 102,
		IMM_SILENT = 103,
		IMM_CANNOTSELECT = 104,
		IMM_MOVED = 105,
		IMM_PHYSICAL = 106,
		IMM_MAGIC = 107,
		IMM_CANNOTMOVE = 108,
		IMM_HALO = 109,
		IMM_CHARM = 110,
		IMM_SHEEP = 111,
		IMM_PETRIFACTION = 112,
		IMM_MAX = 113
	}
}
