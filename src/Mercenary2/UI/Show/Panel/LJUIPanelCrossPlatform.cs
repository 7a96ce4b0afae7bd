/*
 * Panel for linking to another device by code. It shows one step group at a time, switches groups
 * as buttons are pressed, and reports close, confirm and get-code events by string message. After
 * a code arrives through ShowCode, a timer shows the time left until
 * LJUIDataCrossPlatform.Instance.expireTime and switches to the expired view once server time
 * passes it. The confirm step stores the typed code in that shared data before it sends its event.
 */
using System;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelCrossPlatform : LJUIPanel
    {
        /// <summary>
        /// Event names sent through SendMessage, so a listener can tell the three actions apart.
        /// </summary>
        public const string OnCloseBtnClickEvent = "OnCloseBtnClickEvent";
        public const string OnConfirmBtnClickEvent = "OnConfirmBtnClickEvent";
        public const string OnGetLinkCodeBtnClickEvent = "OnGetLinkCodeBtnClickEvent";

        /// <summary>
        /// Id of the countdown timer, or -1 when none is running. ShowCode only starts a timer
        /// while this is -1, so receiving a code again does not start a second timer.
        /// </summary>
        private int appTimer = -1;
        
        //moving panel
        private GameObject _goChooseNowDevice;
        private GameObject _goChooseOtherDevice;
        private GameObject _goChooseSameTypeDevice;
        private GameObject _goAlreadyLinked;
        private GameObject _goEnterCode;
        private GameObject _goShowCode;
        private GameObject _goCodeOutOfDate;
        private GameObject _goShowSameTypeLabelGC;
        private GameObject _goShowSameTypeLabelGP;
        private GameObject _goAfterHaveCode;
        
        //button
        private LJUIButton _btnClose;
        private LJUIButton _btnNewDevice;
        private LJUIButton _btnOldDevice;
        private LJUIButton _btnLinkSameTypeDevice;
        private LJUIButton _btnLinkDifTypeDevice;
        private LJUIButton _btnSameTypeDeviceOK;
        private LJUIButton _btnEnterCodeConfirm;
        private LJUIButton _btnCodeOutOfDate;
        private LJUILabel _lableLinkAndroid;
        private LJUILabel _labelLinkIos;

        private LJUILabel _labelWaitForCode;
        private LJUILabel _labelShowCode;
        private LJUILabel _labelTimeLeft;

        //private inputfeild
        private LJUIInput _inputCode;


        public LJUIPanelCrossPlatform(int id) : base(id)
        {

        }
        
        /// <summary>
        /// Looks up each group and widget by name under the panel, so these names must match the
        /// panel's object hierarchy. The close, same-type OK and code-expired buttons all share
        /// OnCloseBtnClick.
        /// </summary>
        public override void IntialValues()
        {
            _goChooseNowDevice = FindChild_Quick("GoChooseNowDevice", cachedTransform).gameObject;
            _goChooseOtherDevice = FindChild_Quick("GoChooseOtherDevice", cachedTransform).gameObject;
            _goChooseSameTypeDevice = FindChild_Quick("GoChooseSameTypeDevice", cachedTransform).gameObject;
            _goAlreadyLinked = FindChild_Quick("GoAlreadyLinked", cachedTransform).gameObject;
            _goEnterCode = FindChild_Quick("GOEnterCode", cachedTransform).gameObject;
            _goShowCode = FindChild_Quick("GOShowCode", cachedTransform).gameObject;
            _goCodeOutOfDate = FindChild_Quick("GOCodeOutOfDate", cachedTransform).gameObject;
            _goShowSameTypeLabelGC = FindChild_Quick("GoShowSameTypeLabelGC", cachedTransform).gameObject;
            _goShowSameTypeLabelGP = FindChild_Quick("GoShowSameTypeLabelGP", cachedTransform).gameObject;
            _goAfterHaveCode = FindChild_Quick("GOAfterHaveCode", cachedTransform).gameObject;
            
            _btnClose = FindWidget_Quick<LJUIButton>("LJUIButtonClose");
            _btnNewDevice = FindWidget_Quick<LJUIButton>("LJUIButtonNewDevice");
            _btnOldDevice = FindWidget_Quick<LJUIButton>("LJUIButtonOldDevice");
            _btnLinkSameTypeDevice = FindWidget_Quick<LJUIButton>("LJUIButtonLinkSameTypeDevice");
            _btnLinkDifTypeDevice = FindWidget_Quick<LJUIButton>("LJUIButtonLinkDifTypeDevice");
            _btnSameTypeDeviceOK = FindWidget_Quick<LJUIButton>("LJUIButtonSameTypeDeviceOK");
            _btnCodeOutOfDate = FindWidget_Quick<LJUIButton>("LJUIButtonCodeOutOfDate");
            _btnEnterCodeConfirm = FindWidget_Quick<LJUIButton>("LJUIButtonEnterCodeConfirm");
            _labelLinkIos = FindWidget_Quick<LJUILabel>("LJUILabelLinkIos");
            _lableLinkAndroid = FindWidget_Quick<LJUILabel>("LJUILabelLinkAndroid");
            _labelWaitForCode = FindWidget_Quick<LJUILabel>("LabelShowDesc");
            _labelShowCode = FindWidget_Quick<LJUILabel>("LabelShowCode");
            _labelTimeLeft = FindWidget_Quick<LJUILabel>("LabelCodeLeftTime");
            _inputCode = FindWidget_Quick<LJUIInput>("LJUIInputSignName");
            
            _btnClose.AddMsgHandler(OnCloseBtnClick);
            _btnNewDevice.AddMsgHandler(OnNewDeviceClick);
            _btnOldDevice.AddMsgHandler(OnOldDeviceClick);
            _btnEnterCodeConfirm.AddMsgHandler(OnConfirmBtnClick);
            _btnLinkDifTypeDevice.AddMsgHandler(OnLinkDifTypeDeviceBtnClick);
            _btnLinkSameTypeDevice.AddMsgHandler(OnLinkSameTypeDeviceBtnClick);
            _btnSameTypeDeviceOK.AddMsgHandler(OnCloseBtnClick);
            _btnCodeOutOfDate.AddMsgHandler(OnCloseBtnClick);
        }

        public override void OnPanelShow()
        {
            
        }
        
        /// <summary>
        /// While the scale animation is unfinished, destruction is put off by setting delayDestroy
        /// and returning. Otherwise every reference is cleared before the base teardown, which is
        /// why the handlers below check fields for null.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            _goChooseNowDevice = null;
            _goChooseOtherDevice = null;
            _goChooseSameTypeDevice = null;
            _goAlreadyLinked = null;
            _goEnterCode = null;
            _goShowCode = null;
            _goCodeOutOfDate = null;
            _goShowSameTypeLabelGC = null;
            _goShowSameTypeLabelGP = null;
            _goAfterHaveCode = null;
            
            _btnClose = null;
            _btnNewDevice = null;
            _btnOldDevice = null;
            _btnLinkSameTypeDevice = null;
            _btnLinkDifTypeDevice = null;
            _btnSameTypeDeviceOK = null;
            _btnEnterCodeConfirm = null;
            _lableLinkAndroid = null;
            _labelLinkIos = null;
            _labelWaitForCode = null;
            _labelShowCode = null;
            _labelTimeLeft = null;
            _inputCode = null;
            
            base.Destroy();
        }

        /// <summary>
        /// Does nothing unless all three widgets are set; otherwise it hides the waiting text and
        /// shows the code group with the given code.
        /// </summary>
        public void ShowCode(string code)
        {
            if (_labelWaitForCode != null && _goAfterHaveCode != null && _labelShowCode != null)
            {
                _labelWaitForCode.SetVisible(false);
                _goAfterHaveCode.SetActive(true);
                _labelShowCode.SetText(code);
                if (appTimer == -1)
                {
                    // Keeps the timer id so that OnTimeStart can cancel this timer once the code
                    // expires.
                    appTimer = SetTimer(1,OnTimeStart);
                }
            }
            
        }

        private void OnTimeStart(object obj)
        {
            // After expiry the timer is cancelled and reset to -1, and the expired view replaces
            // the code view.
            if (LJTime.ServerTime > LJUIDataCrossPlatform.Instance.expireTime)
            {
                CancelTimer(appTimer);
                appTimer = -1;
                if (_goCodeOutOfDate != null && _goShowCode != null)
                {
                    _goCodeOutOfDate.SetActive(true);
                    _goShowCode.SetActive(false);
                }
            }
            else
            {
                // Only the Minutes and Seconds parts are shown, so with 1h 2m 5s left the label
                // reads "2m:5s", and seconds are not zero padded.
                TimeSpan time = LJUIDataCrossPlatform.Instance.expireTime - LJTime.ServerTime;
                int min = time.Minutes;
                int sec = time.Seconds;
                string timeString = string.Format("{0}m:{1}s", min, sec);
                if (_labelTimeLeft != null)
                {
                    _labelTimeLeft.SetText(timeString);
                }
            }
            
            
        }

        /// <summary>
        /// Leaves the first choice step for code entry; OnOldDeviceClick instead moves on to
        /// choosing the other device's type.
        /// </summary>
        void OnNewDeviceClick(object obj)
        {
            if (_goChooseNowDevice != null && _goEnterCode != null)
            {
                _goChooseNowDevice.SetActive(false);
                _goEnterCode.SetActive(true);
            }
        }

        void OnOldDeviceClick(object obj)
        {
            if (_goChooseNowDevice != null && _goChooseOtherDevice != null)
            {
                _goChooseNowDevice.SetActive(false);
                _goChooseOtherDevice.SetActive(true);
            }
        }

        void OnCloseBtnClick(object obj)
        {
            SendMessage(OnCloseBtnClickEvent);
        }

        /// <summary>
        /// Shows the code view first and then requests a code; the code itself arrives later
        /// through ShowCode.
        /// </summary>
        void OnLinkDifTypeDeviceBtnClick(object obj)
        {
            if (_goChooseOtherDevice != null && _goShowCode != null)
            {
                _goChooseOtherDevice.SetActive(false);
                _goShowCode.SetActive(true);
            }
            SendMessage(OnGetLinkCodeBtnClickEvent);
        }

        /// <summary>
        /// The same-type path only switches views and sends no event; its OK button then closes the
        /// panel.
        /// </summary>
        void OnLinkSameTypeDeviceBtnClick(object obj)
        {
            if (_goChooseOtherDevice != null && _goChooseSameTypeDevice != null)
            {
                _goChooseOtherDevice.SetActive(false);
                _goChooseSameTypeDevice.SetActive(true);
            }
        }

        /// <summary>
        /// The typed text is stored before the check, so an empty entry overwrites any earlier
        /// code. An empty or null entry shows an error and sends no confirm event.
        /// </summary>
        void OnConfirmBtnClick(object obj)
        {
            LJUIDataCrossPlatform.Instance.code = _inputCode.GetText();
            if (string.IsNullOrEmpty(LJUIDataCrossPlatform.Instance.code))
            {
                LJUIUtils.Instance.ShowUIErrorInfo(157, string.Empty);
                return;
            }
            SendMessage(OnConfirmBtnClickEvent);
        }

    }
}
