/*
 * One bag entry: slot position, resource type, item id, count and join time. It also has iconResId
 * and Quality, which LJPDtBagItem fills from the equipment or item config table.
 */
using Cymevel.MercenarySoldier2.Protocols;
using System;

namespace Cymevel.Mercenary2.Data
{
    public class LJDtBagItem
    {
        public LJDtBagItem()
        {
        }

        public int Pos
        {
            get;
            set;
        }

        public LJItemTypeEnum ResType
        {
            get;
            set;
        }

        public int ItemId
        {
            get;
            set;
        }

        public int Number
        {
            get;
            set;
        }

        public DateTime JoinTime
        {
            get;
            set;
        }

        public int iconResId
        {
            get;
            set;
        }
        public int Quality
        {
            get;
            set;
        }
    }
}
