/*
 * Drives the maze preview panel. An auto-hide message closes the MazePreview panel, and a
 * tips-button event toggles PanelCommonTips. The toggle uses the shared LJUIDataSign.TipsShow
 * flag, which other maze panels also clear on hide, so the flag always has to match whether the
 * tips panel is open.
 */
using System;

using UnityEngine;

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
	public class LJUILogicMazePreview : LJUILogic
	{
		public LJUILogicMazePreview(byte id, LJUIPanel panel) : base(id,panel)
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
		
		private void OnPanelMsgHandler(object obj)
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
				// Auto-hide sends a hide message for MazePreview through LJGame, not by calling
				// the panel itself.
				HidePanel();
				break;
			}
		}
		
		private void ProcessPanelMessage(string message)
		{
			switch (message) {
				// Only the tips-button event is acted on. Other strings fall through the switch.
				case "TipsBtnClickEvent":
				{
					OnTipsBtnClick();
					break;
				}
			}
		}
		
		private void HidePanel()
		{
			LJGame.Instance.SendMessage(this,MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.MazePreview));
		}
		
		private void OnTipsBtnClick()
		{
			// The flag picks the action. When it is true, the tips panel is hidden and the flag
			// cleared. When it is false, the flag is set and the tips open non-modal and without
			// auto-close. Clicking twice from false opens and then closes the tips, ending at
			// false.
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
