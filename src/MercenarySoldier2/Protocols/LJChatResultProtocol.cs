/*
 * Covers channel subscription and chat messages. Subscribing returns the channel type and its
 * history as a list of message notifications. Each notification carries the channel, a sender
 * profile, an optional target, the text and the send time.
 */
using System;
using System.Collections.Generic;
namespace Cymevel.MercenarySoldier2.Protocols
{
    public class LJChatSubscribeChannelResultProtocol : LJClientReicveProtocolBase
    {
        public LJChatSubscribeChannelResultProtocol()
        {
        }
        //订阅回来的频道类型
        public LJChatChannelTypeEnum Channel
        {
            get;
            set;
        }
        //历史聊天记录，不包括个人
        public List<LJChatSendMessageNotifyProtocol> HistoryMessage
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 聊天内容
    /// </summary>
    [Serializable] //被cache，需要序列化
    public class LJChatSendMessageNotifyProtocol : LJClientReicveProtocolBase
    {
        public LJChatSendMessageNotifyProtocol()
        {
        }

        public LJChatChannelTypeEnum Channel
        {
            get;
            set;
        }

        /// <summary>
        /// 发送者的信息
        /// </summary>
        public ChatCharInfo Sender
        {
            get;
            set;
        }
        //如果任务是个人，TargetInfo表示目的人的IdNoAppId，方便客户端回话status显示
        public string TargetInfo
        {
            get;
            set;
        }
        //聊天内容
        public string Content
        {
            get;
            set;
        }

        /// <summary>
        /// It is stored as a long rather than a DateTime, so it must be converted before it is
        /// compared with the DateTime members in the other protocols.
        /// </summary>
        public long SendTime
        {
            get;
            set;
        }
    }


}
