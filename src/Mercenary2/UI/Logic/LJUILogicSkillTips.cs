/*
 * Handles the hero skill tips panel: on each show it loads the shared hero data into the panel,
 * and the panel's hide string makes it ask the UI to hide this panel by id.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Logic{
	public class LJUILogicSkillTips : LJUILogic
	{
		public LJUILogicSkillTips (byte id, LJUIPanel panel) : base(id, panel){
		}

        protected override bool Initial ()
        {
            if (base.Initial ()) {
                Panel.AddMsgHandler (OnPanelMsgHandler);
                return true;
            }
            return false;
        }
        
        private void OnPanelMsgHandler(object obj){
            if(obj is LJUIDefine.PanelBaseMessage){
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
            }else if(obj is string){
                string msg = (string)obj;
                // Any other string message is ignored.
                if(msg.CompareTo("HidePanelMsg") == 0){
                    HidePanel();
                }
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message){
            if(message == LJUIDefine.PanelBaseMessage.PanelShow){
                // This is the same hero data singleton the hero show panel receives, and it is
                // read fresh on every show.
                Panel.SetData(LJUIDataHero.Instance);
            }
        }

        private void HidePanel(){
            // Sent through the game message bus to MsgTarget.UI, the same path the upgrade panels
            // use to hide.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, 
                    new LJMsgUIHide((byte)LJUIDefine.PanelId.HERO_SKILL_TIPS));
        }
	}
}
