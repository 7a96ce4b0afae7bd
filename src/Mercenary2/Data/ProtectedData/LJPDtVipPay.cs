/*
 * Splits the VIP payment types over three parts. PartVipPay answers QPAll at once and turns
 * pay-times notices and VIP messages into change notifications. PartVaild sends a receipt
 * validation request built from the query fields and stores the server's answer in
 * rechargeVaildNotice. PartFailLog reports a failed order and stores the order id sent back in
 * rechargeFaildLog. The two request parts complete their query only when the matching answer
 * arrives through SetQueryResult, and both send through netMgr, which SetNetManager must set
 * first.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data.Net;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    /// <summary>
    /// 充值数据: 订单验证和失败记录向服务器请求, 回应完成查询; VIP 变化和购买次数通知变化处理器.
    /// </summary>
    public class LJPDtVipPay : LJDtVipPay, LJIPDtNet, LJIProtectedData
    {
        public LJPDtVipPay()
        {
            // Notices need no server data, so this part starts answered.
            PartVipPay part = new PartVipPay(this);
            part.state = Part.StateEnum.Queried;
            parts[typeof(QPAll)] = part;
            parts[typeof(OPGenerateOrderResult)] = part;
            parts[typeof(LJVipPayTimesNotice)] = part;
            parts[typeof(OPVipMessageResult)] = part;

            PartVaild partVaild = new PartVaild(this);
            // Validation and fail-log requests each have their own part, so their answers fill
            // separate fields.
            parts[typeof(QPRechargeVaildReq)] = partVaild;
            parts[typeof(OPRechargeVaildResult)] = partVaild;

            PartFailLog partFailLog = new PartFailLog(this);
            parts[typeof(QPRechargeFailLogReq)] = partFailLog;
            parts[typeof(OPRechargeFailLogReqResult)] = partFailLog;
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

        /// <summary>
        /// Answers QPAll at once; pay-times notices and VIP messages go to the change handlers.
        /// </summary>
        protected class PartVipPay : Part
        {
            public PartVipPay(LJData data) : base(data) { }

            protected override void QueryImp(LJDtQueryParam param)
            {
                // QPAll needs no request and is answered here.
                OnSetQueryResult();
            }

            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                // An order-generation result also calls OnSetQueryResult; every other parameter is
                // ignored.
                if (param is OPGenerateOrderResult)
                {
                    OnSetQueryResult();
                }
            }

            protected override void ChangeImp(LJDtOperationParam param)
            {
                // A pay-times notice goes straight to the change handlers without a server
                // request; other types do nothing.
                if (param is LJVipPayTimesNotice)
                {
                    OnSetChangeResult(new List<LJDtOperationParam>() { param });
                }
            }

            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                OPVipMessageResult res = param as OPVipMessageResult;
                // A wrong type or an empty payload returns without notifying the handlers.
                if (res == null || res.Res == null)
                {
                    return;
                }
                LJVipMessageNotice notice = new LJVipMessageNotice();
                notice.VipRank = res.Res.VipRank;
                notice.VipTotalExp = res.Res.VipTotalExp;
                // A null ProductId becomes an empty string, so handlers never see null there.
                notice.ProductId = res.Res.ProductId ?? string.Empty;
                notice.FirsPayTime = res.Res.FirsPayTime;
                // Handlers receive the built notice first and the raw server answer second, in one
                // call.
                OnSetChangeResult(new List<LJDtOperationParam>() { notice, param });
            }
        }

        /// <summary>
        /// Sends "orderId,receipt,productId,times,channelId" for validation; the answer echoes the
        /// order id first in its Data.
        /// </summary>
        protected class PartVaild : Part
        {
            public PartVaild(LJData data) : base(data) { }

            protected override void QueryImp(LJDtQueryParam param)
            {
                LJPDtVipPay pData = data as LJPDtVipPay;
                QPRechargeVaildReq qp = param as QPRechargeVaildReq;
                LJNetReqRechargeVaild netReq = new LJNetReqRechargeVaild();
                // Fields are joined in a fixed order; for example orderId A1, receipt R, productid
                // P, times 2 and channelId C give A1,R,P,2,C.
                netReq.Data = string.Join(",", new string[] { qp.orderId, qp.receipt, qp.productid, qp.times.ToString(), qp.channelId });
                pData.netMgr.SendRequest(netReq);
            }

            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                OPRechargeVaildResult res = param as OPRechargeVaildResult;
                if (res == null || res.Res == null)
                {
                    return;
                }
                LJPDtVipPay pData = data as LJPDtVipPay;
                // Each answer replaces the previous notice object, so only the latest validation
                // result is kept.
                pData.rechargeVaildNotice = new RechargeVaildNotice();
                // A null Data becomes an empty string for readers of the notice.
                pData.rechargeVaildNotice.Data = res.Res.Data ?? string.Empty;
                pData.rechargeVaildNotice.result = res.Res.Result;
                pData.rechargeVaildNotice.payTime = res.Res.PayTime;
                // The validation query is answered only here, after the notice has been stored.
                OnSetQueryResult();
            }

            /// <summary>
            /// Validation has no change operations, so change calls on this part have no effect.
            /// </summary>
            protected override void ChangeImp(LJDtOperationParam param) { }
            protected override void SetChangeResultImp(LJDtOperationParam param) { }
        }

        protected class PartFailLog : Part
        {
            public PartFailLog(LJData data) : base(data) { }

            protected override void QueryImp(LJDtQueryParam param)
            {
                LJPDtVipPay pData = data as LJPDtVipPay;
                QPRechargeFailLogReq qp = param as QPRechargeFailLogReq;
                LJNetReqRechargeFaildLog netReq = new LJNetReqRechargeFaildLog();
                // The query's order id, goods id and extra data are copied into the request
                // without changes.
                netReq.OrderId = qp.orderId;
                netReq.GoodsId = qp.goodId;
                netReq.OtherData = qp.otherData;
                pData.netMgr.SendRequest(netReq);
            }

            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                OPRechargeFailLogReqResult res = param as OPRechargeFailLogReqResult;
                if (res == null || res.Res == null)
                {
                    return;
                }
                LJPDtVipPay pData = data as LJPDtVipPay;
                // A new log object replaces the old one on each answer.
                pData.rechargeFaildLog = new RechargeFaildLog();
                // A null order id is stored as an empty string before the query is answered.
                pData.rechargeFaildLog.FaildOrderId = res.Res.OrderId ?? string.Empty;
                OnSetQueryResult();
            }

            protected override void ChangeImp(LJDtOperationParam param) { }
            protected override void SetChangeResultImp(LJDtOperationParam param) { }
        }
    }
}
