/*
 * Shows up to four drop icons for the current alliance battle and opens an item tip when one is
 * tapped. IntialValues binds four sets of widgets by numbered name and tags each button with its
 * slot index. SetData accepts only LJUIDataAllianceTuituData and refreshes the slots from that
 * singleton's CurBattleDrops_alliance. A click reads the slot index back, stores the item key,
 * position and icon size in shared tip data, and sends TipsBtnClickEvent.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Data;
using UnityEngine;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelFightDrop : LJUIPanel
    {
        #region public Message

        public const string TipsBtnClickEvent = "TipsBtnClickEvent";

        #endregion

        #region private Field

        /// <summary>
        /// 最多显示的掉落品数量
        /// </summary>
        public const int MaxIitemCount = 4;

        private List<UIItem> uiItems = new List<UIItem>();

        #endregion

        #region public Method

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="id">面板的Id</param>
        public LJUIPanelFightDrop(int id)
            : base(id)
        {

        }

        #endregion

        #region  Override Method
        public override void IntialValues()
        {
            // Widget names carry a one-based suffix, so slot 0 binds the widgets ending in 1 and
            // slot 3 binds those ending in 4.
            for (int i = 0; i < MaxIitemCount; i++)
            {
                UIItem uiitem = new UIItem();
                var Icon = FindWidget<LJUIImage>("LJUIImageEquip" + (i + 1), cachedTransform, true);
                var Side = FindWidget<LJUIImage>("LJUIImageEquipSide" + (i + 1), cachedTransform, true);
                var equipBtn = FindWidget<LJUIButton>("LJUIButtonEquipIcon" + (i + 1), cachedTransform, true);
                // The slot index is stored as text and parsed back in the click handler.
                equipBtn.userData = i.ToString();
                equipBtn.AddMsgHandler(OnEuipItemBtnClick);
                uiitem.Icon = Icon;
                uiitem.Side = Side;
                uiitem.equipBtn = equipBtn;
                uiItems.Add(uiitem);
            }
        }
        /// <summary>
        /// False tells the caller that the data was of another type and nothing was drawn.
        /// </summary>
        public override bool SetData(LJUIData data)
        {
            if (data is LJUIDataAllianceTuituData)
            {
                UpdateUI((LJUIDataAllianceTuituData)data);
                return true;
            }
            return false;
        }
        #endregion

        #region private Method

        private void UpdateUI(LJUIDataAllianceTuituData data)
        {
            // The drops come from the singleton instance, not from the data argument.
            List<DropInfo> items = LJUIDataAllianceTuituData.Instance.CurBattleDrops_alliance;
            for (int i = 0; i < MaxIitemCount; ++i)
            {
                // Relies on IntialValues having built exactly MaxIitemCount slots.
                UIItem useItem = uiItems[i];
                if (i < items.Count)
                {
                    DropInfo itemInfo = items[i];
                    LJDtEquipTab dtEquip = itemInfo.Tab as LJDtEquipTab;
                    LJDtPItemTab dtPItem = itemInfo.Tab as LJDtPItemTab;
                    // Any tab that is not an equipment tab is read as an LJDtPItemTab.
                    int id = dtEquip != null ? dtEquip.IconResId : dtPItem.IconResId;
                    byte quality = dtEquip != null ? dtEquip.Quality : dtPItem.Quality;
                    // The frame sprite is always looked up with the Equip item type, whatever kind
                    // of tab it is.
                    string side = LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, quality);
                    useItem.SetVisible(true);
                    useItem.Icon.SetIcon(id);
                    useItem.Side.SetSpriteByName(side);
                }
                else
                {
                    // Slots past the number of drops are hidden; drops beyond the fourth are never
                    // shown.
                    useItem.SetVisible(false);
                }
            }
        }
        /// <summary>
        /// 点击道具Icon
        /// </summary>
        private void OnEuipItemBtnClick(System.Object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
            int index = int.Parse(btn.userData);
            List<DropInfo> items = LJUIDataAllianceTuituData.Instance.CurBattleDrops_alliance;
            // An index outside the current drop list returns without touching the tip data.
            if (index < 0 || index >= items.Count)
            {
                return;
            }
            LJUIDataSign.Instance.itemKey = items[index].Tab.Key.ToString();
            LJUIDataSign.Instance.TipsPosition = uiItems[index].equipBtn.cachedTransform.position;
            LJUIDataSign.Instance.IconSize = NGUIMath.CalculateRelativeWidgetBounds(uiItems[index].equipBtn.cachedTransform).size;
            // The tip type is set before the event is sent, so whoever handles it reads FightTips.
            LJUIDataMap.Instance.showTips = tipsType.FightTips;
            SendMessage(TipsBtnClickEvent);
        }
        #endregion
        /// <summary>
        /// Groups one slot's widgets. SetVisible skips missing images and leaves the button itself
        /// unchanged.
        /// </summary>
        private class UIItem
        {
            public LJUIImage Icon { get; set; }

            public LJUIImage Side { get; set; }

            public LJUIButton equipBtn { get; set; }
            public void SetVisible(bool isVisible)
            {
                if (Icon != null)
                {
                    Icon.SetVisible(isVisible);
                }
                if (Side != null)
                {
                    Side.SetVisible(isVisible);
                }
            }
        }
    }
}
