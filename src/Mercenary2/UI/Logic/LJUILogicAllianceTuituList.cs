/*
 * Drives the alliance chapter list panel. On initialisation it requests the chapter state, the
 * alliance data, the player data and five config tables, and registers for changes to the chapter
 * data. Every reply lands in OnDataQuery. Only when all of them have arrived does
 * FillAllTuituInfos rebuild the per-chapter entries in the shared LJUIDataAllianceTuituData
 * singleton, merge the server state through FillServerData and mark the data ready. If the panel
 * is shown before that point, the request is remembered and served once the data is ready. A click
 * on a chapter either sends an open request, which comes back through OnTuituDataChange as a full
 * rebuild, or switches the UI to the fight for that chapter.
 */
using UnityEngine;
using System.Collections.Generic;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
	public class LJUILogicAllianceTuituList : LJUILogic
	{
		private LJUIPanelAllianceTuituList listPanel;

		/// <summary>
		/// Set at the end of FillAllTuituInfos; until then OnShow only records that a show was
		/// requested.
		/// </summary>
		private bool isDataOk = false;

		/// <summary>
		/// Records a show that came before the data was ready, so OnDataQuery pushes the data to
		/// the panel once every reply is in.
		/// </summary>
		private bool isDelayShow = false;

		private bool isDelayServer = false;

		/// <summary>
		/// Chapter state from the server, also stored on the shared UI data; FillServerData reads
		/// its war infos and its challenge counts.
		/// </summary>
		private LJPDtAllianceTuitu pdt;
		/// <summary>
		/// Alliance data; OnTuituClick checks its Contribution against a chapter's open cost.
		/// </summary>
		private LJPDtAlliance aPdt;
		/// <summary>
		/// This config reference and the ones below stay null until their replies arrive, and
		/// OnDataQuery waits for all of them.
		/// </summary>
		private LJDtMapCfg mapCfg = null;
		private LJDtMissionCfg missionCfg = null;
		private LJDtMonsterCfg monsterCfg = null;
		private LJDtMonsterTeamCfg monsterTeamCfg = null;
		private LJDtVipCfg vipCfg = null;
		private LJDtPlayerMe playerPdt = null;

		public LJUILogicAllianceTuituList (byte id, LJUIPanel panel)
			: base (id, panel)
		{
		}

		protected override bool Initial ()
		{
			if (base.Initial ()) {
				Panel.AddMsgHandler (this.OnPanelMsgHandler);
				
				listPanel = Panel as LJUIPanelAllianceTuituList;
				// This query and the alliance query below set Refresh, unlike the config and
				// player queries, which use plain parameters.
				LJDtQueryParam queryParam = new LJDtAllianceTuitu.QPAllianceTuitu();
				queryParam.Refresh = true;
				LJGame.Instance.SendMessage(this, MsgTarget.Data,
					new LJMsgDtQuery(LJDataGlobal.IdDtAllianceTuitu, OnDataQuery, queryParam));
				
				//1====> LJDtMapCfg*****
				LJGame.Instance.SendMessage(this, MsgTarget.Data,
					new LJMsgDtQuery(LJDataGlobal.IdDtCfgMap, OnDataQuery, new LJData.QPAll ()));
				//2====> LJDtMissionCfg*****
				LJGame.Instance.SendMessage(this, MsgTarget.Data,
					new LJMsgDtQuery(LJDataGlobal.IdDtCfgMission, OnDataQuery, new LJData.QPAll ()));
				//3====》 LJDtMonsterCfg*****
				LJGame.Instance.SendMessage(this, MsgTarget.Data,
					new LJMsgDtQuery(LJDataGlobal.IdDtCfgMonster, OnDataQuery, new LJData.QPAll ()));
				//4====》 LJDtMonsterTeamCfg*****
				LJGame.Instance.SendMessage(this, MsgTarget.Data,
					new LJMsgDtQuery(LJDataGlobal.IdDtCfgMonsterTeam, OnDataQuery, new LJData.QPAll ()));
				//5====》 LJDtVipCfg*****
				LJGame.Instance.SendMessage(this, MsgTarget.Data,
					new LJMsgDtQuery(LJDataGlobal.IdDtCfgVip, OnDataQuery, new LJData.QPAll ()));
				//6====》 LJDtPlayerMe*****
				LJGame.Instance.SendMessage(this, MsgTarget.Data,
					new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtPlayer.QPBase ()));

				LJDtQueryParam queryParam2 = new LJDtAlliance.QPAllianceAfter();
				queryParam2.Refresh = true;
				LJGame.Instance.SendMessage(this, MsgTarget.Data,
					new LJMsgDtQuery(LJDataGlobal.IdDtAlliance, OnDataQuery, queryParam2));

				// When an open request succeeds, this handler rebuilds the list; see
				// OnTuituDataChange.
				LJGame.Instance.SendMessage(this, MsgTarget.Data,
					new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtAllianceTuitu, this.OnTuituDataChange));

				return true;
			}
			
			return false;
		}

		void OnPanelMsgHandler (System.Object obj)
		{
			// Panel lifecycle events arrive as PanelBaseMessage values and button clicks arrive as
			// string names; any other object is ignored.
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
				// On show, the two alliance war panels are hidden before the list is either filled
				// or deferred.
				LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.AllianceWarAll);
				LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.AllianceWarTuitu);
				OnShow();
				break;
			case LJUIDefine.PanelBaseMessage.PanelHide:
				break;
			case LJUIDefine.PanelBaseMessage.PanelAutoHide:
				break;
			}
		}
		
		private void ProcessPanelMessage (string message)
		{
			if (message.Equals ("RuleBtnClickEvent")) {
				OnDetailBtnClick ();
			} 
			else if (message.Equals ("CheckAssignBtnClickEvent"))
			{
				OnShowAssignLog();
			}
			else if (message.Equals ("CloseBtnClickEvent"))
			{
				// Closing hides the AllianceWarList panel and returns to the alliance panel.
				LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.AllianceWarList);
				LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.Alliance, true, false,true);
			}
			else if (message.Equals ("AllianceTuituClickEvent"))
			{
				OnTuituClick();
			}
			else if (message.Equals ("AllianceDropClickEvent"))
			{
				OnTuituDropClick();
			}
		}

		void OnShow()
		{
			if (!isDataOk) {
				isDelayShow = true;
			} else {
				listPanel.SetData(LJUIDataAllianceTuituData.Instance);
			}
		}
		
		private void OnDataQuery (LJData data)
		{
			// Each reply type is kept in its own field; the chapter and alliance replies are also
			// placed on the shared UI data for the panel.
			if (data is LJDtAllianceTuitu) {
				LJUIDataAllianceTuituData.Instance.TuituPdt = pdt = (data as LJPDtAllianceTuitu);
				
			} else if (data is LJDtMapCfg) {
				mapCfg = data as LJDtMapCfg;
			} else if (data is LJDtMissionCfg) {
				missionCfg = data as LJDtMissionCfg;
			} else if (data is LJDtMonsterCfg) {
				monsterCfg = data as LJDtMonsterCfg;
			} else if (data is LJDtMonsterTeamCfg) {
				monsterTeamCfg = data as LJDtMonsterTeamCfg;
			} else if (data is LJDtAlliance) {
				LJUIDataAllianceTuituData.Instance.AlliancePdt = aPdt = (data as LJPDtAlliance);
			} else if (data is LJDtVipCfg) {
				vipCfg = data as LJDtVipCfg;
			} else if (data is LJDtPlayerMe) {
				playerPdt = data as LJDtPlayerMe;
			}

			// This runs on whichever reply arrives last; if the panel was already shown and
			// waiting, the data is pushed right after the rebuild.
			if (mapCfg != null && missionCfg != null && monsterCfg != null 
			    && monsterTeamCfg != null && aPdt != null && vipCfg != null && playerPdt != null && pdt != null && aPdt != null) {
				FillAllTuituInfos();
				if(isDelayShow)
				{
					listPanel.SetData(LJUIDataAllianceTuituData.Instance);
				}
			}
		}

		/// <summary>
		/// Builds one entry per map of type AllianceTuitu, keyed by its map tab id, with each
		/// chapter first marked closed at zero progress. FillServerData then opens and fills the
		/// chapters the server reports, and only after that is isDataOk set. The dictionary and the
		/// player info are new objects on every call, so a rebuild starts from scratch.
		/// </summary>
		void FillAllTuituInfos ()
		{
			// init alliance tuitu
			LJUIDataAllianceTuituData.Instance.AllianceTuituInfos = new Dictionary<int, AllianceTuituInfo> ();
			LJUIDataAllianceTuituData.Instance.PlayerInfo = new AllianceTuituPlayerInfo();

			List<int> tabIds = mapCfg.GetTabKeys ();
			for (int i = 0; i < tabIds.Count; i++) {
				LJDtMapTab mapTab = null;
				int tabId = tabIds [i];
				mapTab = mapCfg.GetTab (tabId) as LJDtMapTab;
				if (mapTab != null) {
					if(mapTab.MapType == (byte)LJMapType.AllianceTuitu)
					{
						AllianceTuituInfo info = new AllianceTuituInfo();
						info.IsOpen = false;
						info.TotalProcess = 0;
						info.Drops = new List<DropInfo>();
						info.DropItems = new List<DropInfo>();
						// MapShowItem ids fill Drops and DropItems ids fill DropItems. In both
						// loops an id found as equipment is added as equipment even if it is also
						// an item, and an id found as neither is skipped.
						List<int> dropItems = mapTab.MapShowItem;
						for (int j = 0; j < dropItems.Count; j++) {
							int itemId = dropItems[j];
							LJDtEquipTab equipTab = LJUIUtils.Instance.GetEquipTab(itemId);
							LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(itemId);
							if(equipTab !=null)
							{
								DropInfo equip = new DropInfo();
								equip.Tab = equipTab;
								info.Drops.Add(equip);
							}
							else if(itemTab !=null)
							{
								DropInfo item = new DropInfo();
								item.Tab = itemTab;
								info.Drops.Add(item);
							}
						}
						dropItems = mapTab.DropItems;
						for (int j = 0; j < dropItems.Count; j++) {
							int itemId = dropItems[j];
							LJDtEquipTab equipTab = LJUIUtils.Instance.GetEquipTab(itemId);
							LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(itemId);
							if(equipTab !=null)
							{
								DropInfo equip = new DropInfo();
								equip.Tab = equipTab;
								info.DropItems.Add(equip);
							}
							else if(itemTab !=null)
							{
								DropInfo item = new DropInfo();
								item.Tab = itemTab;
								info.DropItems.Add(item);
							}
						}
						
						info.TuituUI = new TuituUIData();
						info.TuituUI.Name = mapTab.MapName;
						info.TuituUI.BossIcon = mapTab.Icon;

						info.RewardPass7 = mapTab.RewardNumber;

						info.OpenCost = mapTab.OpenCost;
						info.ResetCost= mapTab.ResetCost;
						
						LJUIDataAllianceTuituData.Instance.AllianceTuituInfos.Add(tabId, info);
					}
				}
			}

			FillServerData ();
			isDataOk = true;
		}

		/// <summary>
		/// Applies the server state in two passes. The first pass marks each chapter the server
		/// lists as open and fills in its progress, counts and times. The second pass sets CanOpen
		/// on every chapter that is still closed, based on the predecessor named in its LastMap.
		/// </summary>
		void FillServerData()
		{
			List<LJAllianceWarInfo> warInfos = pdt.AllianceWarInfos;
			
			foreach (LJAllianceWarInfo warInfo in warInfos) {
				AllianceTuituInfo tuituInfo = null;
				// War infos whose ChapterId is not a tuitu map in the config are ignored.
				if(LJUIDataAllianceTuituData.Instance.AllianceTuituInfos.TryGetValue(warInfo.ChapterId,out tuituInfo))
				{
					tuituInfo.AllianceInfo = warInfo;
					tuituInfo.IsOpen = true;
					float m_progess = 0.0f;
					long m_totalhp = 0;
					tuituInfo.TotalProcess = CalculateTuituProcess(warInfo.ChapterId,warInfo.CurMissionId,(ushort)warInfo.CurFrag,warInfo.CurFragRemainHp,out m_progess, out m_totalhp);
					tuituInfo.CurMissionId = warInfo.CurMissionId;
					tuituInfo.CurRound = warInfo.CurFrag; 
					tuituInfo.CurMissionProgress = m_progess;
					tuituInfo.CurMissionTotalHp = m_totalhp;
					tuituInfo.OpenTime = warInfo.OpenTime;
					// A chapter with no recorded challenges counts as 0.
					if(pdt.ChallengeTimes != null && pdt.ChallengeTimes.ContainsKey(warInfo.ChapterId))
					{
						tuituInfo.ChallengeTimes = pdt.ChallengeTimes[warInfo.ChapterId];
					}
					else
					{
						tuituInfo.ChallengeTimes = 0;
					}
					// The max challenge count comes from the VIP row for the player's VIP level;
					// if no such row exists, MaxChallTimes is left untouched.
					LJDtVipTab vipTab = vipCfg.GetTab((byte)(int)playerPdt.VipLevel) as LJDtVipTab;
					if(vipTab != null)
					{
						tuituInfo.MaxChallTimes = vipTab.AllianceChallengeTimes;
					}
				}
			}

			foreach (KeyValuePair<int, AllianceTuituInfo> pair in LJUIDataAllianceTuituData.Instance.AllianceTuituInfos) {
				AllianceTuituInfo tuituInfo = pair.Value;
				if(!tuituInfo.IsOpen)
				{
					LJDtMapTab mapTab = mapCfg.GetTab(pair.Key) as LJDtMapTab;
					if(mapTab != null)
					{
						// A chapter whose LastMap is empty, or whose first LastMap entry is 0, has
						// no predecessor and gets CanOpen true.
						if(mapTab.LastMap.Count > 0 && mapTab.LastMap[0] != 0)
						{
							mapTab = mapCfg.GetTab(mapTab.LastMap[0]) as LJDtMapTab;
							AllianceTuituInfo lastInfo = null;
							if(mapTab != null && LJUIDataAllianceTuituData.Instance.AllianceTuituInfos.TryGetValue((int)mapTab.MapId, out lastInfo))
							{
								// The predecessor counts as passed only when its current-mission
								// progress from CalculateTuituProcess is exactly 1. If the
								// predecessor's tab or entry is missing, CanOpen is left
								// untouched.
								bool isPassed = lastInfo.CurMissionProgress == 1f;
								if(lastInfo.IsOpen && isPassed)
								{
									tuituInfo.CanOpen = true;
								}
								else
								{
									tuituInfo.CanOpen = false;
								}
							}
						}
						else
						{
							tuituInfo.CanOpen = true;
						}
					}
				}
			}
			
		}
		//计算关卡进度
		private float CalculateTuituProcess(int chapterId,int curMissionId,ushort curRound,long curLeftHp, out float curMissionProgress, out long tHp)
		{
			// Walks every mission of the chapter and every round (monster team) of each mission,
			// summing the health of up to five monsters per round. The HP counted as remaining is:
			// rounds after curRound in the current mission, all rounds of any mission whose id is
			// greater than curMissionId, and curLeftHp for the current round. Example: missions 10
			// and 11 with two 100 HP rounds each, curMissionId 10, curRound 0, curLeftHp 40. Total
			// is 400, remaining is 100 + 200 + 40 = 340, so chapter progress is 60 / 400 = 0.15.
			float progress = 0.0f;
			long curTotalHp = 0;
			long curRemainHp = 0;

			long missionTotalHp = 0;//关卡总血量
			long missionCurRemainHp = 0;//当前关卡剩余
			long missionRoundRemainHp = 0;//当前关卡波次剩余
			if (mapCfg != null && missionCfg != null && monsterCfg != null && monsterTeamCfg != null) {
				LJDtMapTab chapter = mapCfg.GetTab(chapterId) as LJDtMapTab;
				if (chapter != null) {
					bool isBeforeMission = false;
					bool isBeforeRound = false;

					List<ushort> missionIds = chapter.MissionId;
					// Once a mission id above curMissionId has been seen, isBeforeMission stays
					// true for every later mission in the list.
					for (ushort i = 0; i < missionIds.Count; i++) {
						if (curMissionId < missionIds [i]) {
							isBeforeMission = true;
						}
						LJDtMissionTab missionTab = missionCfg.GetTab (missionIds [i]) as LJDtMissionTab;
						if (missionTab != null) {
							List<ushort> roundIds = missionTab.MonsterGroupID;
							for (ushort j = 0; j < roundIds.Count; j++) {
								
								// curRound is compared with the zero-based round index, so rounds
								// up to and including curRound are not counted as remaining; the
								// current round's remainder is added afterwards as curLeftHp.
								if (curMissionId == missionIds [i] && j > curRound) {
									isBeforeRound = true;
								} else {
									isBeforeRound = false;
								}
								
								LJDtMonsterTeamTab monsterTeam = monsterTeamCfg.GetTab (roundIds [j]) as LJDtMonsterTeamTab;
								if (monsterTeam != null) {
									long beforeTotal = curTotalHp;
									// A monster id of 0 or below marks an empty slot and adds
									// nothing.
									if (monsterTeam.Monster1 > 0) {
										curTotalHp += GetMonsterTotalHp(monsterTeam.Monster1);
									}
									if (monsterTeam.Monster2 > 0) {
										curTotalHp += GetMonsterTotalHp(monsterTeam.Monster2);
									}
									if (monsterTeam.Monster3 > 0) {
										curTotalHp += GetMonsterTotalHp(monsterTeam.Monster3);
									}
									if (monsterTeam.Monster4 > 0) {
										curTotalHp += GetMonsterTotalHp(monsterTeam.Monster4);
									}
									if (monsterTeam.Monster5 > 0) {
										curTotalHp += GetMonsterTotalHp(monsterTeam.Monster5);
									}
									// addHp is this round's total, which feeds the three running
									// sums below.
									long addHp = curTotalHp - beforeTotal;
									
									if (isBeforeRound || isBeforeMission) {
										curRemainHp += addHp;
									}

									if(curMissionId == missionIds [i])
									{
										missionTotalHp += addHp;
									}

									if(isBeforeRound)
									{
										missionRoundRemainHp += addHp;
									}
								}
							}
						}
					}
				}
			}

			curRemainHp += curLeftHp;

			// A chapter that cannot be resolved, or has no HP, gives a total of 0 and a progress
			// of 0.
			if (curTotalHp == 0) {
				progress = 0;
			} else {
				progress = (curTotalHp - curRemainHp) / (float)curTotalHp;
			}

			// Progress within the current mission uses only that mission's rounds. In the example
			// above, missionTotalHp is 200 and missionRoundRemainHp is 100, giving 1 - (100 + 40)
			// / 200 = 0.3, and tHp returns 200.
			curMissionProgress = 1 - (missionRoundRemainHp + curLeftHp)/(float)missionTotalHp;

			tHp = missionTotalHp;
			return progress;
		}

		/// <summary>
		/// Returns the monster's Health, or 0 when the monster config or its row is missing, so
		/// unknown monsters add nothing to the totals.
		/// </summary>
		long GetMonsterTotalHp(int monsterId)
		{
			long hp = 0;

			if (monsterCfg != null) {
				LJDtMonsterTab monsterTab = monsterCfg.GetTab(monsterId) as LJDtMonsterTab;
				if(monsterTab != null)
				{
					hp += (long)monsterTab.Health;
				}
			}

			return hp;
		}
		
		void UpdateTuituInfo (int chapterId)
		{
		}
		
		/// <summary>
		/// Acts on the chapter selected in the shared UI data. A closed chapter with CanOpen is
		/// opened only if the alliance contribution covers OpenCost; otherwise a tip is shown. A
		/// closed chapter without CanOpen does nothing. An open chapter enters battle.
		/// </summary>
		void OnTuituClick ()
		{
			int id = LJUIDataAllianceTuituData.Instance.SelChapterId;
			LJDtMapTab tab = mapCfg.GetTab(id) as LJDtMapTab;
			
			Dictionary<int,AllianceTuituInfo> infos = LJUIDataAllianceTuituData.Instance.AllianceTuituInfos;
			AllianceTuituInfo info = null;
			if(infos.TryGetValue(id,out info)){
				if(!info.IsOpen)
				{
					if(info.CanOpen)
					{
						if(aPdt.Contribution >= info.OpenCost)
						{
							LJDtAllianceTuitu.OPAllianceTuituOpen op = new LJDtAllianceTuitu.OPAllianceTuituOpen();
							op.ChapterId = id;
							LJGame.Instance.SendMessage(this, MsgTarget.Data,
								new LJMsgDtOperation(LJDataGlobal.IdDtAllianceTuitu, op));
						}
						else
						{
							LJUIUtils.Instance.ShowTipInfo(LJUIUtils.Instance.GetString("E_S3702"));
						}
					}
				}
				else
				{
					// Entry is blocked with a tip naming the PreMap map when that map is not
					// passed and its tab exists; if the tab is missing, entry goes ahead.
					bool isPass = LJMapManager.Instance.CheckMapIsPass(tab.PreMap);
					if(!isPass)
					{
						LJDtMapTab tab2 = mapCfg.GetTab(tab.PreMap) as LJDtMapTab;
						if(tab2 != null)
						{
							string content = LJUIUtils.Instance.GetString("E_C36",LJUIUtils.Instance.GetString(tab2.MapName));
		                    LJUIUtils.Instance.ShowTipInfo(content);
							return;
						}
					}

					// The flag is set on the shared fight data before ShortcutMap runs. After
					// that, the list and alliance panels are swapped for the map-pass and fight
					// panels.
					LJUIDataFight.Instance.IsBackToAlliance = true;
					
					LJMapManager.Instance.ShortcutMap(LJMapType.AllianceTuitu, id);
					LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.AllianceWarList);
					LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.Alliance);
					LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.AllianceMapPass, false, false, false);
					LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.Fight, false, false, false);
				}
			}


		}

		void OnTuituDropClick ()
		{
			LJUIUtils.Instance.ShowPanel ((byte)LJUIDefine.PanelId.AllianceTuituRewardList, true, true,false);
		}

		void OnTuituDataChange (LJData data, List<LJDtOperationParam> changeParams)
		{
			// Only an OPAllianceTuituOpenRes change triggers a rebuild. The rebuild reuses the
			// stored configs and the stored pdt, then refreshes the panel, and one rebuild runs
			// for each matching param in the list.
			if (data is LJDtAllianceTuitu) {
				foreach (LJDtOperationParam param in changeParams) {
					if (param is LJDtAllianceTuitu.OPAllianceTuituOpenRes) {

						FillAllTuituInfos ();
						listPanel.SetData(LJUIDataAllianceTuituData.Instance);
					}
				}
			}
		}

		void OnShowAssignLog()
		{
			LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.AssginLog,true,true,false);
		}

		/// <summary>
		/// Ons the detail btn click.
		/// </summary>
		void OnDetailBtnClick ()
		{         
			// The tip type is set on the shared sign data before the WordsTips panel is requested
			// as a modal that closes automatically.
			LJUIDataSign.Instance.wordsTipsType = WordsTipsType.AllianceRuleTips;
			LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg ();
			arg.IsModel = true;  
			arg.IsCloseAuto = true;  
			LJMsgUIShow tipMsg = new LJMsgUIShow ((byte)LJUIDefine.PanelId.WordsTips, arg);  
			LJGame.Instance.SendMessage (this, MsgTarget.UI, tipMsg);   
		}
		
	}
}
