/*
 * Logic for the props-select panel. After base initialization it registers a handler that
 * separates enum base messages from string messages. Among the base messages only PanelAutoHide
 * acts, hiding the PropsSelect panel through LJUIUtils. PanelShow and PanelHide pass through with
 * no action.
 */
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicPropsSelect : LJUILogic
    {
        
        public LJUILogicPropsSelect(byte id, LJUIPanel panel) : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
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
                ProcessPanelMessage(message);
            }
        }

        //处理基础消息
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            // Enum values not listed here fall through the switch without effect.
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    LJUIUtils.Instance.HidePanel((int) LJUIDefine.PanelId.PanelPropsSelect);
                    break;
            }
        }

        //处理panel消息
        private void ProcessPanelMessage(string message)
        {
        }

        #endregion
    }
}
