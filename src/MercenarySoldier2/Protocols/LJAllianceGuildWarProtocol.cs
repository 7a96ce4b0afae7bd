using System;
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 军团战 (云中城) 战况信息
    /// </summary>
    public class LJAllianceWarInfo
    {
        /// <summary>
        /// 当前挑战的副本ID
        /// </summary>
        public int ChapterId { get; set; }

        /// <summary>
        /// 开启时间
        /// </summary>
        public DateTime OpenTime { get; set; }

        /// <summary>
        /// 当前任务ID
        /// </summary>
        public int CurMissionId { get; set; }

        /// <summary>
        /// 当前关卡位置
        /// </summary>
        public Int16 CurFrag { get; set; }

        /// <summary>
        /// 剩余血量
        /// </summary>
        public long CurFragRemainHp { get; set; }
    }

    /// <summary>
    /// 角色战斗信息基础
    /// </summary>
    public class LJFighterInfoBase
    {
        /// <summary>
        /// 唯一ID
        /// </summary>
        public string CharId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string CharName { get; set; }

        /// <summary>
        /// 等级
        /// </summary>
        public Int16 CharLevel { get; set; }

        /// <summary>
        /// Vip等级
        /// </summary>
        public LJVipRankEnum VipRank { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public int CharIconId { get; set; }

        /// <summary>
        /// 军团名
        /// </summary>
        public string AllianceName { get; set; }
    }

    /// <summary>
    /// 角色战斗信息（伤害版）
    /// </summary>
    public class LJFighterDamageInfo
    {
        /// <summary>
        /// 角色信息（精简）
        /// </summary>
        public LJFighterInfoBase FighterInfo { get; set; }

        /// <summary>
        /// 最后一次伤害时间
        /// </summary>
        public DateTime DamageTime { get; set; }

        /// <summary>
        /// 总伤害
        /// </summary>
        public int DamageValue { get; set; }

        /// <summary>
        /// 序列化的阵型英雄信息
        /// </summary>
        public string LineupHeros { get; set; }
    }

    /// <summary>
    /// 当前挑战信息
    /// </summary>
    public class LJCurPlayerInfo
    {
        /// <summary>
        /// 角色战斗信息
        /// </summary>
        public LJFighterInfoBase FighterInfo
        {
            // Several other members depend on this value, starting with CharId below.
            get; set;
        }

        /// <summary>
        /// 角色ID
        /// </summary>
        public string CharId
        {
            // CharId is read through FighterInfo. It throws NullReferenceException whenever
            // FighterInfo is null, including on a freshly constructed instance.
            get { return FighterInfo.CharId; }
            // The setter is empty, so any value assigned to CharId, including one a deserializer
            // writes, is discarded. Set FighterInfo instead.
            private set { }
        }

        /// <summary>
        /// 进入时间
        /// </summary>
        public DateTime EnterTime { get; set; }

        /// <summary>
        /// 战斗中
        /// </summary>
        public bool IsFighting { get; set; }
    }

    /// <summary>
    /// 物品分配记录
    /// </summary>
    public class LJGoodsAssignRecord
    {
        /// <summary>
        /// 物品ID
        /// </summary>
        public int GoodsId { get; set; }

        /// <summary>
        /// 角色名
        /// </summary>
        public string CharName { get; set; }

        /// <summary>
        /// 分配人员名
        /// </summary>
        public string AssignerName { get; set; }

        /// <summary>
        /// 分配时间
        /// </summary>
        public DateTime AssignTime { get; set; }
    }

    /// <summary>
    /// 军团战奖励物品信息
    /// </summary>
    public class LJAllianceWarGoodsInfo
    {
        /// <summary>
        /// 物品ID
        /// </summary>
        public int ItemId { get; set; }

        /// <summary>
        /// 剩余物品数量
        /// </summary>
        public int RemainNum { get; set; }
    }

    /// <summary>
    /// 军团战副本信息列表
    /// </summary>
    public class LJAllianceWarInfosResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 军团战副本信息列表
        /// </summary>
        public List<LJAllianceWarInfo> AllianceWarInfos { get; set; }

        /// <summary>
        /// 挑战次数,k副本ID, value挑战次数
        /// </summary>
        public Dictionary<string, int> ChallengeTimes { get; set; }

        /// <summary>
        /// 下次可分配物品时间
        /// </summary>
        public DateTime NextAssignTime { get; set; }

        /// <summary>
        /// 下次自动更新分配剩余物品
        /// </summary>
        public DateTime NextAutoAssignTime { get; set; }
    }

    /// <summary>
    /// 当前挑战角色信息返回
    /// </summary>
    public class LJAllianceWarCurFighterInfoResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 查询的副本ID
        /// </summary>
        public int ChapterId { get; set; }

        /// <summary>
        /// 挑战状态
        /// </summary>
        public string Accepter { get; set; }

        /// <summary>
        /// 当前挑战者信息
        /// </summary>
        public LJCurPlayerInfo CurPlayerInfo { get; set; }
    }

    /// <summary>
    /// 军团战角色战斗排行请求返回
    /// </summary>
    public class LJAllianceWarDamageRankingResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 所查询的副本ID
        /// </summary>
        public int ChapterId { get; set; }

        /// <summary>
        /// 角色伤害排行
        /// </summary>
        public List<LJFighterDamageInfo> FighterDamageInfos { get; set; }
    }

    /// <summary>
    /// 军团战角色战斗历史列表查询请求返回
    /// </summary>
    public class LJAllianceWarDamageListResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 所查询的副本ID
        /// </summary>
        public int ChapterId { get; set; }

        /// <summary>
        /// 所查询的关卡ID
        /// </summary>
        public int MissionId { get; set; }

        /// <summary>
        /// 角色伤害排行
        /// </summary>
        public List<LJFighterDamageInfo> FighterDamageInfos { get; set; }
    }

    /// <summary>
    /// 请求军团战物品信息返回
    /// </summary>
    public class LJAllianceWarGoodsInfoResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 物品信息
        /// </summary>
        public List<LJAllianceWarGoodsInfo> GoodsInfos { get; set; }

        /// <summary>
        /// 申请列表,key=goodsId , value = 申请次数，为0时申请排名
        /// </summary>
        public Dictionary<string, int> ApplyNum { get; set; }

        /// <summary>
        /// 物品ID
        /// </summary>
        public int GoodsId { get; set; }

        /// <summary>
        /// 申请排名
        /// </summary>
        public int ApplyRanking { get; set; }
    }

    /// <summary>
    /// 军团战物品申请信息返回
    /// </summary>
    public class LJAllianceWarGoodsApplyListResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 所查询的物品ID
        /// </summary>
        public int GoodsId { get; set; }

        /// <summary>
        /// 申请的角色列表
        /// </summary>
        public List<LJFighterInfoBase> GoodsApplyList { get; set; }
    }

    /// <summary>
    /// 军团战物品分配记录返回
    /// </summary>
    public class LJAllianceWarAssignRecordResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        ///  [0]那某某人分配了XXx装备和若干个虚线令图片给XXX
        ///  [1]第二个xxx同上
        /// </summary>
        public List<string> GoodsAssignRecord { get; set; }
    }

    /// <summary>
    /// 军团战申请奖励物品返回
    /// </summary>
    public class LJAllianceWarApplyGoodsResultProtocol : LJClientReicveProtocolBase
    {
    }

    /// <summary>
    /// 开启军团战返回
    /// </summary>
    public class LJAllianceWarOpenResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 军团战状态信息
        /// </summary>
        public LJAllianceWarInfo AllianceWarInfo { get; set; }
    }

    /// <summary>
    /// 分配军团战物品返回
    /// </summary>
    public class LJAllianceWarAssignGoodsResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 下次可分配物品时间
        /// </summary>
        public DateTime NextAssignTime { get; set; }
    }

    /// <summary>
    /// 军团战副本重置成功返回
    /// </summary>
    public class LJAllianceWarResetResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 军团战状态标记信息
        /// </summary>
        public LJAllianceWarInfo AllianceWarInfo { get; set; }
    }

    /// <summary>
    /// 进入军团战返回
    /// </summary>
    public class LJAllianceFightEnterResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 标记是否首次请求返回消息
        /// </summary>
        public DateTime FirstTime { get; set; }
    }

    /// <summary>
    /// 挑战战场boss发送
    /// </summary> 
    public class LJAllianceFightPrepareResultProtocol : LJFightePrepareResultBaseProtocol
    {
        /// <summary>
        /// 战斗胜利掉落物品信息
        /// </summary>
        public List<LJFightDropItem> PlayerDropItems;

        /// <summary>
        /// 击杀最后一击掉落物品信息
        /// </summary>
        public List<LJFightDropItem> GuildDropItems;
    }

    /// <summary>
    /// 军团战战斗结束返回消息体 
    /// </summary>
    public class LJAllianceFighteEndResultProtocol : LJFightEndResultBaseProtocol
    {
        /// <summary>
        /// 挑战者角色id
        /// </summary>
        public string Accepter { get; set; }

        /// <summary>
        /// 伤害值
        /// </summary>
        public int DamageValue { get; set; }

        /// <summary>
        /// 可获得的金币
        /// </summary>
        public int Gold { get; set; }
    }

    /// <summary>
    /// 获取军团战战报信息，战斗速度，结束标记
    /// </summary>
    public class LJAllianceFightInfoResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 战斗速度
        /// </summary>
        public int RandomSpeed { get; set; }

        /// <summary>
        /// 挑战者角色id
        /// </summary>
        public string Challenger { get; set; }

        /// <summary>
        /// 挑战者角色id
        /// </summary>
        public string Accepter { get; set; }

        /// <summary>
        /// 战斗序列json (s)
        /// </summary>
        public string FightEnd { get; set; }
    }
}
