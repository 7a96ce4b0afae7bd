/*
 * Connects the maze fight-field panel to its logic object. Once the base class has initialised,
 * panel messages are dispatched by type: lifecycle enum values go to one handler and string event
 * names to another.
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
	public class LJUILogicMazeFightFiled : LJUILogic
	{
		public LJUILogicMazeFightFiled(byte id, LJUIPanel panel) : base(id,panel)
		{
		}
		
		#region override base function
		
		/// <summary>
		/// If base.Initial fails, no message handler is attached and false is returned, so this
		/// logic never sees the panel's messages.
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
		/// The type checks run in order, enum first and then string. Any other payload is dropped.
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
