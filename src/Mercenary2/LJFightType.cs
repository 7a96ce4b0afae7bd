/*
 * Fight kinds with explicit values 0 to 10; PvE is 0 and the three plunder kinds are 8 to 10.
 */
namespace Cymevel.Mercenary2
{
	public enum LJFightType
	{
		PveFight = 0,
		PvpFight = 1,
		ActivityFgiht = 2,
		ExpeditionFight = 3,
		PvpReplayFight = 4,
		VirtualFight = 5,
		MazeFight = 6,
		AllianceFight = 7,
		PlunderFight = 8,
		PlunderReplayFight = 9,
		PlunderAutoFight = 10,
	}
}
