/*
 * Connects the maze fight-choice panel to its logic object. After base initialisation succeeds,
 * each panel message is split by runtime type into a lifecycle value or a named string event and
 * passed to the matching handler.
 */
using System;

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
	public class LJUILogicMazeFightChoice : LJUILogic
	{
		public LJUILogicMazeFightChoice(byte id, LJUIPanel panel) : base(id,panel)
		{
		}
		
		#region override base function
		
		/// <summary>
		/// The handler is added only when base.Initial returns true, and that result is passed back
		/// to the caller.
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
		/// Objects that are neither a PanelBaseMessage nor a string fall through both checks and
		/// are ignored.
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
