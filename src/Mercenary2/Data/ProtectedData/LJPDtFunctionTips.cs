/*
 * Runs function tips entirely on the client: a query answers at once through OnSetQueryResult, and
 * a change is applied immediately without any network request. Changing with OPFunctionTips shows
 * UI panel 99 and then passes change handlers a new OPFunctionTipsNotice with the same keyword and
 * type, in place of the original param. All three registered types go to one PartAll.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    public class LJPDtFunctionTips : LJDtFunctionTips, LJIProtectedData
    {
        public LJPDtFunctionTips()
        {
            PartAll tempPartAll = new PartAll(this);
            parts[typeof(QPAll)] = tempPartAll;
            parts[typeof(OPFunctionTips)] = tempPartAll;
            parts[typeof(OPFunctionTipsNotice)] = tempPartAll;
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

        protected class PartAll : LJData.Part
        {
            public PartAll(LJData data) : base(data)
            {
            }

            protected override void QueryImp(LJDtQueryParam param)
            {
                // No request is sent; the query completes synchronously and passes null, which
                // SetQueryResultImp ignores.
                SetQueryResultImp(null);
            }

            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                OnSetQueryResult();
            }

            protected override void ChangeImp(LJDtOperationParam param)
            {
                // Change goes straight to the result step, so handlers are notified during the
                // Change call itself.
                SetChangeResultImp(param);
            }

            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                List<LJDtOperationParam> opParams = new List<LJDtOperationParam>();

                // Only OPFunctionTips produces output; an OPFunctionTipsNotice or any other param
                // notifies handlers with an empty list.
                if (param is OPFunctionTips)
                {
                    OPFunctionTips op = param as OPFunctionTips;
                    OPFunctionTipsNotice notice = new OPFunctionTipsNotice();

                    // The panel is shown before handlers receive the notice.
                    ShowPanel();
                    notice.keyWord = op.keyWord;
                    notice.type = op.type;
                    opParams.Add(notice);
                }

                OnSetChangeResult(opParams);
            }


            /// <summary>
            /// Asks the UI, through LJGame's message system, to show panel 99 as non-modal with
            /// IsCloseAuto set; HidePanel sends the matching hide for the same id.
            /// </summary>
            void ShowPanel()
            {
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = false;
                arg.IsCloseAuto = true;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(99, arg));
            }

            void HidePanel()
            {
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(99));
            }
        }

    }
}
