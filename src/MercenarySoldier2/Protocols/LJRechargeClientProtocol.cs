namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 充值验收的协议
    /// </summary>
    public class LJRechargeVaildProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 透传数据
        /// </summary>
        public string Data { get; set; }
    }

    /// <summary>
    /// 充值验收的协议
    /// </summary>
    public class LJPayVaildProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 渠道ID
        /// </summary>
        public string ChannelId { get; set; }

        /// <summary>
        /// 透传数据
        /// </summary>
        public string Data { get; set; }
    }

    /// <summary>
    /// 充值失败的协议
    /// </summary>
    public class LJRechargeFaildLogProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 订单Id
        /// </summary>
        public string OrderId { get; set; }

        /// <summary>
        /// 商品ID
        /// </summary>
        public string GoodsId { get; set; }

        /// <summary>
        /// 其它信息
        /// </summary>
        public string OtherData { get; set; }
    }

    /// <summary>
    /// 生成订单的协议
    /// </summary>
    public class LJGenerateOrderProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 透传数据
        /// </summary>
        public string Data { get; set; }
    }
}
