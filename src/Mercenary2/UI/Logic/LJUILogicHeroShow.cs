/*
 * Drives the hero display panel: once initialized it listens to the panel's messages, reloads hero
 * data into the panel on each show, and routes close and skill button strings to handlers.
 */
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicHeroShow : LJUILogic
    {
        private LJUIPanelHeroShow heroPanel;
        public LJUILogicHeroShow(byte id, LJUIPanel panel) : base(id, panel){}

        protected override bool Initial ()
        {
            if (base.Initial ()) {
                // The cast throws InvalidCastException if this logic is paired with any other
                // panel type.
                heroPanel = (LJUIPanelHeroShow)Panel;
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
                // Strings other than the two button events are ignored.
                if(msg.CompareTo("CloseBtnClickEvent") == 0){
                    OnCloseBtnClick();
                }else if(msg.CompareTo("SkillBtnClickEvent") == 0){
                    OnSkillBtnClick();
                }
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message){
            if(message == LJUIDefine.PanelBaseMessage.PanelShow){
                // Data is pushed on every show, not just the first, so reopening the panel
                // reflects the current singleton.
                UpdateHeroInfo();
            }
        }

        private void OnCloseBtnClick(){
        }

        private void OnSkillBtnClick(){
       }

        private void UpdateHeroInfo(){
			heroPanel.SetData( LJUIDataHero.Instance);
        }

    }
}
