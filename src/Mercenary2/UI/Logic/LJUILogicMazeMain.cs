/*
 * Logic for the maze main panel. A close-button event hides the Maze panel through LJUIUtils, and
 * clearing this logic destroys the LJLoadTaskManager singleton.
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
using Cymevel.Mercenary2.Load;


namespace Cymevel.Mercenary2.UI.Logic
{
	public class LJUILogicMazeMain : LJUILogic
	{
		public LJUILogicMazeMain(byte id, LJUIPanel panel) : base(id,panel)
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
		}
		private void ProcessPanelMessage(string message)
		{
			// CompareTo returning 0 means the strings are equal. The event name must match what
			// the panel sends, spelling included.
			if(message.CompareTo("CloseBtnCliceEvent")==0)
			{
				OnClickCloseBtn();
			}
		}
		
		private void OnClickCloseBtn()
		{
			LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.Maze);
		}
		
		#endregion
		
		#region clear
		
		/// <summary>
		/// Calls Destroy on the LJLoadTaskManager singleton, not on anything owned by this panel.
		/// </summary>
		public override void Clear ()
		{
			LJLoadTaskManager.Instance.Destroy();
		}
		
		#endregion
	}
}
