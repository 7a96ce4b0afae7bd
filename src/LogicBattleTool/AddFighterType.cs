/*
 * Ways of adding a fighter, numbered from 1: FIRST 1, REINIT 2, REINIT_HPEP 3.
 */
namespace LogicBattleTool
{
	public enum AddFighterType
	{
		FIRST = 1,
		REINIT,
		REINIT_HPEP
	}
}
