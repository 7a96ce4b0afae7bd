/*
 * Handles messages from the hero star-upgrade panel. Of the base panel messages, only auto-hide
 * triggers work: it sends a UI hide request for this panel's id through the game message bus.
 */
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.UI.Logic
{
	public class LJUILogicHeroUpgradeStar : LJUILogic
    {
		public LJUILogicHeroUpgradeStar (byte id, LJUIPanel panel) : base(id, panel)
        {
		}

        protected override bool Initial ()
        {
            if (base.Initial ()) {
                // Registered only after base initialization succeeds, so a failed init leaves the
                // panel's messages unhandled.
                Panel.AddMsgHandler (OnPanelMsgHandler);
                return true;
            }
            return false;
        }

		private void OnPanelMsgHandler(object obj){
			if(obj is LJUIDefine.PanelBaseMessage){
                // Base panel messages arrive boxed as object; strings are panel-specific events
                // and are forwarded separately.
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
            }else if(obj is string){
                string msg = (string)obj;
                ProcessPanelMessage(msg);
            }
		}

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message){
            switch (message) {
                case LJUIDefine.PanelBaseMessage.PanelShow:

                break;
                case LJUIDefine.PanelBaseMessage.PanelHide:

                break;
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    OnAutoHide();
                break;
            }
        }

        private void ProcessPanelMessage(string message){

        }


        private void OnAutoHide ()
        {
            // Unlike the plain upgrade panel, no returned-item rewards are shown after this hide.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.HERO_UPGRADE_STAR_SHOW));
        }

        
    }
}
