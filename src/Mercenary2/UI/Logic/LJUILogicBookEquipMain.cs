/*
 * Routes messages from the equipment book main panel. After base initialisation succeeds, panel
 * show and hide set LJUIDataBook.IsActive. String events map to two buttons: back hides this
 * panel, and change hides it and then opens UIBookMain.
 */
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicBookEquipMain : LJUILogic
    {
        public LJUILogicBookEquipMain(byte id, LJUIPanel panel)
            : base(id, panel)
        {
            
        }

        #region 方法

        protected override bool Initial()
        {
            if (base.Initial())
            {
                // Registration happens only after base Initial succeeds; with no handler, none of
                // the messages below are handled.
                Panel.AddMsgHandler(OnPanelMsgHandler);

                return true;
            }

            return false;
        }

        /// <summary>
        /// 接收面板消息
        /// </summary>
        /// <param name="obj"></param>
        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage) // 处理面板基本消息
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string) // 处理其它消息
            {
                string msgstr = (string)obj;
                ProcessPanelMessage(msgstr);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelShow)
            {
                LJUIDataBook.Instance.OnBookOpen();
            }
            else if (message == LJUIDefine.PanelBaseMessage.PanelHide)
            {
                LJUIDataBook.Instance.OnBookClose();
            }
        }

        /// <summary>
        /// 处理图鉴装备主界面中的事件消息
        /// </summary>
        /// <param name="message"></param>
        private void ProcessPanelMessage(string message)
        {
            // Event names are matched exactly, so any other string is ignored.
            if (message == "ClickBackBtnEvent")
            {
                OnClickBackBtn();
            }
            else if (message == "ClickChangeBtnEvent")
            {
                OnClickChangeBtn();
            }
        }

        private void OnClickBackBtn()
        {
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.UIBookEquipMain);
        }

        private void OnClickChangeBtn()
        {
            // Hides this panel first, then shows UIBookMain, so the change button moves from the
            // equipment book to the main book panel.
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.UIBookEquipMain);
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.UIBookMain, true, false, false);
        }

        #endregion
    }
}
