/*
 * Connects the alliance apply panel to navigation. After base initialisation succeeds it listens
 * for panel messages, and when the panel auto-hides it hides the apply panel and shows the search
 * panel. Show, hide and string messages change nothing.
 */
using System;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicAllianceApply : LJUILogic
    {
        #region Constructor

        public LJUILogicAllianceApply(byte id, LJUIPanel panel) : base(id, panel)
        {

        }

        #endregion

        #region Over Method

        /// <summary>
        /// The handler is registered only when base initialisation succeeds; on failure false is
        /// returned and no panel messages are handled.
        /// </summary>
        protected override bool Initial()
        {
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }
        #endregion

        #region Private and Protected Method

        void OnPanelMsgHandler(System.Object obj)
        {
            // Enum messages and string messages take separate paths; objects of any other type are
            // ignored.
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if(obj is string)
            {
                string message = (string) obj;
                ProcessPanelMessage(message);
            }
        }
        void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.AllianceApplyPanel);
                    LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.AllianceSearchPanel);
                    break;
                default:
                    break;
            }
        }
        void ProcessPanelMessage(string message)
        {
           
        }
        #endregion
    }
}
