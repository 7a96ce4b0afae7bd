using System;
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// Both LJParseHero for players and LJParseMonster for NPCs derive from this class, so any
    /// field added here applies to both.
    /// </summary>
    public class LJParseHeroBase
    {
        /// <summary>
        /// 英雄ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 血量
        /// </summary>
        public int CurHealth { get; set; }

        /// <summary>
        /// 能量
        /// </summary>
        public int CurEnergy { get; set; }
    }

    /// <summary>
    /// Player summary held in LJParsePlayer.Player. NPC sides use LJParseNpc instead and carry only
    /// a mission ID and FragIndex.
    /// </summary>
    public class LJParseChar
    {
        /// <summary>
        /// This is the string character ID, the same form used by the chat, friend and alliance
        /// requests.
        /// </summary>
        public string CharId { get; set; }

        public string CharName { get; set; }

        /// <summary>
        /// Level is a short, matching LJParseHero.Level.
        /// </summary>
        public short Level { get; set; }

        /// <summary>
        /// This fighting value is an int and defaults to 0 when the record does not supply it.
        /// </summary>
        public int FighteValue { get; set; }
        /// <summary>
        /// 角色色调
        /// </summary>
        public byte FragIndex { get; set; }
        /// <summary>
        /// 联盟
        /// </summary>
        public string Alliance { get; set; }
    }

    /// <summary>
    /// 玩家拥有的英雄信息
    /// </summary>
    public class LJParseHero : LJParseHeroBase
    {
        /// <summary>
        /// 星星
        /// </summary>
        public LJStarEnum Star { get; set; }

        /// <summary>
        /// 品级
        /// </summary>
        public LJQualityEnum Quality { get; set; }

        /// <summary>
        /// 等级
        /// </summary>
        public short Level { get; set; }

        /// <summary>
        /// 起始关卡
        /// </summary>
        public ushort StartFloor { get; set; }

        /// <summary>
        /// 专属装备ID
        /// </summary>
        public LJEquipmentEnum ExclusiveEquip { get; set; }

        /// <summary>
        /// 专属装备星级
        /// </summary>
        public byte ExclusiveEquipStar { get; set; }
    }

    /// <summary>
    /// 英雄装备的信息
    /// </summary>
    public class LJParseHeroEquip
    {
        /// <summary>
        /// 装备位置
        /// </summary>
        public LJEquipmentPositionEnum Pos { get; set; }

        /// <summary>
        /// 装备ID
        /// </summary>
        public int EquipId { get; set; }

        /// <summary>
        /// 装备当前经验
        /// </summary>
        public int Exp { get; set; }

       
    }

    /// <summary>
    /// 解析英雄的技能
    /// </summary>
    public  class LJParseSkill
    {
        /// <summary>
        /// 技能类型
        /// </summary>
        public LJSkillTypeEnum SkillType { get; set; }

        /// <summary>
        /// 技能等级
        /// </summary>
        public short Level { get; set; }
    }

    /// <summary>
    /// 解析英雄详细信息
    /// </summary>
    public class LJParseHeroDetail
    {
        /// <summary>
        /// 英雄配置ID
        /// </summary>
        public int ConfigId { get; set; }

        /// <summary>
        /// 英雄的装备信息
        /// </summary>
        public Dictionary<LJEquipmentPositionEnum, LJParseHeroEquip> Equips { get; set; }

        /// <summary>
        /// 英雄的技能信息
        /// </summary>
        public Dictionary<LJSkillTypeEnum, LJParseSkill> Skills { get; set; }
    }

    /// <summary>
    /// NPC信息
    /// </summary>
    public class LJParseNpc
    {
        /// <summary>
        /// 布营关卡的ID
        /// </summary>
        public int MissionId { get; set; }

        /// <summary>
        /// 配置索引
        /// </summary>
        public byte FragIndex { get; set; }
    }

    /// <summary>
    /// 解析NPC怪物信息
    /// </summary>
    public class LJParseMonster : LJParseHeroBase { }

    /// <summary>
    /// 解析战斗的基本积累
    /// </summary>
    public class LJParseWarBase
    {
        /// <summary>
        /// 版本号
        /// </summary>
        public float Version { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public LJCharType CharType { get; set; }
    }


    /// <summary>
    /// 解析玩家信息
    /// </summary>
    public class LJParsePlayer : LJParseWarBase
    {
        /// <summary>
        /// 玩家
        /// </summary>
        public LJParseChar Player { get; set; }

        /// <summary>
        /// 英雄数据
        /// </summary>
        public List<LJParseHero> Heroes { get; set; }

        /// <summary>
        /// 玩家英雄详细信息
        /// </summary>
        public List<LJParseHeroDetail> HeroDetails { get; set; }
    }

    /// <summary>
    /// 解析NPC玩家信息
    /// </summary>
    public class LJParseNpcPlayer : LJParseWarBase
    {
        /// <summary>
        /// 玩家
        /// </summary>
        public LJParseNpc Player { get; set; }

        /// <summary>
        /// 怪物数据
        /// </summary>
        public List<LJParseMonster> Monsters { get; set; }
    }
}
