namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// Events that can trigger a story. The values are implicit: StartFight is 1 and
	/// OnPlayerLevelUp is 12.
	/// </summary>
	public enum StoryTriggerType
	{
		//空
		Null = 0,
		//开始战斗剧情
		StartFight,
		//结束战斗剧情
		EndFight,
		//关卡结束
		FinishMissidNum,
		//获得道具
		GetItem,
        // 打开面板
        OpenPanel,
        // 完成支线
        FinishTask,
        // 击杀boss
        KillBoss,
		// 下一步剧情
		NextStory,
        // 进入场景
        EnterScreen,
        // 战斗胜利
        BattleWin,
        // 战斗失败
        BattleFail,
        // 玩家升级
        OnPlayerLevelUp,
		/// <summary>
		/// End is 13 and is a bound; add new triggers before it.
		/// </summary>
		End
    }
}
