/*
 * Gift-code entry panel. OK reads the input and rejects an empty code with an error tip. Otherwise
 * it stores the code in LJUIDataSetting.GiftCode, posts OkBtnClickEvent to its logic, disables all
 * UI, shows the reconnect effect and arms a 5-second timer. The UI comes back when that timer
 * fires or when EnableGiftPanel runs through LJUIDataSetting.OnEnableGiftPanel. The panel installs
 * that callback during setup and clears it on destroy. Both paths cancel the timer and hide the
 * effect.
 */
using Cymevel.Mercenary2.UI.Show.Widget;
using UnityEngine;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// Widgets are looked up by name in IntialValues and stay null until it has run.
    /// </summary>
    public class LJUIPanelActive : LJUIPanel
    {
        /// <summary>
        /// 描述：
        /// 1、输入框
        /// 2、确定按钮
        /// 3、取消按钮
        /// </summary>

        // 输入框
        LJUIInput _inputNumber = null;

        // 确定按钮
        LJUIButton _btnOk = null;

        // 取消按钮
        LJUIButton _btnCancel = null;


        /// <summary>
        /// 点击确定按钮事件
        /// </summary>
        public const string OkBtnClickEvent = "OkBtnClickEvent";

        /// <summary>
        /// 点击取消按钮事件
        /// </summary>
        public const string CanelBtnClickEvent = "CanelBtnClickEvent";

        /// <summary>
        /// Optional reconnect effect; every use checks it for null, so the panel also works without
        /// that child.
        /// </summary>
        Transform ConnectTxTran = null;

        public LJUIPanelActive(int id)
            : base(id)
        {   
		}

        /// <summary>
        /// Finds the widgets, hides the reconnect effect, wires both buttons and publishes
        /// EnableGiftPanel through LJUIDataSetting, so code outside the panel can end the wait.
        /// </summary>
        public override void IntialValues()
        {
		    // 输入框
            _inputNumber =
                   this.FindWidget<LJUIInput>("LJUIInputSignNumber", (UnityEngine.Transform)null, true);

            // 确定按钮
            _btnOk =
             this.FindWidget<LJUIButton>("LJUIButtonOk", (UnityEngine.Transform)null, true);

            // 取消按钮
            _btnCancel =
             this.FindWidget<LJUIButton>("LJUIButtonCancel", (UnityEngine.Transform)null, true);

            ConnectTxTran = FindChild("TX_UI_Reconnect", cachedTransform, false);
            if (ConnectTxTran != null)
            {
                ConnectTxTran.gameObject.SetActive(false);
            }
            // 确定事件
            _btnOk.AddMsgHandler(OnClickOkBtn);

            // 取消事件
            _btnCancel.AddMsgHandler(OnClickCanelBtn);

            LJUIDataSetting.Instance.OnEnableGiftPanel = EnableGiftPanel;
        }

        /// <summary>
        /// While the scale animation is unfinished, destruction is deferred through delayDestroy
        /// and nothing is released. Otherwise the widgets and the published callback are cleared
        /// before base.Destroy.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            _inputNumber = null;
            _btnOk = null;
            _btnCancel = null;
            LJUIDataSetting.Instance.OnEnableGiftPanel = null;
            base.Destroy();
        }

        /// <summary>
        /// Timer id returned by SetTimer; -1 until OK has been clicked.
        /// </summary>
        private int appTimer = -1;
        /// <summary>
        /// Runs 5 seconds after OK and ends the wait even if no reply has come, doing the same as
        /// EnableGiftPanel.
        /// </summary>
        private void OnTimeStart(object obj)
        {
            LJUIUtils.Instance.EnableUI();
            CancelTimer(appTimer);
            if (ConnectTxTran != null)
            {
                ConnectTxTran.gameObject.SetActive(false);
            }
        }

        private void OnClickOkBtn(object obj)
        {
            string code = _inputNumber.GetText();

            if (string.IsNullOrEmpty(code))
            {
                // 输入为空则提示
                LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.HiveInputGiftCodeError, string.Empty);
                return;
            }

            // Stored before the event is sent, so the OkBtnClickEvent handler can read the code.
            LJUIDataSetting.Instance.GiftCode = code;


            SendMessage(OkBtnClickEvent);
            if (ConnectTxTran != null)
            {
                ConnectTxTran.gameObject.SetActive(true);
            }
            // Input stays blocked until EnableUI runs from the timer or from EnableGiftPanel.
            LJUIUtils.Instance.DisableUI();
            appTimer = SetTimer(5f, OnTimeStart, false);
        }

        /// <summary>
        /// 激活码成功反回后，使界面可以进行下一步操作
        /// </summary>
        public void EnableGiftPanel()
        {
            LJUIUtils.Instance.EnableUI();
            // Cancelling the pending timer keeps OnTimeStart from firing after the reply.
            CancelTimer(appTimer);
            if (ConnectTxTran != null)
            {
                ConnectTxTran.gameObject.SetActive(false);
            }
        }
        private void OnClickCanelBtn(object obj)
        {
            SendMessage(CanelBtnClickEvent);
        }
    }
}
