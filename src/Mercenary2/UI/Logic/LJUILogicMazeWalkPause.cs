/*
 * Pauses game time while the maze walk pause panel is visible. On show it zeroes
 * UnityEngine.Time.timeScale, and on hide it restores the value it saved.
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
	public class LJUILogicMazeWalkPause : LJUILogic
	{
		/// <summary>
		/// Holds the time scale captured at the most recent PanelShow, so that PanelHide can
		/// restore it.
		/// </summary>
		private float _timeScale;
		
		public LJUILogicMazeWalkPause(byte id, LJUIPanel panel) : base(id,panel)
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
				// The current scale has to be saved before it is zeroed, or the restore would
				// bring back 0. Example: at 1.5, the show saves 1.5 and sets 0, and the hide sets
				// 1.5 again. While the scale is 0, scaled time stops and Time.deltaTime reads 0.
				_timeScale = UnityEngine.Time.timeScale;
				UnityEngine.Time.timeScale = 0;
				break;
			case LJUIDefine.PanelBaseMessage.PanelHide:
				UnityEngine.Time.timeScale = _timeScale;
				break;
			case LJUIDefine.PanelBaseMessage.PanelDestory:
				break;
			}
		}
		
		private void ProcessPanelMessage(string message)
		{
		}
		
		#endregion
	}
}
