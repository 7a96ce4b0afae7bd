/*
 * Client-side alliance data that turns alliance query and change parameters into network requests
 * and applies the server replies to local state. The constructor maps each parameter type to one
 * of two Part handlers: one for the flow before the player joins (listing, joining, creating,
 * searching) and one for actions inside an alliance. Query and Change send requests through
 * netMgr. SetQueryResult and SetChangeResult take the replies, update shared fields such as
 * _allianceInfos and _allianceData, then notify listeners. SetNetManager must be called before any
 * Query or Change, because every request path dereferences netMgr.
 */
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data.Net;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
	/// <summary>
	/// Implements the network and protected-data interfaces by forwarding each public entry point
	/// to the inherited implementation of LJDtAlliance.
	/// </summary>
	public class LJPDtAlliance : LJDtAlliance, LJIPDtNet, LJIProtectedData
	{
		/// <summary>
		/// Each request type and its matching result type map to the same Part, so the Part that
		/// sends a request also handles its reply.
		/// </summary>
		public LJPDtAlliance ()
		{
			PartAllianceBeftor part1 = new PartAllianceBeftor(this);// 公会搜索   
			parts[typeof(QPAllianceBefor)] = part1;
			parts[typeof(OPAllianceBeforRes)] = part1;
			parts[typeof(OPAllianceJoin)] = part1;
			parts[typeof(OPAllianceJoinRes)] = part1;
			parts[typeof(OPAllianceCreate)] = part1;
			parts[typeof(OPAllianceCreateRes)] = part1;
			parts[typeof(OPAllianceSearch)] = part1;
			parts[typeof(OPAllianceSearchRes)] = part1;

			PartAllianceAfter part2 = new PartAllianceAfter(this);// 进了公会后相关逻辑  
			parts[typeof(QPAllianceAfter)] = part2;
			parts[typeof(OPAllianceAfterRes)] = part2;
			parts[typeof(OPAllianceGetRequestList)] = part2;
			parts[typeof(OPAllianceGetRequestListRes)] = part2;
			parts[typeof(OPAllianceProcessJoin)] = part2;
			parts[typeof(OPAllianceProcessJoinRes)] = part2;
			parts[typeof(OPAllianceSetting)] = part2;
			parts[typeof(OPAllianceSettingRes)] = part2;
			parts[typeof(OPAllianceSetNotice)] = part2;
			parts[typeof(OPAllianceSetNoticeRes)] = part2;
 			parts[typeof(OPAllianceDisband)] = part2;
			parts[typeof(OPAllianceDisbandRes)] = part2;
			parts[typeof(OPAllianceQuit)] = part2;
			parts[typeof(OPAllianceQuitRes)] = part2;
			parts[typeof(OPAllianceKick)] = part2;
			parts[typeof(OPAllianceKickRes)] = part2;
			parts[typeof(OPAllianceHandOver)] = part2;
			parts[typeof(OPAllianceHandOverRes)] = part2;
			parts[typeof(OPAllianceWorship)] = part2;
			parts[typeof(OPAllianceWorshipRes)] = part2;
			parts[typeof(OPAllianceWorshipReward)] = part2;
			parts[typeof(OPAllianceWorshipRewardRes)] = part2;
			parts[typeof(OPAlliancePresbyter)] = part2; //长老任免考查
			parts[typeof(OPAlliancePresbyterRes)] = part2;
		}

		/// <summary>
		/// Must run before Query or Change, because every Part sends through alli.netMgr without a
		/// null check.
		/// </summary>
		public void SetNetManager(LJNetManager netMgr){
			this.netMgr = netMgr;
		}
		/// <summary>
		/// The four entry points below only forward to the inherited implementations. Query and
		/// Change lead to requests being sent, while SetQueryResult and SetChangeResult apply the
		/// replies.
		/// </summary>
		public void Query (List<LJDtQueryParam> queryParams, DataQueryHandler queryHandler)
		{
			QueryImp (queryParams, queryHandler);
		}
		public void SetQueryResult (List<LJDtOperationParam> operationParams)
		{
			SetQueryResultImp (operationParams);
		}
		public void Change (List<LJDtOperationParam> operationParams)
		{
			ChangeImp (operationParams);
		}
		public void SetChangeResult (List<LJDtOperationParam> operationParams)
		{
			SetChangeResultImp (operationParams);
		}
		
		public void AddChangeHandler (DataChangeHandler handler)
		{
			AddChangeHandlerImp (handler);
		}
		
		public void DelChangeHandler (DataChangeHandler handler)
		{
			DelChangeHandlerImp (handler);
		}
		
		/// <summary>
		/// Handles the flow before the player belongs to an alliance: fetching the alliance list,
		/// joining, creating and searching.
		/// </summary>
		protected class PartAllianceBeftor:LJData.Part
		{ 
			public PartAllianceBeftor (LJData data):base(data)
			{
			}
			
			protected override void QueryImp (LJDtQueryParam param)
			{
				// data is the LJData passed to the constructor, and the cast gives access to
				// netMgr and the alliance fields.
				LJPDtAlliance alli = data as LJPDtAlliance; 
				
				// Only QPAllianceBefor triggers a request, and any other query parameter routed
				// here is ignored.
				if (param is QPAllianceBefor) {
					LJNetReqAllianceGetInfos req = new LJNetReqAllianceGetInfos ();
					alli.netMgr.SendRequest (req);
				} 
			}
			
			protected override void SetQueryResultImp (LJDtOperationParam param)
			{
				LJPDtAlliance alli = data as LJPDtAlliance;
				if (param is OPAllianceBeforRes) {
					OPAllianceBeforRes res = param as OPAllianceBeforRes;
					// A null list leaves the previous _allianceInfos untouched, but listeners are
					// still notified below. Otherwise the list is replaced as a whole: a reply
					// with 3 infos leaves exactly those 3, whatever was cached before.
					if (res.Res.AllianceInfos != null) {
						alli._allianceInfos.Clear ();
						for (int i = 0; i < res.Res.AllianceInfos.Count; i++) {
							alli._allianceInfos.Add (res.Res.AllianceInfos [i]);
						}
					}
					OnSetQueryResult ();
				} 
			}
			
			protected override void ChangeImp (LJDtOperationParam param)
			{
				LJPDtAlliance alli = data as LJPDtAlliance;
				// The three checks are independent ifs, and each sends one request built from the
				// parameter's fields.
				if (param is OPAllianceJoin) {
					OPAllianceJoin res = param as OPAllianceJoin; 
					LJNetReqAllianceJoin req = new LJNetReqAllianceJoin ();
					req.AllianceId = res.AllianceId;
					alli.netMgr.SendRequest (req);
				} 
				
				if (param is OPAllianceCreate) { 
					// Sets a change-type label on a global singleton before the create request is
					// sent.
					UpsightSDK.Instance.lastDiaChangeType = "- guild creation";
					OPAllianceCreate res = param as OPAllianceCreate;
					LJNetReqAllianceCreate req = new LJNetReqAllianceCreate ();
					req.Name = res.Name; 
					req.LogoId = res.LogoId;
					alli.netMgr.SendRequest (req);
				} 
				 
				if (param is OPAllianceSearch) {
					OPAllianceSearch res = param as OPAllianceSearch; 
					LJNetReqAllianceSearch req = new LJNetReqAllianceSearch ();
					req.AllianceId = res.AllianceId;
					alli.netMgr.SendRequest (req);
				}
			}
			
			protected override void SetChangeResultImp (LJDtOperationParam param)
			{ 
				// Join, create and search replies change no local state and are only collected and
				// passed on. If param matches none of them, the list stays empty but
				// OnSetChangeResult still runs.
				List<LJDtOperationParam>  list = new List<LJDtOperationParam>();
		 
				if (param is OPAllianceJoinRes) {
					OPAllianceJoinRes res = param as OPAllianceJoinRes;
					list.Add (res);
				}
				
				if (param is OPAllianceCreateRes) {
					OPAllianceCreateRes res = param as OPAllianceCreateRes;
					list.Add (res);
				} 
				
				if (param is OPAllianceSearchRes) {
					OPAllianceSearchRes res = param as OPAllianceSearchRes;
					list.Add (res);
				}
				OnSetChangeResult (list);                   
			}
		}
		
		/// <summary>
		/// Handles actions available once the player is in an alliance: join requests, settings,
		/// notice, disband, quit, kick, hand-over, worship and elder appointment.
		/// </summary>
		protected class PartAllianceAfter:LJData.Part
		{
			public PartAllianceAfter (LJData data):base(data)
			{
			}
			
			protected override void QueryImp (LJDtQueryParam param)
			{
				LJPDtAlliance alli = data as LJPDtAlliance;
				// Fetches the full data of the player's own alliance, unlike the list that
				// QPAllianceBefor fetches.
				if (param is QPAllianceAfter) {
					LJNetReqAllianceGetData req = new LJNetReqAllianceGetData ();
					alli.netMgr.SendRequest (req);
				}
			}
			
			protected override void SetQueryResultImp (LJDtOperationParam param)
			{
				LJPDtAlliance alli = data as LJPDtAlliance;
				if (param is OPAllianceAfterRes) {
					OPAllianceAfterRes res = param as OPAllianceAfterRes;
					// Replaces the whole alliance record and both contribution values from the
					// reply. Later change results edit this same object.
					alli._allianceData = res.Res.AllianceData;
					alli.Contribution = res.Res.Contribution;
					alli.PlayerContribution = res.Res.PlayerContribution;
					OnSetQueryResult ();
				} 
			}
			
			protected override void ChangeImp (LJDtOperationParam param)
			{
				LJPDtAlliance alli = data as LJPDtAlliance;
				// Each matching if sends one request with the parameter's fields copied into it.
				// No local state changes until the result arrives.
				if (param is OPAllianceGetRequestList) {
					LJNetReqAllianceGetRequestList req = new LJNetReqAllianceGetRequestList ();
					alli.netMgr.SendRequest (req);
				}
				
				// 处理入会申请             
				if (param is OPAllianceProcessJoin) {
					OPAllianceProcessJoin res = param as OPAllianceProcessJoin; 
					LJNetReqAllianceProcessJoin req = new LJNetReqAllianceProcessJoin ();
					req.RequestId = res.RequestId;
					req.RequestType = res.RequestType;
					alli.netMgr.SendRequest (req);
				}
				
				if (param is OPAllianceSetting) { 
					OPAllianceSetting res = param as OPAllianceSetting;
					LJNetReqAllianceSetting req = new LJNetReqAllianceSetting ();
					req.LogoId = res.LogoId;
					req.SettingType = res.SettingType;
					req.MinLevelLimit = res.MinLevelLimit; 
					alli.netMgr.SendRequest (req);
				} 
				
				if (param is OPAllianceSetNotice) {  
					OPAllianceSetNotice res = param as OPAllianceSetNotice;
					LJNetReqAllianceNotice req = new LJNetReqAllianceNotice ();
					req.NewManifesto = res.NewManifesto;
					alli.netMgr.SendRequest (req);
				} 
				
				if (param is OPAllianceDisband) { 
					LJNetReqAllianceDisband req = new LJNetReqAllianceDisband ();
					alli.netMgr.SendRequest (req);
				} 
				
				if (param is OPAllianceQuit) {
					LJNetReqAllianceQuit req = new LJNetReqAllianceQuit ();
					alli.netMgr.SendRequest (req);
				} 
				
				if (param is OPAllianceKick) {
					OPAllianceKick res = param as OPAllianceKick;
					LJNetReqAllianceKick req = new LJNetReqAllianceKick ();
					req.KickCharId = res.KickCharId;
					alli.netMgr.SendRequest (req);
				} 
				
				if (param is OPAllianceHandOver) { 
					OPAllianceHandOver res = param as OPAllianceHandOver;
					LJNetReqAllianceHandOver req = new LJNetReqAllianceHandOver ();
					req.NewChairmanId = res.NewChairmanId;
					alli.netMgr.SendRequest (req);
				}
				
				if (param is OPAlliancePresbyter) {
					OPAlliancePresbyter res = param as OPAlliancePresbyter;
					LJNetReqAlliancePresbyter req = new LJNetReqAlliancePresbyter ();
					req.PresbyterId = res.PresbyterId;
					req.OptType = res.OptType;
					alli.netMgr.SendRequest (req);
				}

				if (param is OPAllianceWorship) {
					OPAllianceWorship res = param as OPAllianceWorship;
					LJNetReqAllianceWorship req = new LJNetReqAllianceWorship ();
					req.WorshipId = res.WorshipId;
					req.WorshipType = res.WorshipType;
					alli.netMgr.SendRequest (req);
				}

				if (param is OPAllianceWorshipReward) {
					LJNetReqAllianceWorshipReward req = new LJNetReqAllianceWorshipReward ();
					alli.netMgr.SendRequest (req);
				}
			} 
			protected override void SetChangeResultImp (LJDtOperationParam param)
			{ 
				// Results here first update local state where needed, then all of them reach
				// listeners in one list.
				List<LJDtOperationParam>  list = new List<LJDtOperationParam>();
				LJPDtAlliance alli = data as LJPDtAlliance;
				if (param is OPAllianceGetRequestListRes) {
					OPAllianceGetRequestListRes res = param as OPAllianceGetRequestListRes;
					list.Add (res);
				}
				
				if (param is OPAllianceProcessJoinRes) {
					OPAllianceProcessJoinRes res = param as OPAllianceProcessJoinRes;
					list.Add (res);
				}
				
				if (param is OPAllianceSettingRes) {
					OPAllianceSettingRes res = param as OPAllianceSettingRes;
					// Copies the values the server echoed back rather than the requested ones, so
					// local data matches what the server applied. This branch and the notice
					// branch expect _allianceData to have been loaded by a QPAllianceAfter query.
					alli._allianceData.LogoId = res.Res.LogoId;
					alli._allianceData.JoinLevel = res.Res.MinLevelLimit;
					alli._allianceData.JoinType = res.Res.SettingType;
					list.Add (res);
				} 
				
				if (param is OPAllianceSetNoticeRes) {
					OPAllianceSetNoticeRes res = param as OPAllianceSetNoticeRes;
					alli._allianceData.Notice = res.Res.NewManifesto;
					list.Add (res);
				}
				
				if (param is OPAllianceDisbandRes) {
					OPAllianceDisbandRes res = param as OPAllianceDisbandRes;
					// Clearing _allianceData marks that the player no longer has alliance data,
					// and quitting below does the same.
					alli._allianceData = null;
					list.Add (res);
				} 
				
				if (param is OPAllianceQuitRes) {
					OPAllianceQuitRes res = param as OPAllianceQuitRes;
					alli._allianceData = null;
					list.Add (res);
				}
				
				if (param is OPAllianceKickRes) {
					OPAllianceKickRes res = param as OPAllianceKickRes;
					// KickPlayer and HandOver are inherited helpers, each given the id echoed in
					// the reply.
					alli.KickPlayer (res.Res.KickCharId);
					list.Add (res);
				} 
				
				if (param is OPAllianceHandOverRes) {
					OPAllianceHandOverRes res = param as OPAllianceHandOverRes;
					alli.HandOver (res.Res.NewChairmanId);
					list.Add (res);
				}
				
				if (param is OPAlliancePresbyterRes) {
					OPAlliancePresbyterRes res = param as OPAlliancePresbyterRes;
					// Only Set and Rescind change local elder state. Any other OptType value is
					// still forwarded to listeners with no local update.
					if (res.Res.OptType == LJPresbyterOptType.Set) {
						alli.SetPresbyter (res.Res.PresbyterId);
					}
					if (res.Res.OptType == LJPresbyterOptType.Rescind) {
						alli.UnsetPresbyter (res.Res.PresbyterId);
					}
					list.Add (res);
				}

				// Worship results change no local state here and are forwarded unchanged.
				if (param is OPAllianceWorshipRes || param is OPAllianceWorshipRewardRes) {
					list.Add (param);
				}
				OnSetChangeResult (list);                   
			}
		}
	}
}
