namespace Cymevel.Mercenary2.UI.Guide
{
	/// <summary>
	/// Conditions that activate a guide. The values are implicit: GuiderFinish is 13 and
	/// PlayerLevel is 14.
	/// </summary>
	public enum GuideActiveType
	{
		// 空
		Null = 0,
		// 功能开启
		FunctionStart,
		// 主线任务完成
		MissionSucceed,
		// 主线任务失败
		MissionFail, 
		// 剧情完成
		StoryFinish,
		// 玩家最低等级
		PlayerMinLevel,
		// 玩家最高等级
		PlayerMaxLevel,
		// 英雄最低等级
		HeroMinLevel,
		// 英雄最高等级
		HeroMaxLevel,
		// 功能未开启
		FunctionNoOpen,
		// 拥有主线任务或者支线任务
		HasTask,
		// 关卡战斗次数
		MissionFightNum,
		// 拥有某关卡
		BattleMission,
		// 引导已完成
		GuiderFinish,
		/// <summary>
		/// PlayerLevel is 14.
		/// </summary>
		PlayerLevel,

		/// <summary>
		/// TaskCompleteNoGet is 15.
		/// </summary>
		TaskCompleteNoGet,		// 任务完成未领取奖励

		ParentGuideIsFinish,
		
		/// <summary>
		/// MissionNoPass is 17 and MissionPass is 18.
		/// </summary>
		MissionNoPass,
		MissionPass,

		CanCallHero,
		CanUpQuality,
		CanUpStar,
		/// <summary>
		/// End is 22 and is a bound; add new conditions before it.
		/// </summary>
		End
	}
}
