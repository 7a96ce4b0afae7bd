/*
 * Drives the panel for a mail with attachments and sends the claim for the selected mail. It
 * shares UpdataCb and the LJUIDataMail singleton with the info panel and hides that panel when
 * shown. Claiming sends a receive operation for the selected mail id and then closes this panel.
 */
using System;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Logic;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
	public class LJUILogicMailReward : LJUILogic
	{
		private LJUIPanelMailReward mailPanel;
		
		public LJUILogicMailReward( byte id, LJUIPanel panel )
			:base(id, panel)
		{
			
		}
		
		protected override bool Initial()
		{
			if (base.Initial())
			{
				mailPanel = (LJUIPanelMailReward)(Panel);
				
				Panel.AddMsgHandler( new LJUIEventWidget.MessageListener( OnPanelMsgHandler ) );
				
				
				return true;
			}
			return false;
		}
		
		private void OnPanelMsgHandler(System.Object obj)
		{
			if(obj is LJUIDefine.PanelBaseMessage)
			{
				ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
			}
			else if(obj is string)
			{
				if( ((string)obj).CompareTo("GetBtnClickEvent") == 0)
				{
					GetBtnClick();
				}
			}
		}
		
		
		
		private void GetBtnClick()
		{
			// Uses the same bounds check as the list logic; without a valid selection the button
			// does nothing.
			if(LJUIDataMail.Instance.selMailIndex >= 0
				&& LJUIDataMail.Instance.selMailIndex < LJUIDataMail.Instance.mailList.Count)
			{
				LJDtPlayerMe.OPMailReceive opMailReceive = new LJDtPlayerMe.OPMailReceive();
				opMailReceive.Id = LJUIDataMail.Instance.mailList[LJUIDataMail.Instance.selMailIndex].id;
				// Arena sources take priority when setting the change-type labels. Otherwise the
				// labels are set only when the mail carries money entries, so a mail with items
				// only leaves the previous labels unchanged.
				if(LJUIDataMail.Instance.mailList[LJUIDataMail.Instance.selMailIndex].sourceType
				   ==  LJOptTypeEnum.Arena
				   || LJUIDataMail.Instance.mailList[LJUIDataMail.Instance.selMailIndex].sourceType
				   == LJOptTypeEnum.ArenaDayReward)
				{
					//有领取竞技场奖励的邮件，就会产生需要领取的奖励物品类型
					UpsightSDK.Instance.lastDiaChangeType= "- arena awards";
					UpsightSDK.Instance.lastGoldChangeType = "- arena loot";
				}
				else if(LJUIDataMail.Instance.mailList[LJUIDataMail.Instance.selMailIndex].mailInfo.Money != null
				        && LJUIDataMail.Instance.mailList[LJUIDataMail.Instance.selMailIndex].mailInfo.Money.Count != 0)
				{
					//还原为邮件类型
					UpsightSDK.Instance.lastDiaChangeType = "- mailbox (misc)";
					UpsightSDK.Instance.lastGoldChangeType = "- mailbox (misc)";
				}
				
				// The receive operation is sent before this panel hides itself.
				LJGame.Instance.SendMessage( this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, new LJDtOperationParam[] { opMailReceive } ) );
				LJGame.Instance.SendMessage( this, MsgTarget.UI, new LJMsgUIHide( (byte)((byte)LJUIDefine.PanelId.PanelIdMailRewardPanel) ) );
			}
		}
		
		private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
		{
			if(message == LJUIDefine.PanelBaseMessage.PanelShow)
			{
				// Attached only once however often shown and removed on destroy, like the info panel.
				LJUIDataMail.Instance.UpdataCb -= new LJUIData.UICallBack(UpdateInfo);
				LJUIDataMail.Instance.UpdataCb += new LJUIData.UICallBack(UpdateInfo);
				mailPanel.SetData(LJUIDataMail.Instance);
				
				LJGame.Instance.SendMessage( this, MsgTarget.UI, new LJMsgUIHide( (byte)((byte)LJUIDefine.PanelId.PanelIdMailInfoPanel) ) );
			}
			else if(message == LJUIDefine.PanelBaseMessage.PanelAutoHide)
			{
				// An auto-hide request is turned into an explicit hide message for this panel.
				LJGame.Instance.SendMessage( this, MsgTarget.UI, new LJMsgUIHide( (byte)((byte)LJUIDefine.PanelId.PanelIdMailRewardPanel) ) );
				
			}
			else if(message == LJUIDefine.PanelBaseMessage.PanelDestory)
			{
				LJUIDataMail.Instance.UpdataCb -= new LJUIData.UICallBack(UpdateInfo);
			}
		}
		
		/// <summary>
		/// Ignores its argument and renders again. The list logic invokes it when a reward mail is
		/// clicked while this panel is already open.
		/// </summary>
		private void UpdateInfo(System.Object obj)
		{
			mailPanel.SetData(LJUIDataMail.Instance);
		}
		
	}
}
