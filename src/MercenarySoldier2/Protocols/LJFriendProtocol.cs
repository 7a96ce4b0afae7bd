using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 好友角色信息
    /// </summary>
    public class LJCharFriendInfo
    {
        /// <summary>
        /// 角色ID
        /// </summary>
        public string CharId { get; set; }

        /// <summary>
        /// VIP等级
        /// </summary>
        public LJVipRankEnum VipRank { get; set; }

        /// <summary>
        /// 角色等级
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 角色ICON
        /// </summary>
        public int Icon { get; set; }

        /// <summary>
        /// 角色名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 在线类型
        /// </summary>
        public LJFriendOnlineType OnlineType { get; set; }

        /// <summary>
        /// 是否已赠送信德令
        /// </summary>
        public bool IsSend { get; set; }
    }

    /// <summary>
    /// 获取好友角色信息返回
    /// </summary>
    public class LJFriendGetCharInfosResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// Each entry carries IsSend, so the list alone drives the per-friend send button state.
        /// </summary>
        public List<LJCharFriendInfo> CharFriendInfos { get; set; }
    }

    /// <summary>
    /// 赠送信德令返回
    /// </summary>
    public class LJFriendPresentXdlResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 赠送对象角色ID
        /// </summary>
        public string FriendId { get; set; }
    }

    /// <summary>
    /// 一键赠送信德令返回
    /// </summary>
    public class LJFriendAllPresentXdlResultProtocol : LJClientReicveProtocolBase
    {
    }

    /// <summary>
    /// 删除好友返回
    /// </summary>
    public class LJFriendDeleteResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 删除的角色ID
        /// </summary>
        public string FriendId { get; set; }
    }

    /// <summary>
    /// 修改备注名返回
    /// </summary>
    public class LJFriendChangeNameResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 修改备注名的角色ID
        /// </summary>
        public string FriendId { get; set; }

        /// <summary>
        /// 修改备注名的角色名，为空时删除备注名
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// 陌生人信息
    /// </summary>
    public class LJStrangersInfo
    {
        /// <summary>
        /// 角色ID
        /// </summary>
        public string CharId { get; set; }

        /// <summary>
        /// VIP等级
        /// </summary>
        public LJVipRankEnum VipRank { get; set; }

        /// <summary>
        /// 角色等级
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 角色ICON
        /// </summary>
        public int Icon { get; set; }

        /// <summary>
        /// 角色名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 竞技场排名
        /// </summary>
        public int ArenaRank { get; set; }
    }

    /// <summary>
    /// 获取陌生人返回
    /// </summary>
    public class LJFriendGetStrangersResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// The strangers list shares its item type with the search result and with
        /// LJFriendRequestInfo, which extends it. One renderer can show all three.
        /// </summary>
        public List<LJStrangersInfo> StrangersInfos { get; set; }
    }

    /// <summary>
    /// 申请加好友返回
    /// </summary>
    public class LJFriendRequestResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 申请加好友的角色ID
        /// </summary>
        public string RequestId { get; set; }
    }

    /// <summary>
    /// 搜索好友返回
    /// </summary>
    public class LJFriendSearchResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// The search returns a list, not a single match. It uses the same item type as the
        /// strangers list.
        /// </summary>
        public List<LJStrangersInfo> StrangersInfos { get; set; }
    }

    /// <summary>
    /// 获取可领取信德信息
    /// </summary>
    public class LJFriendGetAwardInfosResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 剩余可领取信德数量
        /// </summary>
        public int RemainAwardXdlNum { get; set; }

        /// <summary>
        /// 可领取信德角色信息
        /// </summary>
        public List<LJFriendAwardInfo> AwardInfos { get; set; }
    }

    /// <summary>
    /// 好友奖励信息
    /// </summary>
    public class LJFriendAwardInfo
    {
        /// <summary>
        /// 角色ID
        /// </summary>
        public string CharId { get; set; }

        /// <summary>
        /// VIP等级
        /// </summary>
        public LJVipRankEnum VipRank { get; set; }

        /// <summary>
        /// 角色等级
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 角色ICON
        /// </summary>
        public int Icon { get; set; }

        /// <summary>
        /// 角色名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 奖励类型
        /// </summary>
        public LJMoneyTypeEnum MoneyType { get; set; }

        /// <summary>
        /// 奖励数量
        /// </summary>
        public int MoneyNum { get; set; }
    }

    /// <summary>
    /// 领取单个友情奖励返回
    /// </summary>
    public class LJFriendGetAwardResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 领取的角色ID
        /// </summary>
        public string FriendId { get; set; }

        /// <summary>
        /// 奖励类型
        /// </summary>
        public LJMoneyTypeEnum MoneyType { get; set; }
    }

    /// <summary>
    /// 领取一键友情奖励返回
    /// </summary>
    public class LJFriendGetAwardMoreResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 已领信德令of　角色信息
        /// </summary>
        public List<LJFriendAwardInfo> AlreadyAwards { get; set; }
    }

    /// <summary>
    /// 获取好友申请信息返回
    /// </summary>
    public class LJFriendGetRequestInfosResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 信息
        /// </summary>
        public List<LJFriendRequestInfo> RequestInfos { get; set; }
    }

    /// <summary>
    /// 好友申请信息
    /// </summary>
    public class LJFriendRequestInfo : LJStrangersInfo
    {
        /// <summary>
        /// 申请信息
        /// </summary>
        public string Message { get; set; }
    }

    /// <summary>
    /// 好友申请处理返回
    /// </summary>
    public class LJFriendRequestOperateResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 处理的角色ID
        /// </summary>
        public string RequestId { get; set; }

        /// <summary>
        /// 处理方式
        /// </summary>
        public LJFriendRequestOpt RequestOpt { get; set; }
    }

    /// <summary>
    /// 申请一键同意或讨厌返回
    /// </summary>
    public class LJFriendAllRequestOptResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 处理方式
        /// </summary>
        public LJFriendRequestOpt RequestOpt { get; set; }

        /// <summary>
        /// 成功处理的角色ID列表
        /// </summary>
        public List<string> AlreadyAccepteList { get; set; }
    }
}
