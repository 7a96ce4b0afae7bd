/*
 * Lets the player choose how many chests to open at once, from 1 up to the smaller of the chest
 * and key counts, capped at 10. Confirming writes the open flag and the count into
 * LJUIDataLottery, hides this panel and disables UI input. The main lottery panel's update loop
 * picks up the flag and finishes the opening.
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
    public class LJUIPanelLotteryOpen : LJUIPanel
    {
        private LJUILabel _labelKeepCount;
        private LJUILabel _labelOpenCount;

        private LJUIImage _imgBoxIcon;
        private LJUIImage _imgBoxQuality;

        private LJDtPlayerMe _dtPlayer;
        /// <summary>
        /// _openChance is the limit from the bag and _openCount the chosen number; UpdateInfo keeps
        /// the count inside 1..min(_openChance, 10).
        /// </summary>
        private int _openChance = 0;//可开几次
        private int _openCount = 1;//所填数量
        public LJUIPanelLotteryOpen(int id)
            : base(id)
        {

        }

        public override void IntialValues()
        {
            //icon
            _imgBoxIcon = FindWidget<LJUIImage>("LJUIImageHeadPortrait");
            //品质
            _imgBoxQuality = FindWidget<LJUIImage>("LJUIImageEquipSide");
            _labelKeepCount = FindWidget<LJUILabel>("LJUILabelSellNumber2");
            _labelOpenCount = FindWidget<LJUILabel>("LJUILabelSellSum");

            LJUIButton btnBuy = FindWidget<LJUIButton>("LJUIButtonSell");
            LJUIButton btnSubtract = FindWidget<LJUIButton>("LJUIButtonSubtract");
            LJUIButton btnAdd = FindWidget<LJUIButton>("LJUIButtonAdd");
            LJUIButton btnAddDouble = FindWidget<LJUIButton>("LJUIButtonAddDouble");
            LJUIButton btnDeleteDouble = FindWidget<LJUIButton>("LJUIButtonDeleteDouble");
            btnBuy.AddMsgHandler(OnClickBtnOpen);
            btnSubtract.AddMsgHandler(OnClickBtnLeft);
            btnAdd.AddMsgHandler(OnClickBtnRight);
            btnAddDouble.AddMsgHandler(OnClickBtnAll);
            btnDeleteDouble.AddMsgHandler(OnClickBtnDeleteAll);
        }

        public override void OnPanelShow()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtPlayer.QPBase(), new LJDtPlayerMe.QPBag()));
        }
        /// <summary>
        /// Defers like the main panel until the scale animation is done. It then also destroys the
        /// two image widgets it found.
        /// </summary>
        public override void Destroy()
        {
            //清理工作
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            _labelKeepCount = null;
            _labelOpenCount = null;
            _dtPlayer = null;

            if (_imgBoxIcon != null)
            {
                _imgBoxIcon.Destroy();
                _imgBoxIcon = null;
            }

            if (_imgBoxQuality != null)
            {
                _imgBoxQuality.Destroy();
                _imgBoxQuality = null;
            }

            base.Destroy();
        }

        /// <summary>
        /// Only player data is queried here, so FillData runs on each answer that carries it.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                _dtPlayer = data as LJDtPlayerMe;
            }

            if (_dtPlayer != null)
            {
                FillData();
            }
        }

        /// <summary>
        /// Returns early, leaving labels and _openChance unchanged, when the chest or key entry is
        /// missing. Otherwise the limit is the smaller count, e.g. 5 chests and 3 keys give 3. It
        /// also sets the quality frame and icon from the item table entry for 21002.
        /// </summary>
        private void FillData()
        {
            if (cachedTransform == null)
            {
                return;
            }

            LJDtBagItem boxItem = _dtPlayer.GetBagItem(21002);
            if (boxItem == null)
            {
                return;
            }

            LJDtBagItem keyItem = _dtPlayer.GetBagItem(21001);
            if (keyItem == null)
            {
                return;
            }

            if (boxItem.Number >= keyItem.Number)
            {
                _openChance = keyItem.Number;
            }
            else
            {
                _openChance = boxItem.Number;
            }

            _labelKeepCount.SetText(_openChance.ToString());
            UpdateInfo();
            LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(21002);
            if (itemTab != null)
            {
                LJItemTypeEnum type = (LJItemTypeEnum)itemTab.Type;

                string iconQuality = LJUIUtils.Instance.GetItemBIconByQuality(type, itemTab.Quality);
                _imgBoxQuality.SetSpriteByName(iconQuality);
                _imgBoxIcon.SetIcon(itemTab.IconResId);
            }
        }

        //打开箱子
        private void OnClickBtnOpen(object data)
        {
            // The flag and count are what the main panel reads in OnUpdate; DisableUI here pairs
            // with the EnableUI it calls when the animation ends.
            LJUIDataLottery.Instance.IsHappenOpen = true;
            LJUIDataLottery.Instance.MallBoxOpenCount = _openCount;
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.LotteryOpen);
            LJUIUtils.Instance.DisableUI();
        }

        /// <summary>
        /// The step buttons just move the count; UpdateInfo clamps it, so pressing minus at 1
        /// leaves 1.
        /// </summary>
        private void OnClickBtnLeft(object data)
        {
            //点击按钮左键
            _openCount--;
            UpdateInfo();
        }

        private void OnClickBtnRight(object data)
        {
            //点击按钮右键
            _openCount++;
            UpdateInfo();
        }

        /// <summary>
        /// Jumps to the full limit; UpdateInfo then caps it at 10, so 25 chances still give 10.
        /// </summary>
        private void OnClickBtnAll(object data)
        {
            //点击全部
            _openCount = _openChance;
            UpdateInfo();
        }

        private void OnClickBtnDeleteAll(object data)
        {
            _openCount = 1;
            UpdateInfo();
        }

        /// <summary>
        /// Called after each change to the count and after FillData, so the label always shows the
        /// clamped value.
        /// </summary>
        private void UpdateInfo()
        {
            int maxCount = _openChance;
            if (maxCount > 10)
            {
                maxCount = 10;
            }
            // If _openChance is 0 the upper bound is below 1; Mathf.Clamp checks the lower bound
            // first, so a count below 1 gives 1 and any other count gives 0.
            _openCount = Mathf.Clamp(_openCount, 1, maxCount);
            _labelOpenCount.SetText(_openCount.ToString());
        }
    }
}
