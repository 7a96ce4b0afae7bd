/*
 * Keeps the shop state: one mall and five shelf stores, one for each store kind, all created in
 * the constructor. GetShopStore turns a LJShopType into its store, so callers can handle every
 * kind through one lookup. The nested classes carry store and mall queries, purchases and the
 * server replies, and the store ones are keyed by LJShopType.
 */
using Cymevel.Mercenary2.Data.Net;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 商店数据: 各类商店的货架(按商店类型)和商城.
    /// </summary>
    public abstract class LJDtShop : LJData
    {
        public LJDtShop()
        {
            // Allocating every store here means GetShopStore returns a non-null store for the five
            // mapped types on a fresh instance.
            Mall = new LJMall();
            GeneralShopStore = new LJShopStore();
            ExpeditionShopStore = new LJShopStore();
            MatchShopStore = new LJShopStore();
            MazeShopStore = new LJShopStore();
            AllianceShopStore = new LJShopStore();
        }

        public LJMall Mall { get; protected set; }

        public LJShopStore GeneralShopStore { get; protected set; }
        public LJShopStore ExpeditionShopStore { get; protected set; }
        public LJShopStore MatchShopStore { get; protected set; }
        public LJShopStore MazeShopStore { get; protected set; }
        public LJShopStore AllianceShopStore { get; protected set; }

        /// <summary>
        /// Returns null for a type no store keeps.
        /// </summary>
        public LJShopStore GetShopStore(LJShopType shopType)
        {
            // Each mapped type returns its own store, e.g. ShopMaze gives MazeShopStore; a value
            // with no case here falls through to null, so callers must check the result.
            switch (shopType)
            {
                case LJShopType.ShopGoods:
                    return GeneralShopStore;
                case LJShopType.ShopExpedition:
                    return ExpeditionShopStore;
                case LJShopType.ShopMatch:
                    return MatchShopStore;
                case LJShopType.ShopMaze:
                    return MazeShopStore;
                case LJShopType.ShopAlliance:
                    return AllianceShopStore;
            }
            return null;
        }

        #region 商店
        /// <summary>
        /// 查询商店货架; IsPlayerRefreshShopStore 为真时是玩家花钱刷新
        /// </summary>
        public class QPShopStore : LJDtQueryParam
        {
            public LJShopType ShopType { get; set; }
            public bool IsPlayerRefreshShopStore { get; set; }
        }

        public class OPShopStoreRes : LJDtOperationParam
        {
            public LJNetResShopStore Res { get; set; }
        }

        /// <summary>
        /// 购买货架上的一格
        /// </summary>
        public class OPShopBuy : LJDtOperationParam
        {
            public LJShopType ShopType { get; set; }
            public int ShopItemIndex { get; set; }
            public int BuyNum { get; set; }
        }

        /// <summary>
        /// Unlike the other reply classes, this one has no Res; it names the slot by ShopType and
        /// ShopItemIndex and reports CurNum directly.
        /// </summary>
        public class OPShopBuyRes : LJDtOperationParam
        {
            public LJShopType ShopType { get; set; }
            public int ShopItemIndex { get; set; }
            public int CurNum { get; set; }
        }
        #endregion

        #region 商城
        public class QPMallInfo : LJDtQueryParam
        {
        }

        public class OPMallInfoRes : LJDtOperationParam
        {
            public LJNetResMallInfo Res { get; set; }
        }

        /// <summary>
        /// 购买商城商品
        /// </summary>
        public class OPMallBuy : LJDtOperationParam
        {
            /// <summary>
            /// GoodsId picks the mall item and BuyTimes says how many times to buy it in this
            /// request.
            /// </summary>
            public int GoodsId { get; set; }
            public int BuyTimes { get; set; }
        }

        public class OPMallBuyRes : LJDtOperationParam
        {
            public LJNetResMallBuy Res { get; set; }
        }
        #endregion
    }
}
