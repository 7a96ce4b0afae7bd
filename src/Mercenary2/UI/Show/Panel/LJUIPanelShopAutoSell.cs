/*
 * Shows a sell-confirmation panel listing up to four bag entries whose resource type is Gold, with
 * each entry's count, line value and a grand total. Data arrives asynchronously: the item config
 * is queried once when widgets are bound, and player data is queried on every Show. FillData runs
 * only after both have been cached. The Yes button sends a bag-sell operation to the data layer,
 * then shows a result dialog that hides the panel when confirmed, and the No button hides the
 * panel directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Data;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelShopAutoSell : LJUIPanel
    {
        public const string YesBtnEvent = "YesBtnEvent";
        public const string NoBtnEvent = "NoBtnEvent";

        /// <summary>
        /// Caps both the number of slot wrappers built and the number of items GetSellItem returns,
        /// which keeps _wrappers[i] in FillData in range.
        /// </summary>
        private const int MaxItem = 4;


        private LJUILabel _labelTotalMoneyDic;
        private LJUILabel _labelTotalMoney;

        private List<ItemWrapper> _wrappers = new List<ItemWrapper>();

        private LJUIButton _btnYes;
        private LJUIButton _btnNo;

        private LJDtPItemCfg _itemCfg;
        private LJDtPlayerMe _playerMe;

        private List<LJDtBagItem> _sellItems = new List<LJDtBagItem>();

        public LJUIPanelShopAutoSell(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            _labelTotalMoneyDic = FindWidget<LJUILabel>("LJUILabelInfo");
            _labelTotalMoney = FindWidget<LJUILabel>("LJUILabelSumValue");
            _btnYes = FindWidget<LJUIButton>("LJUIButtonOk");
            _btnNo = FindWidget<LJUIButton>("LJUIButtonClose");

            // Child names are suffixed 1 to MaxItem, so the loop is 1-based while the list is
            // 0-based; the "LJUIIcon1" slot ends up at _wrappers[0].
            for (int i = 1; i <= MaxItem; i++)
            {
                ItemWrapper wrapper = new ItemWrapper();
                wrapper.Go = FindChild("LJUIIcon" + i, cachedTransform).gameObject;
                wrapper.ImgPhoto = FindWidget<LJUIImage>("LJUIImageEquipIcon" + i);
                wrapper.ImgQuality = FindWidget<LJUIImage>("LJUIImageEquipSide" + i);
                wrapper.LabelMoney = FindWidget<LJUILabel>("LJUILabelSumValue" + i);
                wrapper.LabelHasNum = FindWidget<LJUILabel>("LJUILabelEquipSum" + i);
                wrapper.LabelName = FindWidget<LJUILabel>("LJUILabelName" + i);

                _wrappers.Add(wrapper);
            }

            _btnYes.AddMsgHandler(OnClickYesButton);
            _btnNo.AddMsgHandler(OnClickNoButton);

            // The item config reply can arrive before or after the player reply requested in Show,
            // so OnDataQuery waits until both are cached.
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
               new LJMsgDtQuery(LJDataGlobal.IdDtCfgItem, OnDataQuery, new LJData.QPAll()));
        }

        /// <summary>
        /// Player data is queried again on every Show so the bag contents are current when the
        /// panel is reopened; nothing is queried if the base refuses to show.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery,
                new LJDtPlayer.QPBase(),
                new LJDtPlayerMe.QPBag()));
            return true;
        }

        public override void Destroy()
        {
            // While the scale animation is unfinished, only delayDestroy is set and every
            // reference stays in place for this call.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            _labelTotalMoneyDic = null;
            _labelTotalMoney = null;
            _btnYes = null;
            _btnNo = null;
            if (_wrappers != null)
            {
                for (int i = 0; i < _wrappers.Count; i++)
                {
                    _wrappers[i].Release();
                    _wrappers[i] = null;
                }
                _wrappers.Clear();
                _wrappers = null;
            }
            if (_sellItems != null)
            {
                _sellItems.Clear();
                _sellItems = null;
            }
            _itemCfg = null;
            _playerMe = null;
            base.Destroy();
        }

        /// <summary>
        /// Caches each reply by its runtime type. Once both caches are set, every further reply
        /// refills the slots, so a later player update redraws the list.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                _playerMe = data as LJDtPlayerMe;
            }
            
            if (data is LJDtPItemCfg)
            {
                _itemCfg = data as LJDtPItemCfg;
            }

            if (_itemCfg != null
                && _playerMe != null)
            {
                FillData();
            }
        }

        private void FillData()
        {
            // Every slot is hidden and its ItemId reset before refilling. With two gold items,
            // slots 3 and 4 stay hidden with ItemId 0 and add nothing to the total.
            _sellItems.Clear();
            for (int i = 0; i < _wrappers.Count; i++)
            {
                _wrappers[i].Clear();
            }
            _sellItems = GetSellItem();
            for (int i = 0; i < _sellItems.Count; i++)
            {
                LJDtBagItem item = _sellItems[i];
                LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(item.ItemId);
                // The sell price is the second '|'-separated field, parsed with Convert.ToInt32,
                // so SellMoneys needs at least two fields. For example, "1|30" gives a price of
                // 30.
                string[] str = itemTab.SellMoneys.Split('|');
                int price = Convert.ToInt32(str[1]);
                _wrappers[i].Fill(item.ItemId, itemTab.IconResId, itemTab.Quality, itemTab.Name, item.Number, price);
            }
            _labelTotalMoneyDic.SetTextByKeyWord("SellGoldItemSum");
            _labelTotalMoney.SetText(GetSellTotalMoney().ToString());
        }

        /// <summary>
        /// Scans the bag in its stored order and keeps entries whose ResType is Gold, stopping as
        /// soon as MaxItem are collected, so count always equals items.Count.
        /// </summary>
        private List<LJDtBagItem> GetSellItem()
        {
            int count = 0;
            List<LJDtBagItem> items = new List<LJDtBagItem>();
            for (int i = 0; i < _playerMe.BagItems.Count; i++)
            {
                LJDtBagItem item = _playerMe.BagItems[i];
                if (item.ResType == LJItemTypeEnum.Gold)
                {
                    items.Add(item);
                    count++;
                    if (count == MaxItem)
                    {
                        break;
                    }
                }                
            }
            return items;
        }

        /// <summary>
        /// Sums HasNum times Price only over slots with a nonzero ItemId, so cleared slots and
        /// their stale values are skipped. For example, 3 × 20 + 2 × 50 gives 160.
        /// </summary>
        private int GetSellTotalMoney()
        {
            int money = 0;
            for (int i = 0; i < _wrappers.Count; i++)
            {
                if (_wrappers[i].ItemId > 0)
                {
                    money += _wrappers[i].HasNum * _wrappers[i].Price;
                }
            }
            return money;
        }

        /// <summary>
        /// The operation is sent first, and the dialog total is then recomputed from the slots,
        /// which still hold what was displayed.
        /// </summary>
        private void OnClickYesButton(object data)
        {
            LJDtPlayerMe.OPBagSell op = new LJDtPlayerMe.OPBagSell();
            //对itemIds和counts进行赋值
            op.ItemId = 0;
            op.Count = 0;
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, op));

            string tips = LJUIUtils.Instance.GetString("ShopSellResult", GetSellTotalMoney().ToString());
            string ok = LJUIUtils.Instance.GetString("Yes");
            LJUIUtils.Instance.ShowUIDialog(tips, ok, string.Empty, DialogStyle.OK,
                (object obje) =>
                {
                    // The callback argument is ignored; the chosen button is read from the shared
                    // LJUIDataDialog instance instead.
                    if (LJUIDataDialog.Instance.operate == OperateType.Ok)
                    {
                        LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.ShopAutoSellUI));
                    }
                });
        }

        private void OnClickNoButton(object data)
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.ShopAutoSellUI));
        }

        /// <summary>
        /// One display slot. ItemId 0 marks the slot as empty, and that is the check
        /// GetSellTotalMoney relies on.
        /// </summary>
        private class ItemWrapper
        {
            public int ItemId;
            public int HasNum;
            public int Price;

            public GameObject Go;
            public LJUIImage ImgPhoto;
            public LJUIImage ImgQuality;
            public LJUILabel LabelMoney;
            public LJUILabel LabelHasNum;
            public LJUILabel LabelName;

            /// <summary>
            /// Shows the slot and writes the line value price × hasNum; for example, price 25 with
            /// 4 held shows 100. The quality frame is always looked up as the Gold item type,
            /// whatever the item is.
            /// </summary>
            public void Fill(int itemId, int iconId, int quality,
                string name, int hasNum, int price)
            {
                ItemId = itemId;
                HasNum = hasNum;
                Price = price;
                UIUtils.SetActive(Go, true);
                int total = price * hasNum;
                LabelMoney.SetText(total.ToString());
                LabelHasNum.SetText(hasNum.ToString());
                LabelName.SetTextByKeyWord(name);
                string spriteName = LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Gold, (byte)quality);
                ImgQuality.SetSpriteByName(spriteName);
                ImgPhoto.SetIcon(iconId);
            }

            /// <summary>
            /// Only ItemId is reset, and HasNum and Price keep their old values; the zero ItemId is
            /// enough to exclude the slot from the total.
            /// </summary>
            public void Clear()
            {
                ItemId = 0;
                UIUtils.SetActive(Go, false);
            }

            /// <summary>
            /// The two image widgets are destroyed, while the GameObject and labels are only
            /// dereferenced.
            /// </summary>
            public void Release()
            {
                Go = null;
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
                LabelMoney = null;
                LabelHasNum = null;
                LabelName = null;
            }
        }
    }
}
