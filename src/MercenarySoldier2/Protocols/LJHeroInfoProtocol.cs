/*
 * Carries hero data the client receives: LJHeroInfoBase holds id, level, experience and star
 * pieces, LJHeroInfo extends it with quality, star, equipment, skills and exclusive equipment, and
 * there is one result class per hero operation. Each operation result names its hero by HeroId and
 * carries a few values rather than a full LJHeroInfo; only LJHeroInfosResultProtocol sends whole
 * heroes. The dictionaries use string keys for positions and skill types although those are enums
 * in the operation results. No constructor sets anything, so lists, dictionaries and nested
 * objects start as null.
 */
using System;
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 英雄的基本信息 (等级, 经验变动时只传这些)
    /// </summary>
    public class LJHeroInfoBase
    {
        public LJHeroInfoBase()
        {
        }

        /// <summary>
        /// Matched by the HeroId field that each operation result below carries.
        /// </summary>
        public int HeroId
        {
            get;
            set;
        }

        public int Level
        {
            get;
            set;
        }

        public int Exp
        {
            get;
            set;
        }

        /// <summary>
        /// Also returned by LJHeroImproveStarPieceResultProtocol together with the new Star.
        /// </summary>
        public int StarPiece
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 英雄的全部信息: 品级, 星级, 装备(Key为位置), 技能(Key为技能类型), 专属装备
    /// </summary>
    public class LJHeroInfo : LJHeroInfoBase
    {
        public LJHeroInfo()
        {
        }

        public LJQualityEnum Quality
        {
            get;
            set;
        }

        public LJStarEnum Star
        {
            get;
            set;
        }

        /// <summary>
        /// Keyed by a string while each value also carries its Position enum, so the slot is given
        /// twice; LJHeroPutOnEquipmentResultProtocol and LJHeroEquipEnhanceResultProtocol name the
        /// slot only by the enum (Pos).
        /// </summary>
        public Dictionary<string, LJHeroEquipInfo> EquipInfos
        {
            get;
            set;
        }

        /// <summary>
        /// Keys are strings while LJHeroSkillUpResultProtocol names the skill type as
        /// LJSkillTypeEnum, so matching an update to this dictionary needs a conversion from the
        /// enum to the string key.
        /// </summary>
        public Dictionary<string, LJHeroSkillInfo> SkillInfos
        {
            get;
            set;
        }

        /// <summary>
        /// Null unless set, as no constructor creates it.
        /// </summary>
        public LJHeroExclusiveInfo ExclusiveInfo
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 英雄身上的装备
    /// </summary>
    public class LJHeroEquipInfo
    {
        public LJHeroEquipInfo()
        {
        }

        public int Config
        {
            get;
            set;
        }

        /// <summary>
        /// The same quantity that LJHeroEquipEnhanceResultProtocol returns as Exp for one position.
        /// </summary>
        public int EnhanceExp
        {
            get;
            set;
        }

        public LJEquipmentPositionEnum Position
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 英雄的技能
    /// </summary>
    public class LJHeroSkillInfo
    {
        public LJHeroSkillInfo()
        {
        }

        public int ConfigId
        {
            get;
            set;
        }

        /// <summary>
        /// A short here, while LJHeroSkillUpResultProtocol.Level is an int, so copying from that
        /// reply needs an explicit cast.
        /// </summary>
        public short Level
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 英雄的专属装备
    /// </summary>
    public class LJHeroExclusiveInfo
    {
        public LJHeroExclusiveInfo()
        {
        }

        public LJEquipmentEnum EquipEnum
        {
            get;
            set;
        }

        public int StrengthRank
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 英雄列表结果
    /// </summary>
    public class LJHeroInfosResultProtocol : LJClientReicveProtocolBase
    {
        public LJHeroInfosResultProtocol()
        {
        }

        public List<LJHeroInfo> HeroInfos
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 英雄升品结果
    /// </summary>
    public class LJHeroImproveQualityResultProtocol : LJClientReicveProtocolBase
    {
        public LJHeroImproveQualityResultProtocol()
        {
        }

        public int HeroId
        {
            get;
            set;
        }

        public LJQualityEnum Quality
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 英雄升星结果
    /// </summary>
    public class LJHeroImproveStarResultProtocol : LJClientReicveProtocolBase
    {
        public LJHeroImproveStarResultProtocol()
        {
        }

        public int HeroId
        {
            get;
            set;
        }

        public LJStarEnum Star
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 英雄升星(碎片)结果
    /// </summary>
    public class LJHeroImproveStarPieceResultProtocol : LJClientReicveProtocolBase
    {
        public LJHeroImproveStarPieceResultProtocol()
        {
        }

        public int HeroId
        {
            get;
            set;
        }

        public LJStarEnum Star
        {
            get;
            set;
        }

        public int StarPiece
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 穿装备结果
    /// </summary>
    public class LJHeroPutOnEquipmentResultProtocol : LJClientReicveProtocolBase
    {
        public LJHeroPutOnEquipmentResultProtocol()
        {
        }

        public int HeroId
        {
            get;
            set;
        }

        /// <summary>
        /// The equipment is given by EquipId here, while a worn LJHeroEquipInfo holds Config.
        /// </summary>
        public int EquipId
        {
            get;
            set;
        }

        public LJEquipmentPositionEnum Pos
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 装备强化结果
    /// </summary>
    public class LJHeroEquipEnhanceResultProtocol : LJClientReicveProtocolBase
    {
        public LJHeroEquipEnhanceResultProtocol()
        {
        }

        public int HeroId
        {
            get;
            set;
        }

        public LJEquipmentPositionEnum Pos
        {
            get;
            set;
        }

        /// <summary>
        /// Corresponds to LJHeroEquipInfo.EnhanceExp of the slot named by Pos.
        /// </summary>
        public int Exp
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 技能升级结果
    /// </summary>
    public class LJHeroSkillUpResultProtocol : LJClientReicveProtocolBase
    {
        public LJHeroSkillUpResultProtocol()
        {
        }

        public int HeroId
        {
            get;
            set;
        }

        public LJSkillTypeEnum SkillType
        {
            get;
            set;
        }

        public int SkillId
        {
            get;
            set;
        }

        public int Level
        {
            get;
            set;
        }

        public int SkillPoint
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, unlike the other DateTime fields in these protocols, so null here is a
        /// separate value from DateTime.MinValue.
        /// </summary>
        public DateTime? SkillPointRecoveryTime
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 一键穿装备结果: 新穿上的装备, Key为位置, Value为装备Id
    /// </summary>
    public class LJHeroAutoPutOnEquResultProtocol : LJClientReicveProtocolBase
    {
        public LJHeroAutoPutOnEquResultProtocol()
        {
        }

        public int HeroId
        {
            get;
            set;
        }

        /// <summary>
        /// String keys again stand for positions, as in EquipInfos, and the int values are
        /// equipment ids.
        /// </summary>
        public Dictionary<string, int> AddEquipments
        {
            get;
            set;
        }
    }
}
