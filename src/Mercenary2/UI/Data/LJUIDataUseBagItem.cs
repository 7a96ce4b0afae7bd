/*
 * Shared UI state for using bag items, including reward references, per-hero level and experience
 * entries, and click and press tracking. Instance creates a new object when none exists or the
 * current one has been disposed, so state does not survive disposal.
 */
using System;
using System.Collections.Generic;

namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataUseBagItem : LJUIData
    {
        /// <summary>
        /// 奖励物品交叉引用
        /// </summary>
        public class LJUseItemTarget
        {
            /// <summary>
            /// //引用物品Id
            /// </summary>
            public int Id { get; set; }

            /// <summary>
            /// 物品数量
            /// </summary>
            public int Num { get; set; }
        }


        /// <summary>
        /// Public and writable, so other code can replace or clear the instance directly.
        /// </summary>
        public static LJUIDataUseBagItem handler = null;

        public static LJUIDataUseBagItem Instance
        {
            get
            {
                // A disposed instance is dropped, and a new one is created on the next line.
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataUseBagItem();
                }
                return handler;
            }
        }

        /// <summary>
        /// 说明
        /// </summary>
        public List<LJUseItemTarget> target { get; set; }

        public class HeroInfo
        {
            /// <summary>
            /// MaxExp and Level start at 1, not 0.
            /// </summary>
            public HeroInfo()
            {
                MaxExp = 1;
                Level = 1;
            }
            public ushort HeroId;
            public ushort Level;
            public uint NowExp;
            public uint MaxExp;
            public ushort UseTimes;
        }

        public bool btnHold;
        public uint itemExp;
        /// <summary>
        /// Starts at -1, outside the range of any zero-based index.
        /// </summary>
        public int clickIndex = -1;
        public int usedItems;
        public int playerLevel;
        public ushort heroMaxLevel;
        public bool levelUp = false;
        public DateTime oldTime;
        public DateTime nowTime;
        public int pressTime;

        public List<HeroInfo> heroInfos = new List<HeroInfo>();
    }
}
