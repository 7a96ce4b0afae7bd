/*
 * Plain mall data: goods entries with the amount already bought, and a table that maps an int to
 * an item count.
 */
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data
{
    public class LJMallItem
    {
        public int GoodsId;
		public int AlreadyBuyNum;
        public LJShopSpecialInfo shopSpecialInfo;
    }

    public class LJMall
    {
		public List<LJMallItem> Goods = new List<LJMallItem>();
		public Dictionary<int, int> BoxItemNums = new Dictionary<int, int>();
    }
}
