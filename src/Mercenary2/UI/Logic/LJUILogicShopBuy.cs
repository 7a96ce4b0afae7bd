/*
 * Drives the shop-buy panel from its logic side. Once the base initialisation succeeds, it
 * subscribes to the panel's messages. Both the panel's auto-hide message and the mall buy-button
 * event string end in the same hide request, sent through the game's message system for the
 * PanelShopBuy id.
 */
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicShopBuy : LJUILogic
    {
        public LJUILogicShopBuy(byte id, LJUIPanel panel)
            : base(id, panel)
        {

        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                // The handler is attached only after base.Initial succeeds, so a failed
                // initialisation returns false with nothing subscribed.
                Panel.AddMsgHandler(OnPanelMsgHandler);

                return true;
            }
            return false;
        }

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
            }
            else if (obj is string)
            {
                string message = (string)obj;
                ProcessPanelMessage(message);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    HidePanel();
                    break;
                default:
                    return;
            }
        }

        private void ProcessPanelMessage(string message)
        {
            // Only an exact match with the mall panel's buy event string closes the panel; any
            // other string is ignored.
            if (message.CompareTo(LJUIPanelMall.BuyBtnEvent) == 0)
            {
                OnClickOkBtn();
            }
        }

        private void OnClickOkBtn()
        {
            HidePanel();
        }

        private void HidePanel()
        {
            LJGame.Instance.SendMessage(this, Message.MsgTarget.UI, new Message.LJMsgUIHide((byte)LJUIDefine.PanelId.PanelShopBuy));
        }
    }
}
