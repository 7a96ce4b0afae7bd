/*
 * Logic for the maze show-info list panel. On hide it closes the common tips panel and clears
 * TipsShow, and an auto-hide message closes the MazeShowInfoList panel itself.
 */
using System;

using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
	public class LJUILogicMazeShowList : LJUILogic
	{
		public LJUILogicMazeShowList(byte id, LJUIPanel panel) : base(id,panel)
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
			switch(message){
			case LJUIDefine.PanelBaseMessage.PanelShow:
				break;
			case LJUIDefine.PanelBaseMessage.PanelHide:
				// Clearing the flag together with the hide message keeps TipsShow matching the
				// tips panel, so the next tips-button click in the maze info or preview logic
				// opens the tips again.
				LJUIDataSign.Instance.TipsShow = false;
				LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.PanelCommonTips));
				break;
			case LJUIDefine.PanelBaseMessage.PanelDestory:
				break;
			case LJUIDefine.PanelBaseMessage.PanelAutoHide:
				// Auto-hide calls LJUIUtils.HidePanel directly, unlike the PanelHide case, which
				// sends an LJMsgUIHide through LJGame.
				LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.MazeShowInfoList);
				break;
			}
		}
		
		private void ProcessPanelMessage(string message)
		{
		}
		
		#endregion
	}
}
