/*
 * Turns error operations into an error panel on screen and an OPErrorNotice passed to change
 * listeners. One PartAll handles every parameter type registered here: queries finish at once with
 * no data, and a change goes straight to its result step. There, a ClientStr error uses its text
 * directly, Client and Server errors look up a localized string keyed by a prefix plus the error
 * id, and any other type is dropped without a notice.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    public class LJPDtError : LJDtError,
        LJIProtectedData
    {
        public LJPDtError()
        {
            // One PartAll instance serves all three registered parameter types.
            PartAll partAll = new PartAll(this);

            this.parts[typeof(QPAll)]               = partAll;
            this.parts[typeof(OPError)]             = partAll;
            this.parts[typeof(OPErrorNotice)]       = partAll;
        }

        #region instance impl - IProtectedData
        /// <summary>
        /// These interface methods only forward to the inherited Imp methods.
        /// </summary>
        public void Query(List<LJDtQueryParam> queryParams, DataQueryHandler queryHandler)
        {
            this.QueryImp(queryParams, queryHandler);
        }

        public void SetQueryResult(List<LJDtOperationParam> operationParams)
        {
            this.SetQueryResultImp(operationParams);
        }

        public void Change(List<LJDtOperationParam> operationParams)
        {
            this.ChangeImp(operationParams);
        }

        public void SetChangeResult(List<LJDtOperationParam> operationParams)
        {
            this.SetChangeResultImp(operationParams);
        }

        public void AddChangeHandler(DataChangeHandler handler)
        {
            this.AddChangeHandlerImp(handler);
        }

        public void DelChangeHandler(DataChangeHandler handler)
        {
            this.DelChangeHandlerImp(handler);
        }
        #endregion instance impl


        protected class PartAll : Part
        {
            public PartAll(LJData data)
                : base(data)
            {
            }

            #region impl

            /// <summary>
            /// Any query, whatever its type, completes immediately with no result data.
            /// </summary>
            protected override void QueryImp(LJDtQueryParam param)
            {
                // 对所有的查询都返回空
                this.SetQueryResultImp(null);
            }

            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                this.OnSetQueryResult();
            }

            /// <summary>
            /// No request is sent for a change; the parameter goes straight to the result step.
            /// </summary>
            protected override void ChangeImp(LJDtOperationParam param)
            {
                this.SetChangeResultImp(param);
            }

            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                // Any parameter other than OPError falls through and listeners receive this list
                // empty.
                List<LJDtOperationParam> opParams = new List<LJDtOperationParam>();
                do
                {
                    // 当 OPError 操作存在时，弹出 错误提示
                    if (param is OPError)
                    {
                        OPError opError = param as OPError;
                        if (opError == null)
                        {
                            return;
                        }

                        OPErrorNotice errorNotice = new OPErrorNotice();
                        errorNotice.Title = string.Empty;
                        // ClientStr errors already carry display text in param, so no lookup is
                        // made.
                        if (opError.ErrorType == TypeEnum.ClientStr)
                        {
                            // 如果直接是字体内容
                            errorNotice.Content = opError.param;
                        }
                        else
                        {
                            // The key is the prefix followed by the id, for example a Server error
                            // with ErrorId 12 gives "E_S12"; param is passed as the only format
                            // argument.
                            System.Text.StringBuilder builder = new System.Text.StringBuilder();
                            builder.Append(opError.ErrorId);
                            // An ErrorType other than Client or Server leaves via return, skipping
                            // both the panel and OnSetChangeResult.
                            if(opError.ErrorType == TypeEnum.Client)
                            {
                                builder.Insert(0, "E_C");
                            }else if(opError.ErrorType == TypeEnum.Server)
                            {
                                builder.Insert(0, "E_S");
                            }
                            else
                            {
                                // 非客户端和服务器的错误，则认为是错误的参数直接返回
                                return;
                            }
                            errorNotice.Content = LJUIUtils.Instance.GetString(builder.ToString(), new string[] { opError.param });
                        }

                        Mercenary2.Message.LJMsgUIShow.MsgArg msgArg = new Message.LJMsgUIShow.MsgArg();
                        msgArg.IsModel = false;
                        msgArg.IsCloseAuto = false;
                        // The panel opens non-modal and does not close on its own; the message
                        // text is not in this UI message but travels to listeners in the notice.
                        LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.Err, msgArg));
                        
                        opParams.Add(errorNotice);
                    }
                    
                } while (false);
                this.OnSetChangeResult(opParams);
            }

            #endregion
        }
    }
}
