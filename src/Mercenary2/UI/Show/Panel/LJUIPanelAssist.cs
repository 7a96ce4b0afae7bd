/*
 * A side panel of buttons that open other panels, plus notice images whose visibility follows
 * states kept by LJUIDataMain. IntialValues finds the widgets and wires their click handlers. It
 * also registers three notice callbacks that Destroy later unregisters, and sends an activity
 * query whose reply stores the player data and works out the activity red dot. Show re-reads two
 * notice states and hides the mall-box button while the special shop function is closed.
 * ShowMainItentanceBtn starts a one-second timer whose freshTime calls count a maintenance time
 * down on a visible button. Once the count drops below zero, those calls trigger a relogin.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelAssist : LJUIPanel
    {
        /// <summary>
        /// Sent through SendMessage when the maintenance button is clicked; listeners must match
        /// this string value.
        /// </summary>
        public const string GameWillMainIntentanceEvent = "GameWillMainItentance";

        /// <summary>
        /// Handle returned by SetTimer for the maintenance countdown; -1 until ShowMainItentanceBtn
        /// first starts one.
        /// </summary>
        private int timer = -1;

        private LJUIImage _imgSignNotice;
        private LJUIImage _imgMallBoxNotice;
        /// <summary>
        /// Object of the same "LJUIButtonOpen" child that btn3 wraps; Show activates it only while
        /// the special shop is open.
        /// </summary>
        private GameObject _goMallBox;

        private LJUIButton btn1;
        private LJUIButton btn2;
        private LJUIButton btn3;
        private LJUIButton btnInquire;//意见征询
        private LJUIButton btnActivity; //活动
        private LJUIImage imgActivityRedDot;

        private LJUIImage _imgHelpShiftNotice;
        private LJUIButton btnMainItentance;
        private LJUILabel mainItentanceLabel;

        /// <summary>
        /// Seconds left in the maintenance countdown; each freshTime call displays it and then
        /// decrements it.
        /// </summary>
        private int leftTime = 0;

        /// <summary>
        /// Player data from the activity query; null until OnActivityQueryOK stores it, and
        /// OnActivityChanged ignores notifications until then.
        /// </summary>
        private LJPDtPlayerMe pdtData;

        public LJUIPanelAssist(int id) : base(id)
        {
        }

        public override void IntialValues()
        {
            _goMallBox = FindChild("LJUIButtonOpen", cachedTransform).gameObject;

            btn1 = FindWidget<LJUIButton>("LJUIButtonSign");
            btn1.AddMsgHandler(OnSignBtnClick);
            btn2 = FindWidget<LJUIButton>("LJUIButtonBuy");
            btn2.AddMsgHandler(OnVipBtnClick);
            btn3 = FindWidget<LJUIButton>("LJUIButtonOpen");
            btn3.AddMsgHandler(OnMallBoxBtnClick);
            btnInquire = FindWidget<LJUIButton>("LJUIButtonInquire");
            btnInquire.AddMsgHandler(OnFeedbackBtnClick);
            btnActivity = FindWidget<LJUIButton>("LJUIButtonActivity");
            btnActivity.AddMsgHandler(OnActivityBtnClick);

            // All four notice images start hidden; Show and the notice callbacks turn them on
            // later.
            imgActivityRedDot = FindWidget<LJUIImage>("LJUIImageActivityNotice");
            imgActivityRedDot.SetVisible(false);
            _imgSignNotice = FindWidget<LJUIImage>("LJUIImageNotice");
            _imgSignNotice.SetVisible(false);
            _imgMallBoxNotice = FindWidget<LJUIImage>("LJUIImagePoint");
            _imgMallBoxNotice.Visible = false;
            _imgHelpShiftNotice = FindWidget<LJUIImage>("LJUIImageFeedBackNotice");
            _imgHelpShiftNotice.Visible = false;

            btnMainItentance = FindWidget<LJUIButton>("LJUIButtonMaintenance");
            // Stays hidden until freshTime runs after ShowMainItentanceBtn.
            btnMainItentance.Visible = false;
            btnMainItentance.AddMsgHandler(OnMainItentanceBtnClick);
            mainItentanceLabel = FindWidget<LJUILabel>("LJUILabelMaintenance");

            // Matched by the UnRegister calls in Destroy; two of these callbacks return early when
            // cachedTransform is null.
            LJUIDataMain.Instance.Register(LJUIDataMain.NoticeType.HeroCanSign, OnSignNoticeChange);
            LJUIDataMain.Instance.Register(LJUIDataMain.NoticeType.MallBox, OnMallBoxNoticeChange);
            LJUIDataMain.Instance.Register(LJUIDataMain.NoticeType.ActivityChange, OnActivityChanged);

            // The query's reply goes to OnActivityQueryOK, which stores pdtData and sets the
            // activity red dot.
            if (pdtData == null)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnActivityQueryOK, new LJDtPlayerMe.QPActivityInfo()));
            }
        }

        public override bool Show(LJMsgUIShow.MsgArg arg = null)
        {
            var result = base.Show(arg);
            // When base.Show refuses, the notice refresh below is skipped and false is passed on.
            if (!result) return false;

            // Current states are re-read on each successful show instead of relying only on the
            // change callbacks.
            _imgSignNotice.Visible = LJUIDataMain.Instance.GetNoticeTypeState(LJUIDataMain.NoticeType.HeroCanSign);
            _imgMallBoxNotice.Visible =
                LJUIDataMain.Instance.GetNoticeTypeState(LJUIDataMain.NoticeType.MallBox);
            // The click handler repeats the open check with CheckIsOpen before opening panel 116.
            var shopOpen = LJHelperCheckOpen.Instance.CheckIsOpenJustRet(LJFunTypeEnum.ShopSpecial);
            NGUITools.SetActiveSelf(_goMallBox, shopOpen);
            return true;
        }

        public override void Hide()
        {
            base.Hide();
        }

        /// <summary>
        /// Public toggle for the feedback notice image; nothing in this panel calls it.
        /// </summary>
        public void ShowRedPipNotice(bool show)
        {
            _imgHelpShiftNotice.Visible = show;
        }

        public override void Destroy()
        {
            // Until the scale is done, only delayDestroy is set and nothing is torn down yet.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            if (_imgSignNotice != null)
            {
                _imgSignNotice.Destroy();
                _imgSignNotice = null;
            }
            if (_imgMallBoxNotice != null)
            {
                _imgMallBoxNotice.Destroy();
                _imgMallBoxNotice = null;
            }
            if (_imgHelpShiftNotice != null)
            {
                _imgHelpShiftNotice.Destroy();
                _imgHelpShiftNotice = null;
            }
            
            if (btn1 != null)
            {
                btn1.Destroy();
                btn1 = null;
            }
            if (btn2 != null)
            {
                btn2.Destroy();
                btn2 = null;
            }
            if (btn3 != null)
            {
                btn3.Destroy();
                btn3 = null;
            }
            if (btnActivity != null)
            {
                btnActivity.Destroy();
                btnActivity = null;
            }
            if (btnInquire != null)
            {
                btnInquire.Destroy();
                btnInquire = null;
            }
            // A timer exists only if ShowMainItentanceBtn has run; otherwise the handle is still
            // -1.
            if (timer != -1)
            {
                CancelTimer(timer);
            }

            LJUIDataMain.Instance.UnRegister(LJUIDataMain.NoticeType.HeroCanSign, OnSignNoticeChange);
            LJUIDataMain.Instance.UnRegister(LJUIDataMain.NoticeType.MallBox, OnMallBoxNoticeChange);
            LJUIDataMain.Instance.UnRegister(LJUIDataMain.NoticeType.ActivityChange, OnActivityChanged);
            base.Destroy();
        }

        /// <summary>
        /// Formats leftTime as minutes and two-digit seconds, shows the maintenance button, and
        /// writes the text through the "MaintenanceTime" keyword. It then decrements leftTime. When
        /// leftTime is below zero and a timer is set, it cancels the timer and calls ReLogin.
        /// </summary>
        void freshTime(object obj)
        {
            if (leftTime < 0 && timer != -1)
            {
                CancelTimer(timer);
                LJGame.Instance.ReLogin();
            }
            // Example: leftTime 125 gives 125/60 = 2 and 125%60 = 5, padded to "05", so the text
            // is "2:05".
            string ss = (leftTime / 60) + ":" + string.Format("{0:D2}", leftTime % 60);
            if (btnMainItentance != null)
            {
                btnMainItentance.Visible = true;
            }
            if (mainItentanceLabel != null)
            {
                mainItentanceLabel.SetTextByKeyWord("MaintenanceTime", ss);
            }
            leftTime--;
        }

        /// <summary>
        /// Any earlier countdown is cancelled before a new one-second timer is set. freshTime then
        /// runs at once, so the button and text appear without waiting a tick. For example, time 3
        /// shows "0:03" immediately and leaves leftTime at 2.
        /// </summary>
        public void ShowMainItentanceBtn(int time)
        {
            if (timer != -1)
            {
                CancelTimer(timer);
            }
            timer = SetTimer(1.0f, freshTime, false);
            leftTime = time;
            freshTime(null);
        }

        private void OnSignNoticeChange(object obj)
        {
            // Skips the update when a notification arrives while cachedTransform is null.
            if (cachedTransform == null) return;
            _imgSignNotice.SetVisible(LJUIDataMain.Instance.GetNoticeTypeState(LJUIDataMain.NoticeType.HeroCanSign));
        }

        private void OnMallBoxNoticeChange(object obj)
        {
            if (cachedTransform == null) return;
            _imgMallBoxNotice.Visible =
                LJUIDataMain.Instance.GetNoticeTypeState(LJUIDataMain.NoticeType.MallBox);
        }

        private void OnMailBtnClick(object obj)
        {
        }

        private void OnSignBtnClick(object obj)
        {
            // Opens panel 40; every ShowPanel call in this panel passes the same three flags.
            LJUIUtils.Instance.ShowPanel(40, true, false, false);
        }

        private void OnVipBtnClick(object obj)
        {
            LJUIUtils.Instance.ShowPanel(50, true, false, false);
        }

        private void OnMallBoxBtnClick(object obj)
        {
            if (LJHelperCheckOpen.Instance.CheckIsOpen(LJFunTypeEnum.ShopSpecial))
            {
                LJUIUtils.Instance.ShowPanel(116, true, false, false);
            }
        }

        private void OnMainItentanceBtnClick(object obj)
        {
            // Only forwards the event; the countdown itself is left running.
            SendMessage(GameWillMainIntentanceEvent);
        }

        private void OnFeedbackBtnClick(object obj)
        {
        }

        #region Activity

        //打开活动界面
        private void OnActivityBtnClick(object obj)
        {
            // The activity panel opens modally with a blurred background, and IsCloseAuto is off.
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = true;
            arg.IsCloseAuto = false;
            arg.IsShowBlurBg = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI,
                new LJMsgUIShow((int)LJUIDefine.PanelId.ActivityMain, arg));
        }

        //活动查询成功回调
        private void OnActivityQueryOK(LJData data)
        {
            // This local shadows the field; the field is assigned only when the cast succeeds.
            var pdtData = data as LJPDtPlayerMe;
            if (pdtData != null)
            {
                Debug.Log("OnActivityQueryOK");
                this.pdtData = pdtData;
                CheckActivityRedDotState();
            }
        }

        /// <summary>
        /// Shows the red dot as soon as one non-null activity has ShowRedDot set, stopping the loop
        /// there. A null list or no match hides it. pdtData must be non-null; both callers ensure
        /// that.
        /// </summary>
        public void CheckActivityRedDotState()
        {
            //检测是否有红点显示
            bool showRedDot = false;
            if (pdtData.OperatingActivities != null)
            {
                foreach (LJOperatingActivity activityInfo in pdtData.OperatingActivities)
                {
                    if (activityInfo != null && activityInfo.ShowRedDot)
                    {
                        ShowRedDot(true);
                        showRedDot = true;
                        break;
                    }
                }
            }
            if (!showRedDot)
            {
                ShowRedDot(false);
            }
        }

        private void ShowRedDot(bool show)
        {
            imgActivityRedDot.SetVisible(show);
        }

        //某个活动的红点状态被通知更改
        private void OnActivityChanged(object obj)
        {
            // Notifications that arrive before the activity query returns are dropped.
            if (pdtData == null) return;
            CheckActivityRedDotState();
        }

        #endregion
    }
}
