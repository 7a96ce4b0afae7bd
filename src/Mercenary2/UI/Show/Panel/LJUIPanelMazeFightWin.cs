/*
 * Shows the rewards after a maze fight is won. When the panel is shown it asks for maze logic data
 * through the game message system, and the callback fills up to three reward slots and a coin
 * label from the drop list. Each slot groups an icon, a quality frame, a fragment marker, a count
 * label and a press-and-hold button. Holding a slot stores its config id and position in the
 * shared sign data and opens panel 54. OnUpdate hides that panel once 0.3 seconds of server time
 * pass after the last hold.
 */
using System;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelMazeFightWin : LJUIPanel
    {
        private LJDtMazeLogic _maze;
        private LJUILabel btnMazeMoney;
        private ItemWrapper _item1 = new ItemWrapper();
        private ItemWrapper _item2 = new ItemWrapper();
        private ItemWrapper _item3 = new ItemWrapper();
        /// <summary>
        /// Set when the panel is built and reset on every hold event. OnUpdate measures the tip's
        /// lifetime from this value.
        /// </summary>
        private DateTime time = LJTime.ServerTime;

        private class ItemWrapper
        {
            public int ItemId;

            public LJUIImage ImgIcon;

            public LJUIImage ImgQuality;

            public LJUIImage ImgFrag;

            public LJUIButton BtnIcon;

            public LJUILabel LabSign;

            /// <summary>
            /// The config id goes on the button as a string so that OnIconClick can pass it on as
            /// the tip's item key. The fragment marker shows only for Frag and HeroFrag types.
            /// </summary>
            public void FillData(int iconId, int quality, LJItemTypeEnum itemType, int configId, int num)
            {
                BtnIcon.userData = configId.ToString();
                string itemBIconByQuality = LJUIUtils.Instance.GetItemBIconByQuality(itemType, (byte) quality);
                ImgQuality.Visible = true;
                ImgQuality.SetSpriteByName(itemBIconByQuality);
                string text = num.ToString();
                ImgIcon.Visible = true;
                ImgIcon.SetIcon(iconId);
                LabSign.SetText(text, 0);
                ImgFrag.Visible = itemType == LJItemTypeEnum.Frag || itemType == LJItemTypeEnum.HeroFrag;
            }

            /// <summary>
            /// Hides only the icon and the quality frame. The count label, the fragment marker and
            /// the button's userData keep their earlier values.
            /// </summary>
            public void Clear()
            {
                if (ImgIcon != null)
                {
                    ImgIcon.Visible = false;
                }
                if (ImgQuality != null)
                {
                    ImgQuality.Visible = false;
                }
            }

            /// <summary>
            /// Destroys the two images. For the button and the label it only drops the references.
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
                BtnIcon = null;
                LabSign = null;
            }
        }

        public LJUIPanelMazeFightWin(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            // These names must match the widget names in the panel's layout, because FillData and
            // OnIconClick use what is found here.
            LJUIButton lJUIButton = FindWidget<LJUIButton>("LJUIButtonFight");
            btnMazeMoney = FindWidget<LJUILabel>("LJUILabelMoney");
            // The label stays "0" unless FillData finds a coin entry at drop index 3.
            btnMazeMoney.SetText("0", 0);
            lJUIButton.AddMsgHandler(OnClickBtnGoOn);
            FindItemWidget();
        }

        public void FindItemWidget()
        {
            _item1.ImgIcon = FindWidget<LJUIImage>("LJUIImageItemIcon1");
            _item1.LabSign = FindWidget<LJUILabel>("LJUILabelSign1");
            _item1.ImgQuality = FindWidget<LJUIImage>("LJUIImageSignSide1");
            _item1.ImgFrag = FindWidget<LJUIImage>("LJUIImageChipIcon1");
            _item1.BtnIcon = FindWidget<LJUIButton>("LJUIButtonExped1");
            // This mode makes the button report its hold state, which OnIconClick checks.
            _item1.BtnIcon.SetOPType(LJUIButton.OperateType.BothClick_Hold);
            _item1.BtnIcon.AddMsgHandler(OnIconClick);
            _item2.ImgIcon = FindWidget<LJUIImage>("LJUIImageItemIcon2");
            _item2.LabSign = FindWidget<LJUILabel>("LJUILabelSign2");
            _item2.ImgQuality = FindWidget<LJUIImage>("LJUIImageSignSide2");
            _item2.ImgFrag = FindWidget<LJUIImage>("LJUIImageChipIcon2");
            _item2.BtnIcon = FindWidget<LJUIButton>("LJUIButtonExped2");
            _item2.BtnIcon.SetOPType(LJUIButton.OperateType.BothClick_Hold);
            _item2.BtnIcon.AddMsgHandler(OnIconClick);
            _item3.ImgIcon = FindWidget<LJUIImage>("LJUIImageItemIcon3");
            _item3.LabSign = FindWidget<LJUILabel>("LJUILabelSign3");
            _item3.ImgQuality = FindWidget<LJUIImage>("LJUIImageSignSide3");
            _item3.ImgFrag = FindWidget<LJUIImage>("LJUIImageChipIcon3");
            _item3.BtnIcon = FindWidget<LJUIButton>("LJUIButtonExped3");
            _item3.BtnIcon.SetOPType(LJUIButton.OperateType.BothClick_Hold);
            _item3.BtnIcon.AddMsgHandler(OnIconClick);
        }

        public override void Destroy()
        {
            // While the scale animation is still running, this only marks the panel for delayed
            // destruction and returns without releasing anything.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            if (_item1 != null)
            {
                _item1.Release();
                _item1 = null;
            }
            if (_item2 != null)
            {
                _item2.Release();
                _item2 = null;
            }
            if (_item3 != null)
            {
                _item3.Release();
                _item3 = null;
            }
            btnMazeMoney = null;
            base.Destroy();
        }

        public override void OnPanelShow()
        {
            // The result arrives through OnDataQuery, which fills the slots.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(199, OnDataQuery, new LJDtMazeLogic.QPMazeLogicInfo()));
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (cachedTransform == null)
            {
                return;
            }
            // The tip closes 0.3 seconds after the last hold refresh. For example, if the last
            // hold was at time t, the check first passes just after t+0.3, clears the flag and
            // hides panel 54. Holds that keep refreshing time hold the tip open.
            if (LJUIDataSign.Instance.TipsShow)
            {
                var totalSeconds = (LJTime.ServerTime - time).TotalSeconds;
                if (totalSeconds > 0.30000001192092896)
                {
                    LJUIDataSign.Instance.TipsShow = false;
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(54));
                }
            }
        }

        private void OnDataQuery(LJData data)
        {
            // Data of any other type leaves _maze as it was, so a maze value received earlier is
            // filled again.
            if (data is LJDtMazeLogic)
            {
                _maze = (data as LJDtMazeLogic);
            }
            if (_maze != null)
            {
                FillData();
            }
        }

        private void FillData()
        {
            // Slots are cleared first, so an empty drop list or a skipped entry leaves the slot
            // hidden.
            _item1.Clear();
            _item2.Clear();
            _item3.Clear();
            if (_maze.DropGoods == null)
            {
                return;
            }
            // Drop indexes 0 to 2 go to the three slots, and index 3 sets the coin label only if
            // its type is MysticCastleCoin. With five drops, index 4 is ignored.
            for (int i = 0; i < _maze.DropGoods.Count; i++)
            {
                if (i == 0)
                {
                    FillItem(_maze.DropGoods[i], _item1);
                }
                if (i == 1)
                {
                    FillItem(_maze.DropGoods[i], _item2);
                }
                if (i == 2)
                {
                    FillItem(_maze.DropGoods[i], _item3);
                }
                if (i == 3 && _maze.DropGoods[i].TypeEnum == LJDropDownEnum.MysticCastleCoin)
                {
                    btnMazeMoney.SetText(_maze.DropGoods[i].Num.ToString(), 0);
                }
            }
        }

        private void FillItem(LJGoodsInfo info, ItemWrapper item)
        {
            // Only Item and Equipment entries fill a slot. For other types, or when no table row
            // is found, the slot stays cleared.
            if (info.TypeEnum == LJDropDownEnum.Item)
            {
                LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(info.ConfigId);
                if (itemTab != null)
                {
                    item.FillData(itemTab.IconResId, itemTab.Quality, (LJItemTypeEnum) itemTab.Type, info.ConfigId, info.Num);
                }
            }
            if (info.TypeEnum == LJDropDownEnum.Equipment)
            {
                LJDtEquipTab equipTab = LJUIUtils.Instance.GetEquipTab(info.ConfigId);
                if (equipTab != null)
                {
                    // Equipment always passes the Equip type, so the fragment marker is hidden for
                    // it.
                    item.FillData(equipTab.IconResId, equipTab.Quality, LJItemTypeEnum.Equip, info.ConfigId, info.Num);
                }
            }
        }

        private void OnClickBtnGoOn(object obj)
        {
            LJUIDataFight.Instance.RaiseMazeFightResult(1);
        }

        private void OnIconClick(object obj)
        {
            LJUIButton lJUIButton = (LJUIButton) obj;
            // Plain clicks do nothing here; only the Hold state shows a tip. time is refreshed
            // before the TipsShow check, so repeated holds keep an open tip alive without
            // reopening it.
            if (lJUIButton.GetButtonState() == LJUIButton.OperateType.Hold)
            {
                time = LJTime.ServerTime;
                if (!LJUIDataSign.Instance.TipsShow)
                {
                    LJUIDataSign.Instance.TipsShow = true;
                    LJUIDataSign.Instance.itemKey = lJUIButton.userData;
                    LJUIDataSign.Instance.TipsPosition = lJUIButton.cachedTransform.position;
                    // Both the tip's world position and the button's screen position are stored,
                    // along with the icon's bounds size, for the tip panel's use.
                    LJUIDataSign.Instance.IconSize = NGUIMath.CalculateRelativeWidgetBounds(lJUIButton.cachedTransform).size;
                    LJUIDataSign.Instance.IconScreenPosition = UIUtils.ConvertLocationToScreen(cachedTransform, LJUIDataSign.Instance.TipsPosition, false);
                    LJUIDataMap.Instance.showTips = tipsType.FightTips;
                    LJUIUtils.Instance.ShowPanel(54, false, false, false);
                }
            }
        }
    }
}
