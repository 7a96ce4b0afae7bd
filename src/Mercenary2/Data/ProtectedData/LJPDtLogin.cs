/*
 * Login state for the client, built from Part objects registered in the base's parts table by
 * parameter type: one Part answers a query, and for server round trips the same Part also receives
 * the reply, so request and result meet in one place. Parts share the outer object's netMgr,
 * ConnectState, CharId and ServerTime through their data reference. SetNetManager has to run
 * before any query or change that reaches the network, since those parts dereference netMgr.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data.Net;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    /// <summary>
    /// 登陆数据: 连接和断开由网络管理器完成, 登陆, 服务器时间和绑定账号向服务器请求, 回应作为查询或修改结果回来.
    /// </summary>
    public class LJPDtLogin : LJDtLogin, LJIPDtNet, LJIProtectedData
    {
        public LJPDtLogin()
        {
            // Starts as None, distinct from DisConnected, until a connect or disconnect query
            // runs.
            ConnectState = ConnectStateEnum.None;

            // Connect and disconnect need no reply from the server, so only their query types are
            // registered.
            parts[typeof(QPConnectState)] = new PartConnect(this);
            parts[typeof(QPDisConnect)] = new PartDisConnect(this);

            // One PartLogin instance sits under both the query type and the reply type, so the
            // reply that comes back as OPLoginResultRes reaches the part that sent LJNetReqLogin.
            PartLogin partLogin = new PartLogin(this);
            parts[typeof(QPLoginResult)] = partLogin;
            parts[typeof(OPLoginResultRes)] = partLogin;

            // Same pairing for the channel login: OPCaldalioLoginRes completes what QPGusoLogin
            // started.
            PartGusoLogin partGuso = new PartGusoLogin(this);
            parts[typeof(QPGusoLogin)] = partGuso;
            parts[typeof(OPCaldalioLoginRes)] = partGuso;

            // The server time part likewise answers QPCheckServerTime and takes its
            // OPCheckServerTimeRes reply.
            PartServerTime partTime = new PartServerTime(this);
            parts[typeof(QPCheckServerTime)] = partTime;
            parts[typeof(OPCheckServerTimeRes)] = partTime;

            // Binding needs no server data first, so this part starts answered.
            PartBind partBind = new PartBind(this);
            partBind.state = Part.StateEnum.Queried;
            // Three keys lead to the bind part: QPAll for the query, OPBindAccount for the change
            // request and OPBindAccountRes for the reply.
            parts[typeof(QPAll)] = partBind;
            parts[typeof(OPBindAccount)] = partBind;
            parts[typeof(OPBindAccountRes)] = partBind;
        }

        /// <summary>
        /// Must be called before any query or change that contacts the server; the connect,
        /// disconnect, login, channel login, server time and bind parts all call netMgr without a
        /// null check.
        /// </summary>
        public void SetNetManager(LJNetManager netMgr)
        {
            this.netMgr = netMgr;
        }

        /// <summary>
        /// The six interface methods below pass their arguments straight to the base Imp methods.
        /// </summary>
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

        #region parts
        /// <summary>
        /// Connects to the address given; the query completes with ConnectState Connected or
        /// DisConnected once the net manager reports the result.
        /// </summary>
        protected class PartConnect : Part
        {
            public PartConnect(LJData data) : base(data) { }

            protected override void QueryImp(LJDtQueryParam param)
            {
                LJPDtLogin pData = data as LJPDtLogin;
                QPConnectState qp = param as QPConnectState;
                // The query is completed only from OnConnected, the callback handed to the net
                // manager here.
                pData.netMgr.Connect(qp.ServerIp, qp.ServerPort, OnConnected);
            }

            private void OnConnected(bool connected)
            {
                LJPDtLogin pData = data as LJPDtLogin;
                // A failed connect still completes the query, so the caller has to read
                // ConnectState to learn the outcome.
                pData.ConnectState = connected ? ConnectStateEnum.Connected : ConnectStateEnum.DisConnected;
                OnSetQueryResult();
            }

            /// <summary>
            /// No server reply or change belongs to connecting, so these stay empty.
            /// </summary>
            protected override void SetQueryResultImp(LJDtOperationParam param) { }
            protected override void ChangeImp(LJDtOperationParam param) { }
            protected override void SetChangeResultImp(LJDtOperationParam param) { }
        }

        /// <summary>
        /// Closes the connection; the query completes at once.
        /// </summary>
        protected class PartDisConnect : Part
        {
            public PartDisConnect(LJData data) : base(data) { }

            protected override void QueryImp(LJDtQueryParam param)
            {
                LJPDtLogin pData = data as LJPDtLogin;
                // ConnectState is set straight after Disconnect returns, with no callback to wait
                // for.
                pData.netMgr.Disconnect();
                pData.ConnectState = ConnectStateEnum.DisConnected;
                OnSetQueryResult();
            }

            protected override void SetQueryResultImp(LJDtOperationParam param) { }
            protected override void ChangeImp(LJDtOperationParam param) { }
            protected override void SetChangeResultImp(LJDtOperationParam param) { }
        }

        /// <summary>
        /// Account login: sends account and password to the server and completes the query once the
        /// login result reply carries a CharId.
        /// </summary>
        protected class PartLogin : Part
        {
            public PartLogin(LJData data) : base(data) { }

            protected override void QueryImp(LJDtQueryParam param)
            {
                LJPDtLogin pData = data as LJPDtLogin;
                QPLoginResult qp = param as QPLoginResult;
                LJNetReqLogin netReq = new LJNetReqLogin();
                netReq.Account = qp.Account;
                netReq.Password = qp.Password;
                pData.netMgr.SendRequest(netReq);
            }

            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                OPLoginResultRes res = param as OPLoginResultRes;
                // A reply of another type, or one without a body, is dropped without calling
                // OnSetQueryResult, so the login query is left unanswered.
                if (res == null || res.Res == null)
                {
                    return;
                }
                LJPDtLogin pData = data as LJPDtLogin;
                // CharId is stored before OnSetQueryResult so that whoever is told of the result
                // can read it.
                pData.CharId = res.Res.CharId;
                OnSetQueryResult();
            }

            protected override void ChangeImp(LJDtOperationParam param) { }
            protected override void SetChangeResultImp(LJDtOperationParam param) { }
        }

        /// <summary>
        /// Channel login by LoginKey and ChannelId; the reply's contents are not kept here, only
        /// its arrival completes the query.
        /// </summary>
        protected class PartGusoLogin : Part
        {
            public PartGusoLogin(LJData data) : base(data) { }

            protected override void QueryImp(LJDtQueryParam param)
            {
                LJPDtLogin pData = data as LJPDtLogin;
                QPGusoLogin qp = param as QPGusoLogin;
                LJNetReqCaldalioLogin netReq = new LJNetReqCaldalioLogin();
                netReq.LoginKey = qp.LoginKey;
                netReq.ChannelId = qp.ChannelId;
                pData.netMgr.SendRequest(netReq);
            }

            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                // Only the type is checked, so a reply with a null Res still completes the query,
                // unlike in PartLogin and PartServerTime.
                if (param is OPCaldalioLoginRes)
                {
                    OnSetQueryResult();
                }
            }

            protected override void ChangeImp(LJDtOperationParam param) { }
            protected override void SetChangeResultImp(LJDtOperationParam param) { }
        }

        /// <summary>
        /// Server clock check: sends the client's time and stores the server's time from the reply.
        /// </summary>
        protected class PartServerTime : Part
        {
            public PartServerTime(LJData data) : base(data) { }

            protected override void QueryImp(LJDtQueryParam param)
            {
                LJPDtLogin pData = data as LJPDtLogin;
                QPCheckServerTime qp = param as QPCheckServerTime;
                LJNetReqServerTime netReq = new LJNetReqServerTime();
                netReq.ClientTime = qp.ClientTime;
                pData.netMgr.SendRequest(netReq);
            }

            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                OPCheckServerTimeRes res = param as OPCheckServerTimeRes;
                if (res == null || res.Res == null)
                {
                    return;
                }
                LJPDtLogin pData = data as LJPDtLogin;
                // ServerTime is written before the query completes, the same order as CharId in
                // PartLogin.
                pData.ServerTime = res.Res.ServerTime;
                OnSetQueryResult();
            }

            protected override void ChangeImp(LJDtOperationParam param) { }
            protected override void SetChangeResultImp(LJDtOperationParam param) { }
        }

        /// <summary>
        /// Answers QPAll at once, so change handlers can be used; binding goes to the server and
        /// its reply is passed on to the change handlers.
        /// </summary>
        protected class PartBind : Part
        {
            public PartBind(LJData data) : base(data) { }

            /// <summary>
            /// Nothing is fetched; the query is answered immediately, matching the Queried state
            /// set in the constructor.
            /// </summary>
            protected override void QueryImp(LJDtQueryParam param)
            {
                OnSetQueryResult();
            }

            /// <summary>
            /// Binding has no query reply to take in.
            /// </summary>
            protected override void SetQueryResultImp(LJDtOperationParam param) { }

            protected override void ChangeImp(LJDtOperationParam param)
            {
                // A parameter of another type sends nothing.
                OPBindAccount op = param as OPBindAccount;
                if (op == null)
                {
                    return;
                }
                LJPDtLogin pData = data as LJPDtLogin;
                LJNetReqCharBind netReq = new LJNetReqCharBind();
                netReq.Account = op.Account;
                netReq.AccountType = op.AccountType;
                pData.netMgr.SendRequest(netReq);
            }

            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                if (param is OPBindAccountRes)
                {
                    // The reply is passed on as a one-item list because OnSetChangeResult takes a
                    // list; other parameter types are ignored.
                    OnSetChangeResult(new List<LJDtOperationParam>() { param });
                }
            }
        }
        #endregion
    }
}
