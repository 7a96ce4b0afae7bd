/*
 * Handles the HUD panel's messages. On show it refreshes the guide's screen target if guidance is
 * active. String events from the head and chat buttons open the character-state and chat panels as
 * modals that do not close automatically.
 */
using System;
using UnityEngine;
using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;

namespace Cymevel.Mercenary2.UI.Logic
{
	/// <summary>
	/// HUD面板逻辑类
	/// </summary>
	public class LJUILogicHud : LJUILogic
	{		
		private LJUIPanelHud _hudPanel = null;
		
		public LJUILogicHud (byte id, LJUIPanel panel) : base(id, panel)
		{
		}
		
		protected override bool Initial ()
		{
			if (base.Initial ())
			{
				Panel.AddMsgHandler (OnPanelMsgHandler);
				
				// Keeps the panel as its concrete HUD type. The cast throws if Initial runs with
				// another panel type.
				_hudPanel = (LJUIPanelHud)Panel;
				return true;
			}
			return false;
		}
		
		private void OnPanelMsgHandler (object obj)
		{
			if (obj is LJUIDefine.PanelBaseMessage)
			{
				ProcessPanelBaseMessage ((LJUIDefine.PanelBaseMessage)obj);
			}
			else if (obj is string)
			{
				string messageArg = (string)obj;
				ProcessPanelMessage (messageArg);
			}
		}
		
		
		private void ProcessPanelBaseMessage (LJUIDefine.PanelBaseMessage message)
		{
			switch (message)
			{
				case LJUIDefine.PanelBaseMessage.PanelShow:
					{
						if (LJGlobal.isGuider && LJGlobal.guiderTargetObj != null)
						{
							LJGame.Instance.SendMessage (this, MsgTarget.Guide, new LJMsgGuiderSetScreen (LJGlobal.guiderTargetObj.transform, false));
						}
					}
					break;
				case LJUIDefine.PanelBaseMessage.PanelHide:
					break;
			}
		}
		
		private void ProcessPanelMessage (string message)
		{
			// Any string other than the two button events does nothing.
			if (message.CompareTo ("HeadBtnClickEvent") == 0)
			{
				OnHeadBtnClick ();
			} 
			else if (message.CompareTo ("ChatBtnClickEvent") == 0)
			{
				OnChatBtnClick ();
			}
		}
		
		private void OnHeadBtnClick()
		{	
			// Head button clicks are ignored while the anti-aliasing toggle differs from its last
			// recorded value.
			if(LJPlayerSetting.Instance.ToggleAniAliasing != LJPlayerSetting.Instance.lastAniAliasing)
			{
				return;	
			}	
			
			LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg ();
			
			arg.IsModel = true;
			arg.IsCloseAuto = false;
			
			// The panel id is narrowed to byte before being widened to ushort, so only its low 8
			// bits reach the message.
			LJGame.Instance.SendMessage (this, MsgTarget.UI, new LJMsgUIShow ((ushort)(byte)LJUIDefine.PanelId.CharState, arg));
		}
		
		private void OnChatBtnClick()
		{
			LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg ();
			arg.IsModel = true;
			arg.IsCloseAuto = false;
			// Unlike the character panel, chat opens over a blurred background.
			arg.IsShowBlurBg = true;
			
			LJGame.Instance.SendMessage (this, MsgTarget.UI, new LJMsgUIShow ((ushort)(byte)LJUIDefine.PanelId.Chat, arg));
		}
	}
}
