/*
 * Holds the recharge state the client keeps, plus the parameter types for recharge calls. The
 * three public fields are created together with their holder objects, whose strings start as
 * string.Empty, so they are non-null from construction. The nested types fall into plain data
 * holders, two query types for order validation and failure logging, four result types carrying a
 * Res, and two notices for VIP rank and repeat purchases. Unlike the other data classes here, this
 * one is not abstract.
 */
using System;
using Cymevel.Mercenary2.Data.Net;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 充值数据: 订单验证, 失败订单记录, VIP 变化和购买次数的通知.
    /// </summary>
    public class LJDtVipPay : LJData
    {
        /// <summary>
        /// Empty; all state comes from the field initializers.
        /// </summary>
        public LJDtVipPay()
        {
        }

        /// <summary>
        /// 最近一次订单验证的结果
        /// </summary>
        public RechargeVaildNotice rechargeVaildNotice = new RechargeVaildNotice();

        /// <summary>
        /// 订单(验证失败时交给失败处理器)
        /// </summary>
        public OrderNotice orderNotice = new OrderNotice();

        /// <summary>
        /// 最近一次记录的失败订单
        /// </summary>
        public RechargeFaildLog rechargeFaildLog = new RechargeFaildLog();

        #region 数据
        /// <summary>
        /// Data 以订单号开头; result 1 为成功
        /// </summary>
        public class RechargeVaildNotice
        {
            public string Data = string.Empty;
            /// <summary>
            /// Defaults to 0 until a result is stored.
            /// </summary>
            public int result;
            /// <summary>
            /// DateTime.MinValue until set.
            /// </summary>
            public DateTime payTime;
        }

        public class OrderNotice
        {
            public string OrderId = string.Empty;
        }

        public class RechargeFaildLog
        {
            public string FaildOrderId = string.Empty;
        }
        #endregion

        #region 查询参数
        /// <summary>
        /// 验证订单
        /// </summary>
        public class QPRechargeVaildReq : LJDtQueryParam
        {
            public string channelId;
            public string orderId;
            public string receipt;
            public string productid;
            public int times;
        }

        /// <summary>
        /// 记录失败订单
        /// </summary>
        public class QPRechargeFailLogReq : LJDtQueryParam
        {
            public string orderId;
            public string goodId;
            public string otherData;
        }
        #endregion

        #region 操作参数
        /// <summary>
        /// Carries only the server reply in Res, like the other three result types below.
        /// </summary>
        public class OPGenerateOrderResult : LJDtOperationParam
        {
            public LJNetResGenerateOrderResult Res { get; set; }
        }

        public class OPRechargeVaildResult : LJDtOperationParam
        {
            public LJNetResRechargeVaildResult Res { get; set; }
        }

        public class OPRechargeFailLogReqResult : LJDtOperationParam
        {
            public LJNetResRechargeFailLogResult Res { get; set; }
        }

        public class OPVipMessageResult : LJDtOperationParam
        {
            public LJNetVipMessageResult Res { get; set; }
        }

        /// <summary>
        /// 通知: VIP 等级和经验变化, 以及购买的商品
        /// </summary>
        public class LJVipMessageNotice : LJDtOperationParam
        {
            /// <summary>
            /// Both counters default to 0, and ProductId to string.Empty, until the notice is
            /// filled.
            /// </summary>
            public int VipRank;
            public int VipTotalExp;
            public string ProductId = string.Empty;
            /// <summary>
            /// DateTime.MinValue unless set.
            /// </summary>
            public DateTime FirsPayTime;
        }

        /// <summary>
        /// 通知: 商品又买了一次
        /// </summary>
        public class LJVipPayTimesNotice : LJDtOperationParam
        {
            /// <summary>
            /// Starts as string.Empty rather than null.
            /// </summary>
            public string goodId = string.Empty;
            /// <summary>
            /// DateTime.MinValue unless set.
            /// </summary>
            public DateTime payTime;
        }
        #endregion
    }
}
