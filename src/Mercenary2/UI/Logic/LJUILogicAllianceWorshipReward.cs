/*
 * Subscribes to the alliance worship reward panel and splits its messages into base panel messages
 * and strings. Each handler returns without acting on any value, so every message is received with
 * no effect.
 */
namespace Cymevel.Mercenary2.UI.Logic
{
    using Cymevel.Mercenary2.UI.Show.Panel;
    using Cymevel.Mercenary2.UI.Show.Widget;

    public class LJUILogicAllianceWorshipReward : LJUILogic
    {
        public LJUILogicAllianceWorshipReward(byte id, LJUIPanel panel) : base(id, panel)
        {
        }

        /// <summary>
        /// The handler is registered only when base initialization returns true.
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
            // Base messages are unboxed through int and cast back to the enum; any other payload
            // type is silently ignored.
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
            // All four branches, including the default, simply break.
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
