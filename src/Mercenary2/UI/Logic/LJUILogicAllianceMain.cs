/*
 * Attaches a handler to the alliance main panel that sorts payloads into base panel messages and
 * string messages. Neither handler acts on any value, so every message is consumed with no effect.
 */
namespace Cymevel.Mercenary2.UI.Logic
{
    using Cymevel.Mercenary2.UI.Show.Panel;
    using Cymevel.Mercenary2.UI.Show.Widget;

    public class LJUILogicAllianceMain : LJUILogic
    {
        public LJUILogicAllianceMain(byte id, LJUIPanel panel) : base(id, panel)
        {
        }

        /// <summary>
        /// Returns false without attaching the handler when base initialization fails.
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
            // The boxed enum is unboxed through int and converted back. Strings go to the string
            // handler, and a payload of any other type is dropped.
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
            // Show, hide, auto-hide and any other value all break out with no action.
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
