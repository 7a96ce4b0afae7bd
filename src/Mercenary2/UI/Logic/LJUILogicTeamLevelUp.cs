/*
 * Reacts to the team level-up panel's own messages once base initialisation succeeds. Only the
 * auto-hide message does work. It hides panel 100 and, when there is no main object or the main is
 * running the city state, asks the main UI data to check activity sales, passing this logic. Show,
 * hide and string messages reach their handlers but change nothing.
 */
using UnityEngine;

using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Main;
using Cymevel.Mercenary2.Main.Manager;
using Cymevel.Mercenary2.Main.Internal;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;

using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Show.Widget;
namespace Cymevel.Mercenary2.UI.Logic
{ 
    public class LJUILogicTeamLevelUp : LJUILogic
    {
        public LJUILogicTeamLevelUp(byte id, LJUIPanel panel) : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                // Registered only after base.Initial succeeds, so a failed initialisation leaves
                // the panel without this handler.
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
                string msg = (string)obj;
                ProcessPanelMessage(msg);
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
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    LJUIUtils.Instance.HidePanel(100);
                    LJMain main = LJGame.Instance.GetMain();
                    // The null test comes first so GetRunState is never called on a missing main;
                    // the exact type comparison means a state derived from LJMSCity does not
                    // match.
                    if (main == null || main.GetRunState().GetType() == typeof(LJMSCity))
                    {
                        LJUIDataMain.Instance.CheckActivitySales(this);
                    }
                    break;
            }
        }

        private void ProcessPanelMessage(string message)
        {
        }
    }

}
