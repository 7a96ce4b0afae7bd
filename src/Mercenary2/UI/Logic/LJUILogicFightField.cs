/*
 * Logic for the in-battle field panel. After the base setup succeeds it subscribes to the panel's
 * messages and routes the auto, pause and five hero button event strings to their handlers. The
 * pause button opens the fight pause panel, and show and hide notices cause no action.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Behaviour;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicFightField : LJUILogic
    {
        private static Dictionary<string, int> msKeyWorldValue;

        public LJUILogicFightField(byte id, LJUIPanel panel)
            : base(id, panel)
        {

        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                // Registered only when base initialisation succeeds; before that no button event
                // reaches this logic.
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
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
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    break;
            }
        }
        private void ProcessPanelMessage(string message)
        {
            // Event names must match the strings the panel sends exactly; an unmatched string
            // falls through the switch and is ignored.
            switch (message)
            {
                case "AutoBtnEvent":
                    OnClickAutoBtn();
                    break;
                case "PauseBtnEvent":
                    OnClickPauseBtn();
                    break;
                case "Hero1BtnEvent":
                    OnClickHero1Btn();
                    break;
                case "Hero2BtnEvent":
                    OnClickHero2Btn();
                    break;
                case "Hero3BtnEvent":
                    OnClickHero3Btn();
                    break;
                case "Hero4BtnEvent":
                    OnClickHero4Btn();
                    break;
                case "Hero5BtnEvent":
                    OnClickHero5Btn();
                    break;
            }
        }

        private void OnClickAutoBtn()
        {

        }
        private void OnClickPauseBtn()
        {
         

            LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.PanelFightPause, true);
        }

        private void OnClickHero1Btn()
        {
           
        }
        private void OnClickHero2Btn()
        {
         
        }
        private void OnClickHero3Btn()
        {
         
        }
        private void OnClickHero4Btn()
        {
         
        }
        private void OnClickHero5Btn()
        {
            
        }
    }
}
