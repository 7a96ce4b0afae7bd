using System;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 请求领取运营活动奖励的协议
    /// </summary>
    public class LJOperatingActivityReceiveProtocol : LJClientSendProtocolBase
    { 
        /// <summary>
        /// 活动的ID
        /// eg:限时限购 签到  累计充值等等
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 领取奖励的 索引 eg:在累计充值类表中的第几个奖励即索引
        /// </summary>
        public int Index { get; set; }
    }
}
