/*
 * Drives the panel that shows an info mail, reading from the shared LJUIDataMail singleton that
 * the mail list logic fills. On show it registers UpdateInfo on UpdataCb, renders the data and
 * hides the reward panel, so the two detail panels are not left open together.
 */
using System;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Logic;


namespace Cymevel.Mercenary2.UI.Logic
{
	public class LJUILogicMailInfo : LJUILogic
	{
		
		private LJUIPanelMailInfo mailPanel;
		
		public LJUILogicMailInfo( byte id, LJUIPanel panel )
			:base(id, panel)
		{
			
		}
		
		protected override bool Initial()
		{
			if (base.Initial())
			{
				mailPanel = (LJUIPanelMailInfo)(Panel);
				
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
				if( ((string)obj).CompareTo("CloseBtnClickEvent") == 0)
				{
					CloseBtnClick();
				}
			}
		}
		
		
		
		
		private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
		{
			if(message == LJUIDefine.PanelBaseMessage.PanelShow)
			{
				// The callback is attached only once however often the panel is shown, and removed
				// on destroy; the list panel uses it to refresh this panel in place.
				LJUIDataMail.Instance.UpdataCb -= new LJUIData.UICallBack(UpdateInfo);
				LJUIDataMail.Instance.UpdataCb += new LJUIData.UICallBack(UpdateInfo);
				mailPanel.SetData(LJUIDataMail.Instance);
				
				LJGame.Instance.SendMessage( this, MsgTarget.UI, new LJMsgUIHide( (byte)((byte)LJUIDefine.PanelId.PanelIdMailRewardPanel) ) );
			}
			else if(message == LJUIDefine.PanelBaseMessage.PanelDestory)
			{
				LJUIDataMail.Instance.UpdataCb -= new LJUIData.UICallBack(UpdateInfo);
			}        
		}
		
		/// <summary>
		/// Hides only this panel; the mail list stays open.
		/// </summary>
		private void CloseBtnClick()
		{
			LJGame.Instance.SendMessage( this, MsgTarget.UI, new LJMsgUIHide( (byte)((byte)LJUIDefine.PanelId.PanelIdMailInfoPanel) ) );
		}	
		
		/// <summary>
		/// Ignores its argument and renders again from the shared data. The list logic invokes it
		/// when an info mail is clicked while this panel is already open.
		/// </summary>
		private void UpdateInfo(System.Object obj)
		{
			mailPanel.SetData(LJUIDataMail.Instance);
		}
	}
}
