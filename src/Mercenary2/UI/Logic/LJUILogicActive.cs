/*
 * Drives the gift-code panel. On OK it sends a draw-gift operation to the player's own data, using
 * the code stored in the settings singleton. On cancel or auto-hide it hides the panel. It also
 * listens for changes to that player data: when a draw-gift result arrives, it stores the reward
 * goods in the lottery data, opens the mystery-box result panel and hides itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Logic
{
	public class LJUILogicActive : LJUILogic
	{
		public LJUILogicActive(byte id, LJUIPanel panel)
			: base(id, panel)
		{
		}

		protected override bool Initial()
		{
			if (base.Initial())
			{
				Panel.AddMsgHandler(OnPanelMsgHandler);
				// Registering this change handler is what routes the result of the operation sent
				// in OnClickOkBtn back to OnDataChange.
				LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
				return true;
			}
			return false;
		}

		private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
		{
			LJDtPlayerMe pNew = data as LJDtPlayerMe;
			if (pNew != null)
			{
				foreach (LJDtOperationParam item in changeParams)
				{
					// Only draw-gift results are acted on, and other entries in the same change
					// batch are skipped. Each draw-gift result in the batch overwrites the reward
					// goods and opens the result panel again.
					if (item is LJDtPlayerMe.OPDrawGiftRes)
					{
						LJUIDataLottery.Instance.MallBoxRewardItems = (item as LJDtPlayerMe.OPDrawGiftRes).Res.GoodsInfo;
						LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.UIPanelMallMysteryBoxResult, true, false, false) ;
						HidePanel();
					}
					
				}	
			}
		}	
		private void OnPanelMsgHandler(System.Object obj)
		{
			if (obj is LJUIDefine.PanelBaseMessage)
			{
				ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
			}
			else if (obj is string)
			{
				string message = (string)obj;
				ProcessPanelMessage(message);
			}
		}
		
		private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
		{
			if (message == LJUIDefine.PanelBaseMessage.PanelAutoHide)
			{
				HidePanel();
			}
		}
		
		private void ProcessPanelMessage(string message)
		{ 
			// The panel sends plain event strings. Any string other than these two is ignored.
			if(message.CompareTo("OkBtnClickEvent") == 0)
			{
				OnClickOkBtn();
				return;
			}
			
			if(message.CompareTo("CanelBtnClickEvent") == 0)
			{
				OnClickCancelBtn();
				return;
			}
		}
		
		private void OnClickOkBtn()
		{
			LJDtPlayerMe.OPDrawGift op = new LJDtPlayerMe.OPDrawGift();
			op.GiftCode = LJUIDataSetting.Instance.GiftCode;
			LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, op));
		}
		
		private void OnClickCancelBtn()
		{
           HidePanel();
		}
        private void HidePanel()
        {
			LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)LJUIDefine.PanelId.UIPanelActive));
        }
	}
}
