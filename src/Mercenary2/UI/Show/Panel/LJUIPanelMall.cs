/*
 * Builds the special-shop mall list from three data objects. Set-up queries the shop-special
 * config and the player and subscribes to shop and player changes, while each Show queries the
 * mall info. OnDataQuery caches the three objects and, once all exist, calls FillData, which lays
 * goods out two per scroll row and wraps each cell in an ItemWrapper holding its price, limit and
 * discount. Prices come from the config tab's BuyMoney and BuyLimit tiers; discounts come from the
 * player's online ShopSpecial operation, parsed by InitDiscount. A buy click copies the chosen
 * wrapper into LJUIDataMall and opens the mall-buy panel, and a purchase result raises a success
 * dialog.
 */
using System.Collections.Generic;
using System;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelMall : LJUIPanel
    {
        public const string BackBtnEvent = "BackBtnEvent";

        public const string CashBtnEvent = "CashBtnEvent";

        public const string BuyBtnEvent = "BuyBtnEvent";

        private const string ScrollItemName = "Item";

        private const string ScrollTabName = "ScrollPanel";

        private GameObject _goScrollList;

        private LJUIButton _btnBack;

        private LJUIScrollist _scrollList;

        /// <summary>
        /// Wrappers in creation order; each buy button's userData is an index into this list, so
        /// the list is cleared together with the scroll list on every FillData.
        /// </summary>
        private List<ItemWrapper> _items = new List<ItemWrapper>();

        private LJDtShopSpecialCfg _shopSpecialCfg;

        private LJDtShop _shop;

        private LJDtPlayerMe _playerMe;

        /// <summary>
        /// Refilled by InitDiscount on every FillData, one list per discount key (item type, item
        /// id, goods id); a single parse adds entries to at most one of them.
        /// </summary>
        private List<int> _discountTypes = new List<int>();
        private List<int> _discountItemIds = new List<int>();
        private List<int> _discountGoodsIndex = new List<int>();

        /// <summary>
        /// Static, so the last VIP level seen outlives this panel instance; -1 means no level has
        /// been recorded yet.
        /// </summary>
        private static int PlayerVip = -1;

        public LJUIPanelMall(int id) : base(id)
        {

        }

        public override void IntialValues()
        {
            _goScrollList = FindChild(ScrollTabName, cachedTransform).gameObject;
            _btnBack = FindWidget<LJUIButton>("LJUIButtonClose");
            _scrollList = FindWidget<LJUIScrollist>(ScrollTabName);

            _btnBack.AddMsgHandler(OnBackButtonClick);
            // The list stays hidden until FillData has built all rows.
            NGUITools.SetActive(_goScrollList, false);

            // The shop itself is not queried here but in Show, so the list fills only after the
            // panel is shown and all three data objects have arrived.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgShopSpecial, OnDataQuery, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtPlayer.QPBase()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtShop, OnDataChange));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (base.Show(arg) == false)
            {
                return false;
            }
            // Every show asks for the mall info, and a pending mall reset adds a second query with
            // Refresh set; both pass OnDataQuery as their callback.
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                        new LJMsgDtQuery(LJDataGlobal.IdDtShop, OnDataQuery,
                                                         new LJDtShop.QPMallInfo()));
            if (LJResetManager.Instance.GetState(LJResetManager.ResetType.Mall))
            {
                LJDtShop.QPMallInfo arg2 = new LJDtShop.QPMallInfo();
                arg2.Refresh = true;
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                            new LJMsgDtQuery(LJDataGlobal.IdDtShop, OnDataQuery, arg2));
            }
            return true;
        }

        public override void Destroy()
        {
            // While the opening scale animation is unfinished, destruction is deferred through
            // delayDestroy and nothing is released yet.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtShop, OnDataChange));
            _goScrollList = null;
            _btnBack = null;
            _scrollList = null;
            _shopSpecialCfg = null;
            _shop = null;
            _playerMe = null;
            if (_discountTypes != null)
            {
                _discountTypes.Clear();
                _discountTypes = null;
            }

            if (_discountItemIds != null)
            {
                _discountItemIds.Clear();
                _discountItemIds = null;
            }

            if (_discountGoodsIndex != null)
            {
                _discountGoodsIndex.Clear();
                _discountGoodsIndex = null;
            }
            if (_items != null)
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    // Release destroys each wrapper's images; labels and the button are only
                    // dereferenced.
                    _items[i].Release();
                    _items[i] = null;
                }
                _items.Clear();
                _items = null;
            }
            base.Destroy();
        }

        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtShop)
            {
                for (int i = 0; i < changeParams.Count; i++)
                {
                    LJDtOperationParam param = changeParams[i];
                    if (param is LJDtShop.OPMallBuyRes)
                    {
                        // Count and name are read from LJUIDataMall, which OnBuyButtonClick filled
                        // before the purchase; one dialog is shown per OPMallBuyRes entry.
                        string msg = LJUIUtils.Instance.GetString("BuySucceed",
                                                       LJUIDataMall.Instance.SucceedBuyNum.ToString(),
                                                       LJUIUtils.Instance.GetString(LJUIDataMall.Instance.BuyName));
                        string ok = LJUIUtils.Instance.GetString("Yes");
                        LJUIUtils.Instance.ShowUIDialog(msg, ok, string.Empty, DialogStyle.OK, null);
                    }
                }
            }
            else if (data is LJDtPlayerMe)
            {
                foreach (LJDtOperationParam param in changeParams)
                {
                    if (param is LJDtPlayer.OpMoney)
                    {
                        // A money change re-queries the player and rebuilds the list at once, so
                        // each price label turns red or white by the current balance.
                        LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtPlayer.QPBase()));
                        FillData();
                    }
                }
            }
        }

        private void OnDataQuery(LJData data)
        {
            if (data is LJDtShopSpecialCfg)
            {
                _shopSpecialCfg = data as LJDtShopSpecialCfg;
            }
            if (data is LJDtShop)
            {
                _shop = data as LJDtShop;
            }
            if (data is LJDtPlayerMe)
            {
                _playerMe = data as LJDtPlayerMe;
            }

            // Nothing is drawn until config, shop and player are all cached, whatever order the
            // queries answer in.
            if (_shopSpecialCfg != null && _shop != null && _playerMe != null)
            {
                if (PlayerVip == -1)
                {
                    PlayerVip = (int)_playerMe.VipLevel;
                }
                // A VIP level change skips this fill and requests refreshed mall info instead,
                // with this method as callback; PlayerVip already holds the new level, so the next
                // pass fills the list.
                if (PlayerVip != (int)_playerMe.VipLevel)
                {
                    PlayerVip = (int)_playerMe.VipLevel;

                    LJDtShop.QPMallInfo arg2 = new LJDtShop.QPMallInfo();
                    arg2.Refresh = true;
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtShop, OnDataQuery, arg2));
                }
                else
                {
                    FillData();
                }
            }
        }

        private void FillData()
        {
            // A panel whose transform is gone skips the rebuild.
            if (cachedTransform == null)
            {
                return;
            }

            _items.Clear();
            _scrollList.ClearItem();

            // With no goods the list is left cleared and its visibility is unchanged.
            int goodsNum = _shop.Mall.Goods.Count;
            if (goodsNum == 0)
            {
                return;
            }
            // Two goods per row, rounded up: 5 goods give 5 / 2 = 2 plus 1 for the remainder, so 3
            // rows.
            int groupNum = goodsNum / 2;
            if (goodsNum % 2 != 0)
            {
                groupNum += 1;
            }

            _scrollList.CreateItems(groupNum, ScrollItemName);

            // The discount lists are rebuilt once per fill, before any wrapper reads them through
            // GetDiscount.
            LJOperate onlineOperate = GetOnlineOperate();
            InitDiscount(onlineOperate);

            // j walks goods indices across rows, so row i holds goods 2i and 2i+1. With 5 goods,
            // row 2 gets goods 4 and j = 5 is past the end, so that row's second cell is hidden.
            int j = -1;

            for (int i = 0; i < groupNum; i++)
            {
                j += 1;

                //购买1的item
                if (j <= goodsNum - 1)
                {
                    var good = _shop.Mall.Goods[j];
                    int goodsId = good.GoodsId;

                    // The bought count is taken from BoxItemNums when it has the goods; both
                    // cells of a row pass their goods' count on to CreateWrapper.
                    if (_shop.Mall.BoxItemNums.ContainsKey(goodsId))
                    {
                        good.AlreadyBuyNum = _shop.Mall.BoxItemNums[goodsId];
                    }

                    CreateWrapper(goodsId, good.AlreadyBuyNum, i, j, 1);
                }

                //购买2的item
                j += 1;
                if (j <= goodsNum - 1)
                {
                    var good = _shop.Mall.Goods[j];
                    int goodsId2 = good.GoodsId;

                    CreateWrapper(goodsId2, good.AlreadyBuyNum, i, j, 2);
                }
                else
                {
                    HideScrollListItem(i, 2);
                }
            }

            _scrollList.RefreshLayoutNoDelay();
            NGUITools.SetActive(_goScrollList, true);
        }

        private void CreateWrapper(int goodsId, int num, int groupIndex, int itemIndex, int sign)
        {
            // Goods without a config tab return before a wrapper is made, so their cell's widgets
            // keep whatever they showed and _items gets no entry.
            LJDtShopSpecialTab tab = _shopSpecialCfg.GetTab(goodsId) as LJDtShopSpecialTab;
            if (tab == null)
            {
                return;
            }
            // Row objects are named Item plus the row index, with cell children Grld1 and Grld2;
            // every widget name ends with the cell number held in sign.
            string scrollListName = ScrollItemName + groupIndex;

            ItemWrapper wrapper = new ItemWrapper();
            Transform goConent = FindChild(ScrollItemName + groupIndex, cachedTransform);
            if (sign == 1)
            {
                wrapper.Go = FindChild("Grld1", goConent).gameObject;
            }
            if (sign == 2)
            {
                wrapper.Go = FindChild("Grld2", goConent).gameObject;
            }
            wrapper.LabelName = _scrollList.FindWidget<LJUILabel>(scrollListName, "LJUILabelAncientInfo" + sign);
            wrapper.LabelCostValue = _scrollList.FindWidget<LJUILabel>(scrollListName, "LJUILabelBuy" + sign);
            wrapper.LabelRemainTimes = _scrollList.FindWidget<LJUILabel>(scrollListName, "LJUILabelSurplus" + sign);
            wrapper.LabelHalfSell = _scrollList.FindWidget<LJUILabel>(scrollListName, "LJUILabelHalfSell" + sign);

            wrapper.ImgPhoto = _scrollList.FindWidget<LJUIImage>(scrollListName, "LJUIImageAncientIcon" + sign);
            wrapper.ImgQuality = _scrollList.FindWidget<LJUIImage>(scrollListName, "LJUIImageAncientInfoBg" + sign);
            wrapper.ImgMoney = _scrollList.FindWidget<LJUIImage>(scrollListName, "LJUIImageAncientDiamond" + sign);
            wrapper.ImgBlack1 = _scrollList.FindWidget<LJUIImage>(scrollListName, "LJUIImageEmpty" + sign);
            wrapper.ImgBlack2 = _scrollList.FindWidget<LJUIImage>(scrollListName, "LJUIImageTransparent" + sign);
            wrapper.ImgHalfSell = _scrollList.FindWidget<LJUIImage>(scrollListName, "LJUIImageAncientSell" + sign);

            wrapper.btnItem = _scrollList.FindWidget<LJUIButton>(scrollListName, "LJUIImageButtonBuy" + sign);

            // The button carries, as a string, the index in _items that this wrapper takes when it
            // is added below, which OnBuyButtonClick uses; goods without a config tab add none.
            wrapper.btnItem.userData = _items.Count.ToString();
            wrapper.btnItem.AddMsgHandler(OnBuyButtonClick);

            // BuyMoney is split on '|' and read as cost type then base price; both parts must be
            // numeric for the conversions.
            string[] buyMoney = tab.BuyMoney.Split('|');
            int costType = Convert.ToInt32(buyMoney[0]);
            int costValue = Convert.ToInt32(buyMoney[1]);
            bool isSellOut = true;

            //logic1:根据限购数量判断不同购买上限

            if (tab.BuyLimit != null && tab.BuyLimit.Count != 0)
            {
                // Each tier is [limit, price], and the first tier whose limit is at least num + 1
                // sets the price. With tiers [[3,50],[6,80]] and num 4, the first fails (3 < 5)
                // and the second gives 80; with num 6 none qualify, so the goods are sold out and
                // show the last tier's price, 80.
                foreach (List<int> item in tab.BuyLimit)
                {
                    if (item[0] >= num + 1)
                    {
                        costValue = item[1];
                        isSellOut = false;
                        break;
                    }
                }
                if (isSellOut)
                {
                    costValue = tab.BuyLimit[tab.BuyLimit.Count - 1][1];
                }
            }
            else
            {
                // Goods with no limit tiers are never sold out and keep the BuyMoney price; -1
                // hides the remaining-times label and marks the flat price for the purchase screen.
                isSellOut = false;
                num = -1;
            }

            // The operation is fetched again for each wrapper; GetDiscount yields its rate or 0,
            // and FillData treats 0 or less as no discount.
            LJOperate op = GetOnlineOperate();
            float discount = GetDiscount(op, goodsId, tab.ItemId, (LJItemTypeEnum)tab.ItemType);
            bool hasEnoughMoney = CheckEnoughMoney(costType, costValue);
            wrapper.FillData(tab.ItemId, tab.ItemType, goodsId, num, costType, costValue, tab.IconId, tab.Quality, tab.Name, tab.Desc, discount, hasEnoughMoney, isSellOut);

            _items.Add(wrapper);
        }

        /// <summary>
        /// Only the cell matching sign (1 or 2) in the named row is deactivated; other values do
        /// nothing.
        /// </summary>
        private void HideScrollListItem(int groupIndex, int sign)
        {
            Transform goConent = FindChild(ScrollItemName + groupIndex, cachedTransform);

            if (sign == 1)
            {
                GameObject _go = FindChild("Grld1", goConent).gameObject;
                NGUITools.SetActive(_go, false);
            }
            if (sign == 2)
            {
                GameObject _go = FindChild("Grld2", goConent).gameObject;
                NGUITools.SetActive(_go, false);
            }
        }

        /// <summary>
        /// Linear search returning the first wrapper with that goods id, or null when none matches
        /// or the list has been released.
        /// </summary>
        private ItemWrapper GetItemWrapper(int goodsId)
        {
            if (_items != null)
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    if (_items[i].GoodsId == goodsId)
                    {
                        return _items[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// One mall cell: its shown values plus references to the cell's widgets, found by name in
        /// CreateWrapper.
        /// </summary>
        public class ItemWrapper
        {
            public int ItemId;

            public int ItemType;

            public int GoodsId;

            /// <summary>
            /// Holds the num passed in by CreateWrapper, that is the bought count or -1, and is
            /// forwarded to the buy flow as AlreadyBuyNum.
            /// </summary>
            public int RemainTimes;

            public int CostType;

            public int CostValue;

            public int IconId;

            public int Quality;

            public string Name;

            public string Desc;

            public GameObject Go;

            public LJUILabel LabelName;

            public LJUILabel LabelRemainTimes;

            public LJUILabel LabelCostValue;

            public LJUILabel LabelHalfSell;


            public LJUIImage ImgPhoto;

            public LJUIImage ImgQuality;

            public LJUIImage ImgMoney;

            public LJUIImage ImgHalfSell;

            public LJUIImage ImgBlack1;

            public LJUIImage ImgBlack2;

            public LJUIButton btnItem;

            /// <summary>
            /// Stores the values for OnBuyButtonClick and updates whichever labels and images were
            /// found, skipping missing ones; btnItem, ImgBlack1 and ImgBlack2 must exist, as they
            /// are used without checks.
            /// </summary>
            public void FillData(int itemId, int itemType, int goodsId, int remainTimes, int costType, int costValue, int iconId, int quality, string name, string desc, float discount, bool hasEnoughMoney, bool sellEmpty)
            {
                this.ItemId = itemId;
                this.ItemType = itemType;
                this.GoodsId = goodsId;
                this.RemainTimes = remainTimes;
                this.CostType = costType;
                this.CostValue = costValue;
                this.IconId = iconId;
                this.Quality = quality;
                this.Name = name;
                this.Desc = desc;

                if (LabelName != null)
                {
                    LabelName.SetTextByKeyWord(name, string.Empty, string.Empty);
                }

                if(LabelCostValue != null)
                {
                    LabelCostValue.SetText(costValue.ToString());
                }

                if (LabelRemainTimes != null)
                {
                    // A value of -1 (flat-price goods) hides the count label, though its text is
                    // still set below.
                    LabelRemainTimes.Visible = remainTimes != -1;
                }

                if (LabelCostValue != null)
                {
                    if (!hasEnoughMoney)
                    {
                        LabelCostValue.SetColor(Color.red);
                    }
                    else
                    {
                        LabelCostValue.SetColor(Color.white);
                    }
                }
                if (LabelRemainTimes != null)
                {
                    LabelRemainTimes.SetTextByKeyWord("Surplus", remainTimes.ToString(), string.Empty);
                }

                string moneySpriteName = LJUIUtils.Instance.GetMoneySpriteName((LJMoneyTypeEnum)costType);
                if (ImgMoney != null)
                {
                    ImgMoney.SetSpriteByName(moneySpriteName);
                }

                if (ImgPhoto != null)
                {
                    ImgPhoto.SetIcon(iconId);
                }

                string iconName = LJUIUtils.Instance.GetItemBIconByQuality((LJItemTypeEnum)itemType, (byte)quality);
                if (ImgQuality != null)
                {
                    ImgQuality.SetSpriteByName(iconName);
                }

                if (discount <= 0) // 不打折
                {
                    if (LabelHalfSell != null)
                    {
                        LabelHalfSell.Visible = false;
                    }
                    if (ImgHalfSell != null)
                    {
                        ImgHalfSell.Visible = false;
                    }
                }
                else // 打折
                {
                    if (LabelHalfSell != null)
                    {
                        LabelHalfSell.Visible = true;
                    }
                    if (ImgHalfSell != null)
                    {
                        ImgHalfSell.Visible = true;
                    }
                    if (LabelHalfSell != null)
                    {
                        // The rate is shown times ten, so a rate of 0.8 shows 8.
                        LabelHalfSell.SetText((discount * 10).ToString());
                    }
                    // The discounted price replaces CostValue, so the buy flow receives the
                    // reduced price; the cast truncates, turning 0.7 × 99 = 69.3 into 69.
                    CostValue = (int)(CostValue * discount);
                    if (LabelCostValue != null)
                    {
                        LabelCostValue.SetText(CostValue.ToString());
                    }
                }

                // Sold-out goods get a disabled button with both overlay images shown; otherwise
                // the button is enabled and the overlays hidden, so a reused cell is reset either
                // way.
                if (sellEmpty)
                {
                    btnItem.SetEnable(false);
                    ImgBlack1.SetVisible(true);
                    ImgBlack2.SetVisible(true);
                }
                else
                {
                    btnItem.SetEnable(true);
                    ImgBlack1.SetVisible(false);
                    ImgBlack2.SetVisible(false);
                }

            }

            public void Release()
            {
                this.Go = null;
                this.LabelName = null;
                this.LabelRemainTimes = null;
                this.LabelCostValue = null;
                this.LabelHalfSell = null;
                this.btnItem = null;
                if (ImgPhoto != null)
                {
                    ImgPhoto.Destroy();
                    ImgPhoto = null;
                }
                if (ImgQuality != null)
                {
                    ImgQuality.Destroy();
                    ImgQuality = null;
                }
                if (ImgMoney != null)
                {
                    ImgMoney.Destroy();
                    ImgMoney = null;
                }
                if (ImgHalfSell != null)
                {
                    ImgHalfSell.Destroy();
                    ImgHalfSell = null;
                }
                if (ImgBlack1 != null)
                {
                    ImgBlack1.Destroy();
                    ImgBlack1 = null;
                }
                if (ImgBlack2 != null)
                {
                    ImgBlack2.Destroy();
                    ImgBlack2 = null;
                }
            }
        }

        private void OnBackButtonClick(object data)
        {
            SendMessage(BackBtnEvent);
        }

        private void OnCashButtonClick(object data)
        {
            SendMessage(CashBtnEvent);
        }

        private void OnBuyButtonClick(object data)
        {
            LJUIButton button = data as LJUIButton;
            // userData holds the index set in CreateWrapper, which stays valid because FillData
            // clears and rebuilds the buttons and _items together.
            int index = Convert.ToInt32(button.userData);

            LJUIDataMall.Instance.ItemId = _items[index].ItemId;
            LJUIDataMall.Instance.ItemType = _items[index].ItemType;
            LJUIDataMall.Instance.BuyGoodsId = _items[index].GoodsId;
            LJUIDataMall.Instance.AlreadyBuyNum = _items[index].RemainTimes;
            LJUIDataMall.Instance.BuyCostType = _items[index].CostType;
            LJUIDataMall.Instance.BuyCostValue = _items[index].CostValue;
            LJUIDataMall.Instance.BuyIconId = _items[index].IconId;
            LJUIDataMall.Instance.BuyQuality = _items[index].Quality;
            LJUIDataMall.Instance.BuyName = _items[index].Name;
            LJUIDataMall.Instance.BuyDesc = _items[index].Desc;

            // The buy panel opens as modal with automatic closing set.
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = true;
            arg.IsCloseAuto = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.PanelMallBuy, arg));
        }

        private LJOperate GetOnlineOperate()
        {
            return _playerMe.GetOnlineOperate(LJOptTypeEnum.ShopSpecial);
        }

        private void InitDiscount(LJOperate onlineOperate)
        {

            _discountTypes.Clear();
            _discountItemIds.Clear();
            _discountGoodsIndex.Clear();

            // Any early return leaves all three lists empty, so an empty Contents string discounts
            // nothing, while a null one discounts everything in GetDiscount.
            if (onlineOperate == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(onlineOperate.Contents))
            {
                return;
            }

            //3|1001001|1001002|...
            //5|4|7|...
            string[] idsStr = onlineOperate.Contents.Split('|');
            // The first entry is the discount kind and the rest are its keys; a kind other than 3,
            // 5 or 6 adds nothing.
            if (idsStr.Length < 2)
            {
                return;
            }
            int discountType = Convert.ToInt32(idsStr[0]);
            if (discountType == 3)
            {    // 按物品ID打折
                for (int i = 1; i < idsStr.Length; i++)
                {
                    int id = Convert.ToInt32(idsStr[i]);
                    _discountItemIds.Add(id);
                }
            }
            if (discountType == 5)
            {    // 按物品类打折
                for (int i = 1; i < idsStr.Length; i++)
                {
                    int type = Convert.ToInt32(idsStr[i]);
                    _discountTypes.Add(type);
                }
            }
            if (discountType == 6)
            {    // 按数据表中商品ID打折
                for (int i = 1; i < idsStr.Length; i++)
                {
                    int id = Convert.ToInt32(idsStr[i]);
                    _discountGoodsIndex.Add(id);
                }
            }
        }

        // 计算该物品的折扣（物品是否处于打折活动中及获取折扣）
        private float GetDiscount(LJOperate onlineOperate, int goodsIndex, int itemId, LJItemTypeEnum itemType)
        {
            // Returns the operation's Rate or 0, and callers treat 0 or less as no discount.
            if (onlineOperate == null)
            {
                return 0;
            }

            // Both time bounds are exclusive, so at exactly BeginTime or EndTime nothing is
            // discounted.
            if (LJTime.ServerTime > onlineOperate.BeginTime && LJTime.ServerTime < onlineOperate.EndTime)
            {   // 处于打折时间内

                if (onlineOperate.Contents == null)
                { // 所有物品都打折
                    return onlineOperate.Rate;
                }
                else
                {   // 某类物品打折

                    // A match in any one list is enough; goodsIndex is the goods id passed from
                    // CreateWrapper.
                    if (_discountTypes.Contains((int)itemType)
                        || _discountItemIds.Contains(itemId)
                        || _discountGoodsIndex.Contains(goodsIndex))
                    {   // 该物品处于打折状态
                        return onlineOperate.Rate;
                    }
                    else
                    {   // 当前物品不打折
                        return 0;
                    }
                }
            }
            else
            {
                return 0;
            }
        }

        private bool CheckEnoughMoney(int costType, int costValue)
        {
            bool hasEnough = false;
            // Each known currency is compared with its own player balance; an unmatched cost type
            // leaves the result false, so its price shows red.
            if (costType == (int)LJMoneyTypeEnum.Diamond)
            {
                hasEnough = _playerMe.Diamond >= costValue;
            }
            if (costType == (int)LJMoneyTypeEnum.Gold)
            {
                hasEnough = _playerMe.Gold >= costValue;
            }
            if (costType == (int)LJMoneyTypeEnum.DragonCoin)
            {
                hasEnough = _playerMe.DragonMoney >= costValue;
            }
            if (costType == (int)LJMoneyTypeEnum.RacePoint)
            {
                hasEnough = _playerMe.RacePoint >= costValue;
            }
            if (costType == (int)LJMoneyTypeEnum.MysticCastleCoin)
            {
                hasEnough = _playerMe.MazeMoney >= costValue;
            }
            return hasEnough;
        }
    }
}
