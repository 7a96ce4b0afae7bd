/*
 * Subscribes to the alliance worship panel's messages and routes base panel messages and string
 * messages to separate handlers. No case in either handler takes any action, so all messages are
 * consumed without effect.
 */
namespace Cymevel.Mercenary2.UI.Logic
{
    using Cymevel.Mercenary2.UI.Show.Panel;
    using Cymevel.Mercenary2.UI.Show.Widget;

    public class LJUILogicAllianceWorship : LJUILogic
    {
        public LJUILogicAllianceWorship(byte id, LJUIPanel panel) : base(id, panel)
        {
        }

        /// <summary>
        /// Fails without subscribing when base initialization fails.
        /// </summary>
        protected override bool Initial()
        {
            if (!base.Initial())
            {
                return false;
            }
            this.Panel.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnPanelMsgHandler));
            return true;
        }

        private void OnPanelMsgHandler(object obj)
        {
            // The enum is unboxed through int and converted back; payloads of other types are
            // dropped.
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                this.ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage) ((int) obj));
            }
            else if (obj is string)
            {
                string message = (string) obj;
                this.ProcessPanelMessage(message);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            // Show, hide, auto-hide and unknown values all break out with no action.
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    break;

                case LJUIDefine.PanelBaseMessage.PanelHide:
                    break;

                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    break;

                default:
                    break;
            }
        }

        private void ProcessPanelMessage(string message)
        {
        }
    }
}
