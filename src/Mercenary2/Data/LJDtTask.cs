/*
 * Holds the main and daily task lists together with the parameter types that query, reward and
 * monitor them. Each kind has a query, an info result, a reward request and its result, a
 * completion notice, and a monitor result whose TaskChanges map ApplyTaskChanges merges into a
 * list. Both lists start empty. Their setters are protected, so only derived classes can swap a
 * list out, though any caller holding a list can still change its contents.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 任务数据: 主线任务和每日任务的进度.
    /// </summary>
    public abstract class LJDtTask : LJData
    {
        public LJDtTask()
        {
            TaskMainInfos = new List<LJTaskInfo>();
            TaskDailyInfos = new List<LJTaskInfo>();
        }

        public List<LJTaskInfo> TaskMainInfos { get; protected set; }
        public List<LJTaskInfo> TaskDailyInfos { get; protected set; }

        #region 主线任务
        public class QPTaskMainInfo : LJDtQueryParam
        {
        }

        public class OPTaskMainInfoRes : LJDtOperationParam
        {
            public LJNetResTaskMainInfo Res { get; set; }
        }

        /// <summary>
        /// 领取主线任务奖励
        /// </summary>
        public class OPTaskMainReward : LJDtOperationParam
        {
            public int TaskId { get; set; }
        }

        public class OPTaskMainRewardRes : LJDtOperationParam
        {
            public LJNetResTaskMainReward Res { get; set; }
        }

        /// <summary>
        /// 通知: 主线任务奖励已领取, 列表已更新
        /// </summary>
        public class OPTaskMainCompleteNotice : LJDtOperationParam
        {
        }

        /// <summary>
        /// 主线任务进度变化
        /// </summary>
        public class OPTaskMainMonitorRes : LJDtOperationParam
        {
            /// <summary>
            /// Values are merged by their TaskId; ApplyTaskChanges does not read the string keys.
            /// </summary>
            public Dictionary<string, LJTaskInfo> TaskChanges { get; set; }
        }
        #endregion

        #region 每日任务
        public class QPTaskDailyInfo : LJDtQueryParam
        {
        }

        public class OPTaskDailyInfoRes : LJDtOperationParam
        {
            public LJNetResTaskDailyInfo Res { get; set; }
        }

        /// <summary>
        /// 领取每日任务奖励
        /// </summary>
        public class OPTaskDailyReward : LJDtOperationParam
        {
            public int TaskId { get; set; }
        }

        public class OPTaskDailyRewardRes : LJDtOperationParam
        {
            public LJNetResTaskDailyReward Res { get; set; }
        }

        /// <summary>
        /// 通知: 每日任务奖励已领取
        /// </summary>
        public class OPTaskDailyCompleteNotice : LJDtOperationParam
        {
        }

        /// <summary>
        /// 每日任务进度变化, 按任务Id(字符串)
        /// </summary>
        public class OPTaskDailyMonitorRes : LJDtOperationParam
        {
            public Dictionary<string, LJTaskInfo> TaskChanges { get; set; }
        }
        #endregion

        /// <summary>
        /// Replaces the entry of each changed task, or adds it when the list lacks it.
        /// </summary>
        protected static void ApplyTaskChanges(List<LJTaskInfo> tasks, Dictionary<string, LJTaskInfo> changes)
        {
            // Null changes leave the list untouched; a null tasks list throws
            // NullReferenceException once there is at least one change.
            if (changes == null)
            {
                return;
            }
            foreach (LJTaskInfo change in changes.Values)
            {
                // Matches on LJTaskInfo.TaskId; if the list holds duplicates, only the first match
                // is replaced.
                int index = tasks.FindIndex(t => t.TaskId == change.TaskId);
                if (index < 0)
                {
                    // New tasks go to the end, in the dictionary's enumeration order. Example:
                    // tasks {3, 5} with changes for 5 and 7 become {3, changed 5, 7}.
                    tasks.Add(change);
                }
                else
                {
                    // The whole entry is replaced, not merged field by field.
                    tasks[index] = change;
                }
            }
        }
    }
}
