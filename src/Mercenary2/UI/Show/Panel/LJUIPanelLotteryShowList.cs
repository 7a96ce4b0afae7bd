/*
 * Shows the possible drops from the game master's BoxDropShow ids as a scrolling grid of item
 * rows, and shows a tip panel while a row is held. On show, FillData turns each id into an
 * ItemGroup, sorts the groups by kind and quality, and builds at most the first 15 rows. After
 * that, each OnUpdate builds one more row through FillDataEx until every group has a row.
 * _itemIndex is shared between these two methods and always holds the index of the last row built.
 * Holding a row writes its item and position into LJUIDataSign and opens panel 54. OnUpdate hides
 * that panel once 0.3 seconds pass with no new hold.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelLotteryShowList : LJUIPanel
    {
        private const string ItemName = "LJUIButtonSelectHero";
        /// <summary>
        /// Holds one wrapper per built row in _items order, so the row index stored in a button's
        /// userData indexes both lists.
        /// </summary>
        private List<ItemWrapper> _wrappers = new List<ItemWrapper>();

        private GameObject _goScrollList;

        private LJUIScrollist _scrollList;
        private List<ItemGroup> _items = new List<ItemGroup>();
        private int _itemIndex = 0;
        /// <summary>
        /// Server time of the most recent hold on a row; OnUpdate measures the tip's auto-close
        /// from it.
        /// </summary>
        private DateTime time = LJTime.ServerTime;

        private class ItemWrapper
        {
            public int ItemId;

            public LJUIImage ImgIcon;
            public LJUIImage ImgQuality;
            public LJUIImage ImgFrag;
            public LJUIButton BtnIcon;

            public ItemWrapper()
            {

            }

            /// <summary>
            /// Chooses the frame sprite from type and quality. The chip marker shows only for Frag
            /// and HeroFrag, not FragTreasure. The row index is stored as a string for OnItemClick
            /// to parse back.
            /// </summary>
            public void FillData(int itemId, int iconId, int quality, LJItemTypeEnum shopItemType, int index)
            {
                string bicon = LJUIUtils.Instance.GetItemBIconByQuality(shopItemType, (byte)quality);
                ImgQuality.SetSpriteByName(bicon);
                ImgIcon.SetIcon(iconId);
                ImgFrag.Visible = shopItemType == LJItemTypeEnum.Frag || shopItemType == LJItemTypeEnum.HeroFrag;

                ItemId = itemId;
                BtnIcon.userData = index.ToString();
            }

            /// <summary>
            /// Destroys the icon and quality images and nulls them, so a second call does nothing.
            /// </summary>
            public void Release()
            {
                if (ImgIcon != null)
                {
                    ImgIcon.Destroy();
                    ImgIcon = null;
                }

                if (ImgQuality != null)
                {
                    ImgQuality.Destroy();
                    ImgQuality = null;
                }
            }
        }

        public LJUIPanelLotteryShowList(int id)
            : base(id)
        {

        }

        public override void IntialValues()
        {
            _goScrollList = FindChild("ScrollPanel", cachedTransform, false).gameObject;
            _scrollList = FindWidget<LJUIScrollist>("ScrollPanel");
            // Stays hidden until FillData has found both configs and built rows.
            NGUITools.SetActive(_goScrollList, false);
        }

        public override void OnPanelShow()
        {
            FillData();
        }

        public override void Destroy()
        {
            // While the scale animation is unfinished, this only sets delayDestroy and returns,
            // leaving every wrapper in place.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            _scrollList = null;
            if (_wrappers != null)
            {
                for (int i = 0; i < _wrappers.Count; i++)
                {
                    _wrappers[i].Release();
                }
                _wrappers.Clear();
                _wrappers = null;
            }
            base.Destroy();
        }

        public override void OnUpdate()
        {
            if (cachedTransform == null)
                return;
            // Example: a hold at time T leaves the tip up until the first update after T+0.3s,
            // which clears TipsShow and sends the hide message for panel 54.
            if (LJUIDataSign.Instance.TipsShow && (LJTime.ServerTime - time).TotalSeconds > 0.30000001192092896)
            {
                LJUIDataSign.Instance.TipsShow = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(54));
            }
            base.OnUpdate();
            // Adds at most one row per update, so with 40 groups the last 25 rows appear over 25
            // frames.
            FillDataEx                                                                                    ();
        }

        private void FillData()
        {
            // The reset lets a repeated show rebuild from an empty list and start again at index
            // 0.
            _scrollList.ClearItem();
            _wrappers.Clear();
            _items.Clear();
            _itemIndex = 0;

            LJDtEquipCfg equipConfig = LJUIUtils.Instance.GetEquipCfg();
            // If either config is missing, the method returns with the list empty and the scroll
            // panel still hidden.
            if (null == equipConfig)
                return;
            LJDtPItemCfg itemConfig = LJUIUtils.Instance.GetItemCfg();
            if (null == itemConfig)
                return;
            List<ItemGroup> equips = new List<ItemGroup>();
            List<ItemGroup> chipsHero = new List<ItemGroup>();
            List<ItemGroup> chipsEquip = new List<ItemGroup>();
            List<ItemGroup> chipsTreasure = new List<ItemGroup>();
            List<ItemGroup> treasures = new List<ItemGroup>();
            List<int> DropShow = LJUIUtils.Instance.GetGameMasterTab().BoxDropShow;
            for (int i = 0; i < DropShow.Count; i++)
            {
                int itemid = DropShow[i];
                // Each id is tried as equipment first; an id found there is never looked up in the
                // item config.
                LJDtEquipTab equipTab = equipConfig.GetTab (itemid) as LJDtEquipTab;
                if (null != equipTab)
                {
                    ItemGroup group = new ItemGroup();
                    group.ID = equipTab.Id;
                    group.IconId = equipTab.IconResId;
                    group.Quality = equipTab.Quality;
                    group.Type = LJItemTypeEnum.Equip;
                    equips.Add (group);
                    continue;
                }
                LJDtPItemTab itemTab = itemConfig.GetTab (itemid) as LJDtPItemTab;
                if (null != itemTab)
                {
                    ItemGroup group = new ItemGroup();
                    group.ID = itemTab.Id;
                    group.IconId = itemTab.IconResId;
                    group.Quality = itemTab.Quality;
                    group.Type = (LJItemTypeEnum)itemTab.Type;
                    // An item whose Type is none of these four kinds gets a group but is added to
                    // no list, so it is not shown.
                    if (itemTab.Type == (byte)LJItemTypeEnum.HeroFrag)
                        chipsHero.Add(group);
                    if (itemTab.Type == (byte)LJItemTypeEnum.Frag)
                        chipsEquip.Add(group);
                    if (itemTab.Type == (byte)LJItemTypeEnum.FragTreasure)
                        chipsTreasure.Add(group);
                    if (itemTab.Type == (byte)LJItemTypeEnum.Treasure)
                        treasures.Add(group);
                }
            }
            // Each kind is sorted by descending quality, so quality 5 comes before 3. List.Sort is
            // unstable, so ties may not keep BoxDropShow order.
            equips.Sort((group1, group2) =>
            {
                return group2.Quality.CompareTo(group1.Quality);
            });
            chipsHero.Sort((group1, group2) =>
            {
                return group2.Quality.CompareTo(group1.Quality);
            });
            chipsEquip.Sort((group1, group2) =>
            {
                return group2.Quality.CompareTo(group1.Quality);
            });
            chipsTreasure.Sort((group1, group2) =>
            {
                return group2.Quality.CompareTo(group1.Quality);
            });
            treasures.Sort((group1, group2) =>
            {
                return group2.Quality.CompareTo(group1.Quality);
            });
            // The concatenation fixes the display order: equipment, hero chips, treasure chips,
            // treasures, then equipment chips.
            for (int i = 0; i < equips.Count; i++)
            {
                _items.Add (equips[i]);
            }
            for (int i = 0; i < chipsHero.Count; i++)
            {
                _items.Add (chipsHero[i]);
            }
            for (int i = 0; i < chipsTreasure.Count; i++)
            {
                _items.Add (chipsTreasure[i]);
            }
            for (int i = 0; i < treasures.Count; i++)
            {
                _items.Add (treasures[i]);
            }
            for (int i = 0; i < chipsEquip.Count; i++)
            {
                _items.Add (chipsEquip[i]);
            }
            NGUITools.SetActive(_goScrollList, true);
            _itemIndex = 0;
            while (_itemIndex < _items.Count)
            {
                _scrollList.AppendItem(ItemName);
                ItemWrapper wrapper = new ItemWrapper();
                // Each appended row is found by ItemName plus its index; the fourth row, for
                // example, is LJUIButtonSelectHero3.
                wrapper.ImgIcon = _scrollList.FindWidget<LJUIImage>(ItemName + _itemIndex, "LJUIImageGrayProp");
                wrapper.ImgQuality = _scrollList.FindWidget<LJUIImage>(ItemName + _itemIndex, "LJUIImageGraFrame");
                wrapper.ImgFrag = _scrollList.FindWidget<LJUIImage>(ItemName + _itemIndex, "LJUIImageChipIcon1");
                wrapper.BtnIcon = FindWidget<LJUIButton>(ItemName + _itemIndex);
                wrapper.BtnIcon.AddMsgHandler(this.OnItemClick);
                wrapper.BtnIcon.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                wrapper.FillData(_items[_itemIndex].ID, _items[_itemIndex].IconId, _items[_itemIndex].Quality, _items[_itemIndex].Type, _itemIndex);
                _wrappers.Add(wrapper);
                // The break comes before the increment, so after 15 rows _itemIndex stays at 14,
                // the last built index. With fewer groups the loop ends with it equal to
                // _items.Count, and FillDataEx then adds nothing.
                if (_wrappers.Count == 15)
                    break;
                _itemIndex++;
            }
        }
        private void FillDataEx()
        {
            // Builds the next row only if one remains. With 20 groups, successive calls build rows
            // 15 to 19 and stop once _itemIndex is 19.
            if (_itemIndex + 1 < _items.Count)
            {
                _itemIndex += 1;
                _scrollList.AppendItem(ItemName);
                int index = _itemIndex;
                ItemWrapper wrapper = new ItemWrapper();
                wrapper.ImgIcon = _scrollList.FindWidget<LJUIImage>(ItemName + _itemIndex, "LJUIImageGrayProp");
                wrapper.ImgQuality = _scrollList.FindWidget<LJUIImage>(ItemName + _itemIndex, "LJUIImageGraFrame");
                wrapper.ImgFrag = _scrollList.FindWidget<LJUIImage>(ItemName + _itemIndex, "LJUIImageChipIcon1");
                wrapper.BtnIcon = FindWidget<LJUIButton>(ItemName + _itemIndex);
                wrapper.BtnIcon.AddMsgHandler(this.OnItemClick);
                wrapper.BtnIcon.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                wrapper.FillData(_items[index].ID, _items[index].IconId, _items[index].Quality, _items[index].Type, index);
                _wrappers.Add(wrapper);
            }
        }

        private void OnItemClick(object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
            int index = Convert.ToInt32(btn.userData);
            // Only the hold state opens a tip; plain clicks return here after the index is parsed.
            if (btn.GetButtonState() != LJUIButton.OperateType.Hold)
                return;
            // The time is refreshed before the TipsShow check, so holds while a tip is already
            // open still push back its auto-close.
            time = LJTime.ServerTime;
            if (LJUIDataSign.Instance.TipsShow)
                return;
            LJUIDataSign.Instance.TipsShow = true;
            // Both the wrapper lookup and the item key depend on the userData index matching the
            // wrapper's position in _wrappers.
            int itemKey = _wrappers[index].ItemId;
            LJUIDataSign.Instance.itemKey = itemKey.ToString();
            // The tip is placed from the quality frame: its world position, the size of its
            // parent's widget bounds, and that position converted to screen space.
            LJUIDataSign.Instance.TipsPosition = _wrappers[index].ImgQuality.cachedTransform.position;
            LJUIDataSign.Instance.IconSize = NGUIMath.CalculateRelativeWidgetBounds(_wrappers[index].ImgQuality.cachedTransform.parent).size;
            LJUIDataSign.Instance.IconScreenPosition =  UIUtils.ConvertLocationToScreen(cachedTransform, LJUIDataSign.Instance.TipsPosition, false);
            LJUIDataMap.Instance.showTips = tipsType.FightTips;
            LJUIUtils.Instance.ShowPanel(54);
        }
        /// <summary>
        /// A flat record of the four values a row needs, built in FillData from either an equipment
        /// tab or an item tab.
        /// </summary>
        private class ItemGroup
        {
            public int ID;
            public int IconId;
            public int Quality;
            public LJItemTypeEnum Type;
        };
    }
}
