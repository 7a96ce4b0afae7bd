/*
 * Reads rows of the ShopSpecial config into typed records with nine columns: ids, type, icon and
 * quality as ints, name, description and price as text, and a nested purchase-limit list.
 * ReadTitleInfos maps header names to positions in a static list, ReadInstance converts each row
 * through it, and ReleaseTitleInfos clears it after loading. Text columns go through
 * StringToString with the caller's checkSpecialChar flag, while numeric columns are parsed without
 * it.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// One record per row of the ShopSpecial table, keyed by GoodsId.
    /// </summary>
    public class LJDtShopSpecialTab : LJDtConfigTab
    {
        //0.GoodsId
        //1.ItemId
        //2.ItemType
        //3.IconId
        //4.Quality
        //5.Name
        //6.Desc
        //7.BuyMoney
        //8.BuyLimit
        private static List<int> titleIndex;

        public override int Key
        {
            get
            {
                // Unlike the ShopMatch rows, GoodsId here is an int, so the key is not limited to
                // the ushort range.
                return GoodsId;
            }
        }

        public int GoodsId { get; protected set; }

        public int ItemId { get; protected set; }

        public int ItemType { get; protected set; }

        public int IconId { get; protected set; }

        public int Quality { get; protected set; }

        public string Name { get; protected set; }

        public string Desc { get; protected set; }

        /// <summary>
        /// BuyMoney is kept as raw text; nothing in this class parses it into amounts.
        /// </summary>
        public string BuyMoney { get; protected set; }

        /// <summary>
        /// Holds one list per group of ints, read by StringToListList; it is null when the column
        /// is missing.
        /// </summary>
        public List<List<int>> BuyLimit { get; protected set; }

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

            // Positions come from List.IndexOf, which matches exact strings and returns the first
            // match, so a misspelled header name gives -1 and a repeated one picks the first copy.
            titleIndex.Add(titles.IndexOf("GoodsId"));
            titleIndex.Add(titles.IndexOf("ItemId"));
            titleIndex.Add(titles.IndexOf("ItemType"));
            titleIndex.Add(titles.IndexOf("IconId"));
            titleIndex.Add(titles.IndexOf("Quality"));
            titleIndex.Add(titles.IndexOf("Name"));
            titleIndex.Add(titles.IndexOf("Desc"));
            titleIndex.Add(titles.IndexOf("BuyMoney"));
            titleIndex.Add(titles.IndexOf("BuyLimit"));

            return true;
        }

        /// <summary>
        /// After release, any ReadInstance call throws NullReferenceException until the header is
        /// read again.
        /// </summary>
        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        /// <summary>
        /// Needs ReadTitleInfos first; absent columns keep their default values.
        /// </summary>
        public static LJDtShopSpecialTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtShopSpecialTab inst = new LJDtShopSpecialTab();

            // With a header of GoodsId alone, titleIndex is 0 followed by eight -1 values, so only
            // GoodsId is filled and the rest keep 0 or null.
            if (titleIndex[0] > -1)
            {
                inst.GoodsId = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                inst.ItemId = LJStringConverter.StringToValue<int>(segments[titleIndex[1]]);
            }
            if (titleIndex[2] > -1)
            {
                inst.ItemType = LJStringConverter.StringToValue<int>(segments[titleIndex[2]]);
            }
            if (titleIndex[3] > -1)
            {
                inst.IconId = LJStringConverter.StringToValue<int>(segments[titleIndex[3]]);
            }
            if (titleIndex[4] > -1)
            {
                inst.Quality = LJStringConverter.StringToValue<int>(segments[titleIndex[4]]);
            }
            if (titleIndex[5] > -1)
            {
                inst.Name = LJStringConverter.StringToString(segments[titleIndex[5]], checkSpecialChar);
            }
            if (titleIndex[6] > -1)
            {
                inst.Desc = LJStringConverter.StringToString(segments[titleIndex[6]], checkSpecialChar);
            }
            if (titleIndex[7] > -1)
            {
                inst.BuyMoney = LJStringConverter.StringToString(segments[titleIndex[7]], checkSpecialChar);
            }
            if (titleIndex[8] > -1)
            {
                inst.BuyLimit = LJStringConverter.StringToListList<int>(segments[titleIndex[8]]);
            }

            return inst;
        }
    }
}
