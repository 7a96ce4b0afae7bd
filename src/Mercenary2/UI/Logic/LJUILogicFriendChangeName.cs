/*
 * Links the friend change-name panel to its logic. After base initialization succeeds, Initial
 * subscribes a handler that checks each message's runtime type. The PanelAutoHide base message
 * hides panel 135, and strings are routed to ProcessPanelMessage.
 */
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicFriendChangeName : LJUILogic
    {
        public LJUILogicFriendChangeName(byte id, LJUIPanel panel)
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
            // The enum test comes first and the string test second; objects of any other type, or
            // null, are dropped without error.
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
                    LJUIUtils.Instance.HidePanel(135);
                    break;
            }
        }

        private void ProcessPanelMessage(string message)
        {
			
        }
    }
}
