/*
 * Handles base panel messages for the alliance manager panel. On auto-hide, it closes the panel
 * with id 90 through the UI utilities and then raises the alliance data's
 * CheckMainShowRedWipeEvent if any subscriber is attached. Show, hide and string messages are
 * received but change nothing.
 */
namespace Cymevel.Mercenary2.UI.Logic
{
    using Cymevel.Mercenary2.UI.Data;
    using Cymevel.Mercenary2.UI.Show.Panel;
    using Cymevel.Mercenary2.UI.Show.Widget;
    using Cymevel.Mercenary2.UI.Utils;

    public class LJUILogicAllianceManager : LJUILogic
    {
        public LJUILogicAllianceManager(byte id, LJUIPanel panel) : base(id, panel)
        {
        }

        /// <summary>
        /// The handler is attached only when base initialization succeeds; on failure nothing is
        /// subscribed.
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
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    break;

                case LJUIDefine.PanelBaseMessage.PanelHide:
                    break;

                // Hiding comes first, so the event runs after the panel is gone. The null test
                // skips raising an event that has no subscribers.
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    LJUIUtils.Instance.HidePanel(90);
                    if (LJUIDataAlliance.Instance.CheckMainShowRedWipeEvent != null)
                    {
                        LJUIDataAlliance.Instance.CheckMainShowRedWipeEvent();
                    }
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
