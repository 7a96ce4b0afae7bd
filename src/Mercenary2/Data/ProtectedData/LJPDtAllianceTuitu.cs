/*
 * Connects the alliance push-map data to the network layer. One nested part takes every query and
 * change parameter type for this feature, turns each one into a network request, and later copies
 * the matching server result onto the outer data object before raising the base class
 * notifications. The outer class only stores the net manager and forwards each interface call to
 * the base Imp methods. Some state saved when a fight begin is sent, mainly CurMapId, is read
 * again when the fight end is built, so a fight begin query must come before its fight end. The
 * part also watches error notices, and when one contains a given number it marks the main alliance
 * query as queried.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.Message;
using System.Threading;
using System.Net.Sockets;
using JsonFx.Json;
using System.Linq;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    /// <summary>
    /// 联盟推图的受保护的数据内核实现
    /// </summary>
    public class LJPDtAllianceTuitu : LJDtAllianceTuitu, LJIPDtNet, LJIProtectedData
    {
		/// <summary>
		/// 受保护的联盟推图数据的构造函数
		/// </summary>
		public LJPDtAllianceTuitu()
        {
            // The same part instance is stored under every parameter and result type below.
            // Whichever of these types arrives, the lookup in parts returns this one object, and
            // its QueryImp, ChangeImp and result methods handle it. A type that is not added here
            // has no entry in parts for this data.
            PartAllianceTuituInfo partAllianceTuitu = new PartAllianceTuituInfo(this);
            parts[typeof(OPAllianceTuituCurFightPlayer)] = partAllianceTuitu;
            parts[typeof(OPAllianceTuituCurFightPlayerRes)] = partAllianceTuitu;
            parts[typeof(QPAllianceTuitu)] = partAllianceTuitu;
            parts[typeof(QPAllianceTuituRes)] = partAllianceTuitu;
            parts[typeof(QPAllianceTuituDamage)] = partAllianceTuitu;
            parts[typeof(QPAllianceTuituDamageRes)] = partAllianceTuitu;

            // The goods info query and its result go through QueryImp and SetQueryResultImp, which
            // store the goods list, goods id, apply count and apply rank.
            parts[typeof(QPAllianceTuituGoodInfo)] = partAllianceTuitu;
            parts[typeof(QPAllianceTuituGoodInfoRes)] = partAllianceTuitu;

            // The apply queue query sends the goods id from the parameter, and its result replaces
            // FighterInfos.
            parts[typeof(QPAllianceTuituApplyGoodQueue)] = partAllianceTuitu;
            parts[typeof(QPAllianceTuituApplyGoodQueueRes)] = partAllianceTuitu;

            // Apply and assign are changes: ChangeImp sends their requests, and the assign result
            // arrives in SetChangeResultImp, where it updates NextAssignTime.
            parts[typeof(OPAllianceTuituApplyGood)] = partAllianceTuitu;
            parts[typeof(OPAllianceTuituAssignGood)] = partAllianceTuitu;
            parts[typeof(OPAllianceTuituAssignGoodRes)] = partAllianceTuitu;

            parts[typeof(QPAllianceTuituAssignRecord)] = partAllianceTuitu;
            parts[typeof(QPAllianceTuituAssignRecordRes)] = partAllianceTuitu;

            // Reset, enter and open are changes as well. Their results update AllianceWarInfos or
            // FirstEnterTime before a notice is raised.
            parts[typeof(OPAllianceTuituReset)] = partAllianceTuitu;
            parts[typeof(OPAllianceTuituResetRes)] = partAllianceTuitu;
            parts[typeof(OPAllianceTuituEnter)] = partAllianceTuitu;
            parts[typeof(OPAllianceTuituEnterRes)] = partAllianceTuitu;

            parts[typeof(OPAllianceTuituOpen)] = partAllianceTuitu;
            parts[typeof(OPAllianceTuituOpenRes)] = partAllianceTuitu;

            // The war damage query uses the same part and, like the tuitu damage query, writes
            // into FighterDamageInfos.
            parts[typeof(QPAllianceWarDamage)] = partAllianceTuitu;
            parts[typeof(QPAllianceWarDamageRes)] = partAllianceTuitu;

            // Only the result type is registered here. SetChangeResultImp forwards it as a notice
            // without storing anything.
            parts[typeof(QPAllianceTuituApplyGoodRes)] = partAllianceTuitu;

            //联盟推图战斗开始与结束
            parts[typeof(QPAllianceTuituFightBegin)] = partAllianceTuitu;
            // Fight begin and fight end are sent as queries, not changes. QueryImp keeps the map
            // and lineup from the begin parameter, and the end request reads them back.
            parts[typeof(QPAllianceTuituFightEnd)] = partAllianceTuitu;
            parts[typeof(QPAllianceTuituFightBeginRes)] = partAllianceTuitu;
            parts[typeof(QPAllianceTuituFightEndRes)] = partAllianceTuitu;

            //玩家查询联盟战战报
            parts[typeof(QPAllianceFightRecord)] = partAllianceTuitu;
            // The fight record query sends chapter, mission and ranking, and its result restores
            // the replay fields on this data.
            parts[typeof(QPAllianceFightRecordRes)] = partAllianceTuitu;

        }

        #region Implementation of LJIPDtNet

        /// <summary>
        /// 设置网络管理器
        /// </summary>
        /// <param name="netMgr">网络管理器</param>
		public void SetNetManager(LJNetManager netMgr)
		{
            // Every request the part sends goes through pdt.netMgr, so this must be called before
            // any Query or Change; otherwise the SendRequest calls run on a null manager.
            this.netMgr = netMgr;
		}

        #endregion

        #region Implementation of LJIProtectedData

        /// <summary>
        /// 数据查询
        /// </summary>
        /// <param name="queryParams">数据查询条件的列表</param>
        /// <param name="queryHandler">数据查询处理方法</param>
		public void Query(List<LJDtQueryParam> queryParams, DataQueryHandler queryHandler)
		{
            // The whole list is passed to the base implementation, and the part's QueryImp below
            // handles one parameter at a time.
            QueryImp(queryParams, queryHandler);
        }

        /// <summary>
        /// 设置数据查询的结果，供网络管理器来调用
        /// </summary>
        /// <param name="operationParams">数据操作参数的列表</param>
		public void SetQueryResult(List<LJDtOperationParam> operationParams)
		{
            // Server query results enter here and end up in the part's SetQueryResultImp, one
            // parameter at a time.
            SetQueryResultImp(operationParams);
		}

        /// <summary>
        /// 数据修改
        /// </summary>
        /// <param name="operationParams">数据操作参数的列表</param>
		public void Change(List<LJDtOperationParam> operationParams)
		{
            // Change operations are forwarded to the base implementation, and the part's ChangeImp
            // sends one request for each recognised parameter.
            ChangeImp(operationParams);
        }

        /// <summary>
        /// 操作结果事件
        /// </summary>
        /// <param name="operationParams">数据操作参数的列表</param>
        public void SetChangeResult(List<LJDtOperationParam> operationParams)
        {
            // Change results are forwarded, and the part's SetChangeResultImp turns each one into
            // a notice list.
            SetChangeResultImp(operationParams);
        }

        /// <summary>
        /// 增加数据改变的处理方法
        /// </summary>
        /// <param name="handler">数据改变的处理方法</param>
        public void AddChangeHandler(DataChangeHandler handler)
        {
            AddChangeHandlerImp(handler);
        }

        /// <summary>
	    /// 删除数据改变的处理方法
	    /// </summary>
	    /// <param name="handler">数据改变的处理方法</param>
        public void DelChangeHandler(DataChangeHandler handler)
        {
            DelChangeHandlerImp(handler);
        }
        #endregion

        #region PartAllianceTuituInfo
		/// <summary>
		/// 受保护的联盟推图的数据部件
		/// </summary>
		protected class PartAllianceTuituInfo : LJData.Part
        {
            /// <summary>
            /// 联盟推图的各种受保护的数据部件的构造函数
            /// </summary>
            /// <param name="data">数据对象</param>
            public PartAllianceTuituInfo(LJData data)
                : base(data)
            {
                //添加错误返回值处理句柄
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(186, new DataChangeHandler(OnErrorChange)));
            }
            /// <summary>
            /// 收到管理器错误返回请求后处理
            /// </summary>
            private void OnErrorChange(LJData data, List<LJDtOperationParam> changeParams)
            {
                // Only changes raised by the error data object are examined; changes from any
                // other data passed to this handler are ignored.
                if(data is LJDtError)
                {
                    for (int i = 0; i < changeParams.Count; i++)
                    {
                        LJDtOperationParam op = changeParams[i];
                        if (op is LJDtError.OPErrorNotice)
                        {
                            LJDtError.OPErrorNotice notice = (LJDtError.OPErrorNotice)op;
                            // The notice text is searched for the digits 3713 as a substring, so a
                            // notice matches wherever that sequence appears in its content.
                            if (notice.Content.Contains(3713.ToString()))
                            {
                                // The constructor stored this same instance under every type, so
                                // the lookup by QPAllianceTuitu returns this part. Its state is
                                // set to Queried, and the part is then passed to ClearHandler on
                                // the outer data.
                                LJPDtAllianceTuitu pDt = this.data as LJPDtAllianceTuitu;
                                pDt.parts[typeof(QPAllianceTuitu)].state = LJData.Part.StateEnum.Queried;
                                pDt.ClearHandler(pDt.parts[typeof(QPAllianceTuitu)]);
                            }
                            
                        }

                    }
                }
            }

			/// <summary>
			/// 发起受保护的联盟推图的数据查询的内核实现
			/// </summary>
			/// <param name="param">数据查询条件</param>
            protected override void QueryImp(LJDtQueryParam param)
			{
				// The cast relies on data being the LJPDtAllianceTuitu that built this part in its
				// constructor. Each branch below builds one request type and sends it at once; a
				// parameter of any other type sends nothing.
				LJPDtAllianceTuitu pdt = data as LJPDtAllianceTuitu;
				
				if (param is QPAllianceTuitu)
				{	
                    LJNetReqAllianceTuitu reqData = new LJNetReqAllianceTuitu();
                    pdt.netMgr.SendRequest(reqData);
                }
				else if (param is QPAllianceTuituGoodInfo)
				{	
                    LJNetReqAllianceTuituGoodsInfo reqData = new LJNetReqAllianceTuituGoodsInfo();
                    pdt.netMgr.SendRequest(reqData);
                }
				else if (param is QPAllianceTuituApplyGoodQueue)
				{	
                    LJNetReqAllianceTuituApplyGoodQueue reqData = new LJNetReqAllianceTuituApplyGoodQueue();
                    // The request carries only the goods id whose apply queue is wanted.
                    reqData.GoodsId = ((QPAllianceTuituApplyGoodQueue)param).GoodsId;
                    pdt.netMgr.SendRequest(reqData);
                }
                else if (param is QPAllianceTuituDamage)
                {
                    LJNetReqAllianceTuituDamage reqData = new LJNetReqAllianceTuituDamage();
                    reqData.ChapterId = ((QPAllianceTuituDamage)param).ChapterId;
                    pdt.netMgr.SendRequest(reqData);
                }
                else if (param is QPAllianceWarDamage)
                {
                    LJNetAllianceWarDamage reqData = new LJNetAllianceWarDamage();
                    reqData.ChapterId = ((QPAllianceWarDamage)param).ChapterId;
                    // The war damage request carries both the chapter and the mission, read from
                    // the parameter's MissonId field.
                    reqData.MissionId = ((QPAllianceWarDamage)param).MissonId;
                    pdt.netMgr.SendRequest(reqData);
                }
                else if (param is QPAllianceTuituFightBegin)
                {
                    // Besides sending the request, this branch stores the map, lineup, friends and
                    // mission on pdt. CurMapId is what the later fight end request uses as its
                    // chapter.
                    LJDtAllianceTuitu.QPAllianceTuituFightBegin queryParam = param as LJDtAllianceTuitu.QPAllianceTuituFightBegin;
                    LJNetReqAllianceTuituFightBegin reqData = new LJNetReqAllianceTuituFightBegin();
                    reqData.LineupHeroIds = queryParam.LineupHeroIds;
                    reqData.Pos1ConfigId = queryParam.Props1Id;
                    reqData.Pos2ConfigId = queryParam.Props2Id;
                    reqData.ChapterId = queryParam.MapId;
                    reqData.Friends = queryParam.Friends;
                    pdt.netMgr.SendRequest(reqData);

                    // CurReqMissionId is also overwritten by the fight record query, so it holds
                    // the mission of whichever of the two ran last.
                    pdt.CurReqMissionId = queryParam.MissionId;
                    
                    pdt.CurMapId = queryParam.MapId;
                    pdt.LineupHeros = queryParam.LineupHeroIds;
                    pdt.LineupFriends = queryParam.Friends;
                }
                else if (param is QPAllianceTuituFightEnd)
                {
                    LJDtAllianceTuitu.QPAllianceTuituFightEnd queryParam = param as LJDtAllianceTuitu.QPAllianceTuituFightEnd;
                    LJNetReqAllianceTuituFightEnd reqData = new LJNetReqAllianceTuituFightEnd();
                    // The chapter comes from the stored CurMapId, not from the end parameter, so
                    // the end request reports the chapter of the most recent fight begin.
                    reqData.ChapterId = pdt.CurMapId;

                    // AllianceWarInfos must already be filled by a QPAllianceTuituRes result, or
                    // Find is called on null. If no entry has this chapter, Curfrag stays 0 and no
                    // padding is added below.
                    LJAllianceWarInfo warInfo = pdt.AllianceWarInfos.Find(( LJAllianceWarInfo info)=>{
                        return info.ChapterId == pdt.CurMapId;
                    });                               
                    int Curfrag = 0;
                    if( warInfo != null )
                    {
                        Curfrag = warInfo.CurFrag;
                    }                   

                    //根据星级确定战斗评级
                    if (queryParam.IsTimeOut)
                    {
                        // A timeout overrides the star count, so the stars are ignored whenever
                        // IsTimeOut is set.
                        reqData.WarRank = LJWarRankEnum.Timeout;
                    }
                    else
                    {
                        // Zero stars gives None. Otherwise the rank's integer value is One plus
                        // StarCount minus one, so 1 star gives One and 3 stars gives the value two
                        // above One.
                        reqData.WarRank = (LJWarRankEnum)((queryParam.StarCount == 0 )? (int)LJWarRankEnum.None : (int)(queryParam.StarCount - 1) + (int)LJWarRankEnum.One);
                    }

                    // CurRound is narrowed to Int16 for the request field.
                    reqData.CurAccepterIndex = (Int16)queryParam.CurRound;
                    // Each round's skill dictionary becomes a list of LJFireSkillInput built from
                    // its key/value pairs, and the round order of FireSkillInput is kept.
                    List<List<LJFireSkillInput>> fireSkillLog = new List<List<LJFireSkillInput>>();
                    for (int i = 0; i < queryParam.FireSkillInput.Count; i++)
                    {
                        fireSkillLog.Add(new List<LJFireSkillInput>());
                        foreach (KeyValuePair<ushort, Byte> pair in queryParam.FireSkillInput[i])
                        {
                            fireSkillLog[i].Add(new LJFireSkillInput(pair.Key, pair.Value));
                        }
                    }
                    //填充滚屏回合内的技能吟唱
                    if (Curfrag > 0)
                    {
                        // Curfrag empty rounds are inserted at the front, which shifts every
                        // recorded round back. With Curfrag 2 and three recorded rounds, the sent
                        // log has five entries and the first two are empty.
                        for (int i = 0; i < Curfrag; i++)
                        {
                            List<LJFireSkillInput> fire = new List<LJFireSkillInput>();
                            fireSkillLog.Insert(0, fire);
                        }
                    }
                    // The auto battle input is copied round by round into fresh lists, so the
                    // padding below does not touch the caller's lists.
                    List<List<ushort>> AutoBattleInfo = new List<List<ushort>>();
                    for (int i = 0; i < queryParam.AutoBattleInput.Count; i++)
                    {
                        AutoBattleInfo.Add(new List<ushort>());
                        for (int j = 0; j < queryParam.AutoBattleInput[i].Count; j++)
                        {
                            AutoBattleInfo[i].Add(queryParam.AutoBattleInput[i][j]);
                        }
                    }
                    //填充滚屏回合内自动战斗
                    if (Curfrag > 0)
                    {
                        // The same Curfrag empty rounds go at the front, keeping this log aligned
                        // by round index with the skill log.
                        for (int i = 0; i < Curfrag; i++)
                        {
                            List<ushort> auto = new List<ushort>();
                            AutoBattleInfo.Insert(0, auto);
                        }
                    }
                    // The click item dictionaries are copied one round at a time. The source keys
                    // are already unique, so Add cannot meet a duplicate.
                    List<Dictionary<ushort, int>> ClickItemInput = new List<Dictionary<ushort, int>>();
                    for (int i = 0; i < queryParam.ClickItemInput.Count; i++)
                    {
                        ClickItemInput.Add(new Dictionary<ushort, int>());
                        foreach (KeyValuePair<ushort, int> pair in queryParam.ClickItemInput[i])
                        {
                            ClickItemInput[i].Add(pair.Key, pair.Value);
                        }
                    }
                    // The click item log is padded at the front by Curfrag empty rounds, like the
                    // two logs above.
                    if (Curfrag > 0)
                    {
                        for (int i = 0; i < Curfrag; i++)
                        {
                            Dictionary<ushort, int> click = new Dictionary<ushort, int>();
                            ClickItemInput.Insert(0, click);
                        }
                    }
                    // The drop click dictionaries are copied the same way as the click item ones.
                    List<Dictionary<ushort, int>> ClickDropItemInput = new List<Dictionary<ushort, int>>();
                    for (int i = 0; i < queryParam.ClickDropItemInput.Count; i++)
                    {
                        ClickDropItemInput.Add(new Dictionary<ushort, int>());
                        foreach (KeyValuePair<ushort, int> pair in queryParam.ClickDropItemInput[i])
                        {
                            ClickDropItemInput[i].Add(pair.Key, pair.Value);
                        }
                    }
                    // This padding is the last of four, so all four logs are sent with the same
                    // leading empty rounds.
                    if (Curfrag > 0)
                    {
                        for (int i = 0; i < Curfrag; i++)
                        {
                            Dictionary<ushort, int> click = new Dictionary<ushort, int>();
                            ClickDropItemInput.Insert(0, click);
                        }
                    }
                    // Challengers are built from parallel hero lists indexed by position in
                    // HeroHp. HeroEp, HeroRebirth, HeroIndex and Damage each need at least
                    // HeroHp.Count entries, or indexing throws ArgumentOutOfRangeException.
                    reqData.Challenger = new List<LJFighterInfo>();
                    reqData.Accepter = new List<LJFighterInfo>();
                    for (int i = 0; i < queryParam.HeroHp.Count; i++)
                    {
                        LJFighterInfo fighter = new LJFighterInfo();
                        fighter.CurHealth = queryParam.HeroHp[i];
                        fighter.CurEnergy = queryParam.HeroEp[i];
                        fighter.IsReborn = queryParam.HeroRebirth[i];
                        fighter.Index = queryParam.HeroIndex[i];
                        fighter.AttackDemage = queryParam.Damage[i];
                        reqData.Challenger.Add(fighter);
                    }
                    // Monsters are never marked reborn and get no damage value. MonsterEp and
                    // MonsterIndex must be at least as long as MonsterHp.
                    for (int i = 0; i < queryParam.MonsterHp.Count; i++)
                    {
                        LJFighterInfo fighter = new LJFighterInfo();
                        fighter.CurHealth = queryParam.MonsterHp[i];
                        fighter.CurEnergy = queryParam.MonsterEp[i];
                        fighter.IsReborn = false;
                        fighter.Index = queryParam.MonsterIndex[i];
                        reqData.Accepter.Add(fighter);
                    }
                    reqData.FireSkillInfo = fireSkillLog;
                    reqData.AutoBattleInfo = AutoBattleInfo;
                    reqData.ClickItemInput = ClickItemInput;
                    reqData.ClickDropItemInput = ClickDropItemInput;
                    reqData.UsePos1 = queryParam.UsePos1;
                    reqData.UsePos2 = queryParam.UsePos2;

                    // fReConnect is set to a fixed 2f on this request only; no other request in
                    // this part sets it.
                    reqData.fReConnect = 2f;
                    pdt.netMgr.SendRequest(reqData);
                }
                else if (param is QPAllianceTuituAssignRecord)
                {
                    // The assign record request carries no fields taken from the parameter.
                    LJNetReqAllianceTuituAssignRecord req = new LJNetReqAllianceTuituAssignRecord();
                    pdt.netMgr.SendRequest(req);
                }
                else if (param is QPAllianceFightRecord)
                {
                    // The cast is direct, so this branch expects exactly the fight record
                    // parameter type checked above.
                    LJDtAllianceTuitu.QPAllianceFightRecord queryParam = (LJDtAllianceTuitu.QPAllianceFightRecord)param;
                    LJNetReqAllianceFightRecord reqData = new LJNetReqAllianceFightRecord();
                    reqData.ChapterId = queryParam.ChapterId;
                    reqData.MissionId = queryParam.MissionId;
                    // Ranking is sent one higher than the caller's value, so a Ranking of 0 goes
                    // out as 1.
                    reqData.Ranking = queryParam.Ranking + 1;
                    pdt.CurReqMissionId = queryParam.MissionId;
                    pdt.netMgr.SendRequest(reqData);
                }
            }

			/// <summary>
			/// 设置受保护的联盟推图的数据查询结果的内核实现
			/// </summary>
			/// <param name="param">数据操作的参数及可能的结果</param>
            protected override void SetQueryResultImp(LJDtOperationParam param)
			{
				// Each recognised result overwrites the matching fields on pdt. After the chain,
				// OnSetQueryResult runs once, even for a parameter that matched no branch.
				LJPDtAllianceTuitu pdt = data as LJPDtAllianceTuitu;

                if (param is QPAllianceTuituRes)
				{
				    QPAllianceTuituRes pRes = (QPAllianceTuituRes)param;
                    // The war info list is replaced as a whole. Later enter, fight end, reset and
                    // open handling all search or edit this list.
                    pdt.AllianceWarInfos = pRes.res.AllianceWarInfos;

                    // When ChallengeTimes is null, the previous dictionary is kept. Otherwise a
                    // new one is built with keys parsed from strings, so "12" becomes 12. A
                    // non-numeric key throws FormatException, and two keys that parse to the same
                    // integer make Add throw.
                    if (pRes.res.ChallengeTimes != null)
                    {
                        pdt.ChallengeTimes = new Dictionary<int, int>();
                        foreach (KeyValuePair<string, int> pair in pRes.res.ChallengeTimes)
                        {
                            pdt.ChallengeTimes.Add(int.Parse(pair.Key), pair.Value);
                        }
                    }

                    // Both assign times are taken from the same reply. NextAssignTime is later
                    // also refreshed by the assign change result.
                    pdt.NextAssignTime = pRes.res.NextAssignTime;
                    pdt.NextAutoAssignTime = pRes.res.NextAutoAssignTime;

                }
                else if (param is QPAllianceTuituGoodInfoRes)
				{
                    QPAllianceTuituGoodInfoRes pRes = (QPAllianceTuituGoodInfoRes)param;
                    // Goods list, current goods id, apply count and the player's apply rank all
                    // come from one reply.
                    pdt.GoodsInfo = pRes.res.GoodsInfos;
                    pdt.GoodsId = pRes.res.GoodsId;
                    pdt.ApplyNum = pRes.res.ApplyNum;
                    pdt.ApplyRank = pRes.res.ApplyRanking;

                }
                else if (param is QPAllianceTuituApplyGoodQueueRes)
                {
                    QPAllianceTuituApplyGoodQueueRes pRes = (QPAllianceTuituApplyGoodQueueRes)param;
                    // The queue reply's GoodsApplyList is stored as FighterInfos.
                    pdt.FighterInfos = pRes.res.GoodsApplyList;

                }
                else if (param is QPAllianceTuituDamageRes)
                {
                    QPAllianceTuituDamageRes pRes = (QPAllianceTuituDamageRes)param;
                    // This result and the war damage result below write the same field, so
                    // whichever reply arrived last wins.
                    pdt.FighterDamageInfos = pRes.res.FighterDamageInfos;
                }
                else if (param is QPAllianceWarDamageRes)
                {
                    QPAllianceWarDamageRes pRes = (QPAllianceWarDamageRes)param;
                    pdt.FighterDamageInfos = pRes.res.FighterDamageInfos;
                }
                else if (param is QPAllianceTuituFightBeginRes)
                {
                    QPAllianceTuituFightBeginRes pRes = param as QPAllianceTuituFightBeginRes;

                    // The reply's RandomSpeed field is stored as RandomSeed, and the fight items
                    // and both sides replace their previous values.
                    pdt.RandomSeed = pRes.res.RandomSpeed;
                    pdt.FightItems = pRes.res.FightItems;
                    pdt.Challenger = pRes.res.Challenger;
                    pdt.Accepter = pRes.res.Accepter;
                     //玩家的掉落物品
                    if (pRes.res.PlayerDropItems != null)
                    {
                        // Drops are grouped by their Part value into lists. For example, items
                        // with parts 1, 1 and 2 become {1: [a, b], 2: [c]}, and the order within
                        // each part is kept.
                        pdt.PlayerDropItems = new Dictionary<int, List<LJFightDropItem>>();
                        foreach (LJFightDropItem item in pRes.res.PlayerDropItems)
                        {
                            if (pdt.PlayerDropItems.ContainsKey(item.Part))
                            {
                                 pdt.PlayerDropItems[item.Part].Add(item);
                            }
                            else
                            {
                                List<LJFightDropItem> FightDropItems = new List<LJFightDropItem>();
                                pdt.PlayerDropItems[item.Part] = FightDropItems;
                                FightDropItems.Add(item);
                            }
                        }
                    }
                    // The flat list is assigned even when it is null, while the grouped dictionary
                    // above then keeps its value from an earlier fight.
                    pdt.PlayerDropItemList = pRes.res.PlayerDropItems; 

                    //联盟的掉落物品
                    pdt.GuildDropItemList = pRes.res.GuildDropItems;
                    // Guild drops are grouped by Part the same way. A null guild list leaves the
                    // dictionary from an earlier fight in place.
                    if (pRes.res.GuildDropItems != null)
                    {
                        pdt.GuildDropItems = new Dictionary<int, List<LJFightDropItem>>();
                        foreach (LJFightDropItem item in pRes.res.GuildDropItems)
                        {
                            if (pdt.GuildDropItems.ContainsKey(item.Part))
                            {
                                pdt.GuildDropItems[item.Part].Add(item);
                            }
                            else
                            {
                                List<LJFightDropItem> guildDropItems = new List<LJFightDropItem>();
                                pdt.GuildDropItems[item.Part] = guildDropItems;
                                guildDropItems.Add(item);
                            }
                        }


                    }
                }
                else if (param is QPAllianceTuituFightEndRes)
                {
                    QPAllianceTuituFightEndRes pRes = param as QPAllianceTuituFightEndRes;

                    if (pRes == null)
                    {
                        OnSetQueryResult();
                        return;
                    }
                    // Damage, gold and war result come from the end reply, after the fight end
                    // request built in QueryImp.
                    pdt.Damage = pRes.res.DamageValue;
                    pdt.GetMoney = pRes.res.Gold;
                    pdt.WarResult = pRes.res.WarResult;
					      
                }
                else if (param is QPAllianceTuituAssignRecordRes)
                {
                    QPAllianceTuituAssignRecordRes pRes = param as QPAllianceTuituAssignRecordRes;

                    LJGoodsAssignRecord info = null;

                    List<LJGoodsAssignRecord> goodsAssignRecord = new List<LJGoodsAssignRecord>();
                    goodsAssignRecord.Clear();

                    // Each record string is read as JSON into an LJGoodsAssignRecord. When the
                    // server list is null, an empty list is stored rather than null.
                    if (pRes.res.GoodsAssignRecord != null)
                    {
                        foreach (string record in pRes.res.GoodsAssignRecord)
                        {
                            info = new LJGoodsAssignRecord();
                            JsonReader reader = new JsonReader(record);
                            info = reader.Deserialize<LJGoodsAssignRecord>();
                            goodsAssignRecord.Add(info);
                        }
                    }

                    // The list is replaced whole on every reply, so no earlier records are kept.
                    pdt.GoodsAssignRecord = goodsAssignRecord;
                }
                else if (param is QPAllianceFightRecordRes)
                {
                    QPAllianceFightRecordRes pRes = (QPAllianceFightRecordRes)param;

                    // The record's FightEnd field holds JSON text, which is read into
                    // LJFighteEndBase so its skill and auto battle logs can be replayed.
                    string fightEnd = pRes.Res.FightEnd;
                    JsonReader reader = new JsonReader(fightEnd);
                    LJFighteEndBase reqendBase = reader.Deserialize<LJFighteEndBase>();

                    pdt.Accepter = pRes.Res.Accepter;
                    pdt.Challenger = pRes.Res.Challenger;
                    pdt.RandomSeed = pRes.Res.RandomSpeed;
                    // FightItems is set to null rather than kept from an earlier fight begin
                    // result.
                    pdt.FightItems = null;
                    pdt.FireSkillInfo = reqendBase.FireSkillInfo;
                    pdt.AutoBattleInfo = reqendBase.AutoBattleInfo;
                    // CurFrag is restored from CurAccepterIndex, the same field the fight end
                    // request fills from CurRound.
                    pdt.CurFrag = reqendBase.CurAccepterIndex;

                }
                // This runs for every result type that reaches here, after its fields are stored.
                OnSetQueryResult();
            }


			/// <summary>
			/// 受保护的联盟推图的数据的变更内核实现
			/// </summary>
			/// <param name="param">数据操作的参数</param>
            protected override void ChangeImp(LJDtOperationParam param)
			{
				// Each branch sends one request. Apart from the state change at the end, nothing
				// is stored on pdt here.
				LJPDtAllianceTuitu pdt = data as LJPDtAllianceTuitu;

                if (param is OPAllianceTuituApplyGood)
                {
                    LJDtAllianceTuitu.OPAllianceTuituApplyGood op = param as LJDtAllianceTuitu.OPAllianceTuituApplyGood;
                    LJNetReqAllianceTuituApplyGood reqData = new LJNetReqAllianceTuituApplyGood();
                    reqData.ChapterId = op.ChapterId;
                    // The operation's GoodId is sent as GoodsId, together with the chapter it was
                    // applied from.
                    reqData.GoodsId = op.GoodId;
                    pdt.netMgr.SendRequest(reqData);
                }
                else if (param is OPAllianceTuituAssignGood)
				{
                    LJDtAllianceTuitu.OPAllianceTuituAssignGood op = param as LJDtAllianceTuitu.OPAllianceTuituAssignGood;
                    LJNetReqAllianceTuituAssignGood reqData = new LJNetReqAllianceTuituAssignGood();
                    reqData.GoodsId = op.GoodId;
                    // CharId is turned into a string with Convert.ToString before sending.
                    reqData.CharId = Convert.ToString(op.CharId);
                    pdt.netMgr.SendRequest(reqData);
                }
                else if (param is OPAllianceTuituReset)
				{
                    LJDtAllianceTuitu.OPAllianceTuituReset op = param as LJDtAllianceTuitu.OPAllianceTuituReset;
                    LJNetReqAllianceTuituReset reqData = new LJNetReqAllianceTuituReset();
                    reqData.ChapterId = op.ChapterId;
                    pdt.netMgr.SendRequest(reqData);
                }
                else if (param is OPAllianceTuituEnter)
				{
                    LJDtAllianceTuitu.OPAllianceTuituEnter op = param as LJDtAllianceTuitu.OPAllianceTuituEnter;

                    LJNetReqAllianceTuituEnter reqData = new LJNetReqAllianceTuituEnter();
                    reqData.ChapterId = op.ChapterId;
                    // MissionId comes from the stored war info for this chapter. If there is none,
                    // it stays at the request's default value. AllianceWarInfos must not be null
                    // here.
                    LJAllianceWarInfo warInfo = pdt.AllianceWarInfos.Find((LJAllianceWarInfo war) => {
                        return war.ChapterId == op.ChapterId;
                    });
                    if (warInfo != null)
                    {
                        reqData.MissionId = warInfo.CurMissionId;
                    }
                    
                    pdt.netMgr.SendRequest(reqData);
                }
                else if (param is OPAllianceTuituOpen)
                {
                    LJDtAllianceTuitu.OPAllianceTuituOpen op = param as LJDtAllianceTuitu.OPAllianceTuituOpen;

                    LJNetReqOpenAllianceTuitu reqData = new LJNetReqOpenAllianceTuitu();
                    // Opening sends only the chapter. The new war info arrives in
                    // OPAllianceTuituOpenRes and is appended there.
                    reqData.ChapterId = op.ChapterId;

                    pdt.netMgr.SendRequest(reqData);
                }
                else if (param is OPAllianceTuituCurFightPlayer)
                {
                    LJNetReqAllianceTuituCurFightPlayer reqData = new LJNetReqAllianceTuituCurFightPlayer();
                    reqData.ChapterId = ((LJDtAllianceTuitu.OPAllianceTuituCurFightPlayer)param).ChapterId;

                    pdt.netMgr.SendRequest(reqData);
                    // After the request is sent, this part's state is set to Queried, the same
                    // state OnErrorChange sets.
                    state = LJData.Part.StateEnum.Queried;
                }
            }

            /// <summary>
            /// 设置受保护的联盟推图的数据变更结果的内核实现
            /// </summary>
            /// <param name="param">数据操作的参数及可能的结果</param>
            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                // Each recognised result updates pdt and adds one entry to NoticeOp.
                // OnSetChangeResult receives the list, and the list is empty for an unrecognised
                // type.
                LJPDtAllianceTuitu pdt = data as LJPDtAllianceTuitu;
                List<LJDtOperationParam> NoticeOp = new List<LJDtOperationParam>();

				if (param is OPAllianceTuituAssignGoodRes)
				{
                    LJDtAllianceTuitu.OPAllianceTuituAssignGoodRes pRes = param as LJDtAllianceTuitu.OPAllianceTuituAssignGoodRes;
                    
                    // Only the next assign time is stored, and the result itself is forwarded as
                    // the notice.
                    pdt.NextAssignTime = pRes.res.NextAssignTime;

                    NoticeOp.Add(pRes);

                }
                else if (param is OPAllianceTuituResetRes)
				{
                    LJDtAllianceTuitu.OPAllianceTuituResetRes pRes = param as LJDtAllianceTuitu.OPAllianceTuituResetRes;
                    // The first entry with the same chapter is replaced in place. If none matches,
                    // the list is unchanged but the notice is still sent. changeWarInfo must not
                    // be null, since its ChapterId is read.
                    LJAllianceWarInfo changeWarInfo = pRes.res.AllianceWarInfo;

                    for (int i = 0; i < pdt.AllianceWarInfos.Count; i++)
                    {
                        if (pdt.AllianceWarInfos[i].ChapterId == changeWarInfo.ChapterId)
                        {
                            pdt.AllianceWarInfos[i] = changeWarInfo;
                            break;
                        }
                    }

                    // Instead of forwarding the raw result, a new notice carrying the changed war
                    // info is raised.
                    OPAllianceTuituResetResNotice notice = new OPAllianceTuituResetResNotice();
                    notice.ChangeWarInfo = changeWarInfo;
                    NoticeOp.Add(notice);

                }
                else if (param is OPAllianceTuituEnterRes)
				{
                    LJDtAllianceTuitu.OPAllianceTuituEnterRes pRes = param as LJDtAllianceTuitu.OPAllianceTuituEnterRes;

                    // The first enter time is read directly from the result object, not from a
                    // nested res field.
                    pdt.FirstEnterTime = pRes.FirstEnterTime;
                    NoticeOp.Add(pRes);
                   
                }
                else if (param is OPAllianceTuituOpenRes)
                {

                    LJDtAllianceTuitu.OPAllianceTuituOpenRes pRes = (LJDtAllianceTuitu.OPAllianceTuituOpenRes)param;

                    LJAllianceWarInfo info = pRes.res.AllianceWarInfo;
                    // A non-null war info is appended without checking for an existing entry with
                    // the same chapter.
                    if (info != null)
                    {
                        pdt.AllianceWarInfos.Add(info);
                    }
                    NoticeOp.Add((LJDtAllianceTuitu.OPAllianceTuituOpenRes)param);

                }
                else if (param is OPAllianceTuituCurFightPlayerRes)
                {
                    LJDtAllianceTuitu.OPAllianceTuituCurFightPlayerRes pRes = (LJDtAllianceTuitu.OPAllianceTuituCurFightPlayerRes)param;

                    // The current player and the accepter side are replaced from the reply before
                    // the result is forwarded.
                    pdt.CurPlayerInfo = pRes.res.CurPlayerInfo;
                    pdt.Accepter = pRes.res.Accepter;
                    NoticeOp.Add((LJDtAllianceTuitu.OPAllianceTuituCurFightPlayerRes)param);
                }
                else if (param is QPAllianceTuituApplyGoodRes)
                {
                    // Although named like a query result, it is handled here with the change
                    // results and only forwarded.
                    LJDtAllianceTuitu.QPAllianceTuituApplyGoodRes pRes = param as LJDtAllianceTuitu.QPAllianceTuituApplyGoodRes;

                    NoticeOp.Add(pRes);
                }

                // The notices are raised in one call after the chain, so handlers see at most one
                // entry per result.
                OnSetChangeResult(NoticeOp);
            }
        }

		#endregion
	}
}
