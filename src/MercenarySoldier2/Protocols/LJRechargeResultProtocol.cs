/*
 * Carries the replies of the payment flow: the check of a purchase
 * (LJRechargeVaildResultProtocol), the result for a failed recharge with its OrderId
 * (LJRechargeFaildLogResultProtocol), and the player's VIP state (LJVipMessageResultProtocol). All
 * three derive from LJClientReicveProtocolBase and only hold values; none of them parses its
 * strings.
 */
using System;
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 充值验证结果
    /// </summary>
    public class LJRechargeVaildResultProtocol : LJClientReicveProtocolBase
    {
        public LJRechargeVaildResultProtocol()
        {
        }

        /// <summary>
        /// 验证的充值数据 (订单号, 凭据, 商品Id, 次数, 渠道; 逗号分隔)
        /// </summary>
        public string Data
        {
            // A caller that needs one part has to split this string on commas; the order id comes
            // first, the same kind of value LJRechargeFaildLogResultProtocol carries as OrderId.
            get;
            set;
        }

        /// <summary>
        /// 验证结果, 1为成功 (支付平台的462也算成功)
        /// </summary>
        public int Result
        {
            get;
            set;
        }

        /// <summary>
        /// 支付时间
        /// </summary>
        public DateTime PayTime
        {
            // A plain DateTime, so an unset value is DateTime.MinValue.
            get;
            set;
        }
    }

    /// <summary>
    /// 充值失败记录结果
    /// </summary>
    public class LJRechargeFaildLogResultProtocol : LJClientReicveProtocolBase
    {
        public LJRechargeFaildLogResultProtocol()
        {
        }

        public string OrderId
        {
            get;
            set;
        }
    }

    /// <summary>
    /// VIP信息: 月卡剩余天数
    /// </summary>
    public class LJVipMessageResultProtocol : LJClientReicveProtocolBase
    {
        public LJVipMessageResultProtocol()
        {
        }

        public int MonthCards
        {
            get;
            set;
        }

        /// <summary>
        /// An int here, while LJArenaCharInfo.VipRank uses LJVipRankEnum.
        /// </summary>
        public int VipRank
        {
            get;
            set;
        }

        public int VipTotalExp
        {
            get;
            set;
        }

        /// <summary>
        /// A string, like the product id inside the comma-separated Data of
        /// LJRechargeVaildResultProtocol.
        /// </summary>
        public string ProductId
        {
            get;
            set;
        }

        /// <summary>
        /// The same type as PayTime above; unset, it is DateTime.MinValue.
        /// </summary>
        public System.DateTime FirsPayTime
        {
            get;
            set;
        }
    }
}
