/*
 * Battle phases numbered from LOADING at 0 through WIN at 5.
 */
namespace Cymevel.Mercenary2.Logic.Battle
{
	public enum BattleState
	{
		LOADING,
		MOVE,
		BATTLE_READ,
		BATTLE,
		PLOT,
		WIN
	}
}
