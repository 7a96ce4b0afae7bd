/*
 * Holds the expedition screen's data in one shared instance reached through Instance. Instance
 * replaces a disposed instance with a fresh one, so callers always get a live object. The instance
 * carries two groups of settable properties: values for entering the map, and values for a
 * victory, such as heroes on both sides, reborn data, drops, gold and coin. Other code fills and
 * reads these properties. The nested classes give the shape of each hero, reborn, reward and drop
 * entry.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.MercenarySoldier2.Protocols;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// 远征界面数据
    /// </summary>
    public class LJUIDataExpedition : LJUIData
    {
        /// <summary>
        /// 防守士兵数量上限
        /// </summary>
        public static Byte HeroCount = 5;

        /// <summary>
        /// 碎片合成一个士兵需要数量
        /// </summary>
        public static Byte StarCount = 5;

        /// <summary>
        /// Backing field for Instance: it is null until the first access and is set back to null
        /// when found disposed.
        /// </summary>
        private static LJUIDataExpedition handler;

        /// <summary>
        /// Nothing is initialised here, so every list, dictionary and object property of a new
        /// instance starts as null until something assigns it.
        /// </summary>
        public LJUIDataExpedition()
        {
        }

        /// <summary>
        /// 获取单实例
        /// </summary>
        /// <value>
        /// <c>Instance</c>.
        /// </value>
        public static LJUIDataExpedition Instance
        {
            // The instance is created on first access and re-created after disposal; no other code
            // in this class assigns handler.
            get
            {
                // A disposed instance is dropped here so the next check builds a new one. A
                // reference kept by a caller still points at the disposed object, and it no longer
                // matches what Instance returns.
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }

                if (handler == null)
                {
                    handler = new LJUIDataExpedition();
                }

                return handler;
            }
        }

        /// <summary>
        /// 进入地图
        /// @{
        /// </summary>
        public LJDtExpedition Edt { get; set; }

        /// <summary>
        /// HeroIcon maps one Int32 to another; this class never fills it.
        /// </summary>
        public Dictionary<Int32, Int32> HeroIcon { get; set; }

        /// <summary>
        /// 剩余次数
        /// </summary>
        public Byte LeftTimes { get; set; }

        /// <summary>
        /// 当前挑战关卡
        /// </summary>
        public Byte LevelIndex { get; set; }

        /// <summary>
        /// Rewards holds ExpeditionReward entries, each pairing a Gold amount with an ECoin amount.
        /// </summary>
        public List<ExpeditionReward> Rewards { get; set; }

        /// <summary>
        /// @}
        /// </summary>

        /// <summary>
        /// 胜利
        /// @{
        /// </summary>
        public List<EHeroInfo> Hero { get; set; }

        public List<EHeroInfo> EnemyHeros { get; set; }

        public String EnemyAlliance { get; set; }
        

        public UInt16 RebornItemCount { get; set; }

        public UInt16 RebornCost { get; set; }

        /// <summary>
        /// Holds at most one RebornHeroInfo, naming a hero id, a player id and the IsEmploy flag.
        /// </summary>
        public RebornHeroInfo RebornHero { get; set; }

        public List<DropInfo> Drops { get; set; }

        /// <summary>
        /// Holds LJGoodsInfo items, separate from the DropInfo entries in Drops; both stay null
        /// until assigned.
        /// </summary>
        public List<LJGoodsInfo> DropGoods { get; set; }

        public Boolean IsLastWin { get; set; }

        public Int32 Gold { get; set; }

        public Int32 ExpeditionCoin { get; set; }
        /// @}

        /// <summary>
        /// 远征士兵信息
        /// </summary>
        public class EHeroInfo
        {
            public EHeroInfo()
            {
            }

            public LJDtHero Hero { get; set; }

            public Boolean IsDead
            {
                get
                {
                    // Health at or below zero counts as dead. Hp appears to be a fraction
                    // where 1 means full health, so a wounded hero is still alive.
                    return this.Hp <= 0f;
                }
            }

            public Single Hp { get; set; }

            public Single Power { get; set; }

            public Boolean IsReborn { get; set; }

            public Boolean IsLineUp { get; set; }
        }

        /// <summary>
        /// 复活士兵信息
        /// </summary>
        public class RebornHeroInfo
        {
            public RebornHeroInfo()
            {
            }

            public Int32 HeroId { get; set; }

            public Boolean IsEmploy { get; set; }

            public Int32 PlayerId { get; set; }
        }

        /// <summary>
        /// 远征奖励
        /// </summary>
        public class ExpeditionReward
        {
            public ExpeditionReward()
            {
            }

            public Int32 Gold { get; set; }

            public Int32 ECoin { get; set; }
        }

        /// <summary>
        /// 掉落信息
        /// </summary>
        public class DropInfo
        {
            public DropInfo()
            {
            }

            public Int32 Id { get; set; }

            public Int32 IconId { get; set; }

            public String Name { get; set; }

            public LJItemTypeEnum ItemTyp { get; set; }

            public Byte Quality { get; set; }

            public Boolean IsDropHeroFrag { get; set; }
        }
    }
}
