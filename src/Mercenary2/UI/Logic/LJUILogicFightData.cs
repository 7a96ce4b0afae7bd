/*
 * Logic for the fight data panel. Once the base setup succeeds it subscribes to the panel's
 * messages, and it hides this same panel when it gets the auto-hide notice; string messages have
 * no effect.
 */
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicFightData : LJUILogic
    {
        public LJUILogicFightData(byte id, LJUIPanel panel)
            : base(id, panel)
        {

        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                // The handler is registered only when base initialisation succeeds, so a failed
                // Initial leaves the panel without it.
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        private void OnPanelMsgHandler(object obj)
        {
            // Panel state notices arrive as the enum and button events as strings; other object
            // types are ignored.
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
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.PanelFightData);
                    break;
            }
        }
        private void ProcessPanelMessage(string message)
        {
        }
    }
}
