using System;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 登录游戏
    /// </summary>
    public class LJClientLoginProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 登录到渠道SDK的key
        /// </summary>
        public string LoginKey { get; set; }

        /// <summary>
        /// 渠道ID
        /// </summary>
        public string ChannelId { get; set; }

        /// <summary>
        /// 客户端版本号
        /// </summary>
        public string Version { set; get; }
    }

    /// <summary>
    /// 绑定FaceBook
    /// </summary>
    public class LJCharBindFacebookProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// faceBookID
        /// </summary>
        public string FacebookId { get; set; }

        /// <summary>
        /// 易接用来与登录的密钥
        /// </summary>
        public string FastKey { get; set; }
    }

    /// <summary>
    /// 登录游戏
    /// </summary>
    public class LJCaldalioClientLoginProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 登录到渠道SDK的key
        /// </summary>
        public string LoginKey { get; set; }

        /// <summary>
        /// 渠道ID
        /// </summary>
        public string ChannelId { get; set; }
    }

    /// <summary>
    /// 获取好友信息
    /// </summary>
    public class LJFriendGetCharInfosProtocol : LJClientSendProtocolBase { }

    /// <summary>
    /// 赠送心豆
    /// </summary>
    public class LJFriendPresentXdlProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 好友ID
        /// </summary>
        public string FriendId { get; set; }
    }

    /// <summary>
    /// 删除好友的协议
    /// </summary>
    public class LJFriendDeleteProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 被删除的好友id
        /// </summary>
        public string FriendId { get; set; }
    }

    /// <summary>
    /// 修改好友备注字名
    /// </summary>
    public class LJFriendChangeNameProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 好友Id
        /// </summary>
        public string FriendId { get; set; }

        /// <summary>
        /// 新昵称
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// 获取陌生人列表的协议
    /// </summary>
    public class LJFriendGetStrangersProtocol : LJClientSendProtocolBase { }

    /// <summary>
    /// 请求添加好友
    /// </summary>
    public class LJFriendRequestProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 谁ID
        /// </summary>
        public string RequestId { get; set; }

        /// <summary>
        /// 协议内容
        /// </summary>
        public string Message { get; set; }
    }

    /// <summary>
    /// 查找好友协议
    /// </summary>
    public class LJFriendSearchProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 查找ID(同CharID)
        /// </summary>
        public string SearchId { get; set; }
    }

    /// <summary>
    /// 获取体力奖励详情
    /// </summary>
    public class LJFriendGetAwardInfosProtocol : LJClientSendProtocolBase { }

    /// <summary>
    /// 领取体力协议
    /// </summary>
    public class LJFriendGetAwardProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 体力之星
        /// </summary>
        public string FriendId { get; set; }

        /// <summary>
        /// 货币类型
        /// </summary>
        public LJMoneyTypeEnum MoneyType { get; set; }
    }

    /// <summary>
    /// 一键领取体力
    /// </summary>
    public class LJFriendGetAwardMoreProtocol : LJClientSendProtocolBase { }

    /// <summary>
    /// 获得协议ID
    /// </summary>
    public class LJFriendGetRequestInfosProtocol : LJClientSendProtocolBase { }

    /// <summary>
    /// 处理协议
    /// </summary>
    public class LJFriendRequestOperateProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// reuest id
        /// </summary>
        public string RequestId { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public LJFriendRequestOpt RequestOpt { get; set; }
    }

    /// <summary>
    /// 全部处理协议
    /// </summary>
    public class LJFriendAllRequestOptProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        public LJFriendRequestOpt RequestOpt { get; set; }
    }

    /// <summary>
    /// 领取一次性任务奖励
    /// </summary>
    public class LJGetMasterTaskAwardProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 任务的ID配置
        /// </summary>
        public int TaskId { get; set; }
    }

    /// <summary>
    /// 领取每日任务奖励
    /// </summary>
    public class LJGetDailyTaskAwardProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 任务配置ID
        /// </summary>
        public int TaskId { get; set; }
    }

    /// <summary>
    /// 通知服务器状态发生变化
    /// </summary>
    public class LJUserStateChangeProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 角色ID
        /// </summary>
        public string CharId { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public LJOnlineState OnlineState { get; set; }

        /// <summary>
        /// ip
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// 最新的手机类型
        /// </summary>
        public string MachineType { get; set; }
    }
}
