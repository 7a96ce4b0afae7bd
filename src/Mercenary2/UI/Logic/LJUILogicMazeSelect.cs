/*
 * Connects the maze select panel to its logic object. After base initialisation succeeds, every
 * panel message is split by runtime type into a lifecycle enum value or a string event name.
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
	public class LJUILogicMazeSelect : LJUILogic
	{
		public LJUILogicMazeSelect(byte id, LJUIPanel panel) : base(id,panel)
		{
		}
		
		#region override base function
		
		/// <summary>
		/// Registration depends on base.Initial succeeding, and its result is passed back
		/// unchanged.
		/// </summary>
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
		
		/// <summary>
		/// Payloads that are neither a PanelBaseMessage nor a string are ignored.
		/// </summary>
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
				break;
			}
		}
		
		private void ProcessPanelMessage(string message)
		{
		}
		
		#endregion
	}
}
