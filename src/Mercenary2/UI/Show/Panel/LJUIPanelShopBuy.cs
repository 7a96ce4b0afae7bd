/*
 * Confirms the purchase of one shop item whose id, count, cost currency and cost value were stored
 * earlier in the shared LJUIDataShop instance. Item and equipment configs are queried once at
 * widget binding and player data on each Show; OnDataQuery fills the widgets only once all three
 * are cached. The buy button compares the matching balance with the cost. When short, it shows a
 * currency-specific dialog or error; otherwise it sends a shop-buy operation, plays a sound and
 * reports the purchase to analytics. BuyBtnEvent is sent after every click.
 */
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.TalkingDataShareSdk;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelShopBuy : LJUIPanel
    {
        /// <summary>
        /// Sent at the end of every buy click, whether or not a purchase operation was sent.
        /// </summary>
        public const string BuyBtnEvent = "BuyBtnEvent";

        private LJUILabel _labelItemName;
        private LJUILabel _labelItemKeepCount;
        private LJUILabel _labelItemInfo1;
        private LJUILabel _labelItemInfo2;
        private LJUILabel _labelItemPrice;
        private LJUIImage _imgItemIcon;
        private LJUIImage _imgItemQuality;
        private LJUIImage _imgCost;
        private LJUIImage _imgFrag1;
        private LJUIImage _imgFrag2;
        private LJUIButton _btnBuy;
        private LJUISound _buySound;
        
        private LJDtPItemCfg _itemCfg;
        private LJDtEquipCfg _equipCfg;
        private LJDtPlayerMe _playerMe;

        public LJUIPanelShopBuy(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            _labelItemName = FindWidget<LJUILabel>("LJUILabelEquipName");
            _labelItemKeepCount = FindWidget<LJUILabel>("LJUILabelEquipNumber");
            _labelItemInfo1 = FindWidget<LJUILabel>("LJUILabelEquipInfo");
            _labelItemInfo2 = FindWidget<LJUILabel>("LJUILabelIntroduce");
            _labelItemPrice = FindWidget<LJUILabel>("LJUILabelBuyNumber");
            _imgItemIcon = FindWidget<LJUIImage>("LJUIImageEquipIcon");
            _imgItemQuality = FindWidget<LJUIImage>("LJUIImageEquipSide");
            _imgCost = FindWidget<LJUIImage>("LJUIImageCoin");
            _imgFrag1 = FindWidget<LJUIImage>("LJUIImageSoulIcon1");
            _imgFrag2 = FindWidget<LJUIImage>("LJUIImageChipIcon1");
            _btnBuy = FindWidget<LJUIButton>("LJUIButtonBuy");
            _buySound = FindWidget<LJUISound>("LJUIBuySound");

            _btnBuy.AddMsgHandler(OnClickBuyBtn);

            // Both config queries share OnDataQuery, which also needs the player reply from Show
            // before it fills anything.
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtCfgItem, OnDataQuery,
                new LJData.QPAll()));

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtCfgEquipment, OnDataQuery,
                new LJData.QPAll()));
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }

            // Re-queried on every Show so that balances and the held count reflect the current
            // player state.
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery,
                new LJDtPlayer.QPBase(),
                new LJDtPlayerMe.QPBag()));

            return true;
        }

        public override void Destroy()
        {
            // Defers destruction until the scale animation is done, releasing nothing on this
            // call.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            _labelItemName = null;
            _labelItemKeepCount = null;
            _labelItemInfo1 = null;
            _labelItemInfo2 = null;
            _labelItemPrice = null;
            // The icon, quality and cost images are destroyed, and the other references listed
            // here are only set to null.
            if (_imgItemIcon != null)
            {
                _imgItemIcon.Destroy();
                _imgItemIcon = null;
            }
            if (_imgItemQuality != null)
            {
                _imgItemQuality.Destroy();
                _imgItemQuality = null;
            }
            if (_imgCost != null)
            {
                _imgCost.Destroy();
                _imgCost = null;
            }
            _btnBuy = null;
            _buySound = null;
            _itemCfg = null;
            _equipCfg = null;            
            _playerMe = null;
            base.Destroy();
        }
        
        /// <summary>
        /// Caches each reply by type and fills the panel once the item config, equipment config and
        /// player data are all present. The "LJUIItem1" child is laid out again after every reply,
        /// including replies that arrive before the fill.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPItemCfg)
            {
                _itemCfg = data as LJDtPItemCfg;
            }

            if (data is LJDtEquipCfg)
            {
                _equipCfg = data as LJDtEquipCfg;
            }

            if (data is LJDtPlayerMe)
            {
                _playerMe = data as LJDtPlayerMe;
            }

            if (_itemCfg != null
                && _equipCfg != null
                && _playerMe != null)
            {
                FillData();
            }

            Transform buyItemTransform = FindChild("LJUIItem1", cachedTransform);
            if (buyItemTransform != null)
            {
                UIUtils.LayoutChild(buyItemTransform);
            }
        }

        private void FillData()
        {
            // The selection is read from LJUIDataShop at fill time, so it must be set before the
            // panel's data replies arrive.
            int itemId = LJUIDataShop.Instance.BuyShopItemId;
            int count = LJUIDataShop.Instance.BuyShopItemCount;
            int costType = LJUIDataShop.Instance.BuyShopItemCostType;
            int costValue = LJUIDataShop.Instance.BuyShopItemCostValue;

            string itemName = string.Empty;
            string itemDesc = string.Empty;
            string itemProp = string.Empty;
            int iconId = 0;
            int quality = 0;
            LJItemTypeEnum type = LJItemTypeEnum.None;

            // Lookup order matters: the equipment table is tried first and the item table second.
            // If an id exists in both, the item table's name, description, icon, quality and type
            // overwrite the equipment values.
            LJDtEquipTab equipTab = _equipCfg.GetTab(itemId) as LJDtEquipTab;
            if (equipTab != null)
            {
                itemName = equipTab.Name;
                itemDesc = equipTab.Desc;
                iconId = equipTab.IconResId;
                quality = equipTab.Quality;
                type = LJItemTypeEnum.Equip;

                // Builds one line per attribute with no newline after the last. For two attributes
                // with values 10 and 5, the text is "<name1> +10\n<name2> +5".
                string attributes = string.Empty;
                int attributeCount = equipTab.AttrTypes.Count;
                int i = 0;
                var enumerator = equipTab.AttrTypes.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    // i counts entries as they are read, so the last attribute is the one where i
                    // reaches attributeCount.
                    i++;
                    var pair = enumerator.Current;
                    // Attribute keys are treated as 1-based offsets from AttrEnum.StrengthTotal. Example:
                    // key 1 maps to FORCE and key 2 to the next enum value, so the enum order must
                    // match the config keys.
                    AttrEnum attributeType = (AttrEnum)(pair.Key + (int)AttrEnum.StrengthTotal - 1);
                    if (i == attributeCount)
                    {
                        attributes += string.Format("{0}{1}{2}{3}",
                            LJUIUtils.Instance.GetString(attributeType.ToString()), " +", pair.Value, string.Empty);
                    }
                    else
                    {
                        attributes += string.Format("{0}{1}{2}{3}",
                            LJUIUtils.Instance.GetString(attributeType.ToString()), " +", pair.Value, "\n");
                    }
                }

                itemProp = attributes;
            }
            LJDtPItemTab itemTab = _itemCfg.GetTab(itemId) as LJDtPItemTab;
            if (itemTab != null)
            {
                itemName = itemTab.Name;
                itemDesc = itemTab.Desc;
                iconId = itemTab.IconResId;
                quality = itemTab.Quality;
                type = (LJItemTypeEnum)itemTab.Type;
            }
            // An id found in neither table leaves every widget untouched.
            if (equipTab == null && itemTab == null)
            {
                return;
            }

            int keepCount = GetKeepItemCount(itemId);
            // The count is appended to the localized name; a count of 5 shows " x 5".
            _labelItemName.SetTextByKeyWord(itemName, string.Format(" x {0}", count));
            _labelItemKeepCount.SetText(keepCount.ToString());
            _labelItemPrice.SetText(costValue.ToString());
            // Equipment shows attributes then description, while an item shows its description and
            // clears the second label. The item branch runs last, so it wins when both tables
            // matched.
            if (equipTab != null)
            {
                _labelItemInfo1.SetTextByKeyWord(itemProp);
                _labelItemInfo2.SetTextByKeyWord(itemDesc);
            }
            if (itemTab != null)
            {
                _labelItemInfo1.SetTextByKeyWord(itemDesc);
                _labelItemInfo2.SetText(string.Empty);
            }
            _imgItemIcon.SetIcon(iconId);
            string qualitySprite = LJUIUtils.Instance.GetItemBIconByQuality(type, (byte)quality);
            _imgItemQuality.SetSpriteByName(qualitySprite);
            string costSprite = LJUIUtils.Instance.GetMoneySpriteName((LJMoneyTypeEnum)costType);
            _imgCost.SetSpriteByName(costSprite);

            // The first fragment image is always hidden, and the second is shown only for Frag and
            // HeroFrag types.
            _imgFrag1.Visible = false;
            _imgFrag2.Visible = type == LJItemTypeEnum.Frag
                || type == LJItemTypeEnum.HeroFrag;
        }

        /// <summary>
        /// Returns Number from the first bag entry with a matching id, or 0 when none matches;
        /// later entries with the same id are not added.
        /// </summary>
        private int GetKeepItemCount(int itemId)
        {
            for (int i = 0; i < _playerMe.BagItems.Count; i++)
            {
                LJDtBagItem item = _playerMe.BagItems[i];
                if (itemId == item.ItemId)
                {
                    return item.Number;
                }
            }
            return 0;
        }

        private void OnClickBuyBtn(object obj)
        {
            int costType = LJUIDataShop.Instance.BuyShopItemCostType;
            int costValue = LJUIDataShop.Instance.BuyShopItemCostValue;
            // When the balance is short, Diamond and Gold offer a dialog to buy more currency.
            // Gold offers it only when the ExchangeGold function is open, and shows error 3
            // otherwise. The other listed currencies show fixed error codes, and a cost type not
            // listed here shows nothing.
            if (!CheckEnoughMoney(costType, costValue))
            {
                if (costType == (int)LJMoneyTypeEnum.Diamond)
                {
                    string tips = LJUIUtils.Instance.GetString("DiamondLack");
                    string ok = LJUIUtils.Instance.GetString("Yes");
                    string cancel = LJUIUtils.Instance.GetString("No");
                    LJUIUtils.Instance.ShowUIDialog(tips, ok, cancel, DialogStyle.OK_CLOSE,
                        OnCallBackDialogDiamond);
                }
                else if (costType == (int)LJMoneyTypeEnum.Gold)
                {
                    if (!LJHelperCheckOpen.Instance.CheckIsOpenJustRet(LJFunTypeEnum.ExchangeGold))
                    {
                        LJUIUtils.Instance.ShowUIErrorInfo(3);
                    }
                    else
                    {
                        string tips = LJUIUtils.Instance.GetString("GoldLack");
                        string ok = LJUIUtils.Instance.GetString("Yes");
                        string cancel = LJUIUtils.Instance.GetString("No");
                        LJUIUtils.Instance.ShowUIDialog(tips, ok, cancel, DialogStyle.OK_CLOSE,
                        OnCallBackDialogGold);
                    }
                } else if (costType == (int)LJMoneyTypeEnum.DragonCoin)
                {
                    LJUIUtils.Instance.ShowUIErrorInfo(7);
                }
                else if (costType == (int)LJMoneyTypeEnum.RacePoint)
                {
                    LJUIUtils.Instance.ShowUIErrorInfo(6);
                }
                else if (costType == (int)LJMoneyTypeEnum.MysticCastleCoin)
                {
                    LJUIUtils.Instance.ShowUIErrorInfo(141);
                }
                else if (costType == (int)LJMoneyTypeEnum.AllianceCoin) 
                {
                    LJUIUtils.Instance.ShowUIErrorInfo(161);
                }
            }
            else
            {
                // The operation takes its shop type, item index and quantity from LJUIDataShop;
                // this panel does not hide itself after sending.
                LJDtShop.OPShopBuy op = new LJDtShop.OPShopBuy();
                op.ShopType = LJUIDataShop.Instance.CurShopType;
                op.ShopItemIndex = LJUIDataShop.Instance.BuyShopItemIndex;
                op.BuyNum = LJUIDataShop.Instance.BuyShopItemCount;
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtOperation(LJDataGlobal.IdDtShop, op));

                if (_buySound != null)
                {
                    _buySound.Play();
                }

                // Analytics are reported only when the bought id is in the item config, so a
                // purchase found only in the equipment table is not reported. The event text is
                // the currency enum name, "-购买" and the localized item name.
                LJDtPItemTab itemTab = _itemCfg.GetTab(LJUIDataShop.Instance.BuyShopItemId) as LJDtPItemTab;
                if (itemTab != null)
                {
                    LJMoneyTypeEnum moneyType = (LJMoneyTypeEnum)costType;
                    string name = LJUIUtils.Instance.GetString(itemTab.Name);
                    LJTalkingDataShareSdkScript.Instance.OnPurchase(moneyType.ToString() + "-购买" + name
                        , LJUIDataShop.Instance.BuyShopItemCount, costValue);
                    
                    // Both the gold and diamond change labels are set, whichever currency was
                    // spent.
                    UpsightSDK.Instance.lastGoldChangeType = "- shop item " + name;
                    UpsightSDK.Instance.lastDiaChangeType = "- shop item " + name;
                }
            }
            SendMessage(BuyBtnEvent);
        }

        /// <summary>
        /// Compares the balance field that matches the cost type; MysticCastleCoin is checked
        /// against MazeMoney and DragonCoin against DragonMoney. An equal balance counts as enough,
        /// so a balance of 100 with a cost of 100 returns true. An unlisted cost type returns
        /// false.
        /// </summary>
        private bool CheckEnoughMoney(int costType, int costValue)
        {
            bool enough = false;
            if (costType == (int)LJMoneyTypeEnum.Diamond)
            {
                enough = _playerMe.Diamond >= costValue;
            }
            else if (costType == (int)LJMoneyTypeEnum.Gold)
            {
                enough = _playerMe.Gold >= costValue;
            }
            else if (costType == (int)LJMoneyTypeEnum.DragonCoin)
            {
                enough = _playerMe.DragonMoney >= costValue;
            }
            else if (costType == (int)LJMoneyTypeEnum.RacePoint)
            {
                enough = _playerMe.RacePoint >= costValue;
            }
            else if (costType == (int)LJMoneyTypeEnum.MysticCastleCoin)
            {
                enough = _playerMe.MazeMoney >= costValue;
            }
            else if (costType == (int)LJMoneyTypeEnum.AllianceCoin)
            {
                enough = _playerMe.AllianceCoin >= costValue;
            }
            return enough;
        }

        /// <summary>
        /// Opens the diamond purchase panel as modal with automatic closing off, and only when OK
        /// was chosen in the shared dialog data.
        /// </summary>
        private void OnCallBackDialogDiamond(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = true;
                arg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                        new LJMsgUIShow((byte)LJUIDefine.PanelId.DiamondBuyUI, arg));
            }
        }

        /// <summary>
        /// Same flow as the diamond callback, but the gold purchase panel opens with automatic
        /// closing on.
        /// </summary>
        private void OnCallBackDialogGold(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = true;
                arg.IsCloseAuto = true;
                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                        new LJMsgUIShow((byte)LJUIDefine.PanelId.GoldBuyUI, arg));
            }
        }
    }
}
