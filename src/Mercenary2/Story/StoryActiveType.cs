namespace Cymevel.Mercenary2.Story
{
	/// <summary>
	/// Conditions that activate a story. The values are implicit from Null = 0 to End = 7.
	/// </summary>
	public enum StoryActiveType
	{
		// 空
		Null = 0,
		// 玩家等级
		PlayerMaxLevel,
        // 完成支线任务总数
        TaskFinishNum,
        // 完成关卡总数
        MissionFinishNum,
        //技能
        ReleseSkill,
        // 关卡战斗次数
        MissionFightNum,
        // 关卡失败
        MissionIdNoPass,

        /// <summary>
        /// Bound marker; add new conditions before it.
        /// </summary>
        End

	}
}
