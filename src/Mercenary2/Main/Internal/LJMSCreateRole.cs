/*
 * Waits for the player to name a freshly created role. Entering registers a change handler on the
 * local player's data and shows the name panel as a modal that does not close itself. When a
 * change batch contains a rename result, the flow moves to the city.
 */
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.PanelManager;

namespace Cymevel.Mercenary2.Main.Internal
{
	/// <summary>
	/// 创建角色: 服务器登陆时建好的角色还没有名字, 名字面板提交改名, 改名结果回来后进城
	/// </summary>
	public class LJMSCreateRole : LJMainState
	{		
		public LJMSCreateRole()
		{
		}
		
		public override void Enter ()
		{
			LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));

			LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
			arg.IsModel = true;
			arg.IsCloseAuto = false;
			LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.Name, arg));
		}

		private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
		{
			foreach (LJDtOperationParam param in changeParams)
			{
				if (param is LJDtPlayer.OPCharRenameRes)
				{
					LJGame.Instance.SendMessage(this, MsgTarget.Main, new LJMsgMainChangeState { NextState = MainStateEnum.City });
					return;
				}
			}
		}

		public override void Leave ()
		{
			// Removes the same handler registered in Enter and hides the panel, so later
			// player-data changes no longer trigger a move.
			LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
			LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.Name));
		}

		public override void Update ()
		{
		}
	}
}
