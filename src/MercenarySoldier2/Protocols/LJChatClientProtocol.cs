namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 订阅聊天频道
    /// </summary>
    public class LJChatSubscribeChannelProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 订阅频道
        /// </summary>
        public LJChatChannelTypeEnum Channel { get; set; }
        /// <summary>
        /// 获取历史的时间
        /// </summary>
        public long HistoryTime { get; set; }
    }

    /// <summary>
    /// 增加黑名单
    /// </summary>
    public class LJChatAddBlacklistProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 玩家ID
        /// </summary>
        public string CharId { get; set; }
    }

    /// <summary>
    /// 移除黑名单
    /// </summary>
    public class LJChatRemoveBlacklistProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 玩家ID
        /// </summary>
        public string CharId { get; set; }
    }

    /// <summary>
    /// 发送聊天信息
    /// </summary>
    public class LJChatSendMessageProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 私聊目标CharId
        /// </summary>
        public string PrivacyCharId { get; set; }

        /// <summary>
        /// This is the name of the private chat target and goes with PrivacyCharId.
        /// </summary>
        public string PrivacyCharName { get; set; }
         /// <summary>
        /// 发送的信息
        /// </summary>
        public string Content { get; set; }
    }
}
