/*
 * Links the friend-ask panel to its logic. Initial subscribes OnPanelMsgHandler after a successful
 * base initialization. The handler forwards PanelBaseMessage values and strings to separate
 * methods, and PanelAutoHide results in panel 137 being hidden.
 */
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicFriendAsk : LJUILogic
    {
        public LJUILogicFriendAsk(byte id, LJUIPanel panel)
            : base(id, panel)
        {

        }

        protected override bool Initial()
        {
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
                // The switch handles only PanelAutoHide; every other base message value leaves the
                // panel state untouched.
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    LJUIUtils.Instance.HidePanel(137);
                    break;
            }
        }

        private void ProcessPanelMessage(string message)
        {
			
        }
    }
}
