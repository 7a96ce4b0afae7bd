/*
 * Lists the drops of one alliance chapter in up to ten icon slots and opens an item tip when a
 * slot is clicked. IntialValues builds the slots hidden, and each button carries its zero-based
 * slot index. SetData raises the panel depth and, for alliance chapter data only, titles the panel
 * and fills the slots from the chapter's entry in LJUIDataAllianceTuituData.Instance. A slot click
 * copies the item key and icon geometry into shared singletons before raising TipsBtnClickEvent.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelDropList : LJUIPanel
    {
        public const string TipsBtnClickEvent = "TipsBtnClickEvent";

        private const int MaxItemCount = 10;

        private LJUILabel nameLabel;

        private List<UIItem> uiItems = new List<UIItem>();

        public LJUIPanelDropList(int id) : base(id)
        { }

        public override void IntialValues()
        {
            nameLabel = this.FindWidget<LJUILabel>("LJUILabelTitile", cachedTransform);
            for (int i = 0; i < MaxItemCount; i++)
            {
                int id = i + 1;
                UIItem item = new UIItem();
                item.Tran = FindChild("LJUIEquip" + id, cachedTransform, false);
                item.Btn = FindWidget<LJUIButton>("LJUIButtonEquipIcon" + id, cachedTransform);
                item.Icon = FindWidget<LJUIImage>("LJUIImageEquip" + id, cachedTransform);
                item.Side = FindWidget<LJUIImage>("LJUIImageEquipSide" + id, cachedTransform);
                item.SetVisible(false);

                // Stores the zero-based index, e.g. "LJUIButtonEquipIcon1" gets "0", which
                // OnEquipTipsBtnClick parses back.
                item.Btn.userData = i.ToString();
                item.Btn.AddMsgHandler(OnEquipTipsBtnClick);
                this.uiItems.Add(item);
            }
        }

        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                // The depth is set whenever the base accepts the data, even if it is not chapter
                // data.
                this.SetPanelDepth(210);
                if (data is LJUIDataAllianceTuituData)
                {
                    // Only the chapter id comes from the passed data; the drop lists themselves
                    // are read from the shared Instance.
                    int chapterId = ((LJUIDataAllianceTuituData)data).SelChapterId;
                    UpdateDropList(chapterId);
                }
                return true;
            }
            return false;
        }

        private void UpdateDropList(int chapterId)
        {
            Dictionary<int, AllianceTuituInfo> infos = LJUIDataAllianceTuituData.Instance.AllianceTuituInfos;
            AllianceTuituInfo info = null;
            // An unknown chapter id changes neither the title nor any slot.
            if (infos.TryGetValue(chapterId, out info))
            {
                nameLabel.SetTextByKeyWord(info.TuituUI.Name);
                List<DropInfo> drops = info.Drops;
                for (int i = 0; i < drops.Count; i++)
                {
                    // Drops past the tenth are skipped.
                    if (i < MaxItemCount)
                    {
                        LJDtConfigTab tab = drops[i].Tab;
                        // Equipment rows use the Equip type for the frame sprite, while item rows
                        // use their own Type.
                        if (tab is LJDtEquipTab)
                        {
                            LJDtEquipTab eTab = (LJDtEquipTab)tab;
                            uiItems[i].ItemId = eTab.Key;
                            uiItems[i].Icon.SetIcon(eTab.IconResId);
                            uiItems[i].Side.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(Cymevel.MercenarySoldier2.Protocols.LJItemTypeEnum.Equip, eTab.Quality));
                        }
                        else if (tab is LJDtPItemTab)
                        {
                            LJDtPItemTab pTab = (LJDtPItemTab)tab;
                            uiItems[i].ItemId = pTab.Key;
                            uiItems[i].Icon.SetIcon(pTab.IconResId);
                            uiItems[i].Side.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality((Cymevel.MercenarySoldier2.Protocols.LJItemTypeEnum)pTab.Type, pTab.Quality));
                        }
                        uiItems[i].SetVisible(true);
                    }
                }
            }
        }

        private void OnEquipTipsBtnClick(object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
            // userData is the index set in IntialValues; ItemId was written by UpdateDropList.
            int itemIndex = int.Parse(btn.userData);

            LJUIDataSign.Instance.itemKey = uiItems[itemIndex].ItemId.ToString();
            LJUIDataSign.Instance.TipsPosition = uiItems[itemIndex].Tran.position;
            LJUIDataSign.Instance.IconSize = NGUIMath.CalculateRelativeWidgetBounds(uiItems[itemIndex].Tran).size;
            LJUIDataSign.Instance.IconScreenPosition = UIUtils.ConvertLocationToScreen(this.cachedTransform, LJUIDataSign.Instance.TipsPosition);
            // The tip reads these shared singletons after the event below is sent.
            LJUIDataMap.Instance.showTips = tipsType.FightTips;

            SendMessage(TipsBtnClickEvent);
        }

        public override void Destroy()
        {
            // While the scale step is unfinished, the panel only sets delayDestroy and returns.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            nameLabel = null;
            // Each slot only drops its references, and then the list is emptied.
            foreach (UIItem item in uiItems)
            {
                item.Destroy();
            }
            uiItems.Clear();
            base.Destroy();
        }

        /// <summary>
        /// Holds one drop slot's widgets and the id its tip reports.
        /// </summary>
        public class UIItem
        {
            public int ItemId;
            public Transform Tran { get; set; }
            public LJUIButton Btn { get; set; }
            public LJUIImage Icon { get; set; }
            public LJUIImage Side { get; set; }

            public void SetVisible(bool flag)
            {
                if (this.Tran != null)
                {
                    UIUtils.SetActive(this.Tran.gameObject, flag);
                }
            }

            public void Destroy()
            {
                Tran = null;
                Btn = null;
                Icon = null;
                Side = null;
                Side = null;
            }
        }
    }
}
