/*
 * Shows a confirm/cancel dialog with no content of its own, forwarding its two buttons to the
 * panel's handlers as string events. The affirm button sends OkBtnClickEvent and the cancel button
 * sends CloseBtnClickEvent, using the same values as LJUIPanelDialog. Depth 207, a render queue
 * starting at 9000, and a z position of -1000 on show keep it in front.
 */
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;



namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// 公用提示面板-确定和取消
    /// </summary>
    public class LJUIPanelDialogTitle : LJUIPanel
    {
        public const string CloseBtnClickEvent = "CloseBtnClickEvent";
        public const string OkBtnClickEvent = "OkBtnClickEvent";

        private LJUIButton btnYes;
        private LJUIButton btnNo;

        public LJUIPanelDialogTitle(int id) : base(id)
        {
        }


        public override void IntialValues()
        {
            btnYes = FindWidget<LJUIButton>("LJUIButtonAffirm");//按钮OK
            btnNo = FindWidget<LJUIButton>("LJUIButtonCancel");
            btnYes.AddMsgHandler(OnOkBtnClick);//玩家点击OK时
            btnNo.AddMsgHandler(OnCloseBtnClick);
  
            // Depth and render queue are the same values used by LJUIPanelDialog, so both dialogs
            // draw in the same layer.
            SetPanelDepth(207);//面板深度
            nguiPanel.renderQueue = UIPanel.RenderQueue.StartAt;
            nguiPanel.startingRenderQueue = 9000;
        }

        private void OnCloseBtnClick(object obj)
        {
           SendMessage(CloseBtnClickEvent);
        }

        private void OnOkBtnClick(object obj)
        {
            SendMessage(OkBtnClickEvent);
        }
        /// <summary>
        /// 显示面板
        /// 放到前面去
        /// </summary>
        public override bool Show(Message.LJMsgUIShow.MsgArg arg)
        {
            if (base.Show(arg))
            {
                // Moves the panel toward the camera after each successful show so it sits in front
                // of other UI.
                this.cachedTransform.localPosition = new Vector3(0, 0, -1000);
                return true;
            }
            return false;
        }

    }
}
