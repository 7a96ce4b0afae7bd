/*
 * Holds no wheel logic of its own. Each button, and RollBtn, only sends one of the event strings
 * above through SendMessage. State arrives through SetData and is chosen by the data's type. The
 * hide flag is handled before the base check. The other types update labels, the open button, or
 * the eight slot images, and they apply only when base.SetData accepts the data. A cleared wheel
 * followed by a spin result lights just the hit slots and then reports RollDoneEvent.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// 转盘界面: the wheel of the bag and card screens. It shows the crystals, the cost of a spin
    /// and of the next open, and the slots the last spin hit; its buttons send the events that
    /// LJUILogicPan handles, and a spin ends (RollDoneEvent) once its result has been shown.
    /// </summary>
    public class LJUIPanelPan : LJUIPanel
    {
        /// <summary>
        /// These strings are the event names passed to SendMessage. A handler must match them
        /// exactly.
        /// </summary>
        public const string RollBtnEvent = "RollBtnEvent";
        public const string GetBtnEvent = "GetBtnEvent";
        public const string CloseBtnEvent = "CloseBtnEvent";
        public const string RollDoneEvent = "RollDoneEvent";
        public const string OpenBtnEvent = "OpenBtnEvent";
        public const string ChargeBtnEvent = "ChargeBtnEvent";
        public const string DirectBtnEvent = "DirectBtnEvent";

        /// <summary>
        /// 转盘格子数
        /// </summary>
        private const int SlotCount = 8;

        private LJUILabel crystalLabel;
        private LJUILabel costLabel;
        private LJUILabel roundLabel;
        private LJUILabel diamondLabel;
        private LJUILabel openCostLabel;
        private LJUIButton openBtn;
        /// <summary>
        /// Slot images in order: index 0 is "LJUIImageSelect1" and index 7 is "LJUIImageSelect8".
        /// </summary>
        private List<LJUIImage> slots = new List<LJUIImage>();

        public LJUIPanelPan(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            crystalLabel = FindWidget<LJUILabel>("LJUILabelCrystal");
            costLabel = FindWidget<LJUILabel>("LJUILabelCost");
            roundLabel = FindWidget<LJUILabel>("LJUILabelRound");
            diamondLabel = FindWidget<LJUILabel>("LJUILabelDiamond");
            openCostLabel = FindWidget<LJUILabel>("LJUILabelOpenCost");
            // The widget names count from 1 and the list counts from 0, so hit 0 lights
            // "LJUIImageSelect1".
            for (int i = 1; i <= SlotCount; i++)
            {
                slots.Add(FindWidget<LJUIImage>("LJUIImageSelect" + i));
            }

            FindWidget<LJUIButton>("LJUIButtonRoll").AddMsgHandler(OnRollBtnClick);
            FindWidget<LJUIButton>("LJUIButtonGet").AddMsgHandler(OnGetBtnClick);
            FindWidget<LJUIButton>("LJUIButtonClose").AddMsgHandler(OnCloseBtnClick);
            openBtn = FindWidget<LJUIButton>("LJUIButtonOpen");
            openBtn.AddMsgHandler(OnOpenBtnClick);
            FindWidget<LJUIButton>("LJUIButtonCharge").AddMsgHandler(OnChargeBtnClick);
            FindWidget<LJUIButton>("LJUIButtonDirect").AddMsgHandler(OnDirectBtnClick);
        }

        /// <summary>
        /// Returns false only when base.SetData rejects the data. A hide flag that arrives before
        /// the view has loaded falls through to the base check instead of being applied.
        /// </summary>
        public override bool SetData(LJUIData data)
        {
            // The hide flag is applied even while the panel is hidden, so the charge screen can
            // hide and restore the wheel.
            if (data is LJUIDataUIHidePan && isResourceLoadCompleted)
            {
                // IsHidePan true hides the wheel, and false shows it again.
                SetVisible(!((LJUIDataUIHidePan)data).IsHidePan);
                return true;
            }
            // Every type below needs the base class to accept the data first.
            if (!base.SetData(data))
            {
                return false;
            }
            if (data is LJUIDataPan)
            {
                LJUIDataPan pan = (LJUIDataPan)data;
                crystalLabel.SetText(pan.CurCrystleCount.ToString());
                costLabel.SetText(pan.RoundCost.ToString());
                // Shows the spin count as "added/max", e.g. CurRoundAdd 3 and MaxRoundCount 10
                // give "3/10".
                roundLabel.SetText(pan.CurRoundAdd + "/" + pan.MaxRoundCount);
            }
            else if (data is LJUIDataUIPanItem)
            {
                LJUIDataUIPanItem item = (LJUIDataUIPanItem)data;
                diamondLabel.SetText(item.Diamond.ToString());
                openCostLabel.SetText(item.NextOpenCost.ToString());
                // At the maximum open count the open button is disabled, whatever
                // LJUIDataUIPanOpen set before.
                openBtn.SetEnable(!item.IsMaxOpen);
            }
            else if (data is LJUIDataUIPanOpen)
            {
                openBtn.SetEnable(((LJUIDataUIPanOpen)data).CanOpen);
            }
            else if (data is LJUIDataUIPanClear)
            {
                // Hides every slot. Because a spin result only lights slots and never hides any,
                // this is what removes the marks of an earlier spin.
                foreach (LJUIImage slot in slots)
                {
                    slot.SetVisible(false);
                }
            }
            else if (data is LJUIDataUIPan)
            {
                // The slots the spin hit are lit at once and the spin counts as done.
                List<int> hits = ((LJUIDataUIPan)data).CurRandom;
                if (hits != null)
                {
                    foreach (int hit in hits)
                    {
                        // Hits outside 0..7 are skipped. With 8 slots, -1 and 8 light nothing.
                        if (hit >= 0 && hit < slots.Count)
                        {
                            slots[hit].SetVisible(true);
                        }
                    }
                }
                // Sent even when CurRandom is null or every hit was skipped, so a spin always
                // finishes.
                SendMessage(RollDoneEvent);
            }
            return true;
        }

        /// <summary>
        /// 转动转盘，如同按下转动按钮
        /// </summary>
        public void RollBtn()
        {
            // Sends the same event as the roll button, so whoever handles it cannot tell the two
            // apart.
            SendMessage(RollBtnEvent);
        }

        private void OnRollBtnClick(object obj)
        {
            SendMessage(RollBtnEvent);
        }

        private void OnGetBtnClick(object obj)
        {
            SendMessage(GetBtnEvent);
        }

        private void OnCloseBtnClick(object obj)
        {
            SendMessage(CloseBtnEvent);
        }

        private void OnOpenBtnClick(object obj)
        {
            SendMessage(OpenBtnEvent);
        }

        private void OnChargeBtnClick(object obj)
        {
            SendMessage(ChargeBtnEvent);
        }

        private void OnDirectBtnClick(object obj)
        {
            SendMessage(DirectBtnEvent);
        }
    }
}
