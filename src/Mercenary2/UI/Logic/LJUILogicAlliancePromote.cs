/*
 * Listens to the alliance promote panel. When the panel reports auto-hide, it hides the panel with
 * id 0x5f through the UI utilities. Every other base message and all string messages pass through
 * without effect.
 */
namespace Cymevel.Mercenary2.UI.Logic
{
    using Cymevel.Mercenary2.UI.Data;
    using Cymevel.Mercenary2.UI.Show.Panel;
    using Cymevel.Mercenary2.UI.Show.Widget;
    using Cymevel.Mercenary2.UI.Utils;

    public class LJUILogicAlliancePromote : LJUILogic
    {
        public LJUILogicAlliancePromote(byte id, LJUIPanel panel) : base(id, panel)
        {
        }

        /// <summary>
        /// Returns false and leaves the panel unsubscribed if base initialization fails.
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
            // Enum payloads are unboxed through int and converted back before dispatch. Payloads
            // that are neither the enum nor a string are dropped.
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

                // This is the only case in the switch that does any work.
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    LJUIUtils.Instance.HidePanel(0x5f);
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
