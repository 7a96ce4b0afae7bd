/*
 * Drives the maze info panel. An auto-hide message closes the panel, and a tips button toggles the
 * shared common tips panel. The toggle reads and writes LJUIDataSign.TipsShow, which other maze
 * panels also clear when they hide, so the flag has to stay in step with whether PanelCommonTips
 * is shown.
 */
using System;

using Cymevel.Mercenary2.UI;

using Cymevel.Mercenary2.Data;

using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Sound;
using Cymevel.Mercenary2.Logic.Battle;

namespace Cymevel.Mercenary2.UI.Logic
{
	public class LJUILogicMazeInfo : LJUILogic
	{
		public LJUILogicMazeInfo(byte id, LJUIPanel panel) : base(id,panel)
		{
		}
		
		#region override base function
		
		protected override bool Initial ()
		{
			if(base.Initial()){
				Panel.AddMsgHandler(new LJUIEventWidget.MessageListener(OnPanelMsgHandler));
				return true;
			}
			return false;
		}
		
		#endregion

		#region base function
		
		private void OnPanelMsgHandler(Object obj)
		{
			if(obj is LJUIDefine.PanelBaseMessage){
				ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
			}else if(obj is string){
				String message=(string)obj;
				ProcessPanelMessage(message);
			}
		}
		private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
		{
			switch (message) {
			case LJUIDefine.PanelBaseMessage.PanelShow:
				break;
			case LJUIDefine.PanelBaseMessage.PanelHide:
				break;
			case LJUIDefine.PanelBaseMessage.PanelAutoHide:
				// Auto-hide closes this panel by sending a hide message for MazeInfo through
				// LJGame, not by acting on the panel directly.
				HidePanel();
				break;
			}
		}
		
		private void ProcessPanelMessage(string message)
		{
			switch (message) {
				// Only "TipsBtnClickEvent" is handled. Other event names pass through the switch
				// untouched.
				case "TipsBtnClickEvent":
				{
					OnTipsBtnClick();
					break;
				}
			}
		}
		
		private void HidePanel()
		{
			LJGame.Instance.SendMessage(this,MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.MazeInfo));
		}
		
		private void OnTipsBtnClick()
		{
			// TipsShow sets the direction of the toggle. When it is true, the tips are hidden and
			// the flag cleared. When it is false, the flag is set and the tips open non-modal with
			// IsCloseAuto off. Example: starting from false, two clicks show and then hide the
			// tips, ending at false again.
			if (LJUIDataSign.Instance.TipsShow) {
				LJUIDataSign.Instance.TipsShow=false;
				LJGame.Instance.SendMessage(this,MsgTarget.UI,new LJMsgUIHide((byte)LJUIDefine.PanelId.PanelCommonTips));
			} else {
				LJUIDataSign.Instance.TipsShow=true;
				LJMsgUIShow.MsgArg ma=new LJMsgUIShow.MsgArg();
				ma.IsModel=false;
				ma.IsCloseAuto=false;
				LJGame.Instance.SendMessage(this,MsgTarget.UI,new LJMsgUIShow((byte)LJUIDefine.PanelId.PanelCommonTips,ma));
			}
		}
		
		#endregion
	}
}
