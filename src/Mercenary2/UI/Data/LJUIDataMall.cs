/*
 * Holds the details of one mall purchase in a singleton that is rebuilt after disposal: the item,
 * its cost, icon, quality, name, description and how many are already bought. It prices each
 * further purchase from the shop tab's BuyLimit tiers.
 */
using Cymevel.Mercenary2.Data;
using System.Collections.Generic;
namespace Cymevel.Mercenary2.UI.Data {
    public class LJUIDataMall : LJUIData {

        public int ItemId;
        public int ItemType;
        public int BuyGoodsId;
        public int AlreadyBuyNum;
        public int BuyCostType;
        public int BuyCostValue;
        public int BuyIconId;
        public int BuyQuality;
        public string BuyName;
        public string BuyDesc;
        public LJDtShopSpecialTab ShopTab;
        public int SucceedBuyNum;
        static LJUIDataMall handler = null;
        public static LJUIDataMall Instance {
            get {
                if (handler != null && handler.IsDispose) {
                    handler = null;
                }
                if (handler == null) {
                    handler = new LJUIDataMall();

                }
                return handler;
            }
        }
        /// <summary>
        /// Scans the BuyLimit pairs of [threshold, price] in order and returns the price of the
        /// first pair whose threshold is at least times; beyond every threshold the last pair's
        /// price applies. For example, [[3,10],[6,20]] gives 10 for times 2, 20 for 5 and 20 for 9.
        /// Returns 0 when no ShopTab is set.
        /// </summary>
        public int GetBuyPrice(int times) {
            if (this.ShopTab == null) {
                return 0;
            }
            foreach (List<int> list in this.ShopTab.BuyLimit) {
                if (list[0] >= times) {
                    return list[1];
                }
            }
            return this.ShopTab.BuyLimit[this.ShopTab.BuyLimit.Count - 1][1];
        }
    }
}
