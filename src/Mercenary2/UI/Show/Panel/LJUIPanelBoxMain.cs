/*
 * Drives a panel for a silver box and a gold box. It looks up its widgets once. Each time new box
 * data arrives, it resets the widgets and shows only the boxes in that data, with costs, free-draw
 * counts and countdowns. Free state comes from comparing a deadline with the server clock; while
 * the deadline is ahead, a per-box one-second timer re-reads the clock. Free flags, and on
 * purchase clicks the chosen box and draw count, are written to the shared LJUIDataBox instance
 * before an event string is sent. IntialValues must run before SetData.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelBoxMain : LJUIPanel
    {
        /// <summary>
        /// Event names passed to SendMessage; receivers of this panel's messages match on these
        /// strings, so changing a value breaks that link.
        /// </summary>
        public const string CloseBtnClickEvent = "CloseBtnClickEvent";
        public const string SBuyOneClickEvent = "SBuyOneClickEvent";
        public const string SBuyTenClickEvent = "SBuyTenClickEvent";
        public const string GBuyOneClickEvent = "GBuyOneClickEvent";
        public const string GBuyTenClickEvent = "GBuyTenClickEvent";

        /// <summary>
        /// Duration, in seconds, of the slide tween run by the check and back buttons.
        /// </summary>
        private const float OpenTime = 0.3f;

        private LJUIButton closeBtn;
        private LJUIButton sCheckBtn;
        private LJUIButton sBackBtn;
        private LJUIButton gCheckBtn;
        private LJUIButton gBackBtn;

        private LJUILabel sCostValLabel;
        private LJUILabel sFreeLabel;
        private LJUILabel sLeftTimeLabel;

        /// <summary>
        /// Second set of silver widgets, shown or hidden alongside the first set by the update and
        /// timer methods.
        /// </summary>
        private LJUILabel sCostLabel2;
        private LJUILabel sCostValLabel2;
        private LJUILabel sFreeLabel2;
        private LJUILabel sLeftTimeLabel2;
        private LJUILabel sTenCostLabel;
        private LJUIButton sBuyOneBtn;
        private LJUIButton sBuyTenBtn;
        private LJUIImage sMoneyIcon2;

        private LJUILabel gCostLabel;
        private LJUILabel gCostValLabel;
        private LJUILabel gFreeLabel;
        private LJUILabel gLeftTimeLabel;

        /// <summary>
        /// Second set of gold widgets, kept in step with the first set by UpdateGoldBox and
        /// OnGTimerUpdate.
        /// </summary>
        private LJUILabel gCostLabel2;
        private LJUILabel gCostValLabel2;
        private LJUILabel gFreeLabel2;
        private LJUILabel gLeftTimeLabel2;

        private LJUIImage gMoneyIcon;
        private LJUIImage gMoneyIcon2;
        private LJUILabel gTenCostLabel;
        private LJUIButton gBuyOneBtn;
        private LJUIButton gBuyTenBtn;

        /// <summary>
        /// Deadlines copied from the last box data so the timer callbacks, which receive no box
        /// data, can recompute the time left on each tick.
        /// </summary>
        private DateTime sDeadLine;
        private DateTime gDeadLine;

        /// <summary>
        /// Handle of the running countdown timer for each box; -1 means no timer, which the update
        /// and timer methods check before cancelling.
        /// </summary>
        private int sTimerId = -1;
        private int gTimerId = -1;

        private LJUIImage silverTips;
        private Transform silverFreeTran;
        private LJUILabel goldTips;
		private LJUILabel firstGoldTips;

        /// <summary>
        /// Offset the silver and gold sections slide by: 452 units up the y axis on check, and back
        /// down by the same amount on back.
        /// </summary>
        private Vector3 TargetPos = new Vector3(0,452,0);

		public LJUIPanelBoxMain(int id) : base(id)
        { 
        }

        /// <summary>
        /// Resolves every widget field by name under the panel, attaches click handlers to the
        /// buttons, then puts the widgets into their default state.
        /// </summary>
        public override void IntialValues()
        {
            sCostValLabel = FindWidget<LJUILabel>("LJUILabelSilverSpendValue1");
            sFreeLabel = FindWidget<LJUILabel>("LJUILabelSilverFreeTrue1");
            sLeftTimeLabel = FindWidget<LJUILabel>("LJUILabeSilverFreeTime1");

            sCostLabel2 = FindWidget<LJUILabel>("LJUILabelSilverSpend2");
            sCostValLabel2 = FindWidget<LJUILabel>("LJUILabelSilverSpendValue2");
            sFreeLabel2 = FindWidget<LJUILabel>("LJUILabelSilverFreeTrue2");
            sLeftTimeLabel2 = FindWidget<LJUILabel>("LJUILabelSilverFreeTime2");
            sTenCostLabel = FindWidget<LJUILabel>("LJUILabelSilverSpendValue3");
            sBuyOneBtn = FindWidget<LJUIButton>("LJUIButtonSilverOne");
            sBuyTenBtn = FindWidget<LJUIButton>("LJUIButtonSilverTen");
            sMoneyIcon2 = FindWidget<LJUIImage>("LJUIImageSilverCoin2");

            gCostLabel = FindWidget<LJUILabel>("LJUILabelGoldSpend1");
            gCostValLabel = FindWidget<LJUILabel>("LJUILabelGoldSpendValue1");
            gFreeLabel = FindWidget<LJUILabel>("LJUILabelGoldFreeTrue1");
            gLeftTimeLabel = FindWidget<LJUILabel>("LJUILabeGoldFreeTime1");

            gCostLabel2 = FindWidget<LJUILabel>("LJUILabelGoldSpend2");
            gCostValLabel2 = FindWidget<LJUILabel>("LJUILabelGoldSpendValue2");
            gFreeLabel2 = FindWidget<LJUILabel>("LJUILabelGoldFreeTrue2");
            gLeftTimeLabel2 = FindWidget<LJUILabel>("LJUILabelGoldFreeTime2");
            gTenCostLabel = FindWidget<LJUILabel>("LJUILabelGoldSpendValue3");
            gBuyOneBtn = FindWidget<LJUIButton>("LJUIButtonGoldOne");
            gBuyTenBtn = FindWidget<LJUIButton>("LJUIButtonGoldTen");
            gMoneyIcon = FindWidget<LJUIImage>("LJUIImageGoldCoin1");
            gMoneyIcon2 = FindWidget<LJUIImage>("LJUIImageGoldCoin2");

            closeBtn = FindWidget<LJUIButton>("LJUIButtonClose");
            sCheckBtn = FindWidget<LJUIButton>("LJUIButtonSilverCheck");
            sBackBtn = FindWidget<LJUIButton>("LJUIButtonSilverBack");
            gCheckBtn = FindWidget<LJUIButton>("LJUIButtonGoldCheck");
            gBackBtn = FindWidget<LJUIButton>("LJUIButtonGoldBack");

			silverTips = FindWidget<LJUIImage>("LJUIImageFristGainSliver");
			silverFreeTran = FindChild("LJUIFree", cachedTransform);

            goldTips = FindWidget<LJUILabel>("LJUILabelGoldTenGainInfo");
			firstGoldTips = FindWidget<LJUILabel>("LJUILabelGoldFirstGainInfo");

            gBuyOneBtn.AddMsgHandler(OnGoldBuyOneBtnClick);
            gBuyTenBtn.AddMsgHandler(OnGoldBuyTenBtnClick);

            sBuyOneBtn.AddMsgHandler(OnSilverBuyOneBtnClick);
            sBuyTenBtn.AddMsgHandler(OnSilverBuyTenBtnClick);

            closeBtn.AddMsgHandler(OnCloseBtnClick);
            sCheckBtn.AddMsgHandler(OnScheckBtnClick);
            sBackBtn.AddMsgHandler(OnSbackBtnClick);
            gCheckBtn.AddMsgHandler(OnGcheckBtnClick);
            gBackBtn.AddMsgHandler(OnGbackBtnClick);

            InitalUIValue();
        }

        /// <summary>
        /// Resets both boxes to a neutral state by hiding the countdowns, the second-set silver
        /// cost widgets and all gold cost and free widgets. Only what UpdateSilverBox and
        /// UpdateGoldBox turn back on stays visible. SetData calls this again so nothing from
        /// earlier data remains shown.
        /// </summary>
        private void InitalUIValue()
        {
            sLeftTimeLabel.SetVisible(false);
            sCostLabel2.SetVisible(false);
            sCostValLabel2.SetVisible(false);
            sLeftTimeLabel2.SetVisible(false);
            sFreeLabel2.SetVisible(false);
            sMoneyIcon2.SetVisible(false);

            gCostLabel.SetVisible(false);
            gCostValLabel.SetVisible(false);
            gLeftTimeLabel.SetVisible(false);
            gFreeLabel.SetVisible(false);
            gCostLabel2.SetVisible(false);
            gCostValLabel2.SetVisible(false);
            gLeftTimeLabel2.SetVisible(false);
            gFreeLabel2.SetVisible(false);
            gMoneyIcon.SetVisible(false);
            gMoneyIcon2.SetVisible(false);

            sFreeLabel2.SetTextByKeyWord("FreeNow");

            CheckTips();
        }

		/// <summary>
		/// Reads the SDrawed and GDrawed counters from player settings, writing "0" for any that is
		/// missing or empty so later reads find a value. A stored count above 1 hides the silver
		/// first-draw image, and for gold swaps the first-draw text for the ten-draw text. For
		/// example, "1" still shows the first-draw tips while "2" does not. int.Parse throws on a
		/// stored value that is not a whole number.
		/// </summary>
		private void CheckTips()
		{
			var str = LJPlayerSetting.Instance.GetField<string>("SDrawed");
			if (string.IsNullOrEmpty(str))
			{
				LJPlayerSetting.Instance.SaveField("SDrawed", "0");
				str = "0";
			}
			int Sdraw = int.Parse(str);
			
			str = LJPlayerSetting.Instance.GetField<string>("GDrawed");
			if (string.IsNullOrEmpty(str))
			{
				LJPlayerSetting.Instance.SaveField("GDrawed", "0");
				str = "0";
			}
			int Gdraw = int.Parse(str);
			
			if(Sdraw > 1)
			{
				silverTips.SetVisible(false);
			}
			else
			{
				silverTips.SetVisible(true);
			}

			if(Gdraw > 1)
			{
				goldTips.SetVisible(true);
				firstGoldTips.SetVisible(false);
			}
			else
			{
				goldTips.SetVisible(false);
				firstGoldTips.SetVisible(true);
			}
		}
		
        /// <summary>
        /// Only raises CloseBtnClickEvent; closing is left to whatever receives the message.
        /// </summary>
        private void OnCloseBtnClick(object obj)
        {
            SendMessage(CloseBtnClickEvent);
        }

        /// <summary>
        /// Slides the silver section from its current local position by TargetPos over OpenTime.
        /// The end point is relative, so a check followed by a back returns the section to where it
        /// started. If the child is not found, nothing happens.
        /// </summary>
        private void OnScheckBtnClick(object obj)
        {
            Transform tweenUI = FindChild("LJUISilver", this.cachedTransform, false);
            if (tweenUI != null)
            { 
                LJUIActionUtils.Action_LocalPosition(tweenUI.gameObject, tweenUI.localPosition, tweenUI.localPosition + TargetPos, OpenTime, OnMoveDone);
            }
        }

        /// <summary>
        /// Reverse of the check slide: moves the silver section down by TargetPos from wherever it
        /// is now.
        /// </summary>
        private void OnSbackBtnClick(object obj)
        {
            Transform tweenUI = FindChild("LJUISilver", this.cachedTransform, false);
            if (tweenUI != null)
            { 
                LJUIActionUtils.Action_LocalPosition(tweenUI.gameObject, tweenUI.localPosition, tweenUI.localPosition - TargetPos, OpenTime, OnMoveDone);
            }
        }

        /// <summary>
        /// Same relative slide as the silver check button, applied to the gold section.
        /// </summary>
        private void OnGcheckBtnClick(object obj)
        {
            Transform tweenUI = FindChild("LJUIGold", this.cachedTransform, false);
            if (tweenUI != null)
            { 
                LJUIActionUtils.Action_LocalPosition(tweenUI.gameObject, tweenUI.localPosition, tweenUI.localPosition + TargetPos, OpenTime, OnMoveDone);
            }
        }

        private void OnGbackBtnClick(object obj)
        {
            Transform tweenUI = FindChild("LJUIGold", this.cachedTransform, false);
            if (tweenUI != null)
            { 
                LJUIActionUtils.Action_LocalPosition(tweenUI.gameObject, tweenUI.localPosition, tweenUI.localPosition - TargetPos, OpenTime, OnMoveDone);
            }
        }

        /// <summary>
        /// Passed as the completion callback of every slide tween; it takes no action.
        /// </summary>
        private void OnMoveDone(object obj)
        {       
        }
	
        /// <summary>
        /// The widgets are reset and refilled only when the base accepts the data. The data is cast
        /// to LJUIDataBox, so any other LJUIData subtype throws InvalidCastException here.
        /// </summary>
        public override bool SetData(LJUIData data)
        {
			if(base.SetData(data))
			{
				InitalUIValue();
            	UpdateInfo((LJUIDataBox)data);
				return true;
			}
			
			return false;
        }

        /// <summary>
        /// Hides every box section, then shows and fills one section per entry in data.Boxes.
        /// Silver and gold entries also get their widgets updated; other box types in the
        /// dictionary are only made visible.
        /// </summary>
        private void UpdateInfo(LJUIDataBox data)
        {
            HideAllBoxes();

			Dictionary<LJDtBox.LJBoxTypeEnum, BoxUIData> boxes = data.Boxes;
			foreach (KeyValuePair<LJDtBox.LJBoxTypeEnum, BoxUIData> kvp in boxes)
			{
				ShowBox(kvp.Key);
				switch (kvp.Key)
				{
					case LJDtBox.LJBoxTypeEnum.BoxSilver:
						UpdateSilverBox(kvp.Value); 
						break;
					case LJDtBox.LJBoxTypeEnum.BoxGold:
						UpdateGoldBox(kvp.Value); 
						break;
				}
			}     
        }

        /// <summary>
        /// Builds the section name from LJUIPanelBox followed by the enum's byte value, so a type
        /// whose value is 3 maps to LJUIPanelBox3. The section is activated only if that child
        /// exists.
        /// </summary>
        private void ShowBox(LJDtBox.LJBoxTypeEnum type)
        {
           string widgetName = string.Format("{0}{1}", "LJUIPanelBox", (byte)type);
           Transform widget = FindChild(widgetName, this.cachedTransform);
           if (widget != null)
           {
               UIUtils.SetActive(widget.gameObject, true);
           }
        }

        private void HideAllBoxes()
        {
             // Steps the enum value from BoxGold through BoxKingdomWar, so it covers every type
             // whose value lies in that range; a missing section is skipped.
             for (LJDtBox.LJBoxTypeEnum type = LJDtBox.LJBoxTypeEnum.BoxGold; type <= LJDtBox.LJBoxTypeEnum.BoxKingdomWar; type = type + 1)
             {
                string widgetName = string.Format("{0}{1}", "LJUIPanelBox", (byte)type);
                Transform widget = FindChild(widgetName, this.cachedTransform);
                if (widget != null)
                {
                    UIUtils.SetActive(widget.gameObject, false);
                }
             }
        }

        /// <summary>
        /// Shows silver costs and picks one of three states. With no free draws left (Times is 0),
        /// the paid widgets are shown and the method returns without touching the timer. Otherwise
        /// the deadline decides: a deadline ahead of server time means paid with a countdown, and
        /// one at or past it means free now. For example, a deadline 90 seconds ahead gives a
        /// diffTs of 00:01:30, takes the countdown branch and starts a one-second timer.
        /// </summary>
        private void UpdateSilverBox(BoxUIData box) 
        {
            // Stored before any branch, so later timer ticks use this data's deadline.
            sDeadLine = box.DeadLineTime;
            TimeSpan  diffTs = box.DeadLineTime - LJTime.ServerTime;

            sCostValLabel.SetText(box.OnceMoney.Number.ToString(),0);
            sCostValLabel2.SetText(box.OnceMoney.Number.ToString(),0);
            sTenCostLabel.SetText(box.TenMoney.Number.ToString(),0);

            if (box.Times == 0)
            {
                sFreeLabel.SetTextByKeyWord("FreeChanceOver");
                sCostLabel2.SetVisible(true);
                sCostValLabel2.SetVisible(true);
                sMoneyIcon2.SetVisible(true);
                sLeftTimeLabel2.SetVisible(false);
                sLeftTimeLabel.SetVisible(false);
                sFreeLabel2.SetVisible(false);

                // Written to the shared data so code outside the panel can tell whether a free
                // silver draw is available.
                LJUIDataBox.Instance.SBoxFree = false;
                			
				UIUtils.SetActive(silverFreeTran.gameObject, true);

                return;
            }

            // The remaining free-draw count is passed as the parameter of the FreeChance text.
            sFreeLabel2.SetTextByKeyWord("FreeChance", box.Times.ToString());
            sFreeLabel2.SetVisible(true);

            // Provisionally free; the branches below set the final value from the deadline.
            LJUIDataBox.Instance.SBoxFree = true;

            if (diffTs > TimeSpan.Zero)
            {
                sCostLabel2.SetVisible(true);
                sCostValLabel2.SetVisible(true);
                sLeftTimeLabel2.SetVisible(true);
                sFreeLabel2.SetVisible(false);

                LJUIDataBox.Instance.SBoxFree = false;
                    
                sMoneyIcon2.SetVisible(true);

                // Any countdown still running is cancelled before a new timer is started, so only
                // one timer is tracked in sTimerId.
                if (sTimerId != -1)
                {
                    CancelTimer(sTimerId);
                }
                sTimerId = SetTimer(1f,OnSTimerUpdate, false);

                UIUtils.SetActive(silverFreeTran.gameObject, true);
            }
            else 
            {              
                sLeftTimeLabel.SetVisible(true);
                sLeftTimeLabel.SetTextByKeyWord("FreeNow");
                sCostLabel2.SetVisible(false);
                sCostValLabel2.SetVisible(false);
                sLeftTimeLabel2.SetVisible(false);
                sFreeLabel2.SetVisible(true);

                LJUIDataBox.Instance.SBoxFree = true;

                sMoneyIcon2.SetVisible(false);

                // The countdown is no longer needed, so any running timer is cancelled and its
                // handle reset to -1.
                if (sTimerId != -1)
                {
                    CancelTimer(sTimerId);
                    sTimerId = -1;               
                }

                UIUtils.SetActive(silverFreeTran.gameObject, false);
            }

        }

        /// <summary>
        /// Called by the silver timer. The time left is recomputed from sDeadLine and the server
        /// clock on every tick rather than counted down, so the display follows server time. Once
        /// the deadline passes, the timer cancels itself, resets the handle and switches the silver
        /// widgets to the free state.
        /// </summary>
        private void OnSTimerUpdate(object obj)
        {
            TimeSpan  diffTs = sDeadLine - LJTime.ServerTime;
            if (diffTs > TimeSpan.Zero)
            {
                string content = LJUIUtils.Instance.GetString("FreeLater", LJUIUtils.Instance.GetCountDownTime(diffTs));
                sLeftTimeLabel.SetTextByKeyWord("FreeLater", LJUIUtils.Instance.GetCountDownTime(diffTs));
                sLeftTimeLabel2.SetTextByKeyWord("FreeLater", LJUIUtils.Instance.GetCountDownTime(diffTs));
                sLeftTimeLabel.SetVisible(true);
                sLeftTimeLabel2.SetVisible(true);
                sFreeLabel2.SetVisible(false);

                LJUIDataBox.Instance.SBoxFree = false;
            }
            else
            {
                CancelTimer(sTimerId);
                sTimerId = -1;
                sFreeLabel.SetTextByKeyWord("FreeNow");
                sLeftTimeLabel.SetVisible(false);
                sLeftTimeLabel2.SetVisible(false);
                sLeftTimeLabel2.SetTextByKeyWord("FreeNow");
                sCostLabel2.SetVisible(false);
                sCostValLabel2.SetVisible(false);
                sMoneyIcon2.SetVisible(false);
                sFreeLabel2.SetVisible(true);

                LJUIDataBox.Instance.SBoxFree = true;
            }
        }

        /// <summary>
        /// The chosen box and draw count are stored on the shared data before the event is sent, so
        /// the receiver can read them from LJUIDataBox.Instance.
        /// </summary>
        private void OnSilverBuyOneBtnClick(object obj)
        {
            LJUIDataBox.Instance.CurDrawBox = LJDtBox.LJBoxTypeEnum.BoxSilver;
            LJUIDataBox.Instance.CurDrawCount = 1;
            SendMessage(SBuyOneClickEvent);
        }

        /// <summary>
        /// Same as the single silver draw, but with a count of 10.
        /// </summary>
        private void OnSilverBuyTenBtnClick(object obj)
        {
            LJUIDataBox.Instance.CurDrawBox = LJDtBox.LJBoxTypeEnum.BoxSilver;
            LJUIDataBox.Instance.CurDrawCount = 10;
            SendMessage(SBuyTenClickEvent);
        }

        /// <summary>
        /// Gold has no free-draw count check; only the deadline decides between the paid state with
        /// a countdown and the free state. Unlike silver, the first set of cost widgets and
        /// gMoneyIcon are switched here as well.
        /// </summary>
        private void UpdateGoldBox(BoxUIData box)
        {
            gDeadLine = box.DeadLineTime;
            TimeSpan  diffTs = box.DeadLineTime - LJTime.ServerTime;

            gCostValLabel.SetText(box.OnceMoney.Number.ToString(),0);
            gCostValLabel2.SetText(box.OnceMoney.Number.ToString(),0);
            gTenCostLabel.SetText(box.TenMoney.Number.ToString(),0);

            if (diffTs > TimeSpan.Zero)
            {
                gCostLabel.SetVisible(true);
                gCostValLabel.SetVisible(true);
                gFreeLabel.SetVisible(false);
                gCostLabel2.SetVisible(true);
                gCostValLabel2.SetVisible(true);
                gLeftTimeLabel2.SetVisible(true);
                gFreeLabel2.SetVisible(false);

                LJUIDataBox.Instance.GBoxFree = false;

                gMoneyIcon.SetVisible(true);
                gMoneyIcon2.SetVisible(true);

                // Like the silver box, any timer already running in gTimerId is cancelled before
                // a new one is started.
                if (gTimerId != -1)
                {
                    CancelTimer(gTimerId);
                }
                gTimerId = SetTimer(1f, OnGTimerUpdate, false);
            }
            else
            {
                gCostLabel.SetVisible(false);
                gCostValLabel.SetVisible(false);
                gLeftTimeLabel.SetVisible(false);
                gFreeLabel.SetVisible(true);
                gFreeLabel.SetTextByKeyWord("FreeNow");

                LJUIDataBox.Instance.GBoxFree = true;

                gCostLabel2.SetVisible(false);
                gCostValLabel2.SetVisible(false);
                gLeftTimeLabel2.SetVisible(false);
                gFreeLabel2.SetVisible(true);
                gFreeLabel2.SetTextByKeyWord("FreeNow");

                gMoneyIcon.SetVisible(false);
                gMoneyIcon2.SetVisible(false);

                if (gTimerId != -1)
                {
                    CancelTimer(gTimerId);
                    gTimerId = -1;               
                }
            }
        }


        /// <summary>
        /// Gold counterpart of OnSTimerUpdate. It recomputes the time left from gDeadLine on each
        /// tick and switches both gold widget sets to free once the time runs out.
        /// </summary>
        private void OnGTimerUpdate(object obj)
        {
            TimeSpan diffTs = gDeadLine - LJTime.ServerTime;
            if (diffTs > TimeSpan.Zero)
            {
                string content = LJUIUtils.Instance.GetString("FreeLater", LJUIUtils.Instance.GetCountDownTime(diffTs));
                gLeftTimeLabel.SetTextByKeyWord("FreeLater", LJUIUtils.Instance.GetCountDownTime(diffTs));
                gLeftTimeLabel2.SetTextByKeyWord("FreeLater", LJUIUtils.Instance.GetCountDownTime(diffTs));
                gLeftTimeLabel.SetVisible(true);
                gLeftTimeLabel2.SetVisible(true);
                gFreeLabel.SetVisible(false);
                LJUIDataBox.Instance.GBoxFree = false;
            }
            else
            {
                CancelTimer(gTimerId);
                gTimerId = -1;
                gFreeLabel.SetTextByKeyWord("FreeNow");
                gLeftTimeLabel.SetVisible(false);
                gLeftTimeLabel2.SetVisible(false);
                gFreeLabel.SetVisible(true);
                gCostLabel.SetVisible(false);
                gCostValLabel.SetVisible(false);
                gCostLabel2.SetVisible(false);
                gCostValLabel2.SetVisible(false);
                gMoneyIcon.SetVisible(false);
                gMoneyIcon2.SetVisible(false);
                gFreeLabel2.SetTextByKeyWord("FreeNow");
                gFreeLabel2.SetVisible(true);

                LJUIDataBox.Instance.GBoxFree = true;
            }
        }

        /// <summary>
        /// Records gold as the box and 1 as the count on the shared data before sending the event.
        /// </summary>
        private void OnGoldBuyOneBtnClick(object obj)
        {
            LJUIDataBox.Instance.CurDrawBox = LJDtBox.LJBoxTypeEnum.BoxGold;
            LJUIDataBox.Instance.CurDrawCount = 1;
            SendMessage(GBuyOneClickEvent);
        }

        /// <summary>
        /// Same as the single gold draw, but with a count of 10.
        /// </summary>
        private void OnGoldBuyTenBtnClick(object obj)
        {
            LJUIDataBox.Instance.CurDrawBox = LJDtBox.LJBoxTypeEnum.BoxGold;
            LJUIDataBox.Instance.CurDrawCount = 10;
            SendMessage(GBuyTenClickEvent);
        }

        /// <summary>
        /// Adds nothing to the base Show.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            return base.Show(arg);
        }

        /// <summary>
        /// While the panel's scale animation is not done, this only sets delayDestroy and keeps all
        /// references. Otherwise it drops the widget references and runs the base Destroy.
        /// </summary>
        public override void Destroy() 
        {
            if(!isScaleDone)
            {
                delayDestroy = true;
            }
            else
            {
                closeBtn = null;
                sCheckBtn = null;
                sBackBtn = null;
                gCheckBtn = null;
                gBackBtn = null;
                
                sCostValLabel = null;
                sFreeLabel = null;
                sLeftTimeLabel = null;

                sCostLabel2 = null;
                sCostValLabel2 = null;
                sFreeLabel2 = null;
                sLeftTimeLabel2 = null;
                sTenCostLabel = null;
                sBuyOneBtn = null;
                sBuyTenBtn = null;
                sMoneyIcon2 = null;
                
                gCostLabel = null;
                gCostValLabel = null;
                gFreeLabel = null;
                gLeftTimeLabel = null;
                
                gCostLabel2 = null;
                gCostValLabel2 = null;
                gFreeLabel2 = null;
                gLeftTimeLabel2 = null;

                gMoneyIcon = null;
                gMoneyIcon2 = null;
                gTenCostLabel = null;
                gBuyOneBtn = null;
                gBuyTenBtn = null;

                silverTips = null;
                goldTips = null;
                firstGoldTips = null;

                base.Destroy();
            }        
        }
    }
}
