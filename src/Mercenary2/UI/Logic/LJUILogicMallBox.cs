/*
 * Handles the mall box panel. A panel message handler sends base panel messages to an enum switch
 * and string messages to a separate method. Of these, only auto-hide has an effect: it hides the
 * mall box panel through LJUIUtils. Show, hide and every string message do nothing.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicMallBox : LJUILogic
    {
        public LJUILogicMallBox(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        void OnPanelMsgHandler(object obj)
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

        void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
			switch (message)
			{
			case LJUIDefine.PanelBaseMessage.PanelShow:
				
				break;
			case LJUIDefine.PanelBaseMessage.PanelHide:
				
				break;
			case LJUIDefine.PanelBaseMessage.PanelAutoHide:
				// The panel is hidden through the LJUIUtils helper, not by sending an LJMsgUIHide
				// directly as the other logics here do.
				LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.PanelMallBox);
				break;
			}
		}
        
        void ProcessPanelMessage(string message)
        {
        }
    }
}
