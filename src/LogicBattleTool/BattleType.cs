/*
 * Battle kinds numbered 1 to 9 in declared order; zero names no member.
 */
namespace LogicBattleTool
{
	public enum BattleType
	{
		NORMAL = 1,
		PVP,
		DUNGEON,
		VIRTURL,
		BOSS,
		EliteFuben,
		PLUNDER,
		AllianceNormal,
		AllianceBoss
	}
}
