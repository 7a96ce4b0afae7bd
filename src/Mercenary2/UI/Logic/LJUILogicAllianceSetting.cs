/*
 * Handles messages from the alliance setting panel. On auto-hide, it hides the panel with id 0x5e
 * and then shows the panel with id 90, passing the flags true, true and false. Other base messages
 * and strings are received without effect.
 */
namespace Cymevel.Mercenary2.UI.Logic
{
    using Cymevel.Mercenary2.UI.Data;
    using Cymevel.Mercenary2.UI.Show.Panel;
    using Cymevel.Mercenary2.UI.Show.Widget;
    using Cymevel.Mercenary2.UI.Utils;

    public class LJUILogicAllianceSetting : LJUILogic
    {
        public LJUILogicAllianceSetting(byte id, LJUIPanel panel) : base(id, panel)
        {
        }

        /// <summary>
        /// Base initialization must succeed before the handler is attached; otherwise false is
        /// returned and no messages arrive.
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
            // Enum payloads are unboxed through int and cast back; anything that is neither the
            // enum nor a string is ignored.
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

                // Because hiding comes before showing, panel 0x5e is already closed by the time
                // panel 90 opens.
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    LJUIUtils.Instance.HidePanel(0x5e);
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
