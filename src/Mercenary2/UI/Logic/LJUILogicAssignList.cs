/*
 * Drives the alliance reward assignment list. Each time the panel is shown, it requests the goods
 * info with refresh plus the equipment and item configs. The first chapter-data reply either hides
 * the panel when there are no goods, or triggers a second query that is used only for its
 * NextAssignTime; queryTime counts these two replies. Once both replies and both configs are in,
 * the remaining goods and the countdown are passed to the panel. Hiding, whether automatic or
 * after an empty reply, returns to the chapter list panel.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Message;
using System;
using System.Collections.Generic;
using System.Timers;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
	public class LJUILogicAssignList : LJUILogic
	{
		private LJPDtAllianceTuitu pdt;
		
		private LJUIPanelAssignList listPanel;

		private LJDtEquipCfg _equipCfg = null;
		private LJDtPItemCfg _itemCfg = null;

		/// <summary>
		/// Counts chapter-data replies since the last show; OnQueryData resets it to 0, and the
		/// list is filled only when it reaches 2.
		/// </summary>
		private int queryTime = 0;

		public LJUILogicAssignList (byte id, LJUIPanel panel)
			: base (id, panel)
		{
		}
		
		protected override bool Initial ()
		{
			if (base.Initial ()) {
				Panel.AddMsgHandler (this.OnPanelMsgHandler); 
				listPanel = Panel as LJUIPanelAssignList;

				return true;
			}
			
			return false;
		}
		
		void OnPanelMsgHandler (System.Object obj)
		{
			if (obj is LJUIDefine.PanelBaseMessage) {
				ProcessPanelBaseMessage ((LJUIDefine.PanelBaseMessage)obj);
			} else if (obj is string) {
				string msg = (string)obj;
				ProcessPanelMessage (msg);
			}
		}

		private void ProcessPanelBaseMessage (LJUIDefine.PanelBaseMessage message)
		{
			switch (message) {
			case LJUIDefine.PanelBaseMessage.PanelShow:
				OnQueryData ();
				break;
			case LJUIDefine.PanelBaseMessage.PanelHide:
				break;
			case LJUIDefine.PanelBaseMessage.PanelAutoHide:
				HidePanel();
				break;
			}
		}
		
		private void HidePanel()
		{
			LJGame.Instance.SendMessage (this, MsgTarget.UI,
			                             new LJMsgUIHide ((byte)LJUIDefine.PanelId.AssginList));
			LJUIUtils.Instance.ShowPanel ((byte)LJUIDefine.PanelId.AllianceTuituList, true, true,false);
		}

		private void ProcessPanelMessage (string message)
		{
			switch (message) {
			case "assginGoodEvent":
				OnAssginBtnClick ();
				break;
			}
		}

		private void OnQueryData ()
		{
			queryTime = 0;
			LJDtQueryParam queryParamTuitu = new LJDtAllianceTuitu.QPAllianceTuituGoodInfo();
			queryParamTuitu.Refresh = true;
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
				new LJMsgDtQuery(LJDataGlobal.IdDtAllianceTuitu, OnDataQuery, queryParamTuitu));

			LJGame.Instance.SendMessage (this, MsgTarget.Data,
			                             new LJMsgDtQuery (LJDataGlobal.IdDtCfgEquipment, OnDataQuery, new LJData.QPAll ()));
			LJGame.Instance.SendMessage (this, MsgTarget.Data,
			                             new LJMsgDtQuery (LJDataGlobal.IdDtCfgItem, OnDataQuery, new LJData.QPAll ()));
		}

		private void OnQueryNextAssignTime () 
		{
			LJDtQueryParam queryParamTuitu = new LJDtAllianceTuitu.QPAllianceTuitu();
			queryParamTuitu.Refresh = true;
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
				new LJMsgDtQuery(LJDataGlobal.IdDtAllianceTuitu, OnDataQuery, queryParamTuitu));
		}

		private void OnDataQuery (LJData data)
		{
			if (data is LJDtAllianceTuitu) {
				queryTime ++;
				// The first reply carries the goods and is kept. The second comes from
				// OnQueryNextAssignTime and contributes only its NextAssignTime, which is copied
				// onto the first.
				if(queryTime == 1)
				{
					pdt = (data as LJPDtAllianceTuitu);
					//no reward
					if(pdt.GoodsInfo == null || pdt.GoodsInfo.Count == 0)
					{
						HidePanel();
						return;
					}
					OnQueryNextAssignTime();
				}
				else
				{
					LJPDtAllianceTuitu pdt2 = data as LJPDtAllianceTuitu;
					pdt.NextAssignTime = pdt2.NextAssignTime;
				}

			}

			if (data is LJDtEquipCfg) {
				_equipCfg = data as LJDtEquipCfg;
			}
			if (data is LJDtPItemCfg) {
				_itemCfg = data as LJDtPItemCfg;
			}

			// The fill runs on whichever awaited reply arrives last: either the second chapter
			// reply or a config reply that comes after it. Configs kept from an earlier show
			// already count as present.
			if (pdt != null && _equipCfg != null && _itemCfg != null && queryTime == 2) {
				FillAllRewardInfos ();
			}
		}

		void FillAllRewardInfos ()
		{
			int time = -1;

			// The countdown is the whole number of seconds from server time to NextAssignTime,
			// truncated by the int cast. For example, 90.7 s gives 90, and a time already past
			// gives a negative value.
			DateTime nextTime = pdt.NextAssignTime;
			//倒计时的时间
			time = (int)(nextTime - LJTime.ServerTime).TotalSeconds;

			// Goods with RemainNum 0 are removed from the stored list itself, and only goods with
			// RemainNum above 0 are copied into the list sent to the panel; with none left, the
			// panel gets an empty list.
			pdt.GoodsInfo.RemoveAll(info => {
				return (info.RemainNum == 0);
			});

			List<LJAllianceWarGoodsInfo> infos = new List<LJAllianceWarGoodsInfo>();
			if (pdt.GoodsInfo != null && pdt.GoodsInfo.Count > 0) {

				//把剩0个的去掉
				foreach(LJAllianceWarGoodsInfo info in pdt.GoodsInfo)
				{
					if(info.RemainNum>0)
					{
						infos.Add(info);
					}
				}

				listPanel.FillData(infos,time,_equipCfg,_itemCfg);
			} else {
				listPanel.FillData(infos,time,_equipCfg,_itemCfg);
			}
		}

		private void OnAssginBtnClick ()
		{
			LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg ();
			arg.IsModel = true;
			arg.IsCloseAuto = true;
			LJMsgUIShow tipMsg = new LJMsgUIShow ((byte)LJUIDefine.PanelId.AssginGood, arg);
			// The list is hidden before the modal AssginGood panel is shown.
			LJUIUtils.Instance.HidePanel ((byte)LJUIDefine.PanelId.AssginList);
			LJGame.Instance.SendMessage (this, MsgTarget.UI, tipMsg);
		}
	}
}
