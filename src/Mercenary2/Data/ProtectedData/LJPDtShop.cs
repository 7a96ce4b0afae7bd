/*
 * Holds shop shelves and mall goods, fetched and bought through network requests whose replies
 * come back as operation params. The constructor registers two parts in the inherited parts map,
 * keyed by query and operation param types, and the inherited *Imp methods route each param to its
 * part. Each part sends a request in QueryImp or ChangeImp, then writes the reply into the shop's
 * state in the matching Set*ResultImp before notifying listeners. SetNetManager must run before
 * any query or change, since both parts send through netMgr.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    /// <summary>
    /// 商店数据: 货架和商城从服务器查询; 购买向服务器请求, 结果更新数据并通知变化处理器.
    /// </summary>
    public class LJPDtShop : LJDtShop, LJIPDtNet, LJIProtectedData
    {
        // 已从服务器载入货架的商店
        private HashSet<LJShopType> loadedStores = new HashSet<LJShopType>();

        /// <summary>
        /// One PartShopStore instance serves all four shelf param types and one PartMall instance
        /// serves all four mall param types, so each part sees both its requests and their replies.
        /// </summary>
        public LJPDtShop()
        {
            PartShopStore partStore = new PartShopStore(this);
            parts[typeof(QPShopStore)] = partStore;
            parts[typeof(OPShopStoreRes)] = partStore;
            parts[typeof(OPShopBuy)] = partStore;
            parts[typeof(OPShopBuyRes)] = partStore;

            PartMall partMall = new PartMall(this);
            parts[typeof(QPMallInfo)] = partMall;
            parts[typeof(OPMallInfoRes)] = partMall;
            parts[typeof(OPMallBuy)] = partMall;
            parts[typeof(OPMallBuyRes)] = partMall;
        }

        /// <summary>
        /// Both parts read netMgr from this object at send time, so replacing it here affects later
        /// requests only.
        /// </summary>
        public void SetNetManager(LJNetManager netMgr)
        {
            this.netMgr = netMgr;
        }

        /// <summary>
        /// One part serves every shop type, so a shop whose shelf has not been loaded yet is always
        /// asked of the server, even after another shop has been.
        /// </summary>
        public void Query(List<LJDtQueryParam> queryParams, DataQueryHandler queryHandler)
        {
            // Params of any other type pass through untouched; only shelf queries can be flagged.
            foreach (LJDtQueryParam param in queryParams)
            {
                QPShopStore qp = param as QPShopStore;
                if (qp != null && !loadedStores.Contains(qp.ShopType))
                {
                    // A type enters loadedStores only when a shelf reply for a known store
                    // arrives, so two queries for the same unloaded shop sent before any reply are
                    // both flagged.
                    qp.Refresh = true;
                }
            }
            QueryImp(queryParams, queryHandler);
        }

        public void SetQueryResult(List<LJDtOperationParam> operationParams)
        {
            SetQueryResultImp(operationParams);
        }

        public void Change(List<LJDtOperationParam> operationParams)
        {
            ChangeImp(operationParams);
        }

        public void SetChangeResult(List<LJDtOperationParam> operationParams)
        {
            SetChangeResultImp(operationParams);
        }

        public void AddChangeHandler(DataChangeHandler handler)
        {
            AddChangeHandlerImp(handler);
        }

        public void DelChangeHandler(DataChangeHandler handler)
        {
            DelChangeHandlerImp(handler);
        }

        protected class PartShopStore : Part
        {
            public PartShopStore(LJData data) : base(data) { }

            protected override void QueryImp(LJDtQueryParam param)
            {
                // The cast holds because this part is only built by the LJPDtShop constructor,
                // which passes itself.
                LJPDtShop pData = data as LJPDtShop;
                QPShopStore qp = param as QPShopStore;
                LJNetReqShopStore netReq = new LJNetReqShopStore();
                // The shop type is converted through int, so LJShopType and LJShopTypeEnum must
                // share numeric values for the same shop.
                netReq.ShopType = (LJShopTypeEnum)(int)qp.ShopType;
                netReq.Refresh = qp.IsPlayerRefreshShopStore;
                pData.netMgr.SendRequest(netReq);
            }

            /// <summary>
            /// Items arrive keyed by their index as text; an unknown shop type is dropped.
            /// </summary>
            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                OPShopStoreRes res = param as OPShopStoreRes;
                // A reply without shop info returns before OnSetQueryResult, so the query
                // completion for it is never signalled.
                if (res == null || res.Res == null || res.Res.ShopInfo == null)
                {
                    return;
                }
                LJPDtShop pData = data as LJPDtShop;
                LJShopInfo info = res.Res.ShopInfo;
                // If GetShopStore gives null the shop is neither marked loaded nor filled, but
                // listeners are still told the query finished.
                LJShopStore store = pData.GetShopStore((LJShopType)(int)info.ShopType);
                if (store != null)
                {
                    pData.loadedStores.Add((LJShopType)(int)info.ShopType);
                    // Clearing before refilling drops items missing from this reply instead of
                    // keeping stale ones.
                    store.Clear();
                    store.NextRefreshTime = info.NextRefreshTime;
                    store.RefreshTimes = info.RefreshTimes;
                    store.NextResetTime = info.NextResetTime;
                    if (info.Items != null)
                    {
                        foreach (LJItemInfo item in info.Items.Values)
                        {
                            LJShopItem shopItem = new LJShopItem();
                            shopItem.Index = item.Index;
                            shopItem.GoodsId = item.GoodsId;
                            shopItem.Num = item.Num;
                            // Items are stored under item.Index, not the dictionary's text key;
                            // two items with the same Index leave only the last one.
                            store.Items[item.Index] = shopItem;
                        }
                    }
                }
                OnSetQueryResult();
            }

            protected override void ChangeImp(LJDtOperationParam param)
            {
                // Params of other types are ignored without sending anything or notifying.
                OPShopBuy op = param as OPShopBuy;
                if (op == null)
                {
                    return;
                }
                LJPDtShop pData = data as LJPDtShop;
                LJNetReqShopBuy netReq = new LJNetReqShopBuy();
                netReq.ShopType = (LJShopTypeEnum)(int)op.ShopType;
                netReq.Index = op.ShopItemIndex;
                pData.netMgr.SendRequest(netReq);
            }

            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                // A param of the wrong type returns before OnSetChangeResult, so no change
                // notification is raised.
                OPShopBuyRes res = param as OPShopBuyRes;
                if (res == null)
                {
                    return;
                }
                LJPDtShop pData = data as LJPDtShop;
                LJShopStore store = pData.GetShopStore(res.ShopType);
                LJShopItem item;
                // When the store or the index is missing, the stored count stays as it was, yet
                // listeners are still notified with the reply.
                if (store != null && store.Items.TryGetValue(res.ShopItemIndex, out item))
                {
                    item.Num = res.CurNum;
                }
                OnSetChangeResult(new List<LJDtOperationParam>() { param });
            }
        }

        protected class PartMall : Part
        {
            public PartMall(LJData data) : base(data) { }

            protected override void QueryImp(LJDtQueryParam param)
            {
                LJPDtShop pData = data as LJPDtShop;
                // The mall request carries no fields, so every mall query fetches the whole mall.
                pData.netMgr.SendRequest(new LJNetReqMallInfo());
            }

            /// <summary>
            /// Goods arrive keyed by their id as text; hidden goods are left off the shelf but
            /// their bought counts are kept.
            /// </summary>
            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                OPMallInfoRes res = param as OPMallInfoRes;
                if (res == null || res.Res == null)
                {
                    return;
                }
                LJPDtShop pData = data as LJPDtShop;
                // A fresh LJMall is built and assigned at the end, so the previous mall's goods
                // and counts are replaced, not merged.
                LJMall mall = new LJMall();
                if (res.Res.Items != null)
                {
                    foreach (KeyValuePair<string, LJShopSpecialInfo> pair in res.Res.Items)
                    {
                        int goodsId;
                        // A key that is not a number, such as "abc", or a null entry is skipped
                        // entirely and gets no bought count.
                        if (!int.TryParse(pair.Key, out goodsId) || pair.Value == null)
                        {
                            continue;
                        }
                        // The bought count is recorded before the visibility check, so hidden
                        // goods still have an entry in BoxItemNums.
                        mall.BoxItemNums[goodsId] = pair.Value.AlreadyNum;
                        if (!pair.Value.IsShow)
                        {
                            continue;
                        }
                        LJMallItem item = new LJMallItem();
                        item.GoodsId = goodsId;
                        item.AlreadyBuyNum = pair.Value.AlreadyNum;
                        item.shopSpecialInfo = pair.Value;
                        mall.Goods.Add(item);
                    }
                }
                pData.Mall = mall;
                OnSetQueryResult();
            }

            protected override void ChangeImp(LJDtOperationParam param)
            {
                OPMallBuy op = param as OPMallBuy;
                if (op == null)
                {
                    return;
                }
                LJPDtShop pData = data as LJPDtShop;
                LJNetReqMallBuy netReq = new LJNetReqMallBuy();
                netReq.GoodsId = op.GoodsId;
                // The requested quantity is taken from BuyTimes on the operation param.
                netReq.Num = op.BuyTimes;
                pData.netMgr.SendRequest(netReq);
            }

            /// <summary>
            /// BuyNums is the total the player has bought of the goods.
            /// </summary>
            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                OPMallBuyRes res = param as OPMallBuyRes;
                if (res == null || res.Res == null)
                {
                    return;
                }
                LJPDtShop pData = data as LJPDtShop;
                // This writes into the Mall assigned by the last mall query reply; for goods 1001
                // with BuyNums 3, BoxItemNums[1001] becomes 3 whether or not the goods are shown.
                pData.Mall.BoxItemNums[res.Res.GoodId] = res.Res.BuyNums;
                // Hidden goods are absent from Goods, so Find returns null for them and only
                // BoxItemNums changes.
                LJMallItem item = pData.Mall.Goods.Find(g => g.GoodsId == res.Res.GoodId);
                if (item != null)
                {
                    item.AlreadyBuyNum = res.Res.BuyNums;
                }
                OnSetChangeResult(new List<LJDtOperationParam>() { param });
            }
        }
    }
}
