/*
 * Lists the player's battle items in a two-column scroll list so one can be picked for a prop
 * slot. When the panel is shown it queries the player's base and bag data, and the answer fills
 * the list. Each scroll row holds two item cells, and each filled cell is tracked by a
 * DropsWrapper that keeps its widgets. Items already chosen for either slot get a dark overlay and
 * refuse a second pick. A pick writes the item id into the slot named by PrepChoosePropIndex and
 * hides the panel, while the combine button opens the combine panel and hides this one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Main;
using Cymevel.Mercenary2.Main.Manager;
using Cymevel.Mercenary2.Main.Internal;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelPropsSelect : LJUIPanel
    {
        /// <summary>
        /// This is the row template name passed to CreateItems. Created rows are then found by this
        /// name plus the group index, so the first row is looked up as "LJUIList0".
        /// </summary>
        private const string ScrollItemName = "LJUIList";

        /// <summary>
        /// Binds one item cell, the left or right half of a row, to its widgets. It remembers the
        /// item id shown and whether that item is already chosen for a slot.
        /// </summary>
        private class DropsWrapper
        {
            public int ItemId;
            public bool IsSelected = false;

            public GameObject Go = null;
            public LJUILabel LabelName = null;
            public LJUILabel LabelDesc = null;
            public LJUILabel LabelNum = null;
            public LJUIImage ImgIcon = null;
            public LJUIImage ImgQuality = null;
            public LJUIImage ImgBlack = null;

            public DropsWrapper()
            {
            }

            /// <summary>
            /// The selection overlay is hidden here so a freshly filled cell starts unselected;
            /// Select shows it again for items already chosen. The icon is drawn inside a circle
            /// mask, and the quality ring sprite is named from the quality value.
            /// </summary>
            public void FillData(LJItemTypeEnum itemType,
                                 int itemId,
                                 string name,
                                 string desc,
                                 int num,
                                 int iconId,
                                 int quality)
            {
                this.ItemId = itemId;
                LabelName.SetTextByKeyWord(name);
                LabelDesc.SetTextByKeyWord(desc);
                LabelNum.SetText(num.ToString());
                ImgIcon.SetMaskIcon(iconId, LJTextureManager.LJUIMaskIconID.CircleID);
                ImgBlack.Visible = false;

                string quaStr = LJUIUtils.Instance.GetFightDropsCircleName(quality);
                ImgQuality.SetSpriteByName(quaStr);
            }

            /// <summary>
            /// Marks the cell as already used. OnDropsBtnClick then answers a tap on it with an
            /// error instead of assigning it again.
            /// </summary>
            public void Select()
            {
                IsSelected = true;
                ImgBlack.Visible = true;
            }

            /// <summary>
            /// The game object and labels are only dereferenced, while the three images are
            /// destroyed and then cleared.
            /// </summary>
            public void Release()
            {
                Go = null;
                LabelName = null;
                LabelDesc = null;
                LabelNum = null;

                if(ImgIcon != null)
                {
                    ImgIcon.Destroy();
                    ImgIcon = null;
                }

                if(ImgQuality != null)
                {
                    ImgQuality.Destroy();
                    ImgQuality = null;
                }

                if(ImgBlack != null)
                {
                    ImgBlack.Destroy();
                    ImgBlack = null;
                }
            }

        }

        private LJUIScrollist _scrollList = null;
        private LJUILabel _labelItemLabInfo = null;
        private LJUIButton _btnSignInfo = null;

        private LJDtPlayerMe _dtPlayerMe = null;

        private GameObject _goScrollList = null;
        private List<DropsWrapper> _dropsList = new List<DropsWrapper>();

        public LJUIPanelPropsSelect(int id) : base(id)
        {
        }

        /// <summary>
        /// The combine button is hidden while the main run state is an expedition or dungeon
        /// battle. It is shown in every other state, and also when there is no main. The scroll
        /// list starts inactive and is activated only once FillData finds at least one battle item.
        /// </summary>
        public override void IntialValues()
        {
            _scrollList = FindWidget<LJUIScrollist>("ScrollPanel");
            _goScrollList = FindChild("ScrollPanel", cachedTransform).gameObject;
            _labelItemLabInfo = FindWidget<LJUILabel>("LJUILabelItemLabInfo");
            _btnSignInfo = FindWidget<LJUIButton>("LJUIButtonSignInfo");

            _labelItemLabInfo.Visible = false;
            _btnSignInfo.AddMsgHandler(OnOpenPropsCombine);

            LJMain main = LJGame.Instance.GetMain();

            if (main != null)
            {
                if (main.GetRunState().GetType() == typeof(LJMSExpeditionBattle)
                    || main.GetRunState().GetType() == typeof(LJMSDungeonsBattle))
                {
                    _btnSignInfo.Visible = false;
                }
                else
                {
                    _btnSignInfo.Visible = true;
                }

            }
            else
            {
                _btnSignInfo.Visible = true;
            }

            NGUITools.SetActive(_goScrollList, false);

        }

        /// <summary>
        /// The query asks for the base and bag parts of the player's data. The answer comes back
        /// through OnDataQuery, which builds the list.
        /// </summary>
        public override void OnPanelShow()
        {
            LJGame.Instance.SendMessage(this,
                                        MsgTarget.Data
                                        ,new LJMsgDtQuery(
                                                          LJDataGlobal.IdDtPlayerMe
                                                          ,OnDataQuery,
                                                          new LJDtPlayer.QPBase(),
                                                          new LJDtPlayerMe.QPBag()
                                                         )
                                       );
        }

        public override void Destroy()
        {
            // While the panel's scaling is not finished, teardown is postponed: delayDestroy is
            // set and nothing is released yet.
            if (isScaleDone == false)
            {
                delayDestroy = true;
                return;
            }

            _scrollList = null;
            _labelItemLabInfo = null;
            _btnSignInfo = null;
            _dtPlayerMe = null;
            _goScrollList = null;

            // Each wrapper releases its images before the list is cleared and the reference
            // dropped.
            if(_dropsList != null)
            {
                for(int i = 0; i < _dropsList.Count; i++)
                {
                    _dropsList[i].Release();
                    _dropsList[i] = null;
                }
                _dropsList.Clear();
                _dropsList = null;
            }

            base.Destroy();
        }

        private void OnDataQuery(LJData data)
        {
            // An answer that is not player data keeps any player data from an earlier answer, and
            // the list is rebuilt from that.
            if (data is LJDtPlayerMe)
            {
                _dtPlayerMe = data as LJDtPlayerMe;
            }

            if (_dtPlayerMe != null)
            {
                FillData();
            }
        }

        private void FillData()
        {
            // Stops the fill when the panel's transform is gone, for example when an answer
            // arrives after teardown.
            if(cachedTransform == null)
            {
                return;
            }

            // Clearing both the wrappers and the scroll items keeps the positions in _dropsList
            // aligned with the fresh rows when the list is filled again.
            _dropsList.Clear();
            _scrollList.ClearItem();

            List<LJDtBagItem> fightDropsList = new List<LJDtBagItem>();

            for (int i = 0; i < _dtPlayerMe.BagItems.Count; i++)
            {
                LJDtBagItem bagItem = _dtPlayerMe.BagItems[i];
                // Only battle items are kept, in their bag order.
                if (bagItem.ResType == LJItemTypeEnum.BattleItem)
                {
                    fightDropsList.Add(bagItem);
                }
            }

            int listCount = fightDropsList.Count;

            // With no battle items only the empty hint shows, and the scroll list stays inactive.
            if (listCount == 0)
            {
                _labelItemLabInfo.Visible = true;
                return;
            }
            else
            {
                _labelItemLabInfo.Visible = false;
                NGUITools.SetActive(_goScrollList, true);
            }

            // The row count is the item count divided by two, rounded up. For example, 5 items
            // give 2 rows, and the odd remainder adds a third.
            int groupCount = listCount / 2;
            if (listCount % 2 != 0)
            {
                groupCount += 1;
            }

            _scrollList.CreateItems(groupCount, ScrollItemName);

            // listIndex starts at -1 and advances twice per row, so row g shows items 2g in cell 1
            // and 2g+1 in cell 2. With 5 items, row 2 gets item 4 in cell 1, and its cell 2 goes
            // to the else branch.
            int listIndex = -1;
            for (int groupIndex = 0; groupIndex < groupCount; groupIndex++)
            {

                listIndex += 1;
                // Because the rows are rounded up, cell 1 always has an item; only cell 2 can be
                // empty.
                if (listIndex <= listCount  - 1 )
                {
                    int itemId = fightDropsList[listIndex].ItemId;
                    int num = fightDropsList[listIndex].Number;

                    CreateWrapper(itemId, num, groupIndex, listIndex, 1);
                }

                listIndex += 1;
                if (listIndex <= listCount  - 1 )
                {
                    int itemId = fightDropsList[listIndex].ItemId;
                    int num = fightDropsList[listIndex].Number;
                    CreateWrapper(itemId, num, groupIndex, listIndex, 2);
                }
                else
                {
                    // An empty right cell is deactivated so the last row of an odd list shows a
                    // single item.
                    HideScrollListItem(groupIndex, 2);
                }
            }

            // Both slot ids are checked, so an item chosen for either slot is drawn with its
            // overlay and refuses another pick.
            for (int i = 0; i < _dropsList.Count; i++)
            {
                if (_dropsList[i].ItemId == LJUIDataProps.Instance.CurSelectProp1ItemId)
                {
                    _dropsList[i].Select();
                }

                if (_dropsList[i].ItemId == LJUIDataProps.Instance.CurSelectProp2ItemId)
                {
                    _dropsList[i].Select();
                }
            }

            // The list is scrolled back to its start after the new rows are built.
            _scrollList.ResetPosition();
        }

        /// <summary>
        /// The sign value 1 or 2 picks the left or right cell, and every widget name ends with that
        /// digit, such as "LJUILabelItemName2" for the right cell. When the item has no table entry
        /// the function returns before any wrapper is added.
        /// </summary>
        private void CreateWrapper(int itemId, int num, int groupIndex, int dropsIndex, int sign)
        {
            LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(itemId);
            if (itemTab == null)
            {
                return;
            }

            string itemName = itemTab.Name;
            string itemDesc = itemTab.Desc;
            int itemIconId = itemTab.IconResId;
            int quality = itemTab.Quality;
            LJItemTypeEnum itemType = (LJItemTypeEnum)itemTab.Type;

            string dropName = ScrollItemName + groupIndex ;

            DropsWrapper wrapper = new DropsWrapper();

            Transform scrollListItemTrans = FindChild(ScrollItemName + groupIndex, cachedTransform);
            if (sign == 1)
            {
                wrapper.Go = FindChild("1LJRankList", scrollListItemTrans).gameObject;
            }
            if (sign == 2)
            {
                wrapper.Go = FindChild("2LJRankList", scrollListItemTrans).gameObject;
            }

            wrapper.LabelName = _scrollList.FindWidget<LJUILabel>(dropName, "LJUILabelItemName" + sign);
            wrapper.LabelDesc = _scrollList.FindWidget<LJUILabel>(dropName, "LJUILabelItemInfo" + sign);
            wrapper.LabelNum = _scrollList.FindWidget<LJUILabel>(dropName, "LJUILabelPropertyNum" + sign);
            wrapper.ImgIcon = _scrollList.FindWidget<LJUIImage>(dropName, "LJUIImagePropertyIcon" + sign);
            wrapper.ImgQuality = _scrollList.FindWidget<LJUIImage>(dropName, "LJUIImageQualityGray" + sign);
            wrapper.ImgBlack = _scrollList.FindWidget<LJUIImage>(dropName, "LJUIImageBlack" + sign);

            LJUIButton btn = _scrollList.FindWidget<LJUIButton>(dropName, "LJUIButtonTouch" + sign);
            // The button carries dropsIndex as text, and OnDropsBtnClick parses it back to find
            // the wrapper in _dropsList.
            btn.userData = dropsIndex.ToString();
            btn.AddMsgHandler(OnDropsBtnClick);

            wrapper.FillData(itemType, itemId, itemName, itemDesc, num, itemIconId, quality);
            _dropsList.Add(wrapper);
        }

        /// <summary>
        /// Deactivates the chosen cell's game object inside the named row. A sign other than 1 or 2
        /// does nothing.
        /// </summary>
        private void HideScrollListItem(int groupIndex, int sign)
        {
            Transform scrollListItemTrans = FindChild(ScrollItemName + groupIndex, cachedTransform);
            if (sign == 1)
            {
                GameObject go = FindChild("1LJRankList", scrollListItemTrans).gameObject;
                NGUITools.SetActive(go, false);
            }
            if (sign == 2)
            {
                GameObject go = FindChild("2LJRankList", scrollListItemTrans).gameObject;
                NGUITools.SetActive(go, false);
            }
        }

        private void OnDropsBtnClick(System.Object obj)
        {
            LJUIButton btn = obj as LJUIButton;
            if (btn == null)
            {
                return;
            }

            // The index comes from the text stored in userData by CreateWrapper.
            int index = Convert.ToInt32(btn.userData);
            DropsWrapper wrapper = _dropsList[index];

            if (wrapper.IsSelected)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(71);
                return;
            }

            int itemId = wrapper.ItemId;

            // PrepChoosePropIndex names the slot being chosen. Any value other than 1 or 2 leaves
            // both slots unchanged, but the panel is still hidden.
            if (LJUIDataProps.Instance.PrepChoosePropIndex == 1)
            {
                LJUIDataProps.Instance.CurSelectProp1ItemId = itemId;
            }

            if (LJUIDataProps.Instance.PrepChoosePropIndex == 2)
            {
                LJUIDataProps.Instance.CurSelectProp2ItemId = itemId;
            }

            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.UIPanelPropsSelect);
        }

        private void OnOpenPropsCombine(System.Object obj)
        {
            // The flag is set before the combine panel is shown, and it records that the combine
            // panel was opened from this panel.
            LJUIDataProps.Instance.OpenFromPanelPropsSelect = true;
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.UIPanelPropsCombine, true, false, false);
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.UIPanelPropsSelect);
        }
    }

}
