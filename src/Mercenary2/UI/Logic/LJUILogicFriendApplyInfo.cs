/*
 * Links the friend apply-info panel to its logic. Once base initialization succeeds, Initial
 * attaches a handler that dispatches by message type. A PanelAutoHide base message hides panel 88,
 * and strings are passed to ProcessPanelMessage.
 */
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicFriendApplyInfo : LJUILogic
    {
        public LJUILogicFriendApplyInfo(byte id, LJUIPanel panel)
            : base(id, panel)
        {

        }

        protected override bool Initial()
        {
            // When base initialization fails, no handler is attached and false is returned, so
            // this panel's messages never reach the methods below.
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                string message = (string)obj;
                ProcessPanelMessage(message);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    LJUIUtils.Instance.HidePanel(88);
                    break;
            }
        }

        private void ProcessPanelMessage(string message)
        {
			
        }
    }
}
