using System.Collections.Generic;

using UnityEngine;


namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 给英雄穿装备的协议
    /// </summary>
    public class LJHeroPutOnEquipmentProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 英雄ID
        /// </summary>
        public int HeroId { get; set; }

        /// <summary>
        /// 装备位置
        /// </summary>
        public LJEquipmentPositionEnum EquipPos { get; set; }

        /// <summary>
        /// 装备ID
        /// </summary>
        public int ItemId { get; set; }
    }

    /// <summary>
    /// 装备一键穿戴
    /// </summary>
    public class LJHeroAutoPutOnEquProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 英雄ID
        /// </summary>
        public int HeroId { get; set; }
    }

    /// <summary>
    /// 英雄进阶
    /// </summary>
    public class LJHeroImproveQualityProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 英雄ID
        /// </summary>
        public int HeroId { get; set; }
    }

    /// <summary>
    /// 英雄升星
    /// </summary>
    public class LJHeroImproveStarProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 英雄ID
        /// </summary>
        public int HeroId { get; set; }
    }

    /// <summary>
    /// 碎片升星
    /// </summary>
    public class LJHeroImproveStarPieceProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 英雄ID
        /// </summary>
        public int HeroId { get; set; }
    }

    /// <summary>
    /// 英雄技能升级
    /// </summary>
    public class LJHeroSkillUpProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 英雄ID
        /// </summary>
        public int HeroId { get; set; }

        /// <summary>
        /// 技能类型
        /// </summary>
        public LJSkillTypeEnum SkillType { get; set; }
    }

    /// <summary>
    /// 英雄装备强化
    /// </summary>
    public class LJHeroEquipEnhanceProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// This is the hero whose equipment is enhanced.
        /// </summary>
        public int HeroId { get; set; }

        /// <summary>
        /// Only the equipment in this one slot is enhanced.
        /// </summary>
        public LJEquipmentPositionEnum EquipPos { get; set; }

        /// <summary>
        /// An int-to-int map, so each key can appear only once. A null or empty map sends no stuff.
        /// </summary>
        public Dictionary<int, int> EnhanceStuff { get; set; }
    }

    /// <summary>
    /// 英雄碎片合成的协议
    /// </summary>
    public class LJHeroFragMergeProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 英雄ID
        /// </summary>
        public int HeroId { get; set; }
    }
}
