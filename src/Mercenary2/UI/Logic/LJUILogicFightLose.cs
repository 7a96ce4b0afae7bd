/*
 * Logic for the fight-lost panel. After the base setup succeeds it listens for the panel's button
 * events: the data button opens the fight data panel and the quit button ends the fight through
 * the shared fight helper.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Behaviour;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicFightLose : LJUILogic
    {
        private static Dictionary<string, int> msKeyWorldValue;

        public LJUILogicFightLose(byte id, LJUIPanel panel)
            : base(id, panel)
        {

        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                // Registered only when base initialisation succeeds; before that no button event
                // is handled.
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
            switch (message)
            {
                case "DataBtnEvent":
                    OnClickDataBtn();
                    break;
                case "QuitBtnEvent":
                    OnClickQuitBtn();
                    break;
            }
        }

        private void OnClickDataBtn()
        {
            LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.PanelFightData, true);
        }
        private void OnClickQuitBtn()
        {
            // Quit ends the fight with the FightAgain action, so in OnFightEnd a PvE loss sets
            // IsPveFightAgainOnCityLoad before going to the city, while a maze loss reloads the
            // dungeon battle in place.
            LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.FightAgain);
        }
    }
}
