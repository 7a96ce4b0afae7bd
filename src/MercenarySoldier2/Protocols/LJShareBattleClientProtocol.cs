using System;

using Cymevel.MercenarySoldier2.Domain;

namespace Cymevel.MercenarySoldier2.Protocols
{
	/// <summary>
	/// 通知服务器保存一条战报信息
    ///	同时发起一条广播信息，每个打开聊天界面的玩家都可以看到
	/// </summary>
    public class LJShareBattleProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 战报类型
        /// </summary>
        public LJBattleReportTypeEnum Type { get; set; }

        /// <summary>
        /// 战报索引号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 发送到的频道
        /// </summary>
        public LJChatChannelTypeEnum ChannelType { get; set; }

        /// <summary>
        /// 发送时的聊天信息
        /// </summary>
        public string Content { get; set; }
    }

	/// <summary>
	/// 请求获取一条战报信息
	/// </summary>
    public class LJGetBattleReportProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 战报索引号
        /// </summary>
        public string Id { get; set; }
    }

}
