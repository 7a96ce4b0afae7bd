/*
 * Connects the maze award panel to its logic object. Once base initialisation succeeds, panel
 * messages are routed by type, either to a lifecycle handler or to a string-event handler.
 */
using System;

using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
	public class LJUILogicMazeAward : LJUILogic
	{
		public LJUILogicMazeAward(byte id, LJUIPanel panel) : base(id,panel)
		{
		}
		
		#region override base function
		
		/// <summary>
		/// When base setup fails this returns false without registering, so no panel messages reach
		/// this object.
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
		/// A PanelBaseMessage value goes to the lifecycle path and a string to the event path. Any
		/// other object is dropped.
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
		}
		
		private void ProcessPanelMessage(string message)
		{
		}
		
		#endregion
	}
}
