/*
 * Reads the general shop table into goods rows keyed by GoodsId, each with a VIP level, a ushort
 * item id and an int price list. ReadTitleInfos resolves the header into the shared titleIndex,
 * ReadInstance builds each row, and ReleaseTitleInfos clears the positions.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    public class LJDtShopGoodsTab : LJDtConfigTab  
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
                // GoodsId is a ushort, so keys run from 0 to 65535.
                return GoodsId;
            }
        }

        //商品编号
        public ushort GoodsId { get; protected set; }

        //VIP等级开启商店
        public ushort VipLevel { get; protected set; }

        //道具Id
        public ushort ItemId { get; protected set; }

        //商品价格
        public List<int> SellMoneys { get; protected set; }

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
            // GoodsInfo sits in slot 2; ReadInstance uses it only to extract ItemId.
            titleIndex.Add(titles.IndexOf("GoodsInfo"));
            titleIndex.Add(titles.IndexOf("SellMoneys"));

            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        public static LJDtShopGoodsTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtShopGoodsTab inst = new LJDtShopGoodsTab();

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
                // Only element 1 of the parsed ushort list becomes ItemId, so [1, 4002] gives
                // 4002. A cell yielding fewer than two values throws ArgumentOutOfRangeException.
                List<ushort> tmp = LJStringConverter.StringToList<ushort>(segments[titleIndex[2]]);
                inst.ItemId = tmp[1];
            }
            if (titleIndex[3] > -1)
            {
                // Stays null when the SellMoneys column is absent, so callers must check before
                // reading prices.
                inst.SellMoneys = LJStringConverter.StringToList<int>(segments[titleIndex[3]]);
            }

            return inst;
        }
    }
}
