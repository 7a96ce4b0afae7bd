/*
 * Connects the alliance icon panel to the game. Once initialized, it listens to the panel. When
 * the panel is shown, it fills it from the shared alliance UI data. On auto-hide, it asks the UI
 * system to hide the panel with id 0x6b.
 */
namespace Cymevel.Mercenary2.UI.Logic
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.UI.Data;
    using Cymevel.Mercenary2.UI.Show.Panel;
    using Cymevel.Mercenary2.UI.Show.Widget;

    public class LJUILogicAllianceIcon : LJUILogic
    {
        private LJUIPanelAllianceIcon thisPanel;

        public LJUILogicAllianceIcon(byte id, LJUIPanel panel) : base(id, panel)
        {
        }

        /// <summary>
        /// Base initialization must succeed first. The panel is then cast to its concrete type
        /// before the handler is attached, so thisPanel is set by the time any message arrives.
        /// </summary>
        protected override bool Initial()
        {
            if (!base.Initial())
            {
                return false;
            }
            this.thisPanel = (LJUIPanelAllianceIcon) this.Panel;
            this.Panel.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnPanelMsgHandler));
            return true;
        }

        private void OnPanelMsgHandler(object obj)
        {
            // Only base panel messages are handled here; payloads of any other type are ignored.
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                this.ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage) ((int) obj));
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelAutoHide)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(0x6b));
            }
            else if (message == LJUIDefine.PanelBaseMessage.PanelShow)
            {
                this.thisPanel.SetData(LJUIDataAlliance.Instance);
            }
        }
    }
}
