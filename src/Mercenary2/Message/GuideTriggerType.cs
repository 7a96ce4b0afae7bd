namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// Events that can trigger a guide. The value 16 is not used and End comes after 18.
	/// </summary>
	public enum GuideTriggerType
	{
		Null               					= 0, //空
		LeadInEnd							= 1, //结束片头
		ShowPanel			  				= 2, //显示面板
		HidePanel			  				= 3, // 隐藏面板
		HasHeroNumOfWar			  			= 4, // 出X个X英雄
		EmergyFull							= 5, //英雄怒气满
		WarEnd								= 6, //战斗结束 
		OverMission							= 7, //关卡结束
		FunctionOpen						= 8, //功能开启
		FinishTask							= 9, //完成任务触发
		NextGuide							= 10, //下一步引导
		OnFinishStory                       = 11, // 完成剧情的时候
		OnVirtualBattle						= 12, // 虚拟战斗开始
		OnReleaseSkill						= 13, // 释放X技能
		OnVipLevelUp						= 14, // VIP升级
		OnPlayerLevelUp						= 15, // 玩家升级
		OnBuildingOpen						= 17, // 建筑开启(OpenPanel)
		OnStayPanel							= 18, // 停留在界面上不消失，并绘制circle
		/// <summary>
		/// Bound marker, not a trigger.
		/// </summary>
		End
	}
}
