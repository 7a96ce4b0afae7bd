/*
 * Carries the replies of the exclusive-equipment feature: material counts, composing, upgrading
 * and strengthening, and robbing targets (which may be robots) for material chips, along with
 * records of robberies. Helper classes hold one material, one target or one record; the result
 * classes derive from LJClientReicveProtocolBase, except the rob fight-end result, which derives
 * from LJFightEndResultBaseProtocol. LJExclusiveRobResultProtocol nests both a fight-prepare and a
 * fight-end result, so one reply can cover a whole rob. No constructor sets anything.
 */
using System;
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 专属装备材料
    /// </summary>
    public class LJMaterialDetail
    {
        public LJMaterialDetail()
        {
        }

        /// <summary>
        /// The material's id is not here; it is the dictionary key in
        /// LJExclusiveGetMaterialDetailsResultProtocol.
        /// </summary>
        public int Number
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 可抢夺的对象
    /// </summary>
    public class LJRobableInfo
    {
        public LJRobableInfo()
        {
        }

        /// <summary>
        /// Besides Icon, the only number on a target; the class holds no name or id.
        /// </summary>
        public int Index
        {
            get;
            set;
        }

        public int Icon
        {
            get;
            set;
        }

        public int FightValue
        {
            get;
            set;
        }

        public bool IsRobot
        {
            get;
            set;
        }

        /// <summary>
        /// A string, the same type as WarCharInfo on LJArenaCharInfo.
        /// </summary>
        public string WarCharInfo
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 抢夺记录
    /// </summary>
    public class LJRobRecodeInfo
    {
        public LJRobRecodeInfo()
        {
        }

        public DateTime RecodeTime
        {
            get;
            set;
        }

        public string RobberName
        {
            get;
            set;
        }

        public string TargetName
        {
            get;
            set;
        }

        /// <summary>
        /// The same kind of id as LJExclusiveRefreshResultProtocol.MaterialChipId.
        /// </summary>
        public int MaterialChipId
        {
            get;
            set;
        }

        /// <summary>
        /// A record-level counterpart of IsAutoWar on LJExclusiveRobResultProtocol.
        /// </summary>
        public bool IsAuto
        {
            get;
            set;
        }

        public int RandomSpeed
        {
            get;
            set;
        }

        /// <summary>
        /// Both sides' fight data are kept as strings, the robber here and the victim in
        /// VictimWarInfo.
        /// </summary>
        public string RobberWarInfo
        {
            get;
            set;
        }

        public string VictimWarInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Typed as LJFighteEndBase, a different type from LJFightEndResultBaseProtocol used by the
        /// fight-end results below; being a base type, it can hold any subclass.
        /// </summary>
        public LJFighteEndBase OperateMsg
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 专属装备材料合成结果
    /// </summary>
    public class LJExclusiveComposeResultProtocol : LJClientReicveProtocolBase
    {
        public LJExclusiveComposeResultProtocol()
        {
        }

        public int MaterialId
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 专属装备材料列表, Key为材料Id
    /// </summary>
    public class LJExclusiveGetMaterialDetailsResultProtocol : LJClientReicveProtocolBase
    {
        public LJExclusiveGetMaterialDetailsResultProtocol()
        {
        }

        /// <summary>
        /// Keys are strings although material ids are ints elsewhere (MaterialId, MaterialChipId),
        /// so a lookup by an int id needs the id turned into a string first.
        /// </summary>
        public Dictionary<string, LJMaterialDetail> MaterialDetails
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 抢夺记录结果
    /// </summary>
    public class LJExclusiveGetRobRecodeResultProtocol : LJClientReicveProtocolBase
    {
        public LJExclusiveGetRobRecodeResultProtocol()
        {
        }

        public List<LJRobRecodeInfo> RobRecodes
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 专属装备升品结果
    /// </summary>
    public class LJExclusiveImproveResultProtocol : LJClientReicveProtocolBase
    {
        public LJExclusiveImproveResultProtocol()
        {
        }

        /// <summary>
        /// The hero is named by HeroConfigId here, not by HeroId as in the hero protocols.
        /// </summary>
        public int HeroConfigId
        {
            get;
            set;
        }

        public LJEquipmentEnum EquipEnum
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 开启免战结果
    /// </summary>
    public class LJExclusiveOpenDefendResultProtocol : LJClientReicveProtocolBase
    {
        public LJExclusiveOpenDefendResultProtocol()
        {
        }

        /// <summary>
        /// The same field as DefendEndTime on LJExclusiveRobResultProtocol; unset, it is
        /// DateTime.MinValue.
        /// </summary>
        public DateTime DefendEndTime
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 刷新可抢夺对象结果
    /// </summary>
    public class LJExclusiveRefreshResultProtocol : LJClientReicveProtocolBase
    {
        public LJExclusiveRefreshResultProtocol()
        {
        }

        public int MaterialChipId
        {
            get;
            set;
        }

        /// <summary>
        /// Null unless the reply sets it; the targets belong to the chip in MaterialChipId.
        /// </summary>
        public List<LJRobableInfo> RobableInfos
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 抢夺战斗结束结果
    /// </summary>
    public class LJExclusiveRobFightEndResultProtocol : LJFightEndResultBaseProtocol
    {
        public LJExclusiveRobFightEndResultProtocol()
        {
        }

        /// <summary>
        /// Because this class derives from LJFightEndResultBaseProtocol, an instance can sit in
        /// LJExclusiveRobResultProtocol.FightEndResult.
        /// </summary>
        public bool IsRobSuccess
        {
            get;
            set;
        }

        public List<LJGoodsInfo> GoodsInfos
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 抢夺结果 (自动战斗时直接带战斗结束结果)
    /// </summary>
    public class LJExclusiveRobResultProtocol : LJClientReicveProtocolBase
    {
        public LJExclusiveRobResultProtocol()
        {
        }

        public bool IsAutoWar
        {
            get;
            set;
        }

        public bool IsRobSuccess
        {
            get;
            set;
        }

        public DateTime DefendEndTime
        {
            get;
            set;
        }

        /// <summary>
        /// Typed as the base LJFightePrepareResultProtocol, so it can also hold a subclass such as
        /// LJPVEFightePrepareResultProtocol.
        /// </summary>
        public LJFightePrepareResultProtocol FightePrepareResult
        {
            get;
            set;
        }

        /// <summary>
        /// Declared as the base type, so reading IsRobSuccess or GoodsInfos through it needs a cast
        /// to LJExclusiveRobFightEndResultProtocol; the same two values also sit directly on this
        /// reply.
        /// </summary>
        public LJFightEndResultBaseProtocol FightEndResult
        {
            get;
            set;
        }

        public List<LJGoodsInfo> GoodsInfos
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 专属装备强化结果
    /// </summary>
    public class LJExclusiveUpStarResultProtocol : LJClientReicveProtocolBase
    {
        public LJExclusiveUpStarResultProtocol()
        {
        }

        public int HeroConfigId
        {
            get;
            set;
        }

        /// <summary>
        /// Matches LJHeroExclusiveInfo.StrengthRank, paired here with the hero by HeroConfigId.
        /// </summary>
        public int StrengthRank
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 使用体力道具结果
    /// </summary>
    public class LJExclusiveUseStaminaItemResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// No fields, so only the arrival of this reply carries meaning.
        /// </summary>
        public LJExclusiveUseStaminaItemResultProtocol()
        {
        }
    }
}
