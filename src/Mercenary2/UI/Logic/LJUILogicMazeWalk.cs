/*
 * Connects the maze walk panel to its logic object. Once base initialisation succeeds, panel
 * messages are sorted by type into lifecycle values and string events.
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
	public class LJUILogicMazeWalk : LJUILogic
	{
		public LJUILogicMazeWalk(byte id, LJUIPanel panel) : base(id,panel)
		{
		}
		
		#region override base function
		
		/// <summary>
		/// No handler is attached when base.Initial fails, and false is returned.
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
		/// Enum values go to the lifecycle handler and strings to the event handler. Other types
		/// are dropped.
		/// </summary>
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
		}
		
		private void ProcessPanelMessage(string message)
		{
		}
		
		#endregion
	}
}
