/*
 * A logic object bound to a panel that reacts to the panel's lifecycle messages. On hide, it
 * clears the shared TipsShow flag and sends a UI hide message for panel 0x36, the same panel the
 * multi-reward panel opens as a hold tip. On auto-hide, it asks the UI utilities to hide panel
 * 0x75. String messages are received but ignored.
 */
namespace Cymevel.Mercenary2.UI.Logic
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.UI.Data;
    using Cymevel.Mercenary2.UI.Show.Panel;
    using Cymevel.Mercenary2.UI.Show.Widget;
    using Cymevel.Mercenary2.UI.Utils;

    public class LJUILogicLotteryShowList : LJUILogic
    {
        public LJUILogicLotteryShowList(byte id, LJUIPanel panel) : base(id, panel)
        {
        }

        /// <summary>
        /// The message listener is attached only when base initialization succeeds. Otherwise false
        /// is returned with nothing registered.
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
        /// Enum messages are unboxed through int before conversion, strings are forwarded, and
        /// other payloads are dropped.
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

                // Clearing TipsShow before sending the hide keeps the flag in step with the tip
                // panel. Without it, OnItemClick in the multi-reward panel would treat the tip as
                // still open and skip showing it again.
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    LJUIDataSign.Instance.TipsShow = false;
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(0x36));
                    return;

                case LJUIDefine.PanelBaseMessage.PanelDestory:
                    return;

                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    LJUIUtils.Instance.HidePanel(0x75);
                    return;
            }
        }

        private void ProcessPanelMessage(string message)
        {
        }
    }
}
