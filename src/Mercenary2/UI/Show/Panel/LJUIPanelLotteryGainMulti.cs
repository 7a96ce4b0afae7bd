/*
 * Shows several lottery rewards as a scrolling list. IntialValues must run first: it binds the
 * scroll list and its container, hides the container and wires the OK button. On show, FillData
 * creates one list entry per entry in MallBoxRewardItems, wraps each entry's widgets in an
 * ItemWrapper at the same index, resolves icon, quality and name from the equipment, item or hero
 * tables or the currency helpers, and then reveals the list. Holding a non-currency entry writes
 * its details into LJUIDataSign and opens panel 0x36 as a tip. OnUpdate closes that tip once 0.3
 * seconds of server time pass without a further hold event.
 */
namespace Cymevel.Mercenary2.UI.Show.Panel
{
    using Cymevel.Mercenary2.Data;
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.UI.Data;
    using Cymevel.Mercenary2.UI.Show.Widget;
    using Cymevel.Mercenary2.UI.Utils;
    using Cymevel.MercenarySoldier2.Protocols;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class LJUIPanelLotteryGainMulti : LJUIPanel
    {
        /// <summary>
        /// Container of the scroll list. It is hidden in IntialValues and activated only when at
        /// least one reward is filled.
        /// </summary>
        private GameObject _go;
        private const string _itemName = "LJUIButtonSelectHero";
        private LJUIScrollist _scrollList;
        /// <summary>
        /// Index i matches reward i in MallBoxRewardItems and the userData string on entry i's
        /// button.
        /// </summary>
        private List<ItemWrapper> _wrappers = new List<ItemWrapper>();
        /// <summary>
        /// Server time of the most recent hold event. OnUpdate measures the tip's lifetime from it.
        /// </summary>
        private DateTime time = LJTime.ServerTime;

        public LJUIPanelLotteryGainMulti(int id) : base(id)
        {
        }

        /// <summary>
        /// While the scale animation is unfinished, destruction is only flagged through
        /// delayDestroy and nothing is released. Otherwise each wrapper's images are destroyed
        /// before the base teardown.
        /// </summary>
        public override void Destroy()
        {
            if (!base.isScaleDone)
            {
                base.delayDestroy = true;
            }
            else
            {
                this._scrollList = null;
                if (this._wrappers != null)
                {
                    for (int i = 0; i < this._wrappers.Count; i++)
                    {
                        this._wrappers[i].Release();
                    }
                    this._wrappers.Clear();
                    this._wrappers = null;
                }
                base.Destroy();
            }
        }

        private void FillData()
        {
            // Nothing is filled before the panel has a transform.
            if (base.cachedTransform != null)
            {
                // Clearing old entries and wrappers first stops repeated shows from stacking
                // duplicates. With a zero count the list stays empty and the container is not
                // re-activated.
                this._scrollList.ClearItem();
                this._wrappers.Clear();
                if (LJUIDataLottery.Instance.MallBoxRewardItems != null)
                {
                    int count = LJUIDataLottery.Instance.MallBoxRewardItems.Count;
                    if (count != 0)
                    {
                        // Entries are looked up by the item name plus their index; for example,
                        // entry 2 is found as "LJUIButtonSelectHero2".
                        this._scrollList.CreateItems(count, "LJUIButtonSelectHero");
                        for (int j = 0; j < count; j++)
                        {
                            ItemWrapper wrapper = new ItemWrapper();
                            wrapper.LabelName = this._scrollList.FindWidget<LJUILabel>("LJUIButtonSelectHero" + j, "LJUILabelName");
                            wrapper.LabelNum = this._scrollList.FindWidget<LJUILabel>("LJUIButtonSelectHero" + j, "LJUILabelQuantity");
                            wrapper.ImgIcon = this._scrollList.FindWidget<LJUIImage>("LJUIButtonSelectHero" + j, "LJUIImageGrayProp");
                            wrapper.ImgQuality = this._scrollList.FindWidget<LJUIImage>("LJUIButtonSelectHero" + j, "LJUIImageFrame");
                            wrapper.ImgFrag = this._scrollList.FindWidget<LJUIImage>("LJUIButtonSelectHero" + j, "LJUIImageChipIcon1");
                            // The button and its transform are searched from the panel rather than
                            // from the scroll list.
                            wrapper.BtnItem = base.FindWidget<LJUIButton>("LJUIButtonSelectHero" + j, (UnityEngine.Transform)null, true);
                            wrapper.TrsItem = base.FindChild("LJUIButtonSelectHero" + j, base.cachedTransform, false).transform;
                            // The BothClick_Hold type lets the button report a Hold state, which
                            // OnItemClick requires.
                            wrapper.BtnItem.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                            // The index is stored as a string and parsed back with Convert.ToInt32
                            // in OnItemClick.
                            wrapper.BtnItem.userData = j.ToString();
                            wrapper.BtnItem.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnItemClick));
                            this._wrappers.Add(wrapper);
                        }
                        for (int i = 0; i < LJUIDataLottery.Instance.MallBoxRewardItems.Count; i++)
                        {
                            int quality;
                            int num4;
                            string rewardName;
                            LJGoodsInfo info = LJUIDataLottery.Instance.MallBoxRewardItems[i];
                            int rewardNum = info.Num;
                            int iconId = 0;
                            LJItemTypeEnum itemType = LJItemTypeEnum.None;
                            // Each branch sets quality and rewardName. iconId and itemType keep 0
                            // and None unless a table row is found.
                            if (info.TypeEnum == LJDropDownEnum.Equipment)
                            {
                                LJDtEquipTab equipTab = LJUIUtils.Instance.GetEquipTab(info.ConfigId);
                                if (equipTab != null)
                                {
                                    iconId = equipTab.IconResId;
                                    quality = equipTab.Quality;
                                    rewardName = equipTab.Name;
                                    itemType = LJItemTypeEnum.Equip;
                                }
                                else
                                {
                                    quality = 0;
                                    rewardName = string.Empty;
                                }
                            }
                            else if (((info.TypeEnum == LJDropDownEnum.Diamond) || (info.TypeEnum == LJDropDownEnum.DragonCoin)) || (((info.TypeEnum == LJDropDownEnum.Gold) || (info.TypeEnum == LJDropDownEnum.RacePoint)) || ((info.TypeEnum == LJDropDownEnum.XDL) || (info.TypeEnum == LJDropDownEnum.CharExp))) || ((info.TypeEnum == LJDropDownEnum.Diamond2) || (info.TypeEnum == LJDropDownEnum.VipExp)))
                            {
                                // The currency type is written to shared sign data; with several
                                // currency rewards, the last one in the list is what remains.
                                LJUIDataSign.Instance.downType = info.TypeEnum;
                                iconId = LJUIUtils.Instance.GetMoneyIconIDByType(info.TypeEnum);
                                quality = 0;
                                rewardName = LJUIUtils.Instance.GetMoneyNameByType(info.TypeEnum);
                            }
                            else if (info.TypeEnum == LJDropDownEnum.Item)
                            {
                                LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(info.ConfigId);
                                if (itemTab != null)
                                {
                                    iconId = itemTab.IconResId;
                                    quality = itemTab.Quality;
                                    rewardName = itemTab.Name;
                                    itemType = (LJItemTypeEnum) itemTab.Type;
                                }
                                else
                                {
                                    quality = 0;
                                    rewardName = string.Empty;
                                }
                            }
                            else if (info.TypeEnum == LJDropDownEnum.Hero)
                            {
                                LJDtHeroTab heroTab = LJUIUtils.Instance.GetHeroTab(info.ConfigId);
                                if (heroTab != null)
                                {
                                    iconId = heroTab.IconResId;
                                    quality = 0;
                                    rewardName = heroTab.Name;
                                    itemType = LJItemTypeEnum.None;
                                }
                                else
                                {
                                    quality = 0;
                                    rewardName = string.Empty;
                                }
                            }
                            else
                            {
                                quality = 0;
                                rewardName = string.Empty;
                            }
                            // Wrapper i is guaranteed to exist because the first loop created one
                            // wrapper per reward.
                            this._wrappers[i].FillData(iconId, quality, rewardNum, rewardName, itemType);
                        }
                        NGUITools.SetActiveSelf(this._go, true);
                    }
                }
            }
        }

        public override void IntialValues()
        {
            // Both the container and the scroll list widget are found under the same "ScrollPanel"
            // name.
            this._go = FindChild("ScrollPanel", base.cachedTransform, false).gameObject;
            this._scrollList = base.FindWidget<LJUIScrollist>("ScrollPanel", (UnityEngine.Transform)null, true);
            LJUIButton okButton = base.FindWidget<LJUIButton>("LJUIButtonEnsure", (UnityEngine.Transform)null, true);
            // The OK button closes panel 120.
            okButton.AddMsgHandler(msg => this.OnClickBtnOK(msg));
            NGUITools.SetActiveSelf(this._go, false);
        }

        private void OnClickBtnOK(object obj)
        {
            LJUIUtils.Instance.HidePanel(120);
        }

        /// <summary>
        /// Only a Hold on a non-currency reward has an effect. Plain clicks and currency entries
        /// are ignored.
        /// </summary>
        private void OnItemClick(object obj)
        {
            LJUIButton button = (LJUIButton) obj;
            int index = Convert.ToInt32(button.userData);
            LJDropDownEnum typeEnum = LJUIDataLottery.Instance.MallBoxRewardItems[index].TypeEnum;
            if (!(((typeEnum == LJDropDownEnum.Diamond) || (typeEnum == LJDropDownEnum.DragonCoin)) || (((typeEnum == LJDropDownEnum.Gold) || (typeEnum == LJDropDownEnum.RacePoint)) || ((typeEnum == LJDropDownEnum.XDL) || (typeEnum == LJDropDownEnum.CharExp))) || ((typeEnum == LJDropDownEnum.Diamond2) || (typeEnum == LJDropDownEnum.VipExp))) && (button.GetButtonState() == LJUIButton.OperateType.Hold))
            {
                // The timestamp is refreshed on every hold event, even when the tip is already
                // open, so repeated hold events keep the tip alive.
                this.time = LJTime.ServerTime;
                // Tip data is written only when no tip is showing, so the first held entry's
                // details stay until the tip closes.
                if (!LJUIDataSign.Instance.TipsShow)
                {
                    LJUIDataSign.Instance.TipsShow = true;
                    int configId = LJUIDataLottery.Instance.MallBoxRewardItems[index].ConfigId;
                    LJUIDataSign.Instance.itemKey = configId.ToString();
                    LJUIDataSign.Instance.TipsPosition = this._wrappers[index].TrsItem.position;
                    // The icon size comes from the relative bounds of the icon's widgets. The
                    // screen position is derived from the item's world position relative to this
                    // panel.
                    LJUIDataSign.Instance.IconSize = NGUIMath.CalculateRelativeWidgetBounds(this._wrappers[index].ImgIcon.cachedTransform).size;
                    LJUIDataSign.Instance.IconScreenPosition = UIUtils.ConvertLocationToScreen(base.cachedTransform, LJUIDataSign.Instance.TipsPosition, false);
                    LJUIDataMap.Instance.showTips = tipsType.FightTips;
                    LJUIUtils.Instance.ShowPanel(0x36, false, false, false);
                }
            }
        }

        public override void OnPanelShow()
        {
            this.FillData();
        }

        /// <summary>
        /// For example, after a hold event at server time t with no further hold events, the first
        /// update past t+0.3 s clears TipsShow and sends a hide for panel 0x36. The literal is the
        /// float 0.3 widened to double.
        /// </summary>
        public override void OnUpdate()
        {
            if (LJUIDataSign.Instance.TipsShow && ((LJTime.ServerTime - this.time).TotalSeconds > 0.30000001192092896))
            {
                LJUIDataSign.Instance.TipsShow = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(0x36));
            }
        }

        /// <summary>
        /// Holds the widgets of one list entry so they can be filled and released by index.
        /// </summary>
        private class ItemWrapper
        {
            public LJUIButton BtnItem;
            public LJUIImage ImgFrag;
            public LJUIImage ImgIcon;
            public LJUIImage ImgQuality;
            public int ItemId;
            public LJUILabel LabelName;
            public LJUILabel LabelNum;
            public Transform TrsItem;

            /// <summary>
            /// A zero quality falls back to the frame for type None at quality 1; for example, a
            /// hero or currency reward uses that default frame. The fragment marker shows only for
            /// HeroFrag or Frag types, which can only come from an item table row.
            /// </summary>
            public void FillData(int iconId, int quality, int count, string name, LJItemTypeEnum itemType)
            {
                this.LabelNum.SetText(count.ToString(), 0);
                string defaultBIcon = string.Empty;
                if (quality != 0)
                {
                    defaultBIcon = LJUIUtils.Instance.GetItemBIconByQuality(itemType, (byte) quality);
                }
                else
                {
                    defaultBIcon = LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.None, 1);
                }
                this.LabelName.SetTextByKeyWord(name, string.Empty, string.Empty);
                this.ImgIcon.SetIcon(iconId);
                this.ImgQuality.SetSpriteByName(defaultBIcon);
                this.ImgFrag.Visible = (itemType == LJItemTypeEnum.HeroFrag) || (itemType == LJItemTypeEnum.Frag);
            }

            /// <summary>
            /// Image widgets are destroyed, while label references are only dropped.
            /// </summary>
            public void Release()
            {
                this.LabelNum = null;
                this.LabelName = null;
                if (this.ImgIcon != null)
                {
                    this.ImgIcon.Destroy();
                    this.ImgIcon = null;
                }
                if (this.ImgQuality != null)
                {
                    this.ImgQuality.Destroy();
                    this.ImgQuality = null;
                }
                if (this.ImgFrag != null)
                {
                    this.ImgFrag.Destroy();
                    this.ImgFrag = null;
                }
            }
        }
    }
}
