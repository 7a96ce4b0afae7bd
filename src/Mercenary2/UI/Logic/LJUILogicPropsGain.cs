/*
 * Logic for the props-gain panel. After base initialization it keeps the panel cast to its
 * concrete type and registers a message handler. A PanelShow base message fills the panel from the
 * shared bag data instance. The string "CloseBtnClickEvent" sends a UI hide message for the
 * PropsGain panel id through the game's message system.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// Logic：道具-道具获取
    /// </summary>
    public class LJUILogicPropsGain : LJUILogic
    {
        private LJUIPanelPropsGain thisPanel;
        public LJUILogicPropsGain(byte id, LJUIPanel panel) : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                // The cast throws if the panel is not an LJUIPanelPropsGain. The show handling
                // relies on thisPanel, so it is set before the handler is registered.
                thisPanel = (LJUIPanelPropsGain) Panel;
                //添加panel消息事件
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        #region 消息处理

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage) obj);
            }
            else if (obj is string)
            {
                string message = (string) obj;
                // CompareTo returns 0 only for an equal string. Any other string message is
                // ignored.
                if (message.CompareTo("CloseBtnClickEvent") == 0)
                {
                    OnCloseBtnClick();
                }
            }
        }

        //处理基础消息
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            // Base messages other than PanelShow are ignored.
            if (message == LJUIDefine.PanelBaseMessage.PanelShow)
            {
                thisPanel.SetData(LJUIDataBag.Instance);
            }
        }

        private void OnCloseBtnClick()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)LJUIDefine.PanelId.PanelPropsGain));
        }
        #endregion
    }
}
