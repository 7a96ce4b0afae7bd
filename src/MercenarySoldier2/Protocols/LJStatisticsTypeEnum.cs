/*
 * Kinds numbered 1 to 20 in declared order with no gaps, so inserting a member shifts every later
 * value.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
	public enum LJStatisticsTypeEnum
	{
		FirstRecharge = 1,
		AccumulateRecharge,
		HistoryRecharge,
		SignalRecharge,
		RechargeNum,
		AccumulateConsume,
		HistoryConsume,
		PlayerLevel,
		PlayerLevelUp,
		ArenaTop,
		GetItem,
		LoginSuccessive,
		VipRank,
		LoginInterval,
		FirstPassMission,
		AllianceLevel,
		HeroQuality,
		HeroStar,
		SpendXDL,
		BuyGoods
	}
}
