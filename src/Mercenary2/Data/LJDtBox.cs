/*
 * Describes one box: its type, a short counter, a next-free time, an optional reset time, and
 * goods given by drop type, id and amount. LJPDtBox fills every field except Goods from server
 * data. No parts are registered here.
 */
using Cymevel.MercenarySoldier2.Protocols;
using System;
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    public class LJDtBox : LJData
    {
        public LJDtBox()
        {
        }

        public LJBoxTypeEnum BoxType
        {
            get;
            set;
        }

        public short FreeTimes
        {
            get;
            set;
        }

        public DateTime NextFreeTime
        {
            get;
            set;
        }

        public DateTime? NextResetTime
        {
            get;
            set;
        }

        public List<LJGoodsInfo> Goods
        {
            get;
            set;
        }

        // 盒子物品结构
        public class LJGoodsInfo
        {
            public LJGoodsInfo()
            {
            }
            public LJDropDownEnum TypeEnum
            {
                get;
                set;
            }
            public int Id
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

        /// <summary>
        /// LJPDtBox casts a raw int to this enum, so a value outside 1 to 4 is kept as an unnamed
        /// value and raises no error.
        /// </summary>
        public enum LJBoxTypeEnum : int
        {
            BoxSilver = 1,
            BoxGold = 2,
            BoxSoul = 3,
            BoxKingdomWar = 4,
        }
    }
}
