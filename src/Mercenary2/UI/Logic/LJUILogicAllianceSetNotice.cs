/*
 * Handles messages from the alliance notice-setting panel. On auto-hide, it hides the panel with
 * id 0x5d and then shows the panel with id 90, so closing this panel brings up panel 90. Other
 * base messages and all string messages do nothing.
 */
namespace Cymevel.Mercenary2.UI.Logic
{
    using Cymevel.Mercenary2.UI.Data;
    using Cymevel.Mercenary2.UI.Show.Panel;
    using Cymevel.Mercenary2.UI.Show.Widget;
    using Cymevel.Mercenary2.UI.Utils;

    public class LJUILogicAllianceSetNotice : LJUILogic
    {
        public LJUILogicAllianceSetNotice(byte id, LJUIPanel panel) : base(id, panel)
        {
        }

        /// <summary>
        /// Subscription to panel messages happens only after base initialization succeeds.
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
                // The enum is unboxed through int and converted back; payloads of other types fall
                // through both branches.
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

                // Hiding comes before showing. The flags passed to ShowPanel match those used by
                // the setting panel's logic, which also reopens panel 90.
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    LJUIUtils.Instance.HidePanel(0x5d);
                    LJUIUtils.Instance.ShowPanel(90, true, true, false);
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
