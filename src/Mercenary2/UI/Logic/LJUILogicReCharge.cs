/*
 * Logic for the recharge panel. When the panel reports that it has been shown, it broadcasts a
 * UI-disable message to the UI target. Initial adds nothing beyond the base setup.
 */
using UnityEngine;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
	public class LJUILogicReCharge : LJUILogic
	{
		#region Members

		private LJUIPanelReCharge reChargePanel = null;

		#endregion

		public LJUILogicReCharge(byte id, LJUIPanel panel)
			:
			base(id, panel)
		{
		}

		#region Initial
		protected override bool Initial()
		{
			if (base.Initial())
			{
				return true;
			}

			return false;
		}
		#endregion

		#region OnPanelMessageHandler

		private void OnPanelMsgHandler(object obj)
		{
			if (obj is LJUIDefine.PanelBaseMessage)
			{
				this.ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
			}
		}


		private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
		{
			if (message == LJUIDefine.PanelBaseMessage.PanelShow)
			{
				// Posts LJMsgUIDisable(true, false) through LJGame to MsgTarget.UI. Every other
				// panel base message is ignored.
				LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(true, false));
			}
		}
		#endregion
	}
}
