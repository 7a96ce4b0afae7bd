/*
 * Keeps two task lists, main and daily, each served by its own part. Each part is registered for
 * that list's info query, info answer, reward request, reward answer and monitor answer types. A
 * query sends an info request through netMgr, and the later info answer fills the list and
 * completes the query. A reward Change sends the task id to the server. The reward answer updates
 * the list and notifies listeners with the answer plus a complete notice, while monitor answers
 * are merged with ApplyTaskChanges and passed on alone. SetNetManager must run before any query or
 * reward request.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    /// <summary>
    /// 任务数据: 主线和每日任务各由服务器查询; 领奖向服务器请求, 结果和进度变化通知变化处理器.
    /// </summary>
    public class LJPDtTask : LJDtTask, LJIPDtNet, LJIProtectedData
    {
        public LJPDtTask()
        {
            PartTaskMain partMain = new PartTaskMain(this);
            parts[typeof(QPTaskMainInfo)] = partMain;
            parts[typeof(OPTaskMainInfoRes)] = partMain;
            parts[typeof(OPTaskMainReward)] = partMain;
            parts[typeof(OPTaskMainRewardRes)] = partMain;
            parts[typeof(OPTaskMainMonitorRes)] = partMain;

            // A separate part keeps daily answers from ever writing to the main list, and main
            // answers from the daily list.
            PartTaskDaily partDaily = new PartTaskDaily(this);
            parts[typeof(QPTaskDailyInfo)] = partDaily;
            parts[typeof(OPTaskDailyInfoRes)] = partDaily;
            parts[typeof(OPTaskDailyReward)] = partDaily;
            parts[typeof(OPTaskDailyRewardRes)] = partDaily;
            parts[typeof(OPTaskDailyMonitorRes)] = partDaily;
        }

        public void SetNetManager(LJNetManager netMgr)
        {
            this.netMgr = netMgr;
        }

        public void Query(List<LJDtQueryParam> queryParams, DataQueryHandler queryHandler)
        {
            QueryImp(queryParams, queryHandler);
        }

        public void SetQueryResult(List<LJDtOperationParam> operationParams)
        {
            SetQueryResultImp(operationParams);
        }

        public void Change(List<LJDtOperationParam> operationParams)
        {
            ChangeImp(operationParams);
        }

        public void SetChangeResult(List<LJDtOperationParam> operationParams)
        {
            SetChangeResultImp(operationParams);
        }

        public void AddChangeHandler(DataChangeHandler handler)
        {
            AddChangeHandlerImp(handler);
        }

        public void DelChangeHandler(DataChangeHandler handler)
        {
            DelChangeHandlerImp(handler);
        }

        protected class PartTaskMain : Part
        {
            public PartTaskMain(LJData data) : base(data) { }

            protected override void QueryImp(LJDtQueryParam param)
            {
                LJPDtTask pData = data as LJPDtTask;
                // Only the request is sent; OnSetQueryResult runs later, when OPTaskMainInfoRes
                // arrives in SetQueryResultImp.
                pData.netMgr.SendRequest(new LJNetReqTaskMainInfo());
            }

            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                OPTaskMainInfoRes res = param as OPTaskMainInfoRes;
                // A wrong type or an empty answer returns without calling OnSetQueryResult, so the
                // query gets no answer.
                if (res == null || res.Res == null)
                {
                    return;
                }
                LJPDtTask pData = data as LJPDtTask;
                // A null task list from the server becomes an empty list, so later readers of
                // TaskMainInfos get a list instead of null.
                pData.TaskMainInfos = res.Res.TaskInfos ?? new List<LJTaskInfo>();
                OnSetQueryResult();
            }

            protected override void ChangeImp(LJDtOperationParam param)
            {
                // Operations of other types are ignored, so no request goes out for them.
                OPTaskMainReward op = param as OPTaskMainReward;
                if (op == null)
                {
                    return;
                }
                LJPDtTask pData = data as LJPDtTask;
                LJNetReqTaskMainReward netReq = new LJNetReqTaskMainReward();
                netReq.TaskId = op.TaskId;
                pData.netMgr.SendRequest(netReq);
            }

            /// <summary>
            /// A reward answer carries the new task list; listeners get the answer and a complete
            /// notice. Progress changes update the list and are passed on as they came.
            /// </summary>
            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                LJPDtTask pData = data as LJPDtTask;
                if (param is OPTaskMainRewardRes)
                {
                    OPTaskMainRewardRes res = param as OPTaskMainRewardRes;
                    // When the answer has no task list, the old list stays, but listeners are
                    // still notified below.
                    if (res.Res != null && res.Res.TaskList != null)
                    {
                        pData.TaskMainInfos = res.Res.TaskList;
                    }
                    // Handlers get both items in one call, the server answer first and the
                    // complete notice second.
                    OnSetChangeResult(new List<LJDtOperationParam>() { param, new OPTaskMainCompleteNotice() });
                }
                else if (param is OPTaskMainMonitorRes)
                {
                    // The changes are applied before listeners are notified, so handlers reading
                    // TaskMainInfos see the updated list.
                    ApplyTaskChanges(pData.TaskMainInfos, (param as OPTaskMainMonitorRes).TaskChanges);
                    OnSetChangeResult(new List<LJDtOperationParam>() { param });
                }
            }
        }

        protected class PartTaskDaily : Part
        {
            public PartTaskDaily(LJData data) : base(data) { }

            protected override void QueryImp(LJDtQueryParam param)
            {
                LJPDtTask pData = data as LJPDtTask;
                // Sends the daily info request; the query is answered only when OPTaskDailyInfoRes
                // comes back.
                pData.netMgr.SendRequest(new LJNetReqTaskDailyInfo());
            }

            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                OPTaskDailyInfoRes res = param as OPTaskDailyInfoRes;
                // A missing answer or payload leaves the daily query without OnSetQueryResult.
                if (res == null || res.Res == null)
                {
                    return;
                }
                LJPDtTask pData = data as LJPDtTask;
                // A null list is replaced by an empty one, so the Find on TaskDailyInfos after a
                // filled query has a list to search.
                pData.TaskDailyInfos = res.Res.TaskInfos ?? new List<LJTaskInfo>();
                OnSetQueryResult();
            }

            protected override void ChangeImp(LJDtOperationParam param)
            {
                // Only OPTaskDailyReward leads to a request; any other type is ignored.
                OPTaskDailyReward op = param as OPTaskDailyReward;
                if (op == null)
                {
                    return;
                }
                LJPDtTask pData = data as LJPDtTask;
                LJNetReqTaskDailyReward netReq = new LJNetReqTaskDailyReward();
                netReq.TaskId = op.TaskId;
                pData.netMgr.SendRequest(netReq);
            }

            /// <summary>
            /// A reward answer marks the task awarded; listeners get the answer and a complete
            /// notice.
            /// </summary>
            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                LJPDtTask pData = data as LJPDtTask;
                if (param is OPTaskDailyRewardRes)
                {
                    OPTaskDailyRewardRes res = param as OPTaskDailyRewardRes;
                    if (res.Res != null)
                    {
                        // Only the matching task's IsAward flag changes. If the id is not in the
                        // list, nothing is updated, but listeners are still told below.
                        LJTaskInfo task = pData.TaskDailyInfos.Find(t => t.TaskId == res.Res.TaskId);
                        if (task != null)
                        {
                            task.IsAward = true;
                        }
                    }
                    // The answer comes first and the complete notice second, the same order as for
                    // main tasks.
                    OnSetChangeResult(new List<LJDtOperationParam>() { param, new OPTaskDailyCompleteNotice() });
                }
                else if (param is OPTaskDailyMonitorRes)
                {
                    // The daily list is updated from the monitor changes before the answer is
                    // forwarded on its own.
                    ApplyTaskChanges(pData.TaskDailyInfos, (param as OPTaskDailyMonitorRes).TaskChanges);
                    OnSetChangeResult(new List<LJDtOperationParam>() { param });
                }
            }
        }
    }
}
