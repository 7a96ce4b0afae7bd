/*
 * Logic for the maze fight-win panel. It routes panel messages by type, and when the panel hides
 * it closes the common tips panel and clears LJUIDataSign.TipsShow.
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
	public class LJUILogicMazeFightWin : LJUILogic
	{
		public LJUILogicMazeFightWin(byte id, LJUIPanel panel) : base(id,panel)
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
		
		/// <summary>
		/// Lifecycle enum values and string events are separated here. Other payloads are ignored.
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
			// Clearing TipsShow together with hiding PanelCommonTips keeps the shared flag
			// matching the tips panel. The tips-button toggle in the maze info and preview logic
			// then opens the tips on its next click instead of trying to close them.
			if (message == LJUIDefine.PanelBaseMessage.PanelHide) {
				LJUIDataSign.Instance.TipsShow=false;
				LJGame.Instance.SendMessage(this,MsgTarget.UI,new LJMsgUIHide((byte)LJUIDefine.PanelId.PanelCommonTips));
			}
		}	
		
		private void ProcessPanelMessage(string message)
		{
		}

        #endregion
	}
}
