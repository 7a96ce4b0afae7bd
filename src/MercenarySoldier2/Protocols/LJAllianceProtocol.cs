using System;
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 军团信息
    /// </summary>
    public class LJAllianceInfo
    {
        /// <summary>
        /// 主键编号
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 军团名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 徽标ID（客户端资源ID）
        /// </summary>
        public int LogoId { get; set; }

        /// <summary>
        /// 军团等级
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 军团成员数
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// 宣言
        /// </summary>
        public string Manifesto { get; set; }

        /// <summary>
        /// 招募限等级
        /// </summary>
        public int JoinLevel { get; set; }

        /// <summary>
        /// 军团加入方式
        /// </summary>
        public LJAllianceSettingType AllianceType { get; set; }
    }

    /// <summary>
    /// 军团数据
    /// </summary>
    public class LJAllianceData
    {
        /// <summary>
        /// 唯一军团ID
        /// </summary>
        public int Alliance { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 宣言
        /// </summary>
        public string Notice { get; set; }

        /// <summary>
        /// 标志资源ID
        /// </summary>
        public int LogoId { get; set; }

        /// <summary>
        /// 加入等级限制
        /// </summary>
        public int JoinLevel { get; set; }

        /// <summary>
        /// 加入方式
        /// </summary>
        public LJAllianceSettingType JoinType { get; set; }

        /// <summary>
        /// 等级
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 军团活力值
        /// </summary>
        public int ActivityValue { get; set; }

        /// <summary>
        /// 剩余可膜拜次数（即今日还可以膜拜的次数）
        /// </summary>
        public int RemainWorshipNum { get; set; }

        /// <summary>
        /// 成员
        /// </summary>
        public List<LJCharAlliacneInfo> CharAlliacneInfos { get; set; }
    }

    /// <summary>
    /// 军团成员信息
    /// </summary>
    public class LJCharAlliacneInfo
    {
        /// <summary>
        /// 角色唯一ID
        /// </summary>
        public string CharId { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public int LogoId { get; set; }

        /// <summary>
        /// 角色名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 角色等级
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// VIP等级
        /// </summary>
        public LJVipRankEnum VipRank { get; set; }

        /// <summary>
        /// 职位
        /// </summary>
        public LJAllianceJobType JobType { get; set; }

        /// <summary>
        /// 加入时间
        /// </summary>
        public DateTime JoinTime { get; set; }
    }

    /// <summary>
    /// 军团申请消息
    /// </summary>
    public class LJRequestInfo
    {
        /// <summary>
        /// 头像
        /// </summary>
        public int LogoId { get; set; }

        /// <summary>
        /// 角色唯一ID
        /// </summary>
        public string CharId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 角色等级
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 放置值
        /// </summary>
        public int FightValue { get; set; }

        /// <summary>
        /// VIP等级
        /// </summary>
        public LJVipRankEnum VipRank { get; set; }
    }

    /// <summary>
    /// 军团信息列表返回
    /// </summary>
    public class LJAllianceGetInfosResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 军团信息列表
        /// </summary>
        public List<LJAllianceInfo> AllianceInfos { get; set; }
    }

    /// <summary>
    /// 军团数据请求返回
    /// </summary>
    public class LJAllianceGetDataResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 军团概要信息
        /// </summary>
        public LJAllianceData AllianceData { get; set; }

        /// <summary>
        /// 搜索角色信息
        /// </summary>

        public int Contribution { get; set; }
        /// <summary>
        /// 角色所在军团添加信息（未加入军团返回0）
        /// </summary>

        public int PlayerContribution { get; set; }
    }

    /// <summary>
    /// 军团名MD搜索返回
    /// </summary>
    public class LJAllianceSearchResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 军团信息
        /// </summary>
        public LJAllianceInfo AllianceInfo { get; set; }
    }

    /// <summary>
    /// 军团申请处理返回
    /// </summary>
    public class LJAllicanceGetRequestListResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 神奇申请列表
        /// </summary>
        public List<LJRequestInfo> RequestInfos { get; set; }
    }

    /// <summary>
    /// 军团申请处理返回
    /// </summary>
    public class LJAllianceRequestOperateResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 处理的申请ID
        /// </summary>
        public string RequestId { get; set; }

        /// <summary>
        /// 处理方法
        /// </summary>
        public LJRequestType RequestType { get; set; }
    }

    /// <summary>
    /// 军团申请处理返回
    /// </summary>
    public class LJAllianceManifestoReworkResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 新的军团宣言
        /// </summary>
        public string NewManifesto { get; set; }
    }

    /// <summary>
    /// 军团申请处理返回
    /// </summary>
    public class LJAllianceSettingResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 徽标id
        /// </summary>
        public int LogoId { get; set; }

        /// <summary>
        /// 修改后的军团类型
        /// </summary>
        public LJAllianceSettingType SettingType { get; set; }

        /// <summary>
        /// 等级限制
        /// </summary>
        public int MinLevelLimit { get; set; }
    }

    /// <summary>
    /// 创建军团返回
    /// </summary>
    public class LJAllianceCreateResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// AllianceId and AllianceName are public fields, unlike the auto-properties used elsewhere
        /// in these messages. A serializer set to map only properties would leave them at 0 and
        /// null.
        /// </summary>
        public int AllianceId;
        public string AllianceName;
    };

    /// <summary>
    /// 解散军团返回
    /// </summary>
    public class LJAllianceDisbandResultProtocol : LJClientReicveProtocolBase { };

    /// <summary>
    /// 加入军团返回
    /// </summary>
    public class LJAllianceJoinResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// These two are also fields, while JoinType next to them is a property. A serializer that
        /// maps only properties would fill JoinType but not these.
        /// </summary>
        public int AllianceId;
        public string AllianceName;
        /// <summary>
        /// This is the alliance's join setting, of type LJAllianceSettingType, the same type used
        /// by LJAllianceInfo.AllianceType and LJAllianceData.JoinType.
        /// </summary>
        public LJAllianceSettingType JoinType { get; set; }
    };

    /// <summary>
    /// 退出军团返回
    /// </summary>
    public class LJAllianceExitResultProtocol : LJClientReicveProtocolBase { };

    /// <summary>
    /// 踢军团成员返回
    /// </summary>
    public class LJAllianceKickResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 被踢角色ID
        /// </summary>
        public string KickCharId { get; set; }
    }

    /// <summary>
    /// 转换军团长返回
    /// </summary>
    public class LJAllianceHandOverResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 新军团长的角色ID
        /// </summary>
        public string NewChairmanId { get; set; }
    }

    /// <summary>
    /// 任命长老/卸任长老返回
    /// </summary>
    public class LJAlliancePresbyterOptResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 目标角色ID
        /// </summary>
        public string PresbyterId { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public LJPresbyterOptType OptType { get; set; }
    }

    /// <summary>
    /// 军团膜拜返回
    /// </summary>
    public class LJAllianceWorshipResultProtocol : LJClientReicveProtocolBase { };

    /// <summary>
    /// 领取军团膜拜奖励返回
    /// </summary>
    public class LJAllianceGetWorshipAwardResultProtocol : LJClientReicveProtocolBase { };
}
