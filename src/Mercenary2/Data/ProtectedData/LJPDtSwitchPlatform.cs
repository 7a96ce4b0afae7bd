/*
 * Maps the query type and all six switch-platform operation types to one PartSwitch. A query is
 * answered at once. A Change builds one of three network requests by operation type and sends it
 * through netMgr, so SetNetManager must run before any Change. Where a request needs the account,
 * it is read from the login account singleton. The server's three response types arrive as change
 * results and each is forwarded on its own to the change handlers; any other type is ignored
 * there.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.UI.Data;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    /// <summary>
    /// 切换平台数据: QPBase 立即应答; 各操作向服务器请求 (带本机登录的账号), 回应交给变化处理器.
    /// </summary>
    public class LJPDtSwitchPlatform : LJDtSwitchPlatform, LJIPDtNet, LJIProtectedData
    {
        public LJPDtSwitchPlatform()
        {
            PartSwitch part = new PartSwitch(this);
            // The single part instance is registered under every type, both the request operations
            // and their responses.
            parts[typeof(QPBase)] = part;
            parts[typeof(OPSwitchPlatform)] = part;
            parts[typeof(OPSwitchPlatformRes)] = part;
            parts[typeof(OPSwitchPlatformQuery)] = part;
            parts[typeof(OPSwitchPlatformQueryRes)] = part;
            parts[typeof(OPSwitchPlatformGetCode)] = part;
            parts[typeof(OPSwitchPlatformGetCodeRes)] = part;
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

        protected class PartSwitch : Part
        {
            public PartSwitch(LJData data) : base(data) { }

            protected override void QueryImp(LJDtQueryParam param)
            {
                // Answers the query directly, with no server request.
                OnSetQueryResult();
            }

            /// <summary>
            /// The query result carries nothing this data keeps, so it is ignored.
            /// </summary>
            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
            }

            protected override void ChangeImp(LJDtOperationParam param)
            {
                // pData is the owning data object given to the part's constructor; its netMgr
                // sends the requests below.
                LJPDtSwitchPlatform pData = data as LJPDtSwitchPlatform;
                // The type tests run in order, and an operation matching none of the three sends
                // nothing.
                if (param is OPSwitchPlatform)
                {
                    LJNetReqSwitchPlatform netReq = new LJNetReqSwitchPlatform();
                    netReq.Code = (param as OPSwitchPlatform).code;
                    // The switch request combines the code from the operation with the logged-in
                    // account, sent as LoginKey.
                    netReq.LoginKey = LJUIDataLoginAccount.Instance.account;
                    pData.netMgr.SendRequest(netReq);
                }
                else if (param is OPSwitchPlatformQuery)
                {
                    LJNetReqSwitchPlatformQuery netReq = new LJNetReqSwitchPlatformQuery();
                    // The status query needs only the account.
                    netReq.Account = LJUIDataLoginAccount.Instance.account;
                    pData.netMgr.SendRequest(netReq);
                }
                else if (param is OPSwitchPlatformGetCode)
                {
                    // The code request is sent with no fields set.
                    pData.netMgr.SendRequest(new LJNetReqSwitchPlatformGetCode());
                }
            }

            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                // Each response is wrapped in its own one-element list, so handlers see responses
                // one at a time; request operation types that reach here are skipped.
                if (param is OPSwitchPlatformRes || param is OPSwitchPlatformQueryRes || param is OPSwitchPlatformGetCodeRes)
                {
                    OnSetChangeResult(new List<LJDtOperationParam>() { param });
                }
            }
        }
    }
}
