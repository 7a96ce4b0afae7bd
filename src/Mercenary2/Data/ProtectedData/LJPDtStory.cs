/*
 * Routes all three story parameter types through the parts table, keyed by parameter type, to one
 * PartStory. A query completes on the spot without a request, and the query result sent back for a
 * finished story is dropped. A story operation, whether issued through Change or delivered as a
 * change result, opens the story panel and then passes an OPStoryNotice with the story id to the
 * change handlers.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data.Net;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    /// <summary>
    /// 剧情数据: QPAll 立即应答; 播放剧情的操作打开剧情界面, 作为 OPStoryNotice 通知变化处理器.
    /// </summary>
    public class LJPDtStory : LJDtStory, LJIPDtNet, LJIProtectedData
    {
        public LJPDtStory()
        {
            PartStory part = new PartStory(this);
            // One part instance is stored under every key, so QPAll, OPStory and QPStoryRes all
            // reach the same PartStory handling.
            parts[typeof(QPAll)] = part;
            parts[typeof(OPStory)] = part;
            parts[typeof(QPStoryRes)] = part;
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

        protected class PartStory : Part
        {
            public PartStory(LJData data) : base(data) { }

            protected override void QueryImp(LJDtQueryParam param)
            {
                // No request is sent; OnSetQueryResult is called right here, inside the Query
                // call.
                OnSetQueryResult();
            }

            /// <summary>
            /// The server's answer to a finished story carries nothing the client keeps.
            /// </summary>
            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
            }

            protected override void ChangeImp(LJDtOperationParam param)
            {
                OPStory op = param as OPStory;
                // Parameters of any other type are dropped without notifying anyone.
                if (op == null)
                {
                    return;
                }
                // A local Change goes through the same path as a change result, so both open the
                // panel and send the notice.
                SetChangeResultImp(param);
            }

            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                OPStory op = param as OPStory;
                if (op == null)
                {
                    return;
                }
                // The story screen opens first, so its logic is there to take the notice.
                Message.LJMsgUIShow.MsgArg arg = new Message.LJMsgUIShow.MsgArg();
                arg.IsModel = true;
                arg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, Message.MsgTarget.UI, new Message.LJMsgUIShow((byte)UI.LJUIDefine.PanelId.Story, arg));
                // Only the id is copied across, so listeners receive the notice and never the
                // original OPStory.
                OPStoryNotice notice = new OPStoryNotice();
                notice.id = op.id;
                OnSetChangeResult(new List<LJDtOperationParam>() { notice });
            }
        }
    }
}
