/*
 * A logic object bound to a panel that listens for the panel's messages. When the panel reports an
 * auto-hide, it asks the UI utilities to hide panel 0x76. Show, hide and destroy notices and
 * string messages are accepted but do nothing.
 */
namespace Cymevel.Mercenary2.UI.Logic
{
    using Cymevel.Mercenary2.UI.Show.Panel;
    using Cymevel.Mercenary2.UI.Show.Widget;
    using Cymevel.Mercenary2.UI.Utils;

    public class LJUILogicLotteryOpen : LJUILogic
    {
        public LJUILogicLotteryOpen(byte id, LJUIPanel panel) : base(id, panel)
        {
        }

        /// <summary>
        /// The handler is registered only after base initialization succeeds. If the base fails, no
        /// listener is attached and false is returned.
        /// </summary>
        protected override bool Initial()
        {
            if (base.Initial())
            {
                base.Panel.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnPanelMsgHandler));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Messages arrive as object. Enum values are matched by type and unboxed through int
        /// before the cast, strings go to ProcessPanelMessage, and any other type is ignored.
        /// </summary>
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
                    return;

                case LJUIDefine.PanelBaseMessage.PanelHide:
                    return;

                case LJUIDefine.PanelBaseMessage.PanelDestory:
                    return;

                // Auto-hide is the only case with an effect here.
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    LJUIUtils.Instance.HidePanel(0x76);
                    return;
            }
        }

        private void ProcessPanelMessage(string message)
        {
        }
    }
}
