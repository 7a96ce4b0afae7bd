using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// One record per row of the ShopSetting table, keyed by ShopType.
    /// </summary>
    public class LJDtShopSettingTab : LJDtConfigTab
    {
        //0.ShopType
        //1.Refresh
        private static List<int> titleIndex;

        public override int Key
        {
            get
            {
                return ShopType;
            }
        }

        public int ShopType { get; protected set; }

        public string Refresh { get; protected set; }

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

            titleIndex.Add(titles.IndexOf("ShopType"));
            titleIndex.Add(titles.IndexOf("Refresh"));

            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        /// <summary>
        /// Needs ReadTitleInfos first; absent columns keep their default values.
        /// </summary>
        public static LJDtShopSettingTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtShopSettingTab inst = new LJDtShopSettingTab();

            if (titleIndex[0] > -1)
            {
                inst.ShopType = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                inst.Refresh = LJStringConverter.StringToString(segments[titleIndex[1]], checkSpecialChar);
            }

            return inst;
        }
    }
}
