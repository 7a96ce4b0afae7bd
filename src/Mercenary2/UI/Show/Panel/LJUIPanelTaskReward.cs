/*
 * Shows up to three task rewards in a popup. On show, the panel queries player data (id 184), and
 * the reply in OnDataQuery stores the player and calls FillData. FillData clears all three slots
 * and then fills them either with the sweep ticket or with the task's drop list from LJUIDataTask.
 * Each slot is a RewardWrapper bound to named child widgets in IntialValues. Closing hides panel
 * 110, and destruction waits until the scale animation has finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Cymevel.Mercenary2;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Data;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelTaskReward : LJUIPanel
    {
        public LJUIPanelTaskReward(int id)
            : base(id)
        {
        }

        //玩家数据
        private LJDtPlayerMe _playerMe = null;

        // 父节点
        private Transform _trans;

        // 关闭按钮
        private LJUIButton _btnClose;

        /// <summary>
        /// Groups the widgets of one reward slot: the root object, count label, icon, quality frame
        /// and fragment marker.
        /// </summary>
        private class RewardWrapper
        {
            public GameObject Go;
            public LJUILabel LabelNum;
            public LJUIImage ImgReward;
            public LJUIImage ImgSide;
            public LJUIImage ImgFrag;

            public void FillData(LJDropDownEnum dropType, int itemId, int iconId, int maskIconId, int num, string name, string qualityName)
            {
                UIUtils.SetActive(Go, true);
                // The count text is passed as " x" plus the number, so num 5 gives " x5",
                // alongside the name keyword.
                LabelNum.SetTextByKeyWord(name," x"+num, string.Empty);
                ImgSide.Visible = true;
                ImgSide.SetSpriteByName(qualityName);

                ImgReward.SetIcon(iconId);

                // The fragment marker is only set for item drops whose table entry exists; it is
                // shown for the Frag and HeroFrag item types.
                if (dropType == LJDropDownEnum.Item)
                {
                    LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(itemId);
                    if (itemTab != null)
                    {
                        LJItemTypeEnum itemTypeEnum = (LJItemTypeEnum)itemTab.Type;
                        ImgFrag.Visible = itemTypeEnum == LJItemTypeEnum.Frag
                            || itemTypeEnum == LJItemTypeEnum.HeroFrag;
                    }
                }
            }

            /// <summary>
            /// Clearing only deactivates the root object; the widgets keep their last icon and text
            /// until the next FillData.
            /// </summary>
            public void Clear()
            {
                UIUtils.SetActive(Go, false);
            }

            /// <summary>
            /// Destroys the icon and frame image widgets and clears those references along with the
            /// root object and label.
            /// </summary>
            public void Release()
            {
                Go = null;
                LabelNum = null;
                if (ImgReward != null)
                {
                    ImgReward.Destroy();
                    ImgReward = null;
                }
                if (ImgSide != null)
                {
                    ImgSide.Destroy();
                    ImgSide = null;
                }
            }
        }

        /// <summary>
        /// Three fixed slots, so drop entries beyond the third are not displayed.
        /// </summary>
        private RewardWrapper _reward1 = new RewardWrapper();
        private RewardWrapper _reward2 = new RewardWrapper();
        private RewardWrapper _reward3 = new RewardWrapper();

        public override void IntialValues()
        {
            // Lookups go by child name, so these strings must match the panel's hierarchy.
            _trans = FindChild("LJUIAwardInfo", cachedTransform);

            _reward1.Go = FindChild("LJUIButtonAward1", cachedTransform).gameObject;
            _reward1.ImgReward = FindWidget<LJUIImage>("LJUIImageAwardIcon1");
            _reward1.ImgSide = FindWidget<LJUIImage>("LJUIImageAwardSide1");
            _reward1.ImgFrag = FindWidget<LJUIImage>("LJUIImageChipIcon1");
            _reward1.LabelNum = FindWidget<LJUILabel>("LJUILabelAwardNum1");

            _reward2.Go = FindChild("LJUIButtonAward2", cachedTransform).gameObject;
            _reward2.ImgReward = FindWidget<LJUIImage>("LJUIImageAwardIcon2");
            _reward2.ImgSide = FindWidget<LJUIImage>("LJUIImageAwardSide2");
            _reward2.ImgFrag = FindWidget<LJUIImage>("LJUIImageChipIcon2");
            _reward2.LabelNum = FindWidget<LJUILabel>("LJUILabelAwardNum2");

            _reward3.Go = FindChild("LJUIButtonAward3", cachedTransform).gameObject;
            _reward3.ImgReward = FindWidget<LJUIImage>("LJUIImageAwardIcon3");
            _reward3.ImgSide = FindWidget<LJUIImage>("LJUIImageAwardSide3");
            _reward3.ImgFrag = FindWidget<LJUIImage>("LJUIImageChipIcon3");
            _reward3.LabelNum = FindWidget<LJUILabel>("LJUILabelAwardNum3");

            _btnClose = FindWidget<LJUIButton>("LJUIImageButtonCurrent");
            _btnClose.AddMsgHandler(OnCloseBtnClick);

            // All slots start hidden and become visible only when FillData fills them.
            _reward1.Clear();
            _reward2.Clear();
            _reward3.Clear();
        }

        public override void OnPanelShow()
        {
            // The query result is delivered to OnDataQuery, which is where the slots get filled.
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(184, OnDataQuery,
                    new LJDtPlayer.QPBase()
                ));
        }

        public override void Destroy()
        {
            // While the scale animation is still running, destruction is deferred by setting
            // delayDestroy and returning before anything is released.
            if (!isScaleDone)
            {
                ///<! 当前不在动画播放过程中，允许销毁，反之则不允许
                delayDestroy = true;
                return;
            }
            _playerMe = null;

            if (_reward1 != null)
            {
                _reward1.Release();
                _reward1 = null;
            }

            if (_reward2 != null)
            {
                _reward2.Release();
                _reward2 = null;
            }

            if (_reward3 != null)
            {
                _reward3.Release();
                _reward3 = null;
            }

            base.Destroy();
        }

        private void OnDataQuery(LJData data)
        {
            // A reply of another type leaves any earlier player in place, and FillData still runs
            // if one was stored before.
            if (data is LJDtPlayerMe)
            {
                _playerMe = data as LJDtPlayerMe;
            }

            if (_playerMe != null)
            {
                FillData();
            }
        }

        private void FillData()
        {
            _reward1.Clear();
            _reward2.Clear();
            _reward3.Clear();

            // DropId and hero quality are read from the shared task data, so that data must be set
            // before the query reply arrives.
            int dropId = LJUIDataTask.Instance.DropId;
            int heroQuality = LJUIDataTask.Instance.RewardHeroQuality;

            if (LJUIDataTask.Instance.TaskEventType == LJTaskEventTypeEnum.SweepTicket)
            {
                // Sweep-ticket tasks fill a single slot with the ticket item from the game master
                // table. Its count is the daily sweep number for the player's VIP level, which is
                // why FillData needs _playerMe.
                LJDtPItemTab itemData = LJUIUtils.Instance.GetItemTab(LJUIUtils.Instance.GetGameMasterTab().SweepTicketId);
                if (itemData != null)
                {
                    int id = itemData.Id;
                    int iconId = itemData.IconResId;
                    int qaulity = itemData.Quality;
                    string name = itemData.Name;
                    int needNum = LJUIUtils.Instance.GetVipTab((int)_playerMe.VipLevel).DailySweepNum;

                    LJItemTypeEnum itemType = (LJItemTypeEnum)itemData.Type;
                    int mask = LJUIUtils.Instance.GetFragIconByType(itemType);
                    string sideName = LJUIUtils.Instance.GetItemBIconByQuality(itemType, (byte)qaulity);

                    _reward1.FillData(LJDropDownEnum.Item, id, iconId, mask, needNum, name
                        , sideName);
                }
            }
            else
            {
                // Entry i goes to slot i+1; with four drops, the first three are shown and the
                // fourth is skipped.
                List<LJUIUtils.LJDropItem> dropItems = LJUIUtils.Instance.GetDropItems(dropId);
                for (int i = 0; i < dropItems.Count; i++)
                {
                    LJDropDownEnum dropType = dropItems[i].DropType;
                    int id = dropItems[i].itemId;
                    int iconId = dropItems[i].itemIcon;
                    int maskIcon = dropItems[i].itemMaskIcon;
                    int num = dropItems[i].itemNum;
                    string name = dropItems[i].itemName;
                    string qualityName = dropItems[i].itemQualityName;

                    // Hero drops take their frame from the task's reward hero quality when it is
                    // above 1; at 1 or below, the drop's own quality name is kept.
                    if (dropType == LJDropDownEnum.Hero
                        && heroQuality > 1)
                    {
                        qualityName = LJUIUtils.Instance.GetHeroIconSideByQuality(heroQuality);
                    }

                    if (i == 0)
                    {
                        _reward1.FillData(dropType, id, iconId, maskIcon, num, name,qualityName);
                    }

                    if (i == 1)
                    {
                        _reward2.FillData(dropType, id, iconId, maskIcon, num, name, qualityName);
                    }

                    if (i == 2)
                    {
                        _reward3.FillData(dropType, id, iconId, maskIcon, num, name, qualityName);
                    }
                }
            }
            // Re-lays out the reward container so the visible slots are arranged after their
            // active states changed.
            UIUtils.LayoutChild(_trans, false);
        }

        private void OnCloseBtnClick(object obj)
        {
            LJUIUtils.Instance.HidePanel(110);
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (base.Show(arg))
            {
                // Depth is applied only after base.Show succeeds; a failed show returns false
                // without changing it.
                SetPanelDepth(207);
                return true;
            }
            return false;
        }
    }
}
