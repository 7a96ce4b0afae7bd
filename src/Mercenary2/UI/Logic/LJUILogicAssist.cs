/*
 * Runs the assist panel's maintenance notice. When the panel shows, it queries the player record
 * and game info and subscribes to player changes, then drops the subscription on hide. Query
 * results fill in the notice URL, whether the notice is clickable and the coming maintenance time.
 * Once both the time and the URL are known, the panel is told how many seconds remain, and a later
 * maintenance change refreshes that. The string 'GameWillMainItentance' from the panel opens the
 * notice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;

using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
namespace Cymevel.Mercenary2.UI.Logic
{
	/// <summary>
	/// 游戏辅助功能面板逻辑类
	/// </summary>
	public class LJUILogicAssist : LJUILogic
	{
		private string noticeUrl;
		private bool noticeCickState;
		
		private LJMaintenanceTime willMaintenanceTime;
		
		public LJUILogicAssist (byte id, LJUIPanel panel) : base(id, panel)
		{
		}
		
		protected override bool Initial ()
		{
			if (base.Initial ())
			{
				Panel.AddMsgHandler (OnPanelMsgHandler);
				
				return true;
			}
			return false;
		}
		
		private void OnPanelMsgHandler (object obj)
		{
			// Panel base messages drive the subscription and plain strings are button events. Any
			// other object is ignored.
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
			if (message == LJUIDefine.PanelBaseMessage.PanelShow)
			{
								
				if (LJGlobal.isGuider && LJGlobal.guiderTargetObj != null)
				{
					LJGame.Instance.SendMessage (this, MsgTarget.Guide, new LJMsgGuiderSetScreen (LJGlobal.guiderTargetObj.transform, false));
				}
				
				LJGame.Instance.SendMessage (this, MsgTarget.Data, new LJMsgDtQuery (LJDataGlobal.IdDtPlayerMe, OnDataQueried, new LJDtQueryParam[]{new LJDtPlayer.QPBase ()}));
				LJGame.Instance.SendMessage (this, MsgTarget.Data, new LJMsgDtQuery (LJDataGlobal.IdDtGameInfo, OnDataQueried, new LJDtQueryParam[]{new LJData.QPAll ()}));
				
				// Each show adds this handler and each hide removes it, so shows and hides need to
				// pair to keep exactly one registered.
				LJGame.Instance.SendMessage (this, MsgTarget.Data, new LJMsgDtAddChangeHandler (LJDataGlobal.IdDtPlayerMe, OnDataChange));
				
				if (Panel is LJUIPanelAssist)
				{
					((LJUIPanelAssist)Panel).CheckActivityRedDotState ();
				}
			}
			else if (message == LJUIDefine.PanelBaseMessage.PanelHide)
			{
				LJGame.Instance.SendMessage (this, MsgTarget.Data, new LJMsgDtDelChangeHandler (LJDataGlobal.IdDtPlayerMe, OnDataChange));
			}
		}
		
		private void OnDataQueried (LJData data)
		{
			if (data is LJDtGameInfo)
			{
				LJDtGameInfo _msg = (data as LJDtGameInfo);
				noticeUrl = _msg.MaintenanceWillNoticeUrl;
				// Only a state of 1 makes the notice clickable.
				noticeCickState = _msg.MaintenanceWillNoticeState == 1;
			}
			if (data is LJDtPlayerMe)
			{
				LJDtPlayerMe _msg = (data as LJDtPlayerMe);
				willMaintenanceTime = _msg.maintenanceTime;
			}
			// The two queries may answer in either order. The check runs once both the maintenance
			// time and the URL have been stored.
			if (willMaintenanceTime != null && noticeUrl != null)
			{//预告通知控制
				checkMainItentanceState ();
			}
		}
		
		private void OnDataChange (LJData data, List<LJDtOperationParam> changeParams)
		{
			if (data is LJDtPlayerMe)
			{
				for (int i = 0; i < changeParams.Count; ++i)
				{
					LJDtOperationParam op = changeParams [i];
					// Ignored until game info has supplied the URL.
					if (op is LJDtPlayerMe.OPMaintenanceRes && noticeUrl != null)
					{
						LJDtPlayerMe.OPMaintenanceRes opr = op as LJDtPlayerMe.OPMaintenanceRes;
						willMaintenanceTime = opr.Res.MaintenanceTime;
						checkMainItentanceState ();
					}
				}
			}
		}
		
		private void checkMainItentanceState ()
		{
			if (willMaintenanceTime != null)
			{
				DateTime? willMaintenanceft = willMaintenanceTime.Time;
				if (!willMaintenanceft.HasValue)
				{
					return;
				}
				DateTime willMaintenance = (DateTime)willMaintenanceft;
				// Seconds until maintenance, negative once it has passed. Maintenance at 12:00
				// with a server time of 11:30 gives 1800.
				int time = (int)(willMaintenance - LJTime.ServerTime).TotalSeconds;
				LJUIPanelAssist assist = (LJUIPanelAssist)Panel;
				assist.ShowMainItentanceBtn (time);
			}
		}
		
		private void ProcessPanelMessage (string message)
		{
			switch (message)
			{
				//公告预告点击事件
                case "GameWillMainItentance":
                    OnShowNotice();
					break;
			}
		}
		
		private void OnShowNotice ()
		{
			if (noticeCickState)
			{
				LJUIDataGameNotice.Instance.ShowGameWillMainItentanceNotice (noticeUrl);
			}
		}
	}
}
