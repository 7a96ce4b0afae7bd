/*
 * Fills a scroll list with the reward items of the maze chosen in LJUIDataMaze and shows a tips
 * panel while an item is held. Showing the panel runs FillData, which reads the reward IDs from
 * the maze's config row, builds one ItemGroup per known equip or item, groups them by kind and
 * sorts by quality, then builds the first 15 rows at once. Each later OnUpdate adds one more row
 * through FillDataEx, and _itemIndex carries the position between the two. Hold clicks write the
 * item's data into the shared LJUIDataSign and open the MazeTips panel, and OnUpdate hides it
 * again 0.3 s after the last hold.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelMazeShowList : LJUIPanel
    {
        /// <summary>
        /// Prefab name appended for every row; the same text plus the row index (for example
        /// LJUIButtonSelectHero3) is the name used to find that row's widgets.
        /// </summary>
        const string ItemName = "LJUIButtonSelectHero";

        GameObject _goScrollList;
        LJUIScrollist _scrollList;

        /// <summary>
        /// Holds the widgets of one built row and the item ID it shows; its position in _wrappers
        /// equals the row index stored on its button.
        /// </summary>
        class ItemWrapper
        {
            public int ItemId;
            public LJUIImage ImgIcon;
            public LJUIImage ImgQuality;
            public LJUIImage ImgFrag;
            public LJUIButton BtnIcon;

            /// <summary>
            /// Quality is narrowed to a byte for the frame lookup, so only values 0 to 255 pass
            /// through unchanged.
            /// </summary>
            public void FillData(int itemId, int iconId, int quality, LJItemTypeEnum shopItemType, int index)
            {
                var fileName = LJUIUtils.Instance.GetItemBIconByQuality(shopItemType, (byte)quality);
                ImgQuality.SetSpriteByName(fileName);
                ImgIcon.SetIcon(iconId);
                // The fragment badge shows for both plain and hero fragments.
                ImgFrag.Visible = shopItemType == LJItemTypeEnum.Frag || 
                                  shopItemType == LJItemTypeEnum.HeroFrag;

                ItemId = itemId;
                // The row index is kept as text on the button so OnItemClick can map the click
                // back to _wrappers.
                BtnIcon.userData = index.ToString();
            }

            /// <summary>
            /// Nulls each image after destroying it, so a second call does nothing.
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

        /// <summary>
        /// Plain data for one reward entry, collected before any row is built so the list can be
        /// grouped and sorted first.
        /// </summary>
        class ItemGroup
        {
            public int ID;
            public int IconId;
            public int Quality;
            public LJItemTypeEnum Type;
        } 

        private List<ItemWrapper> _wrappers = new List<ItemWrapper>();
        /// <summary>
        /// Index of the last row built; FillData leaves it at 14 when it stops at 15 rows, or at
        /// _items.Count when fewer items exist.
        /// </summary>
        private int _itemIndex;
        private List<ItemGroup> _items = new List<ItemGroup>();

        /// <summary>
        /// Server time of the latest hold event; OnUpdate measures the tips' lifetime from it.
        /// </summary>
        private System.DateTime time = LJTime.ServerTime;

        public LJUIPanelMazeShowList(int id)
            : base(id) { }

        public override void IntialValues()
        {
            _goScrollList = FindChild("ScrollPanel", cachedTransform).gameObject;

            _scrollList = FindWidget<LJUIScrollist>("ScrollPanel");

            // The list stays hidden until FillData has items to show.
            NGUITools.SetActive(_goScrollList, false);
        }

        public override void Destroy()
        {
            if (!isScaleDone)//动画播放结束后再销毁
            {
                delayDestroy = true;
                return;
            }

            // Releasing the wrappers frees the row images; _wrappers is then null.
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

        public override void OnPanelShow()
        {
            FillData();
        }

        /// <summary>
        /// Every frame checks the tips timeout, then lets FillDataEx add at most one more row.
        /// </summary>
        public override void OnUpdate()
        {
            if (cachedTransform == null)
                return;
            if (LJUIDataSign.Instance.TipsShow)
            {
                // Each hold click resets time, so the tips close only once more than 0.3 s pass
                // without a new hold.
                if ((LJTime.ServerTime - time).TotalSeconds > 0.3f)
                {
                    LJUIDataSign.Instance.TipsShow = false;
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)LJUIDefine.PanelId.MazeTips));
                }
            }
            base.OnUpdate();
            FillDataEx();
        }

        /// <summary>
        /// Rebuilds the list from scratch, so showing the panel again never duplicates rows.
        /// </summary>
        private void FillData()
        {
            _scrollList.ClearItem();
            _wrappers.Clear();
            _items.Clear();

            _itemIndex = 0;

            // If either config is missing the list is left cleared with no rows.
            var equipCfg = LJUIUtils.Instance.GetEquipCfg();
            if (equipCfg == null)
                return;

            var itemCfg = LJUIUtils.Instance.GetItemCfg();
            if (itemCfg == null)
                return;

            List<ItemGroup> light = new List<ItemGroup>();
            List<ItemGroup> bag = new List<ItemGroup>();
            List<ItemGroup> water = new List<ItemGroup>();
            List<ItemGroup> wing = new List<ItemGroup>();
            List<ItemGroup> wind = new List<ItemGroup>();
            List<ItemGroup> special = new List<ItemGroup>();
            List<ItemGroup> heavy = new List<ItemGroup>();
            List<ItemGroup> jiunan = new List<ItemGroup>();

            var cfg = LJUIUtils.Instance.GetMysticCastleCfg();
            // The maze row is picked by selectMazeIndex, and its RewardShowItemIDs give the order
            // in which IDs are examined.
            var Tab = cfg.GetTab(LJUIDataMaze.Instance.selectMazeIndex) as LJDtMysticCastleTab;

            var items = Tab.RewardShowItemIDs;

            for (int i = 0; i < items.Count; i++)
            {
                var id = items[i];

                // Equip config is checked first; an ID found there is treated as equipment and
                // never looked up as an item.
                var tab = equipCfg.GetTab(id) as LJDtEquipTab;
                if (tab != null)
                {
                    ItemGroup g = new ItemGroup();
                    g.ID = tab.Id;
                    g.IconId = tab.IconResId;
                    g.Quality = tab.Quality;
                    g.Type = LJItemTypeEnum.Equip;
                    light.Add(g);

                }
                else
                {
                    var ptab = itemCfg.GetTab(id) as LJDtPItemTab;
                    //item
                    if (ptab != null)
                    {
                        ItemGroup g = new ItemGroup();
                        g.ID = ptab.Id;
                        g.IconId = ptab.IconResId;
                        g.Quality = ptab.Quality;
                        // The item type is kept for the frame and badge; types not matched below
                        // are dropped from the list.
                        g.Type = (LJItemTypeEnum)ptab.Type;

                        if (ptab.Type == (int)LJItemTypeEnum.WingEquip)
                            wing.Add(g);

                        // Hero fragments and plain fragments share the bag group.
                        if (ptab.Type == (int)LJItemTypeEnum.HeroFrag)
                            bag.Add(g);

                        if (ptab.Type == (int)LJItemTypeEnum.Crystal)
                            water.Add(g);

                        if (ptab.Type == (int)LJItemTypeEnum.LiuglyEquip)
                            wind.Add(g);

                        if (ptab.Type == (int)LJItemTypeEnum.Frag)
                            bag.Add(g);

                        if (ptab.Type == (int)LJItemTypeEnum.EquipMaterial)
                            special.Add(g);

                        if (ptab.Type == (int)LJItemTypeEnum.XStone)
                            heavy.Add(g);

                        if (ptab.Type == (int)LJItemTypeEnum.ItemPackage)
                            jiunan.Add(g);
                    }
                }
            }

            // Each group is sorted by quality, highest first; List.Sort is not stable, so equal
            // qualities may change order.
            light.Sort(delegate(ItemGroup group1, ItemGroup group2) { return group2.Quality.CompareTo(group1.Quality); });
            bag.Sort(delegate(ItemGroup group1, ItemGroup group2) { return group2.Quality.CompareTo(group1.Quality); });
            water.Sort(delegate(ItemGroup group1, ItemGroup group2) { return group2.Quality.CompareTo(group1.Quality); });
            wing.Sort(delegate(ItemGroup group1, ItemGroup group2) { return group2.Quality.CompareTo(group1.Quality); });
            wind.Sort(delegate(ItemGroup group1, ItemGroup group2) { return group2.Quality.CompareTo(group1.Quality); });
            special.Sort(delegate(ItemGroup group1, ItemGroup group2) { return group2.Quality.CompareTo(group1.Quality); });
            heavy.Sort(delegate(ItemGroup group1, ItemGroup group2) { return group2.Quality.CompareTo(group1.Quality); });
            jiunan.Sort(delegate(ItemGroup group1, ItemGroup group2) { return group2.Quality.CompareTo(group1.Quality); });

            // Groups are joined in a fixed order: equipment, fragments, wing, Liugly equipment,
            // crystals, materials, stones, packages.
            for (int i = 0; i < light.Count; i++)
                _items.Add(light[i]);
            for (int i = 0; i < bag.Count; i++)
                _items.Add(bag[i]);
            for (int i = 0; i < wing.Count; i++)
                _items.Add(wing[i]);
            for (int i = 0; i < wind.Count; i++)
                _items.Add(wind[i]);
            for (int i = 0; i < water.Count; i++)
                _items.Add(water[i]);
            for (int i = 0; i < special.Count; i++)
                _items.Add(special[i]);
            for (int i = 0; i < heavy.Count; i++)
                _items.Add(heavy[i]);
            for (int i = 0; i < jiunan.Count; i++)
                _items.Add(jiunan[i]);

            NGUITools.SetActive(_goScrollList, true);

            _itemIndex = 0;
            // Builds rows 0 to 14 in this call; the rest are left for FillDataEx.
            while (_itemIndex < _items.Count)
            {
                _scrollList.AppendItem(ItemName);

                ItemWrapper wrapper = new ItemWrapper();
                // Images are found inside the row named ItemName plus the index, e.g. index 3
                // gives LJUIButtonSelectHero3.
                wrapper.ImgIcon = _scrollList.FindWidget<LJUIImage>(ItemName + _itemIndex, "LJUIImageGrayProp");
                wrapper.ImgQuality = _scrollList.FindWidget<LJUIImage>(ItemName + _itemIndex, "LJUIImageGraFrame");
                wrapper.ImgFrag= _scrollList.FindWidget<LJUIImage>(ItemName + _itemIndex, "LJUIImageChipIcon1");
                // The button is looked up from the panel by the row's name rather than through the
                // scroll list.
                wrapper.BtnIcon = FindWidget<LJUIButton>(ItemName + _itemIndex);
                wrapper.BtnIcon.AddMsgHandler(OnItemClick);
                wrapper.BtnIcon.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                wrapper.FillData(_items[_itemIndex].ID, _items[_itemIndex].IconId, _items[_itemIndex].Quality, _items[_itemIndex].Type, _itemIndex);

                _wrappers.Add(wrapper);

                // Breaks before the increment, so with 20 items _itemIndex stays 14 and FillDataEx
                // continues at 15.
                if (_wrappers.Count == 15)
                    break;

                _itemIndex++;
            }
        }

        /// <summary>
        /// Adds the next row each call; with 20 items it builds rows 15 to 19 over five frames and
        /// then stops, as 19 + 1 is not below 20.
        /// </summary>
        private void FillDataEx()
        {
            if (_itemIndex + 1 < _items.Count)
            {
                _itemIndex++;
                _scrollList.AppendItem(ItemName);
                // Copies the index after the increment so the data and button index match the row
                // just appended.
                var index = _itemIndex;
                ItemWrapper wrapper = new ItemWrapper();
                wrapper.ImgIcon = _scrollList.FindWidget<LJUIImage>(ItemName + _itemIndex, "LJUIImageGrayProp");
                wrapper.ImgQuality = _scrollList.FindWidget<LJUIImage>(ItemName + _itemIndex, "LJUIImageGraFrame");
                wrapper.ImgFrag = _scrollList.FindWidget<LJUIImage>(ItemName + _itemIndex, "LJUIImageChipIcon1");
                wrapper.BtnIcon = FindWidget<LJUIButton>(ItemName + _itemIndex);
                wrapper.BtnIcon.AddMsgHandler(OnItemClick);
                wrapper.BtnIcon.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                wrapper.FillData(_items[index].ID, _items[index].IconId, _items[index].Quality, _items[index].Type, index);

                _wrappers.Add(wrapper);
            }
        }

        /// <summary>
        /// Reacts only to the Hold state; plain clicks do nothing here.
        /// </summary>
        private void OnItemClick(object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
            // The index read back from userData selects the wrapper, because wrappers are added in
            // row order.
            int idx = Convert.ToInt32(btn.userData);

            if (btn.GetButtonState() == LJUIButton.OperateType.Hold)
            {
                time = LJTime.ServerTime;
                // While tips are already shown only time is refreshed, so the open tips keep their
                // first item.
                if (!LJUIDataSign.Instance.TipsShow)
                {
                    LJUIDataSign.Instance.TipsShow = true;
                    int itemId = _wrappers[idx].ItemId;
                    LJUIDataSign.Instance.itemKey = itemId.ToString();
                    LJUIDataSign.Instance.TipsPosition = _wrappers[idx].ImgIcon.cachedTransform.position;
                    LJUIDataSign.Instance.IconSize = NGUIMath.CalculateRelativeWidgetBounds(_wrappers[idx].ImgIcon.cachedTransform).size;               
                    // Screen position is derived from the icon's world position so the tips panel
                    // can place itself beside the icon.
                    LJUIDataSign.Instance.IconScreenPosition = UIUtils.ConvertLocationToScreen(cachedTransform, LJUIDataSign.Instance.TipsPosition, false);
                    LJUIDataMap.Instance.showTips = tipsType.FightTips;

                    LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.MazeTips, false, false, false);
                    
                }
            }
        }
    }
}
