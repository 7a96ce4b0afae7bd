/*
 * Runs a mall purchase dialog for the goods selected in LJUIDataMall. Show sends three data
 * queries, and once the player, special-shop config and mall callbacks have all arrived, FillData
 * fills the labels and icons. The plus and minus buttons change the quantity, and UpdateInfo
 * clamps it and recomputes the total, either as unit price times quantity or as a sum of
 * per-purchase prices. The buy button compares that total with the player's balance and either
 * shows a shortage prompt or sends a buy operation and raises BuyBtnEvent. IntialValues must bind
 * the widgets before any data arrives, because FillData writes to them.
 */
namespace Cymevel.Mercenary2.UI.Show.Panel
{
    using Cymevel.Mercenary2;
    using Cymevel.Mercenary2.Data;
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.TalkingDataShareSdk;
    using Cymevel.Mercenary2.UI.Data;
    using Cymevel.Mercenary2.UI.Show.Widget;
    using Cymevel.Mercenary2.UI.Utils;
    using Cymevel.MercenarySoldier2.Protocols;
    using UnityEngine;

    public class LJUIPanelMallBuy : LJUIPanel
    {
        private Cymevel.Mercenary2.UI.Show.Widget.LJUILabel _labelEquipName;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUILabel _labelKeepNum;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUILabel _labelBuyNum;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUILabel _labelBuyTotalPrice;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUILabel _labelDesc;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUILabel _labelItemPrice;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIImage _imgEquipIcon;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIImage _imgEquipQuality;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIImage _imgCostType1;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIImage _imgCostType2;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIButton _btnBuy;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIButton _btnUp;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIButton _btnUpDouble;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIButton _btnDown;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIButton _btnDownDouble;
        /// <summary>
        /// Set by OnDataQuery; FillData and the money check read balances and bag contents from it.
        /// </summary>
        private LJDtPlayerMe _playerMe;
        private LJDtShopSpecialCfg _shopSpecialCfg;
        /// <summary>
        /// Mall state holding how many of each goods id has already been bought, read by
        /// CheckItemCount.
        /// </summary>
        private LJDtShop _shop;
        /// <summary>
        /// Message name this panel sends to its listeners after a buy request has been dispatched.
        /// </summary>
        public const string BuyBtnEvent = "BuyBtnEvent";
        /// <summary>
        /// Quantity currently chosen; FillData resets it to 1 and UpdateInfo keeps it in the range
        /// 1 to 9999.
        /// </summary>
        private int _buyNum = 1;
        private const int MaxBuyNum = 0x270f;
        private const int MinBuyNum = 1;
        /// <summary>
        /// Price of the current quantity, set by FillData and UpdateInfo and compared with the
        /// balance when buying.
        /// </summary>
        private int _totalPrice;

        public LJUIPanelMallBuy(int id) : base(id)
        {
        }

        /// <summary>
        /// Maps a cost type to the matching balance on _playerMe: 1 diamonds, 10 gold, 13
        /// DragonMoney, 14 RacePoint, 15 MazeMoney. Any other type falls through and yields false.
        /// For example, type 10 with Gold 300 and cost 250 returns true.
        /// </summary>
        private bool CheckEnoughMoney(int costType, int costValue)
        {
            bool hasEnough = false;
            if (costType == 1)
            {
                hasEnough = this._playerMe.Diamond >= costValue;
            }
            if (costType == 10)
            {
                hasEnough = this._playerMe.Gold >= costValue;
            }
            if (costType == 13)
            {
                hasEnough = this._playerMe.DragonMoney >= costValue;
            }
            if (costType == 14)
            {
                hasEnough = this._playerMe.RacePoint >= costValue;
            }
            if (costType == 15)
            {
                hasEnough = this._playerMe.MazeMoney >= costValue;
            }
            return hasEnough;
        }

        /// <summary>
        /// Decides whether the quantity may grow. For goods tracked in BoxItemNums, the cap is the
        /// first value of the last BuyLimit entry. With 3 already bought, buyNum 2 and a cap of 10,
        /// 5 is below 10, so it returns true with canBuyCount 5. With a cap of 5 it returns false.
        /// </summary>
        private bool CheckItemCount(int buyNum, out int canBuyCount, bool once)
        {
            canBuyCount = 0;
            if (this._shop.Mall.BoxItemNums.ContainsKey(LJUIDataMall.Instance.BuyGoodsId))
            {
                int boughtCount = this._shop.Mall.BoxItemNums[LJUIDataMall.Instance.BuyGoodsId];
                LJDtShopSpecialTab tab = this._shopSpecialCfg.GetTab(LJUIDataMall.Instance.BuyGoodsId) as LJDtShopSpecialTab;
                if ((tab != null) && (tab.BuyLimit != null))
                {
                    if (tab.BuyLimit.Count == 0)
                    {
                        return true;
                    }
                    // Only the last BuyLimit row sets the cap, so its first element must hold the
                    // overall limit.
                    int buyCap = tab.BuyLimit[tab.BuyLimit.Count - 1][0];
                    int countWithSelection = boughtCount + buyNum;
                    // Reaching the cap exactly also counts as over the limit, so the caller shows
                    // an error instead of adding more.
                    if (countWithSelection >= buyCap)
                    {
                        return false;
                    }
                    canBuyCount = buyCap - countWithSelection;
                }
                return true;
            }
            // Goods with no bought count are not capped. The single step reports 1 and the double
            // step reports 10, which the double step adds in full.
            if (once)
            {
                canBuyCount++;
                return true;
            }
            canBuyCount += 10;
            return true;
        }

        /// <summary>
        /// Widgets are released only after the panel's scale animation has finished; until then it
        /// just sets delayDestroy and keeps every reference.
        /// </summary>
        public override void Destroy()
        {
            if (base.isScaleDone)
            {
                this._labelEquipName = null;
                this._labelKeepNum = null;
                this._labelBuyNum = null;
                this._labelBuyTotalPrice = null;
                this._labelItemPrice = null;
                this._labelDesc = null;
                // Only the image widgets get their own Destroy call; labels and buttons are simply
                // dropped.
                if (this._imgEquipIcon != null)
                {
                    this._imgEquipIcon.Destroy();
                    this._imgEquipIcon = null;
                }
                if (this._imgEquipQuality != null)
                {
                    this._imgEquipQuality.Destroy();
                    this._imgEquipQuality = null;
                }
                if (this._imgCostType1 != null)
                {
                    this._imgCostType1.Destroy();
                    this._imgCostType1 = null;
                }
                if (this._imgCostType2 != null)
                {
                    this._imgCostType2.Destroy();
                    this._imgCostType2 = null;
                }
                this._btnBuy = null;
                this._btnUp = null;
                this._btnUpDouble = null;
                this._btnDown = null;
                this._btnDownDouble = null;
                this._playerMe = null;
                this._shopSpecialCfg = null;
                this._shop = null;
                base.Destroy();
            }
            else
            {
                base.delayDestroy = true;
            }
        }

        /// <summary>
        /// Runs once all three queries have answered. Any later answer runs it again, which resets
        /// the quantity to 1 and redraws everything.
        /// </summary>
        private void FillData()
        {
            this._buyNum = 1;
            LJDtShopSpecialTab tab = this._shopSpecialCfg.GetTab(LJUIDataMall.Instance.BuyGoodsId) as LJDtShopSpecialTab;
            // Stores the tab in shared mall state so that other code reading LJUIDataMall sees the
            // goods being bought.
            LJUIDataMall.Instance.ShopTab = tab;
            int keepItemCount = this.GetKeepItemCount(LJUIDataMall.Instance.ItemId);
            this._labelEquipName.SetTextByKeyWord(LJUIDataMall.Instance.BuyName, string.Empty, string.Empty);
            this._labelDesc.SetTextByKeyWord(LJUIDataMall.Instance.BuyDesc, string.Empty, string.Empty);
            this._labelKeepNum.SetText(keepItemCount.ToString(), 0);
            this._labelBuyNum.SetText(this._buyNum.ToString(), 0);
            int costVal = 0;
            // AlreadyBuyNum of -1 means flat pricing. Otherwise the shown price is that of the
            // next purchase: with 4 already bought, GetBuyPrice(5).
            if (LJUIDataMall.Instance.AlreadyBuyNum == -1)
            {
                costVal = LJUIDataMall.Instance.BuyCostValue;
            }
            else
            {
                costVal = LJUIDataMall.Instance.GetBuyPrice(LJUIDataMall.Instance.AlreadyBuyNum + 1);
            }
            // Seeds the total so that pressing Buy before any quantity change checks the price of
            // one unit.
            this._totalPrice = costVal;
            this._labelBuyTotalPrice.SetText(costVal.ToString(), 0);
            this._labelItemPrice.SetText(costVal.ToString(), 0);
            LJItemTypeEnum itemType = (LJItemTypeEnum) LJUIDataMall.Instance.ItemType;
            this._imgEquipIcon.SetIcon(LJUIDataMall.Instance.BuyIconId);
            string qualitySpriteName = LJUIUtils.Instance.GetItemBIconByQuality(itemType, (byte) LJUIDataMall.Instance.BuyQuality);
            this._imgEquipQuality.SetSpriteByName(qualitySpriteName);
            string moneySpriteName = LJUIUtils.Instance.GetMoneySpriteName((LJMoneyTypeEnum) LJUIDataMall.Instance.BuyCostType);
            // Both cost icons show the same currency, one next to the unit price and one next to
            // the total.
            this._imgCostType1.SetSpriteByName(moneySpriteName);
            this._imgCostType2.SetSpriteByName(moneySpriteName);
            this._btnBuy.SetText("BuyItem", string.Empty, string.Empty);
        }

        /// <summary>
        /// Scans the bag linearly and returns the Number of the first entry with this item id, or 0
        /// when the player holds none.
        /// </summary>
        private int GetKeepItemCount(int itemId)
        {
            for (int i = 0; i < this._playerMe.BagItems.Count; i++)
            {
                LJDtBagItem item = this._playerMe.BagItems[i];
                if (itemId == item.ItemId)
                {
                    return item.Number;
                }
            }
            return 0;
        }

        /// <summary>
        /// The widget names in the layout do not match the field names, for example the kept count
        /// label is "LJUILabelSellNumber". Every button is hooked to its click handler here, so
        /// this must run before Show.
        /// </summary>
        public override void IntialValues()
        {
            this._labelEquipName = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>("LJUILabelEquipName", (UnityEngine.Transform)null, true);
            this._labelKeepNum = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>("LJUILabelSellNumber", (UnityEngine.Transform)null, true);
            this._labelBuyNum = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>("LJUILabelSellSum", (UnityEngine.Transform)null, true);
            this._labelBuyTotalPrice = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>("LJUILabelSumNumber", (UnityEngine.Transform)null, true);
            this._labelDesc = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>("LJUILabelState", (UnityEngine.Transform)null, true);
            this._labelItemPrice = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>("LJUIImageLabelCount", (UnityEngine.Transform)null, true);
            this._imgEquipIcon = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIImage>("LJUIImageEquipIcon", (UnityEngine.Transform)null, true);
            this._imgEquipQuality = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIImage>("LJUIImageEquipSide", (UnityEngine.Transform)null, true);
            this._imgCostType1 = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIImage>("LJUIImageCoin", (UnityEngine.Transform)null, true);
            this._imgCostType2 = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIImage>("LJUIImageSumCoin", (UnityEngine.Transform)null, true);
            this._btnBuy = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIButton>("LJUIButtonSell", (UnityEngine.Transform)null, true);
            this._btnUp = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIButton>("LJUIButtonAdd", (UnityEngine.Transform)null, true);
            this._btnUpDouble = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIButton>("LJUIButtonAddDouble", (UnityEngine.Transform)null, true);
            this._btnDown = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIButton>("LJUIButtonSubtract", (UnityEngine.Transform)null, true);
            this._btnDownDouble = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIButton>("LJUIButtonCutDouble", (UnityEngine.Transform)null, true);
            this._btnBuy.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnClickBuyBtn));
            this._btnUp.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnClickUpBtn));
            this._btnUpDouble.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnClickUpDoubleBtn));
            this._btnDown.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnClickDownBtn));
            this._btnDownDouble.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnClickDownDoubleBtn));
        }

        /// <summary>
        /// AlreadyBuyNum -1 marks goods with a fixed unit price; any other value turns on
        /// per-purchase pricing in UpdateInfo.
        /// </summary>
        private bool IsLimitBuy()
        {
            return (LJUIDataMall.Instance.AlreadyBuyNum != -1);
        }

        /// <summary>
        /// Pays for _totalPrice in the cost type of the goods. When the balance is short, diamonds
        /// and gold get a Yes/No dialog that can open another panel, while other types show a
        /// numbered error.
        /// </summary>
        private void OnClickBuyBtn(object data)
        {
            int costType = LJUIDataMall.Instance.BuyCostType;
            if (!this.CheckEnoughMoney(costType, this._totalPrice))
            {
                if (costType == 1)
                {
                    LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("DiamondLack"), LJUIUtils.Instance.GetString("Yes"), LJUIUtils.Instance.GetString("No"), Cymevel.Mercenary2.UI.Data.DialogStyle.OK_CLOSE, obj =>
                    {
                        if (Cymevel.Mercenary2.UI.Data.LJUIDataDialog.Instance.operate == Cymevel.Mercenary2.UI.Data.OperateType.Ok)
                        {
                            Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.ShowPanel(50, true, false, false);
                        }
                        return;
                    }, false);
                }
                if (costType == 10)
                {
                    // The gold prompt appears only when the gold-exchange feature is open for this
                    // player; otherwise error 3 is shown.
                    if (LJHelperCheckOpen.Instance.CheckIsOpenJustRet(LJFunTypeEnum.ExchangeGold))
                    {
                        LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("GoldLack"), LJUIUtils.Instance.GetString("Yes"), LJUIUtils.Instance.GetString("No"), Cymevel.Mercenary2.UI.Data.DialogStyle.OK_CLOSE, obj =>
                        {
                            if (Cymevel.Mercenary2.UI.Data.LJUIDataDialog.Instance.operate == Cymevel.Mercenary2.UI.Data.OperateType.Ok)
                            {
                                Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.ShowPanel(0x62, true, true, false);
                            }
                            return;
                        }, false);
                    }
                    else
                    {
                        LJUIUtils.Instance.ShowUIErrorInfo(3, string.Empty);
                    }
                }
                if (costType == 13)
                {
                    LJUIUtils.Instance.ShowUIErrorInfo(7, string.Empty);
                }
                if (costType == 14)
                {
                    LJUIUtils.Instance.ShowUIErrorInfo(6, string.Empty);
                }
            }
            else
            {
                // The request carries the goods id and the chosen quantity as BuyTimes. The client
                // does not change any balance here.
                LJDtShop.OPMallBuy buy = new LJDtShop.OPMallBuy {
                    GoodsId = LJUIDataMall.Instance.BuyGoodsId,
                    BuyTimes = this._buyNum
                };
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(0xbb, new LJDtOperationParam[] { buy }));
                // Records the quantity sent so that code handling the purchase result can read it
                // from shared mall state.
                LJUIDataMall.Instance.SucceedBuyNum = this._buyNum;
                LJMoneyTypeEnum localizeMoney = (LJMoneyTypeEnum) costType;
                string itemName = LJUIUtils.Instance.GetString(LJUIDataMall.Instance.BuyName);
                // Analytics receive the quantity and the per-unit BuyCostValue, with a label built
                // from the money type and the localized item name.
                LJTalkingDataShareSdkScript.Instance.OnPurchase(localizeMoney.ToString() + "-购买" + itemName, this._buyNum, LJUIDataMall.Instance.BuyCostValue);
                UpsightSDK.Instance.lastDiaChangeType = "- bazaar item " + itemName;
                // Raised only after the request has been sent, so listeners act on a purchase that
                // is already on its way.
                base.SendMessage("BuyBtnEvent");
            }
        }

        /// <summary>
        /// May drop the quantity to 0; UpdateInfo clamps it back to 1.
        /// </summary>
        private void OnClickDownBtn(object data)
        {
            this._buyNum--;
            this.UpdateInfo();
        }

        private void OnClickDownDoubleBtn(object data)
        {
            // The floor of 0 here is raised to 1 by UpdateInfo, so from 7 the result is 1.
            this._buyNum -= 10;
            if (this._buyNum < 0)
            {
                this._buyNum = 0;
            }
            this.UpdateInfo();
        }

        /// <summary>
        /// Checks against the current quantity before adding one, so a tracked item stops one short
        /// of its cap: at a cap of 10 with 8 bought, 1 can be chosen but not 2.
        /// </summary>
        private void OnClickUpBtn(object data)
        {
            int canBuyCount;
            if (this.CheckItemCount(this._buyNum, out canBuyCount, true))
            {
                this._buyNum++;
                this.UpdateInfo();
            }
            else
            {
                LJUIUtils.Instance.ShowUIErrorInfo(170, string.Empty);
            }
        }

        private void OnClickUpDoubleBtn(object data)
        {
            int canBuyCount;
            if (this.CheckItemCount(this._buyNum, out canBuyCount, false))
            {
                // Adds at most 10 but never more than the remaining room: with canBuyCount 4 the
                // quantity grows by 4.
                if (canBuyCount >= 10)
                {
                    this._buyNum += 10;
                }
                else
                {
                    this._buyNum += canBuyCount;
                }
                this.UpdateInfo();
            }
            else
            {
                LJUIUtils.Instance.ShowUIErrorInfo(170, string.Empty);
            }
        }

        /// <summary>
        /// Callbacks may come back in any order, so each one stores its own result and FillData
        /// waits until all three references are set.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                this._playerMe = data as LJDtPlayerMe;
            }
            else if (data is LJDtShopSpecialCfg)
            {
                this._shopSpecialCfg = data as LJDtShopSpecialCfg;
            }
            if (data is LJDtShop)
            {
                this._shop = data as LJDtShop;
            }
            if (((this._shopSpecialCfg != null) && (this._playerMe != null)) && (this._shop != null))
            {
                this.FillData();
            }
        }

        /// <summary>
        /// Requests the player base data, all special-shop config and mall info. Each answer goes
        /// to OnDataQuery, so the panel stays empty until the last one arrives.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(0xb8, new Cymevel.Mercenary2.Data.DataQueryHandler(this.OnDataQuery), new LJDtQueryParam[] { new LJDtPlayer.QPBase() }));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(0x28, new Cymevel.Mercenary2.Data.DataQueryHandler(this.OnDataQuery), new LJDtQueryParam[] { new LJData.QPAll() }));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(0xbb, new Cymevel.Mercenary2.Data.DataQueryHandler(this.OnDataQuery), new LJDtQueryParam[] { new LJDtShop.QPMallInfo() }));
            return true;
        }

        /// <summary>
        /// Clamps first so that the loop and the labels always use a quantity of at least 1 and at
        /// most 9999.
        /// </summary>
        private void UpdateInfo()
        {
            this._buyNum = Mathf.Clamp(this._buyNum, 1, 0x270f);
            if (this.IsLimitBuy())
            {
                this._totalPrice = 0;
                int unitPrice = 0;
                // Sums the prices of each purchase in turn. With AlreadyBuyNum 2 and a quantity of
                // 3, the total is GetBuyPrice(3) + GetBuyPrice(4) + GetBuyPrice(5), and the unit
                // label shows GetBuyPrice(5).
                for (int i = 1; i <= this._buyNum; i++)
                {
                    int buyNum = LJUIDataMall.Instance.AlreadyBuyNum + i;
                    unitPrice = LJUIDataMall.Instance.GetBuyPrice(buyNum);
                    this._totalPrice += unitPrice;
                }
                this._labelItemPrice.SetText(unitPrice.ToString(), 0);
            }
            else
            {
                // Flat pricing: a cost of 50 and a quantity of 4 give 200, and the unit price
                // label keeps the value set by FillData.
                this._totalPrice = LJUIDataMall.Instance.BuyCostValue * this._buyNum;
            }
            this._labelBuyNum.SetText(this._buyNum.ToString(), 0);
            this._labelBuyTotalPrice.SetText(this._totalPrice.ToString(), 0);
        }
    }
}
