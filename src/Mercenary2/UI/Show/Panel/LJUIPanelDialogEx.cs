/*
 * Shows a yes/no confirmation with a toggle and reports the result through static state rather
 * than panel messages. A caller sets CallBack with SetCallBack, and either button then hides
 * ConfirmTipWin, stores the choice in Operate and invokes CallBack, which reads Operate and
 * ToggleState. CallBack must be set before any click, or the call throws NullReferenceException.
 * ToggleState is static, so the last toggle choice carries over to later instances, which apply it
 * in IntialValues.
 */
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Data;
using UnityEngine;
namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelDialogEx : LJUIPanel
    {
        private LJUIButton _btnNo;
        private LJUIButton _btnYes;
        private LJUIToggleButton _btnToggle;
        //回调函数
        public static UICallBack CallBack;
        //操作类型
        public static OperateType Operate;
        /// <summary>
        /// Shared across every instance and applied to the toggle widget when the panel
        /// initializes.
        /// </summary>
        public static bool ToggleState = false;
        public LJUIPanelDialogEx(int id)
            : base(id)
        {
        }
        public static void SetCallBack(UICallBack callBack)
        {
            CallBack = callBack;
        }
        public override void IntialValues()
        {
            _btnNo = FindWidget<LJUIButton>("LJUIButtonClose");
            _btnYes = FindWidget<LJUIButton>("LJUIButtonOk");
            _btnToggle = FindWidget<LJUIToggleButton>("LJUIToggleNotice");
            _btnNo.AddMsgHandler(OnClickBtnNo);
            _btnYes.AddMsgHandler(OnClickBtnYes);
            _btnToggle.AddMsgHandler(OnClickBtnToggle);
            _btnToggle.SetToggleState(ToggleState);
            SetPanelDepth(207);
        }
        public override bool Show(Message.LJMsgUIShow.MsgArg arg)
        {
            if (base.Show(arg))
            {
                this.cachedTransform.localPosition = new Vector3(0, 0, -1000);
                return true;
            }
            return false;
        }
        private void OnClickBtnNo(object obj)
        {
            LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.ConfirmTipWin);
            Operate = OperateType.Close;
            // Operate is assigned before the callback runs, so the callback can read which button
            // was pressed.
            CallBack();
        }
        private void OnClickBtnYes(object obj)
        {
            LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.ConfirmTipWin);
            Operate = OperateType.Ok;
            CallBack();
        }
        private void OnClickBtnToggle(object obj)
        {
            // The handler receives the toggle widget itself and copies its current state into the
            // static field.
            LJUIToggleButton btn = obj as LJUIToggleButton;
            ToggleState = btn.GetToggleState();
        }
        /// <summary>
        /// 回调函数
        /// </summary>
        public delegate void UICallBack();
    }
}
