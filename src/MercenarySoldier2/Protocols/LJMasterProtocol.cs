using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 获取师门任务返回
    /// </summary>
    public class LJGetMasterTasksResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// Mentor tasks use the same LJTaskInfo shape as daily tasks. IsComplete and IsAward are
        /// separate, so a task can be complete but not yet awarded.
        /// </summary>
        public List<LJTaskInfo> TaskInfos { get; set; }
    }

    /// <summary>
    /// 获取师门任务奖励返回
    /// </summary>
    public class LJGetMasterTaskAwardResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 当前任务ID（下个未完成的任务）
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// These are the goods granted by this claim, separate from the refreshed task list that
        /// follows.
        /// </summary>
        public List<LJGoodsInfo> GoodsInfos { get; set; }

        /// <summary>
        /// The refreshed task list arrives with the award, so the client can replace its list
        /// without sending another fetch request.
        /// </summary>
        public List<LJTaskInfo> TaskList { get; set; }
    }

    /// <summary>
    /// 任务信息
    /// </summary>
    public class LJTaskInfo
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 当前任务信息
        /// </summary>
        public int CurrentValue { get; set; }

        /// <summary>
        /// 是否完成
        /// </summary>
        public bool IsComplete { get; set; }

        /// <summary>
        /// 是否已领奖
        /// </summary>
        public bool IsAward { get; set; }
    }

    /// <summary>
    /// 获取每日任务返回
    /// </summary>
    public class LJGetDailyTaskInfosResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// Daily tasks share LJTaskInfo with mentor tasks. Unlike the mentor award reply, the daily
        /// award reply below carries no refreshed list.
        /// </summary>
        public List<LJTaskInfo> TaskInfos { get; set; }
    }

    /// <summary>
    /// 获取每日任务奖励返回
    /// </summary>
    public class LJGetDailyTaskAwardResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 当前任务ID（下个未完成的任务）
        /// </summary>
        public int TaskId { get; set; }
    }
}
