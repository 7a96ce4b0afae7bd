/*
 * Shows the reward of one sign-in entry. On each Show it reads the shared sign data, takes the
 * entry at itemIndex and fills the amount, the double-award label, the icon, the fragment mark and
 * the quality frame. IntialValues looks up the widgets and binds the close button, whose click is
 * forwarded as a CloseBtnClickEvent message. SetVisible switches the TX_Uisign child together with
 * the panel. Destroy releases nothing while isScaleDone is false and only sets delayDestroy.
 */
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelSignGain : LJUIPanel
    {
        #region Const

        /// <summary>
        /// Message name passed to SendMessage by OnCloseBtnClick.
        /// </summary>
        public const string CloseBtnClickEvent = "CloseBtnClickEvent";

        #endregion

        #region Field

        private LJUILabel awardNumber;

        private LJUIImage imageSignSide;

        // 面板奖励物件图标
        private LJUIImage imageItemIcon;

        private LJUIDataSign dataSign;

        private SignItem signItem;

        private LJUILabel labelDoubleAward;

        private LJUIButton btnClose;

        // 面板奖励物件碎片标记
        private LJUIImage imageItemFrag;

        private UnityEngine.Transform tx;

        #endregion

        #region LJUIPanel

        public LJUIPanelSignGain(int id) : base(id) { }

        public override void IntialValues()
        {
            awardNumber = FindWidget<LJUILabel>("LJUILabelAwardNumber");

            imageSignSide = FindWidget<LJUIImage>("LJUIImageSignSide");

            imageItemIcon = FindWidget<LJUIImage>("LJUIImageItemIcon");

            imageItemFrag = FindWidget<LJUIImage>("LJUIImageChipIcon1");

            labelDoubleAward = FindWidget<LJUILabel>("LJUILabelDoubleAward");

            // The close handler is bound to the widget named LJUIImageButtonCurrent.
            btnClose = FindWidget<LJUIButton>("LJUIImageButtonCurrent");
            btnClose.AddMsgHandler(OnCloseBtnClick);

            // Kept so that SetVisible can switch this child along with the panel; it is looked up
            // under cachedTransform.
            tx = FindChild("TX_Uisign", cachedTransform);
        }

        public override bool Show(Message.LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
                return false;

            SetPanelDepth(207);
            UpdateSignGain();
            return true;
        }

        public override void Destroy()
        {
            // While isScaleDone is false, only delayDestroy is set and every widget stays in
            // place.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

			awardNumber = null;

            // Only the two images get Destroy; the other widgets are only dropped.
            if(imageSignSide != null)
            {
                imageSignSide.Destroy();
                imageSignSide = null;
            }

            if(imageItemIcon != null)
            {
                imageItemIcon.Destroy();
                imageItemIcon = null;
            }

            dataSign = null;

            signItem = null;

            labelDoubleAward = null;

            btnClose = null;

            imageItemFrag = null;

            tx = null;
			base.Destroy();
        }
        #endregion

        private void UpdateSignGain()
        {
            dataSign = LJUIDataSign.Instance;
            // itemIndex must be a valid index into signList.
            signItem = dataSign.signList[dataSign.itemIndex];

            // Multiplier on AwardNum: 2 when this entry is the one named by awardDoubleItem,
            // otherwise 1. Example: AwardNum 50 on the doubled entry shows x100.
            int awardBei = 1;
            if (dataSign.awardDoubleItem == dataSign.itemIndex)
            {
                awardBei = 2;
            }
            // A DoubleLevel of 0 hides the label; any other value is shown through the DoubleAward
            // keyword.
            if (signItem.DoubleLevel != 0)
            {
                labelDoubleAward.SetTextByKeyWord("DoubleAward", signItem.DoubleLevel.ToString(), string.Empty);
                labelDoubleAward.SetVisible(true);
            }
            else
            {
                labelDoubleAward.SetVisible(false);
            }
            // An empty AwardName falls back to the Diamonds keyword, with the same multiplied
            // amount.
            if (signItem.AwardName.Length == 0)
            {
                awardNumber.SetTextByKeyWord("Diamonds", "x" + (signItem.AwardNum * awardBei).ToString(), string.Empty);
            }
            else
            {
                awardNumber.SetTextByKeyWord(signItem.AwardName, "x" + signItem.AwardNum * awardBei, string.Empty);
            }
            // Diamond rewards take the money icon from LJUIUtils; every other type uses the
            // entry's own IconId.
            if (signItem.AwardType == (int)LJDropDownEnum.Diamond)
            {
                imageItemIcon.SetIcon(LJUIUtils.Instance.GetMoneyIconIDByType(LJDropDownEnum.Diamond));
            }
            else
            {
                imageItemIcon.SetIcon(signItem.IconId);
            }
            // The fragment marker shows only for the HeroFrag and Frag icon types.
            imageItemFrag.Visible = (signItem.IconType == (int)LJItemTypeEnum.HeroFrag || signItem.IconType == (int)LJItemTypeEnum.Frag);
            // The frame sprite is chosen from the icon type and the quality, cast to a byte.
            imageSignSide.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality((LJItemTypeEnum)signItem.IconType, (byte)signItem.ItemQuality));
        }

        private void OnCloseBtnClick(object obj)
        {
            SendMessage(CloseBtnClickEvent);
        }

        public override void SetVisible(bool isVisible)
        {
            base.SetVisible(isVisible);
            if(tx != null)
            {
                UIUtils.SetActive(tx.gameObject, isVisible);
            }
        }
    }
}
