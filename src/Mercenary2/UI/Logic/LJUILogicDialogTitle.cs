/*
 * Same click and hide flow as LJUILogicDialog, but for an LJUIPanelDialogTitle, with the hide
 * message built from 188. It writes to the same shared LJUIDataDialog.Instance, so operate,
 * callBack and OnDialgShow belong to whichever dialog set them last. On show it pushes no data
 * into the panel. On hide or destroy it calls OnDialgShow(false). OK and Close set operate and
 * then call callBack with the data.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicDialogTitle : LJUILogic
    {
        #region 数据域
        private LJUIPanelDialogTitle dialogPanel;
        #endregion

        #region 构造函数
        public LJUILogicDialogTitle(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }
        #endregion

        #region 继承函数
        protected override bool Initial()
        {
            if (base.Initial())
            {
                // The cast throws if the panel is not an LJUIPanelDialogTitle.
                dialogPanel = (LJUIPanelDialogTitle)Panel;
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }
        #endregion

        #region 面板消息处理
        private void OnPanelMsgHandler(System.Object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                LJUIDefine.PanelBaseMessage msg = (LJUIDefine.PanelBaseMessage)obj;
                if (msg == LJUIDefine.PanelBaseMessage.PanelShow)
                {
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

                // Called after any string message, matched or not.
                dialogPanel.IsInital();
            }
        }
        private void OnCloseBtnClick()
        {
            // The hide request comes first, then operate is recorded, then the callback is called.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(188));

            LJUIDataDialog data = LJUIDataDialog.Instance;
            data.operate = OperateType.Close;

            SendMessage();
        }
        private void OnOkBtnClick()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(188));
            LJUIDataDialog data = LJUIDataDialog.Instance;
            data.operate = OperateType.Ok;

            SendMessage();
        }
        private void SendMessage()
        {
            LJUIDataDialog data = LJUIDataDialog.Instance;
            // Instance never returns null, so the callBack check is the one that decides whether
            // anything is called.
            if (data != null && data.callBack != null)
            {
                data.callBack(data);
            }
        }
        #endregion

        #region
        private void UpdateInfo()
        {
           
        }
        #endregion
    }
}
