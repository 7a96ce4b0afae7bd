/*
 * Connects a dialog panel to the shared LJUIDataDialog.Instance. When the panel shows,
 * OnDialgShow(true) is called and the data is pushed into the panel. When it hides or is
 * destroyed, OnDialgShow(false) is called. Button clicks arrive as string messages; each one sends
 * a hide message for 17, writes the result to operate and then calls callBack with the data.
 * Callers must set the Instance fields, callBack included, before the panel shows, because
 * UpdateInfo reads them at that moment.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicDialog : LJUILogic
    {
        #region 数据域
        private LJUIPanelDialog dialogPanel;
        #endregion

        #region 构造函数
        public LJUILogicDialog(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }
        #endregion

        #region 继承函数
        protected override bool Initial()
        {
            // If base initialisation fails, the cast and the handler registration are skipped and
            // false is returned, so no panel messages reach this logic.
            if (base.Initial())
            {
                // The cast throws if this logic is paired with a panel of any other type.
                dialogPanel = (LJUIPanelDialog)Panel;
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }
        #endregion

        #region 面板消息处理
        /// <summary>
        /// The panel sends lifecycle events as PanelBaseMessage values and button clicks as
        /// event-name strings; any other object is ignored.
        /// </summary>
        private void OnPanelMsgHandler(System.Object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                LJUIDefine.PanelBaseMessage msg = (LJUIDefine.PanelBaseMessage)obj;
                if (msg == LJUIDefine.PanelBaseMessage.PanelShow)
                {
                    UpdateInfo();
                }
                else if (msg == LJUIDefine.PanelBaseMessage.PanelHide || msg == LJUIDefine.PanelBaseMessage.PanelDestory)
                {
                    if (LJUIDataDialog.Instance.OnDialgShow != null)
                    {
                        LJUIDataDialog.Instance.OnDialgShow(false);
                    }
                }
            }

            else if (obj is string)
            {
                string targetName = (string)obj;

                if (targetName.CompareTo("CloseBtnClickEvent") == 0)
                {
                    OnCloseBtnClick();
                }
                else if (targetName.CompareTo("OkBtnClickEvent") == 0)
                {
                    OnOkBtnClick();
                }

                // Runs after every string message, including names that match neither button.
                dialogPanel.IsInital();
            }
        }
        private void OnCloseBtnClick()
        {
            // The hide request goes out before operate is set and before the callback runs, so the
            // callback sees the result after the dialog was asked to close.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(17));

            LJUIDataDialog data = LJUIDataDialog.Instance;
            data.operate = OperateType.Close;

            SendMessage();
        }
        private void OnOkBtnClick()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(17));
            LJUIDataDialog data = LJUIDataDialog.Instance;
            data.operate = OperateType.Ok;

            SendMessage();
        }
        /// <summary>
        /// Reads the singleton again rather than taking a parameter. With a null callBack the click
        /// only hides the dialog and records operate.
        /// </summary>
        private void SendMessage()
        {
            LJUIDataDialog data = LJUIDataDialog.Instance;
            if (data.callBack != null)
            {
                data.callBack(data);
            }
        }
        #endregion

        #region
        /// <summary>
        /// OnDialgShow(true) is called before SetData, so a listener can still change the Instance
        /// fields and have them shown.
        /// </summary>
        private void UpdateInfo()
        {
            if (LJUIDataDialog.Instance.OnDialgShow != null)
            {
                LJUIDataDialog.Instance.OnDialgShow(true);
            }
            dialogPanel.SetData(LJUIDataDialog.Instance);
        }
        #endregion
    }
}
