/*
 * Turns rows of the ShopMatch config text into typed records. ReadTitleInfos maps the header once
 * into a static list of column positions, ReadInstance uses that list for every row, and
 * ReleaseTitleInfos drops it after loading. Because the mapping is static, every read of this type
 * shares it, so the header must be read before the first row.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// One record per row of the ShopMatch table, keyed by GoodsId.
    /// </summary>
    public class LJDtShopMatchTab : LJDtConfigTab
    {
        //0.GoodsId
        //1.VipLevel
        //2.ItemId
        //3.SellMoneys
        private static List<int> titleIndex;

        /// <summary>
        /// GoodsId is a ushort, so keys range from 0 to 65535.
        /// </summary>
        public override int Key
        {
            get
            {
                return GoodsId;
            }
        }

        public ushort GoodsId { get; protected set; }

        public ushort VipLevel { get; protected set; }

        public int ItemId { get; protected set; }

        public List<int> SellMoneys { get; protected set; }

        /// <summary>
        /// Records where each known column sits, or -1 when it is absent.
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();

            List<string> titles = new List<string>(titleNames);
            if (titles.Count < 1)
            {
                return false;
            }

            // The Add order must follow the numbered list above; e.g. a header of ItemId, GoodsId
            // gives positions 1, -1, 0, -1.
            titleIndex.Add(titles.IndexOf("GoodsId"));
            titleIndex.Add(titles.IndexOf("VipLevel"));
            titleIndex.Add(titles.IndexOf("ItemId"));
            titleIndex.Add(titles.IndexOf("SellMoneys"));

            return true;
        }

        public static void ReleaseTitleInfos()
        {
            // After this, ReadInstance throws NullReferenceException until ReadTitleInfos runs
            // again.
            titleIndex = null;
        }

        /// <summary>
        /// Needs ReadTitleInfos first; absent columns keep their default values.
        /// </summary>
        public static LJDtShopMatchTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtShopMatchTab inst = new LJDtShopMatchTab();

            if (titleIndex[0] > -1)
            {
                inst.GoodsId = LJStringConverter.StringToValue<ushort>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                inst.VipLevel = LJStringConverter.StringToValue<ushort>(segments[titleIndex[1]]);
            }
            if (titleIndex[2] > -1)
            {
                inst.ItemId = LJStringConverter.StringToValue<int>(segments[titleIndex[2]]);
            }
            if (titleIndex[3] > -1)
            {
                // If the column is absent, SellMoneys stays null, not an empty list.
                inst.SellMoneys = LJStringConverter.StringToList<int>(segments[titleIndex[3]]);
            }

            return inst;
        }
    }
}
