/*
 * Connects a friend panel to its logic. Initial registers OnPanelMsgHandler only after base
 * initialization succeeds. The handler splits incoming objects by type: a PanelAutoHide base
 * message hides panel 140, and string messages go to ProcessPanelMessage.
 */
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicFriend : LJUILogic
    {
        public LJUILogicFriend(byte id, LJUIPanel panel)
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
            // The payload arrives as a plain object, so it is type-tested. Anything that is
            // neither a PanelBaseMessage nor a string, including null, falls through with no
            // effect.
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
                    LJUIUtils.Instance.HidePanel(140);
                    break;
            }
        }

        private void ProcessPanelMessage(string message)
        {
			
        }
    }
}
