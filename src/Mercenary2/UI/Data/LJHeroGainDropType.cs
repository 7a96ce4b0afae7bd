namespace Cymevel.Mercenary2.UI.Data
{
	/// <summary>
	/// Ways to obtain a hero, as shown in the gain list.
	/// </summary>
	public enum LJHeroGainDropType
	{
		NONE					= 0,//无
		DROPTYPE_CASEBUY		= 1,//礼包购买
		DROPTYPE_ARENAGAIN		= 2,//竞技场获得
		DROPTYPE_EXPEDITIONGAIN	= 3,//远征获得
		DROPTYPE_SHOPGAIN		= 4,//商城获得
		DROPTYPE_PASSCASEAWARD	= 5,//关卡首礼包奖励
		DROPTYPE_SPECIALSHOPGAIN= 6,//特殊商店兑换
		DROPTYPE_ACTIVITYGAIN   = 7,// 活动获得
		DROPTYPE_PVEGAIN        = 8,// 活动含有伤亡兵团PVE关卡
		DROPTYPE_MASTERTASKGAIN = 9,// 主线关有伤亡兵团PVE关卡
		DROPTYPE_ACTIVITYBUSINESS = 10, //活动先行投资
		DROPTYPE_MISSION		= 11, // 小关卡获得
		DROPTYPE_ALL            = 12,// 活动、精英关突袭、普通
		DROPTYPE_SIGN           = 13,// 签到
	}
}
