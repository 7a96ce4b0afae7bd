/*
 * Reads the expedition shop table into goods rows keyed by GoodsId, each with a VIP level, an int
 * item id and a ushort price list. Column positions from ReadTitleInfos must exist before
 * ReadInstance runs, and ReleaseTitleInfos clears them.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    public class LJDtShopExpeditionTab : LJDtConfigTab 
    {
        //0.GoodsId
        //1.VipLevel
        //2.GoodsInfo
        //3.SellMoneys
        private static List<int> titleIndex;

        public override int Key
        {
            get
            {
                // GoodsId is a ushort widened to int, so keys run from 0 to 65535.
                return GoodsId;
            }
        }

        //商品编号
        public ushort GoodsId { get; protected set; }

        //VIP等级开启商店
        public ushort VipLevel { get; protected set; }

        //道具Id
        public int ItemId { get; protected set; }

        //商品价格
        public List<ushort> SellMoneys { get; protected set; }

        /// <summary>
        /// Records four slots, GoodsId, VipLevel, GoodsInfo and SellMoneys; an absent name gives -1
        /// and that value is skipped for every row.
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();

            List<string> titles = new List<string>(titleNames);
            if (titles.Count < 1)
            {
                return false;
            }

            titleIndex.Add(titles.IndexOf("GoodsId"));
            titleIndex.Add(titles.IndexOf("VipLevel"));
            titleIndex.Add(titles.IndexOf("GoodsInfo"));
            titleIndex.Add(titles.IndexOf("SellMoneys"));

            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        public static LJDtShopExpeditionTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtShopExpeditionTab inst = new LJDtShopExpeditionTab();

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
                List<ushort> tmp = LJStringConverter.StringToList<ushort>(segments[titleIndex[2]]);
                // The second ushort of GoodsInfo is widened into the int ItemId, so [1, 3001]
                // gives 3001. Fewer than two parsed values throw ArgumentOutOfRangeException.
                inst.ItemId = tmp[1];
            }

            if (titleIndex[3] > -1)
            {
                // Prices here are ushort, unlike the int lists of the alliance and goods shops, so
                // each value is limited to 0 to 65535.
                inst.SellMoneys = LJStringConverter.StringToList<ushort>(segments[titleIndex[3]]);
            }

            return inst;
        }
    }
}
