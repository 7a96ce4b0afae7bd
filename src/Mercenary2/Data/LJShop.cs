/*
 * Plain data for a shop: its items keyed by an int, its refresh count and its refresh and reset
 * times. Clear empties only the items.
 */
using System;
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    public class LJShopItem
    {
        public int Index;
        public int GoodsId;
        public int Num;
    }

    public class LJShopStore
    {
		public DateTime NextRefreshTime;
		public short RefreshTimes;
		public DateTime NextResetTime;
		public Dictionary<int, LJShopItem> Items = new Dictionary<int, LJShopItem>();

		public void Clear()
		{
			Items.Clear();
		}
    }
}
