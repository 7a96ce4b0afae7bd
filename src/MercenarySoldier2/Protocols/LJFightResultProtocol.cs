/*
 * Declares the fight data the client receives: a prepare result holding the random seed, the drops
 * of each wave and both sides' fight info as text; a derived prepare result that adds the items
 * and experience gained; an end result holding outcome and rank; and the drop and goods item types
 * those lists hold. Every class is plain auto-properties with empty constructors, so no value is
 * filled or checked here.
 */
using System;
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 战斗准备结果的基类: 随机种子, 每一波的掉落和双方的战斗信息
    /// </summary>
    public class LJFightePrepareResultBaseProtocol : LJClientReicveProtocolBase
    {
        public LJFightePrepareResultBaseProtocol()
        {
        }

        /// <summary>
        /// 战斗的随机种子
        /// </summary>
        public int RandomSpeed
        {
            get;
            set;
        }

        /// <summary>
        /// 每一波战斗的掉落物品
        /// </summary>
        public List<List<LJFightDropItem>> FightItems
        {
            // The outer list holds one entry per wave and the inner list holds that wave's drops;
            // the constructor leaves it null until it is set.
            get;
            set;
        }

        /// <summary>
        /// 挑战方的战斗信息 (LJStringConvertPlayer 的格式)
        /// </summary>
        public string Challenger
        {
            get;
            set;
        }

        /// <summary>
        /// 应战方的战斗信息 (LJStringConvertPlayer 的格式)
        /// </summary>
        public string Accepter
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 战斗准备结果: 战斗结束后获得的物品和经验
    /// </summary>
    public class LJFightePrepareResultProtocol : LJFightePrepareResultBaseProtocol
    {
        /// <summary>
        /// The items and experience of a fight sit on the prepare result, not on the end result,
        /// which carries only the outcome and rank.
        /// </summary>
        public LJFightePrepareResultProtocol()
        {
        }

        /// <summary>
        /// 掉落的物品
        /// </summary>
        public List<LJGoodsInfo> DrownItems
        {
            // Like FightItems, this list is null until it is assigned, so readers must check
            // before they iterate it.
            get;
            set;
        }

        /// <summary>
        /// 战斗获得的角色经验
        /// </summary>
        public int CharExp
        {
            // Both experience values are plain ints and stay 0 when they are never set.
            get;
            set;
        }

        /// <summary>
        /// 战斗获得的英雄经验
        /// </summary>
        public int HeroExp
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 战斗结束结果的基类
    /// </summary>
    public class LJFightEndResultBaseProtocol : LJClientReicveProtocolBase
    {
        public LJFightEndResultBaseProtocol()
        {
        }

        /// <summary>
        /// 战斗结果
        /// </summary>
        public LJWarResult WarResult
        {
            get;
            set;
        }

        /// <summary>
        /// 战斗评级
        /// </summary>
        public LJWarRankEnum WarRank
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 战斗中的掉落物品
    /// </summary>
    public class LJFightDropItem
    {
        /// <summary>
        /// This is the element type of FightItems' inner lists; each drop also stores its own Part
        /// besides sitting in its wave's list.
        /// </summary>
        public LJFightDropItem()
        {
        }

        /// <summary>
        /// 物品配置ID
        /// </summary>
        public int ConfigId
        {
            get;
            set;
        }

        /// <summary>
        /// 掉落序号
        /// </summary>
        public int Index
        {
            get;
            set;
        }

        public int Num
        {
            get;
            set;
        }

        /// <summary>
        /// 掉落所在的部分(波次)
        /// </summary>
        public int Part
        {
            get;
            set;
        }

        /// <summary>
        /// 掉落概率
        /// </summary>
        public float Percentage
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 物品信息
    /// </summary>
    public class LJGoodsInfo
    {
        /// <summary>
        /// This is the element type of DrownItems.
        /// </summary>
        public LJGoodsInfo()
        {
        }

        public LJDropDownEnum TypeEnum
        {
            get;
            set;
        }

        public int ConfigId
        {
            get;
            set;
        }

        public int Num
        {
            get;
            set;
        }
    }
}
