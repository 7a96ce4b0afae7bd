using UnityEngine;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 生成订单失败
    /// </summary>
    public class LJRechargeOrderFailedProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public string OrderId { get; set; }

        /// <summary>
        /// 错误码
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// 额外信息
        /// </summary>
        public string Other { get; set; }
    }

    /// <summary>
    /// 生成订单成功
    /// </summary>
    public class LJGenerateOrderResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public string OrderId { get; set; }

        /// <summary>
        ///  产品ID
        /// </summary>
        public string PID { get; set; }
    }
}
