namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 创建联盟
    /// </summary>
    public class LJAllianceCreateProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 名字
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Logo
        /// </summary>
        public int LogoId { get; set; }
    }
    /// <summary>
    /// 查找联盟的请求
    /// </summary>
    public class LJAllianceSearchProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// This is an int alliance ID, not a string like the character IDs used elsewhere.
        /// </summary>
        public int AllianceId { get; set; }
    }

    /// <summary>
    /// 编一联盟宣言
    /// </summary>
    public class LJAllianceManifestoReworkProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 新的宣言
        /// </summary>
        public string NewManifesto { get; set; }
    }

    /// <summary>
    /// 设置联盟信息
    /// </summary>
    public class LJAllianceSettingProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// Sent together with SettingType and MinLevelLimit in one request. All three fields are
        /// always sent, even when only one is being changed.
        /// </summary>
        public int LogoId { get; set; }

        /// <summary>
        /// This selects which alliance setting the request changes.
        /// </summary>
        public LJAllianceSettingType SettingType { get; set; }

        /// <summary>
        /// A level threshold as an int. It stays 0 when it is not assigned.
        /// </summary>
        public int MinLevelLimit { get; set; }
    }

    /// <summary>
    /// 加入联盟
    /// </summary>
    public class LJAllianceJoinProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// This is the same int alliance ID form used by LJAllianceSearchProtocol.
        /// </summary>
        public int AllianceId { get; set; }
    }
    /// <summary>
    /// 请求处理
    /// </summary>
    public class LJAllianceRequestOperateProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// The ID of the join request being handled. It is a string, unlike the int alliance IDs.
        /// </summary>
        public string RequestId { get; set; }

        /// <summary>
        /// This chooses how the request named by RequestId is handled.
        /// </summary>
        public LJRequestType RequestType { get; set; }
    }

    /// <summary>
    /// 踢人
    /// </summary>
    public class LJAllianceKickProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// The member to remove, given as a string character ID.
        /// </summary>
        public string KickCharId { get; set; }
    }

    /// <summary>
    /// 转让会长
    /// </summary>
    public class LJAllianceHandOverProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// The member who receives the chairman role, given as a string character ID.
        /// </summary>
        public string NewChairmanId { get; set; }
    }

    /// <summary>
    /// 长老操作
    /// </summary>
    public class LJAlliancePresbyterOptProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 操作的普通成员Id
        /// </summary>
        public string PresbyterId { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public LJPresbyterOptType OptType { get; set; }
    }


    /// <summary>
    /// 顶礼膜拜协议
    /// </summary>
    public class LJAllianceWorshipProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 顶礼膜拜的人
        /// </summary>
        public string WorshipId { get; set; }

        /// <summary>
        /// 每总膜拜类型
        /// </summary>
        public LJAllianceWorshipType WorshipType { get; set; }
    }   

    /// <summary>
    /// 联盟基地协议
    /// </summary>
    public class LJAllianceWarBaseProtocol : LJClientSendProtocolBase
    {
      /// <summary>
      /// Every war request that derives from this class inherits ChapterId. The subclasses add only
      /// mission or goods IDs on top of it.
      /// </summary>
      public int ChapterId { get; set;}
     
    }

    /// <summary>
    /// 获取攻打联盟基地那一关的玩家
    /// </summary>
    public class LJAllianceWarCurFighterInfoProtocol : LJAllianceWarBaseProtocol { }

    /// <summary>
    /// 关卡伤害排名
    /// </summary>
    public class LJAllianceWarDamageRankingProtocol : LJAllianceWarBaseProtocol { }

    /// <summary>
    /// 某一关卡的玩家获得伤害信息
    /// </summary>
    public class LJAllianceWarDamageListProtocol : LJAllianceWarBaseProtocol
    {
       /// <summary>
       /// Together with the inherited ChapterId, this names one mission inside a chapter.
       /// </summary>
       public int MissionId { get; set; }
    }

    /// <summary>
    /// 获取物资点信息
    /// </summary>
    public class LJAllianceWarGoodsInfoProtocol : LJClientSendProtocolBase
    {
        
    }
    /// <summary>
    /// 物资申请列表
    /// </summary>
    public class LJAllianceWarGoodsApplyListProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// This class derives straight from LJClientSendProtocolBase, so it carries no ChapterId,
        /// unlike LJAllianceWarApplyGoodsProtocol.
        /// </summary>
        public int GoodsId { get; set; }
    }

    /// <summary>
    /// 开启某一章宝箱协议
    /// </summary>
    public class LJAllianceWarOpenProtocol : LJAllianceWarBaseProtocol { }

    /// <summary>
    /// 重置某一关协议
    /// </summary>
    public class LJAllianceWarResetProtocol : LJAllianceWarBaseProtocol { }

    /// <summary>
    /// 进入某一关
    /// </summary>
    public class LJAllianceFightEnterProtocol : LJAllianceWarBaseProtocol 
    {
       /// <summary>
       /// Together with the inherited ChapterId, this names the mission to enter.
       /// </summary>
       public int MissionId { get; set; }
    }

    /// <summary>
    /// 申请物资
    /// </summary>
    public class LJAllianceWarApplyGoodsProtocol : LJAllianceWarBaseProtocol
    {
        /// <summary>
        /// This request also inherits ChapterId, unlike LJAllianceWarGoodsApplyListProtocol.
        /// </summary>
        public int GoodsId { get; set; }
    }

    /// <summary>
    /// 请求进入战斗
    /// </summary>
    public class LJAllianceFightPrepareProtocol : LJFightPrepareBase
    {
        /// <summary>
        /// This class derives from LJFightPrepareBase, not LJAllianceWarBaseProtocol, so it
        /// declares ChapterId itself.
        /// </summary>
        public int ChapterId { get; set;}
    }

    /// <summary>
    /// 军长分配物资
    /// </summary>
    public class LJAllianceWarAssignGoodsProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 物资Id 
        /// </summary>
        public int GoodsId { get; set; }

        /// <summary>
        /// 成员Id
        /// </summary>
        public string CharId { get; set; }
    }

    /// <summary>
    /// 获取联盟战信息
    /// </summary>
    public class LJAllianceWarInfoProtocol : LJClientSendProtocolBase { }

    /// <summary>
    /// 获取物资分配记录
    /// </summary>
    public class LJAllianceWarAssignRecordProtocol : LJClientSendProtocolBase { }



}
