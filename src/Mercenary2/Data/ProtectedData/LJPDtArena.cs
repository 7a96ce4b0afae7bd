/*
 * Keeps the client's arena state and splits arena queries and operations among four inner parts.
 * The constructor fills the inherited parts dictionary, which maps each parameter type to the part
 * that handles it. Each part turns a query or change into a network request through netMgr. It
 * then copies the server's answer into the shared inherited fields, such as ArenaMyInfo,
 * ArenaDefenders, RankingData, RecordData and ArenFightInfo, and signals OnSetQueryResult or
 * OnSetChangeResult. ConvertRecordHero builds hero lists for replays and depends on the hero
 * config, which the constructor requests and OnDataQuery stores later.
 */
#region using

using System;
using System.Collections.Generic;

using JsonFx.Json;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

#endregion

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    /// <summary>
    /// Adds the networked behaviour to the arena fields inherited from LJDtArena; the public
    /// interface methods only forward to the inherited implementations.
    /// </summary>
    public class LJPDtArena : LJDtArena, LJIPDtNet, LJIProtectedData
    {
        #region properties

        /// <summary>
        /// Filled only by OnDataQuery when a hero config arrives, and read by GetHeroSkillId during
        /// ConvertRecordHero, so replays that resolve skills need it to have arrived first.
        /// </summary>
        private LJDtHeroCfg _heroCfg = null;

        #endregion

        #region public methods

        /// <summary>
        /// Each part instance is registered under several parameter types: its query parameter, its
        /// result operations and the events pushed to it. The parts keep no state of their own and
        /// work on this object's fields.
        /// </summary>
        public LJPDtArena()
        {
            // Handles base info, lineup, enemy refresh, ticket purchase, cooldown reset and
            // ranking-change notifications.
            PartArena partArena = new PartArena(this);
            parts[typeof(QPArenaBase)] = partArena;
            parts[typeof(OPArenaBaseResult)] = partArena;
            parts[typeof(OPArenaLineup)] = partArena;
            parts[typeof(OPArenaLineupResult)] = partArena;
            parts[typeof(OPArenaChangeEnemy)] = partArena;
            parts[typeof(OPArenaChangeEnemyResult)] = partArena;
            parts[typeof(OPArenaBuyTicket)] = partArena;
            parts[typeof(OPArenaBuyTicketResult)] = partArena;
            parts[typeof(OPArenaResetCd)] = partArena;
            parts[typeof(OPArenaResetCdResult)] = partArena;
            parts[typeof(OPArenaUpdateEvent)] = partArena;
            parts[typeof(OPArenaRankingChange)] = partArena;

            // Handles the ranking query and its result.
            PartRanking partRanking = new PartRanking(this);
            parts[typeof(QPArenaRanking)] = partRanking;
            parts[typeof(OPArenaRankingResult)] = partRanking;

            // Handles the record list query and records pushed later by the server.
            PartRecord partRecord = new PartRecord(this);
            parts[typeof(QPArenaRecord)] = partRecord;
            parts[typeof(OPArenaRecordResult)] = partRecord;
            parts[typeof(OPArenaRecordAdd)] = partRecord;

            // Handles replays, which make no network query and start fights locally.
            PartReplay partReplay = new PartReplay(this);
            parts[typeof(QPArenaReplay)] = partReplay;
            parts[typeof(OPArenaReplayRecord)] = partReplay;
            parts[typeof(OPArenaReplayReport)] = partReplay;

            // Posts a query for all data on the game message bus, with OnDataQuery as the reply
            // handler; that handler keeps only the hero config from what it receives.
            if (_heroCfg == null)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(
                        10,
                        OnDataQuery,
                        new LJData.QPAll()
                        ));
            }
        }

        /// <summary>
        /// Stores the manager through which every part's QueryImp and ChangeImp send requests, so
        /// it has to be set before any query or change reaches the network.
        /// </summary>
        public void SetNetManager(LJNetManager netMgr)
        {
            this.netMgr = netMgr;
        }

        public void Query(List<LJDtQueryParam> queryParams, DataQueryHandler queryHandler)
        {
            // Passes the parameters to the inherited QueryImp; the answer comes back later through
            // SetQueryResult.
            QueryImp(queryParams, queryHandler);
        }

        public void SetQueryResult(List<LJDtOperationParam> operationParams)
        {
            // Receives server results for earlier queries and passes them to the inherited
            // implementation.
            SetQueryResultImp(operationParams);
        }

        public void Change(List<LJDtOperationParam> operationParams)
        {
            // Passes change operations to the inherited ChangeImp; the server's answers come back
            // through SetChangeResult.
            ChangeImp(operationParams);
        }

        public void SetChangeResult(List<LJDtOperationParam> operationParams)
        {
            // Receives change results and pushed events such as OPArenaRankingChange and
            // OPArenaRecordAdd.
            SetChangeResultImp(operationParams);
        }

        public void AddChangeHandler(DataChangeHandler handler)
        {
            // Registers a handler for the operation lists the parts pass to OnSetChangeResult.
            AddChangeHandlerImp(handler);
        }

        public void DelChangeHandler(DataChangeHandler handler)
        {
            DelChangeHandlerImp(handler);
        }

        /// <summary>
        /// Pairs Heroes[i] with HeroDetails[i] by index. It returns null when the player or either
        /// list is null, or when the counts differ. Each pair becomes an LJPDtHero marked IsRobot,
        /// prepared from an LJHeroInfo. Its equip and skill dictionaries are keyed by the enum's
        /// byte value written as a decimal string. The list is sorted by stand position.
        /// </summary>
        public List<LJDtHero> ConvertRecordHero(LJParsePlayer parsePlayer)
        {
            if (parsePlayer == null)
            {
                return null;
            }
            if (parsePlayer.Heroes == null || parsePlayer.HeroDetails == null)
            {
                return null;
            }
            if (parsePlayer.Heroes.Count != parsePlayer.HeroDetails.Count)
            {
                return null;
            }
            // An empty Heroes list with an empty HeroDetails list gives an empty list, not null.
            List<LJDtHero> heros = new List<LJDtHero>();
            for (int i = 0; i < parsePlayer.Heroes.Count; i++)
            {
                LJParseHero hero = parsePlayer.Heroes[i];
                LJParseHeroDetail detail = parsePlayer.HeroDetails[i];
                int heroId = hero.Id;
                LJPDtHero baseHero = new LJPDtHero();
                baseHero.IsRobot = true;

                LJHeroInfo heroData = new LJHeroInfo();
                heroData.HeroId = hero.Id;
                heroData.Quality = hero.Quality;
                heroData.Star = hero.Star;
                heroData.Level = hero.Level;
                heroData.StarPiece = hero.StartFloor;
                heroData.StarPiece = hero.StartFloor;
                // Equip and skill dictionaries are always created, so a detail without equips or
                // skills still gives empty dictionaries instead of null.
                heroData.EquipInfos = new Dictionary<string, LJHeroEquipInfo>();
                if (detail.Equips != null) 
                {
                    foreach (KeyValuePair<LJEquipmentPositionEnum, LJParseHeroEquip> kp in detail.Equips)
                    {
                        LJHeroEquipInfo equipInfo = new LJHeroEquipInfo();
                        equipInfo.Position = kp.Key;
                        equipInfo.Config = kp.Value.EquipId;
                        equipInfo.EnhanceExp = kp.Value.Exp;
                        // For example, a position whose byte value is 3 is stored under the key
                        // "3"; the keys come from the distinct enum keys of detail.Equips.
                        byte positionValue = (byte)kp.Key;
                        heroData.EquipInfos.Add(positionValue.ToString(), equipInfo);
                    }
                }
                heroData.SkillInfos = new Dictionary<string, LJHeroSkillInfo>();
                if (detail.Skills != null)
                {
                    foreach (KeyValuePair<LJSkillTypeEnum, LJParseSkill> kp in detail.Skills)
                    {
                        LJHeroSkillInfo skillInfo = new LJHeroSkillInfo();
                        skillInfo.Level = kp.Value.Level;
                        // The skill config id is looked up from the hero tab by hero id, skill
                        // type and level; it is 0 when the hero has no tab.
                        skillInfo.ConfigId = GetHeroSkillId(heroId, kp.Key, kp.Value.Level);
                        byte skillType = (byte)kp.Key;
                        heroData.SkillInfos.Add(skillType.ToString(), skillInfo);
                    }
                }
                // Prepare fills the hero from heroData, including the Tab that the sort below
                // reads.
                baseHero.Prepare(heroData, null);
                heros.Add(baseHero);
            }
            // Ascending by the tab's StandPosition; List.Sort is not stable, so heroes that share
            // a position come out in no fixed order.
            heros.Sort((hero1, hero2) =>
            {
                return hero1.Tab.StandPosition.CompareTo(hero2.Tab.StandPosition);
            });
            return heros;
        }

        /// <summary>
        /// Looks the hero up in _heroCfg and returns 0 when no LJDtHeroTab matches; otherwise the
        /// tab picks the skill by the type's byte value and the level.
        /// </summary>
        private int GetHeroSkillId(int heroId, LJSkillTypeEnum skillType, short level)
        {
            LJDtHeroTab tab = _heroCfg.GetTab(heroId) as LJDtHeroTab;
            if (tab == null)
            {
                return 0;
            }
            return tab.GetSkillByType((byte)skillType, level);
        }
        #endregion

        #region event handlers

        /// <summary>
        /// Reply handler for the constructor's data query; any data that is not an LJDtHeroCfg is
        /// ignored, so _heroCfg changes only when a hero config arrives.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtHeroCfg)
            {
                _heroCfg = data as LJDtHeroCfg;
            }
        }
        #endregion

        #region internal parts

        protected class PartArena : LJData.Part
        {
            #region public methods

            public PartArena(LJData data)
                : base(data)
            {

            }

            #endregion

            #region override methods

            /// <summary>
            /// Only QPArenaBase produces a request; this part ignores other query types.
            /// </summary>
            protected override void QueryImp(LJDtQueryParam param)
            {
                LJPDtArena pData = this.data as LJPDtArena;

                if (param is QPArenaBase)
                {
                    LJNetReqArenaBase netReq = new LJNetReqArenaBase();
                    pData.netMgr.SendRequest(netReq);
                }
            }

            /// <summary>
            /// On the base result, copies my counters and my player info. It then writes my
            /// defending heroes into the UI slots in stand-position order, rebuilds the defender
            /// list and sends my current lineup again. It signals the query result only after all
            /// of that.
            /// </summary>
            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                LJPDtArena pData = this.data as LJPDtArena;

                if (param is OPArenaBaseResult)
                {
                    OPArenaBaseResult info = param as OPArenaBaseResult;
                    pData.ArenaMyInfo.RemainTimes = info.Res.ArenaInfo.RemainTimes;
                    pData.ArenaMyInfo.CoolDownTime = info.Res.ArenaInfo.CoolDownTime;
                    pData.ArenaMyInfo.BuyTicketTimes = info.Res.ArenaInfo.BuyTicketTimes;
                    pData.ArenaMyInfo.TopMax = info.Res.ArenaInfo.TopMax;

                    pData.ArenaMyPlayerInfo.Rank = info.Res.ArenaCharInfo.Rank;
                    pData.ArenaMyPlayerInfo.WinTimes = info.Res.ArenaCharInfo.WinTimes;
                    pData.ArenaMyPlayerInfo.Icon = info.Res.ArenaCharInfo.Icon;
                    pData.ArenaMyPlayerInfo.Alliance = info.Res.ArenaCharInfo.Alliance;
                    pData.ArenaMyPlayerInfo.VipRank = info.Res.ArenaCharInfo.VipRank;
                    // The hero info is replaced on every base result, and the later lineup step
                    // reads the new value.
                    pData.ArenaMyPlayerInfo.HeroInfo = LJParsePlayerTools.ParsePlayer(info.Res.ArenaCharInfo.WarCharInfo);
                    // A hero without a tab is skipped, so the slots shift. For example, with
                    // heroes A, B and C where B has no tab, two pairs are left and only
                    // DefendHero1 and DefendHero2 are written; DefendHero3 to DefendHero5 keep
                    // their earlier values.
                    if (pData.ArenaMyPlayerInfo.HeroInfo.Heroes != null)
                    {
                        List<HeroPair> heroPairs = new List<HeroPair>();
                        for (int i = 0; i < pData.ArenaMyPlayerInfo.HeroInfo.Heroes.Count; i++)
                        {
                            int heroId = pData.ArenaMyPlayerInfo.HeroInfo.Heroes[i].Id;
                            LJDtHeroTab baseHeroTab = LJUIUtils.Instance.GetHeroTab(heroId);
                            if (baseHeroTab != null)
                            {
                                HeroPair hp = new HeroPair();
                                hp.HeroId = baseHeroTab.Id;
                                hp.StandPosition = baseHeroTab.StandPosition;
                                heroPairs.Add(hp);
                            }
                        }
                        // The sort is by StandPosition, so the slot order follows the positions
                        // and not the server's order.
                        heroPairs.Sort((hero1, hero2) =>
                        {
                            return hero1.StandPosition.CompareTo(hero2.StandPosition);
                        });

                        // Only indexes 0 to 4 are mapped to slots; a sixth pair would be dropped.
                        for (int i = 0; i < heroPairs.Count; i++)
                        {
                            int heroId = heroPairs[i].HeroId;
                            if (i == 0)
                            {
                                LJUIDataArena.Instance.DefendHero1 = heroId;
                            }
                            if (i == 1)
                            {
                                LJUIDataArena.Instance.DefendHero2 = heroId;
                            }
                            if (i == 2)
                            {
                                LJUIDataArena.Instance.DefendHero3 = heroId;
                            }
                            if (i == 3)
                            {
                                LJUIDataArena.Instance.DefendHero4 = heroId;
                            }
                            if (i == 4)
                            {
                                LJUIDataArena.Instance.DefendHero5 = heroId;
                            }
                        }
                    }                    

                    // Cleared before the null check, so a null list from the server leaves no
                    // defenders rather than the old ones.
                    pData.ArenaDefenders.Clear();
                    if (info.Res.Defenders == null)
                    {
                    }
                    else
                    {
                        for (int i = 0; i < info.Res.Defenders.Count; i++)
                        {
                            LJArenaPlayerInfo player = new LJArenaPlayerInfo();
                            player.Rank = info.Res.Defenders[i].Rank;
                            player.WinTimes = info.Res.Defenders[i].WinTimes;
                            player.Icon = info.Res.Defenders[i].Icon;
                            player.Alliance = info.Res.Defenders[i].Alliance;
                            player.VipRank = info.Res.Defenders[i].VipRank;
                            player.HeroInfo = LJParsePlayerTools.ParsePlayer(info.Res.Defenders[i].WarCharInfo);
                            pData.ArenaDefenders.Add(player);
                        }
                    }

                    // Sends the lineup again with the hero ids in the server's order, not the
                    // sorted slot order; nothing is sent when Heroes is null.
                    if (pData.ArenaMyPlayerInfo.HeroInfo.Heroes != null)
                    {
                        LJNetReqArenaLineup netReq = new LJNetReqArenaLineup();
                        netReq.LineupHeroIds = new List<int>();
                        for (int i = 0; i < pData.ArenaMyPlayerInfo.HeroInfo.Heroes.Count; i++)
                        {
                            netReq.LineupHeroIds.Add(pData.ArenaMyPlayerInfo.HeroInfo.Heroes[i].Id);
                        }
                        pData.netMgr.SendRequest(netReq);
                    }                  

                    // Signalled even when Heroes is null, after every field above is set.
                    OnSetQueryResult();
                }
            }

            /// <summary>
            /// Maps each operation type to one request; types not listed here send nothing.
            /// </summary>
            protected override void ChangeImp(LJDtOperationParam param)
            {
                LJPDtArena pData = this.data as LJPDtArena;

                if (param is OPArenaLineup)
                {
                    OPArenaLineup info = param as OPArenaLineup;
                    LJNetReqArenaLineup netReq = new LJNetReqArenaLineup();
                    netReq.LineupHeroIds = new List<int>();
                    // The ids are copied into a new list, so the request does not share the
                    // caller's list.
                    for (int i = 0; i < info.heroId.Count; i++)
                    {
                        netReq.LineupHeroIds.Add(info.heroId[i]);
                    }
                    pData.netMgr.SendRequest(netReq);
                }
                else if (param is OPArenaChangeEnemy)
                {
                    LJNetReqArenaRefresh netReq = new LJNetReqArenaRefresh();
                    pData.netMgr.SendRequest(netReq);
                }else if (param is OPArenaBuyTicket){
                    // Stores a label on the SDK singleton before the request is sent; the cooldown
                    // branch does the same with its own label.
                    UpsightSDK.Instance.lastDiaChangeType = "- arena buyTicket";
                    LJNetReqArenaBuyTicket netReq = new LJNetReqArenaBuyTicket();
                    pData.netMgr.SendRequest(netReq);
                }else if (param is OPArenaResetCd){
                    UpsightSDK.Instance.lastDiaChangeType = "- arena cooldown";
                    LJNetReqArenaResetCd netReq =new LJNetReqArenaResetCd();
                    pData.netMgr.SendRequest(netReq);
                }
            }

            /// <summary>
            /// Each handled result updates the state and queues one OPArenaUpdateEvent for change
            /// handlers. Other types leave the list empty, and OnSetChangeResult is still called
            /// with that empty list.
            /// </summary>
            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                List<LJDtOperationParam> opParams = new List<LJDtOperationParam>();
                LJPDtArena pData = this.data as LJPDtArena;

                if (param is OPArenaLineupResult)
                {
                    OPArenaLineupResult info = param as OPArenaLineupResult;
                    // A lineup result replaces only my hero info; the UI defend slots are written
                    // only by the base query result.
                    pData.ArenaMyPlayerInfo.HeroInfo = LJParsePlayerTools.ParsePlayer(info.Res.WarCharInfo);
                    OPArenaUpdateEvent opParam = new OPArenaUpdateEvent();
                    opParams.Add(opParam);
                }
                else if (param is OPArenaChangeEnemyResult)
                {
                    OPArenaChangeEnemyResult info = param as OPArenaChangeEnemyResult;
                    // Same rebuild as in the base result: the old defenders are cleared even when
                    // the server sends a null list.
                    pData.ArenaDefenders.Clear();
                    if (info.Res.Defenders == null)
                    {
                    }
                    else
                    {
                        for (int i = 0; i < info.Res.Defenders.Count; i++)
                        {
                            LJArenaPlayerInfo player = new LJArenaPlayerInfo();
                            player.Rank = info.Res.Defenders[i].Rank;
                            player.WinTimes = info.Res.Defenders[i].WinTimes;
                            player.Icon = info.Res.Defenders[i].Icon;
                            player.Alliance = info.Res.Defenders[i].Alliance;
                            player.VipRank = info.Res.Defenders[i].VipRank;
                            player.HeroInfo = LJParsePlayerTools.ParsePlayer(info.Res.Defenders[i].WarCharInfo);
                            pData.ArenaDefenders.Add(player);
                        }
                    }
                    OPArenaUpdateEvent opParam = new OPArenaUpdateEvent();
                    opParams.Add(opParam);
                }else if (param is OPArenaBuyTicketResult){
                    OPArenaBuyTicketResult info =param as OPArenaBuyTicketResult;
                    pData.ArenaMyInfo.RemainTimes = info.Res.ArenaInfo.RemainTimes;
                    pData.ArenaMyInfo.CoolDownTime = info.Res.ArenaInfo.CoolDownTime;
                    pData.ArenaMyInfo.BuyTicketTimes = info.Res.ArenaInfo.BuyTicketTimes;
                    pData.ArenaMyInfo.TopMax = info.Res.ArenaInfo.TopMax;
                    OPArenaUpdateEvent opParam = new OPArenaUpdateEvent();
                    opParams.Add(opParam);
                }else if (param is OPArenaResetCdResult){
                    OPArenaResetCdResult info =param as OPArenaResetCdResult;
                    // Resetting the cooldown updates only CoolDownTime; the other counters stay as
                    // they were.
                    pData.ArenaMyInfo.CoolDownTime = info.Res.CoolDownTime;
                    OPArenaUpdateEvent opParam = new OPArenaUpdateEvent();
                    opParams.Add(opParam);
                }
                // This is a separate if, not part of the else-if chain. A ranking change sets my
                // rank, then posts an OPArenaChangeEnemy operation on the message bus so opponents
                // are refreshed. It adds nothing to opParams.
                if (param is OPArenaRankingChange)
                {
                    OPArenaRankingChange info = param as OPArenaRankingChange;
                    pData.ArenaMyPlayerInfo.Rank = info.Ranking;
                    LJGame.Instance.SendMessage(
                        this, MsgTarget.Data,
                        new LJMsgDtOperation(
                               188,
                               new OPArenaChangeEnemy()
                               )
                        );
                }
                OnSetChangeResult(opParams);
            }
            #endregion

            #region internal class

            /// <summary>
            /// Pairs a hero id with its tab's stand position so the defend slots can be sorted.
            /// </summary>
            private class HeroPair
            {
                public int HeroId;
                public int StandPosition;
            }
            #endregion
        }

        /// <summary>
        /// Keeps the cached ranking list and the time stamp that belongs to it.
        /// </summary>
        protected class PartRanking : LJData.Part
        {
            #region public methods

            public PartRanking(LJData data)
                : base(data)
            {

            }

            #endregion

            #region override methods

            /// <summary>
            /// Sends the time stamp of the cached ranking with the request.
            /// </summary>
            protected override void QueryImp(LJDtQueryParam param)
            {
                LJPDtArena pData = this.data as LJPDtArena;

                if (param is QPArenaRanking)
                {
                    LJNetReqArenaRanking netReq = new LJNetReqArenaRanking();
                    netReq.TopPlayersTime = pData._lastUpdateTime;
                    pData.netMgr.SendRequest(netReq);
                }
            }

            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                LJPDtArena pData = this.data as LJPDtArena;

                if (param is OPArenaRankingResult)
                {
                    OPArenaRankingResult info = param as OPArenaRankingResult;

                    // The list is rebuilt only when the time stamp changes. For example, with a
                    // cached time of 100 and a reply of 100, RankingData stays as it is, but the
                    // result is still signalled.
                    if (pData._lastUpdateTime != info.Res.TopPlayersTime)
                    {
                        pData._lastUpdateTime = info.Res.TopPlayersTime;
                        pData.RankingData.Clear();
                        for (int i = 0; i < info.Res.CharInfos.Count; i++)
                        {
                            LJArenaPlayerInfo player = new LJArenaPlayerInfo();
                            player.Rank = info.Res.CharInfos[i].Rank;
                            player.WinTimes = info.Res.CharInfos[i].WinTimes;
                            player.Icon = info.Res.CharInfos[i].Icon;
                            player.Alliance = info.Res.CharInfos[i].Alliance;
                            player.VipRank = info.Res.CharInfos[i].VipRank;
                            player.HeroInfo = LJParsePlayerTools.ParsePlayer(info.Res.CharInfos[i].WarCharInfo);
                            pData.RankingData.Add(player);
                        }
                    }

                    OnSetQueryResult();
                }
            }

            /// <summary>
            /// This part has no change operations.
            /// </summary>
            protected override void ChangeImp(LJDtOperationParam param)
            {
                
            }

            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                // Change handlers still get called, with an empty list.
                List<LJDtOperationParam> opParams = new List<LJDtOperationParam>();

                OnSetChangeResult(opParams);
            }
            #endregion
        }

        /// <summary>
        /// Keeps the list of arena battle records used by replays.
        /// </summary>
        protected class PartRecord : LJData.Part
        {
            #region public methods

            public PartRecord(LJData data)
                : base(data)
            {

            }

            #endregion

            #region override methods

            protected override void QueryImp(LJDtQueryParam param)
            {
                LJPDtArena pData = this.data as LJPDtArena;

                if (param is QPArenaRecord)
                {
                    LJNetReqArenaRecord netReq = new LJNetReqArenaRecord();
                    pData.netMgr.SendRequest(netReq);
                }
            }

            /// <summary>
            /// Replaces RecordData with the server's records in the order they arrive; an empty
            /// reply leaves it empty.
            /// </summary>
            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                LJPDtArena pData = this.data as LJPDtArena;

                if (param is OPArenaRecordResult)
                {
                    OPArenaRecordResult info = param as OPArenaRecordResult;
                    pData.RecordData.Clear();
                    if (info.Res.RecordInfos.Count > 0)
                    {
                        for (int i = 0; i < info.Res.RecordInfos.Count; i++)
                        {
                            pData.RecordData.Add(info.Res.RecordInfos[i]);
                            
                            
                        }
                    }

                    OnSetQueryResult();
                }
            }

            protected override void ChangeImp(LJDtOperationParam param)
            {

            }

            /// <summary>
            /// Appends pushed records and keeps at most 10, dropping from the front. The pushed
            /// operation itself goes to change handlers, and the notice flag is set along with the
            /// id of the last pushed record.
            /// </summary>
            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                List<LJDtOperationParam> opParams = new List<LJDtOperationParam>();
                LJPDtArena pData = this.data as LJPDtArena;
                if (param is OPArenaRecordAdd)
                {
                    OPArenaRecordAdd info = param as OPArenaRecordAdd;
                    if (info.RecordInfos.Count > 0)
                    {
                        pData.RecordData.AddRange(info.RecordInfos);
                        // For example, 8 stored records plus 4 new ones make 12; index 0 is
                        // removed twice, leaving the last 10 added.
                        while (pData.RecordData.Count > 10)
                        {
                            pData.RecordData.RemoveAt(0);
                        }
                        // Only a push with records reaches the handlers; an empty push gives them
                        // an empty list.
                        opParams.Add(info);
                        
                        //防守战报
                        LJPlayerSetting.Instance.ArenaRecordNotice = true;
                        LJPlayerSetting.Instance.ArenaRecordId = info.RecordInfos[info.RecordInfos.Count - 1].Id;
                    }
                }
                OnSetChangeResult(opParams);
            }
            #endregion
        }

        /// <summary>
        /// Replays records through a local fight and makes no network request.
        /// </summary>
        protected class PartReplay : LJData.Part
        {
            #region public methods

            public PartReplay(LJData data)
                : base(data)
            {

            }

            #endregion

            #region override methods

            /// <summary>
            /// No request is sent: the query is completed at once by calling SetQueryResultImp with
            /// null.
            /// </summary>
            protected override void QueryImp(LJDtQueryParam param)
            {
                if (param is QPArenaReplay)
                {
                    SetQueryResultImp(null);
                }

            }

            /// <summary>
            /// Ignores the parameter and only signals, which is why the null from QueryImp is
            /// harmless.
            /// </summary>
            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                OnSetQueryResult();
            }

            /// <summary>
            /// Both operations fill ArenFightInfo with a record, the parsed player infos and
            /// converted hero lists. A PvpReplayFight starts only when both hero lists are
            /// converted.
            /// </summary>
            protected override void ChangeImp(LJDtOperationParam param)
            {
                LJPDtArena pData = this.data as LJPDtArena;
                if (param is OPArenaReplayRecord)
                {
                    OPArenaReplayRecord actParam = param as OPArenaReplayRecord;
                    // Only an empty list is checked; RecordIndex is used as given.
                    if (pData.RecordData.Count > 0)
                    {
                        // The stored record object itself becomes the fight's record.
                        LJArenaRecordInfo recordInfo = pData.RecordData[actParam.RecordIndex];
                        pData.ArenFightInfo.RecordInfo = recordInfo;

                        pData.ArenFightInfo.ChallengerHeroInfo = LJParsePlayerTools.ParsePlayer(recordInfo.ChallengerWarCharInfo);
                        pData.ArenFightInfo.DefendHeroInfo = LJParsePlayerTools.ParsePlayer(recordInfo.DefenderWarCharInfo);
                        // Clear runs on the old lists, when present, before they are replaced. The
                        // new lists may be null, and then no fight starts.
                        if (pData.ArenFightInfo.ChallengerHeros != null) pData.ArenFightInfo.ChallengerHeros.Clear();
                        pData.ArenFightInfo.ChallengerHeros = pData.ConvertRecordHero(pData.ArenFightInfo.ChallengerHeroInfo);

                        if (pData.ArenFightInfo.DefendHeros != null) pData.ArenFightInfo.DefendHeros.Clear();
                        pData.ArenFightInfo.DefendHeros = pData.ConvertRecordHero(pData.ArenFightInfo.DefendHeroInfo);

                        if (pData.ArenFightInfo.ChallengerHeros == null || pData.ArenFightInfo.DefendHeros == null)
                        {
                            return;
                        }
                        LJUIHelperFight.Instance.GoToFight(LJFightType.PvpReplayFight, string.Empty);
					}
                }

                // This is a separate if, so a parameter is checked against both replay kinds.
                if (param is OPArenaReplayReport)
                {
                    OPArenaReplayReport actParam = param as OPArenaReplayReport;
                    // A report is turned into a new record that is not added to RecordData; its Id
                    // stays empty.
                    LJArenaRecordInfo recordInfo = new LJArenaRecordInfo();
                    recordInfo.Id = string.Empty;
                    recordInfo.ChallengerWarCharInfo = actParam.ReportInfo.ChallengerWarCharInfo;
                    recordInfo.DefenderWarCharInfo = actParam.ReportInfo.AccepterWarCharInfo;
                    LJParsePlayer pChallengerInfo = LJParsePlayerTools.ParsePlayer(recordInfo.ChallengerWarCharInfo);
                    LJParsePlayer pDefendInfo = LJParsePlayerTools.ParsePlayer(recordInfo.DefenderWarCharInfo);
                    string extraInfo = actParam.ReportInfo.Extra;
                    // Missing extra data is parsed as an empty object, whose icons and VIP levels
                    // then read as 0.
                    if (string.IsNullOrEmpty(extraInfo))
                    {
                        extraInfo = "{}";
                    }
                    // Reads the extra JSON as a flat string-to-string map; null from the reader
                    // stops the replay before any field changes.
                    JsonReader reader = new JsonReader(extraInfo);
                    Dictionary<string, string> dict = reader.Deserialize(typeof(Dictionary<string, string>)) as Dictionary<string, string>;
                    if (dict == null)
                    {
                        return;
                    }
                    // A missing key reads as 0, and Convert throws on non-numeric text.
                    string challengerIconId, challengerVipRank, defenderIconId, defenderVipRank;
                    dict.TryGetValue("ChallengerIcon", out challengerIconId);
                    dict.TryGetValue("ChallengerVip", out challengerVipRank);
                    dict.TryGetValue("DefenderIcon", out defenderIconId);
                    dict.TryGetValue("DefenderVip", out defenderVipRank);
                    int ichallengerIconId = Convert.ToInt32(challengerIconId);
                    int ichallengerVipRank = Convert.ToInt32(challengerVipRank);
                    int idefenderIconId = Convert.ToInt32(defenderIconId);
                    int idefenderVipRank = Convert.ToInt32(defenderVipRank);

                    recordInfo.ChallengerRank = 0;//本次个人排名无法计算
                    recordInfo.DefenderRank = 0;//本次个人排名无法计算
                    recordInfo.WinerId = actParam.ReportInfo.WinerId;
                    // The time is the current server time, not taken from the report.
                    recordInfo.ChallengeTime = LJTime.ServerTime;
                    recordInfo.RandomSpeed = actParam.ReportInfo.RandomSpeed;

                    // Names, ids and levels come from the parsed war character info of each side.
                    recordInfo.ChalengerId = pChallengerInfo.Player.CharId;
                    recordInfo.ChalengerName = pChallengerInfo.Player.CharName;
                    recordInfo.ChallengerLevel = pChallengerInfo.Player.Level;
                    recordInfo.ChallengerIcon = ichallengerIconId;
                    recordInfo.ChallengerVip = (LJVipRankEnum)ichallengerVipRank;
               
                    recordInfo.DefenderId = pDefendInfo.Player.CharId;
                    recordInfo.DefenderName = pDefendInfo.Player.CharName;
                    recordInfo.DefenderLevel = pDefendInfo.Player.Level;
                    recordInfo.DefenderIcon = idefenderIconId;
                    recordInfo.DefenderVip = (LJVipRankEnum)idefenderVipRank;

                    // Set before the hero conversion, so it stays in ArenFightInfo even when no
                    // fight starts.
                    pData.ArenFightInfo.RecordInfo = recordInfo;

                    pData.ArenFightInfo.ChallengerHeroInfo = LJParsePlayerTools.ParsePlayer(recordInfo.ChallengerWarCharInfo);
                    pData.ArenFightInfo.DefendHeroInfo = LJParsePlayerTools.ParsePlayer(recordInfo.DefenderWarCharInfo);
                    if (pData.ArenFightInfo.ChallengerHeros != null) pData.ArenFightInfo.ChallengerHeros.Clear();
                    pData.ArenFightInfo.ChallengerHeros = pData.ConvertRecordHero(pData.ArenFightInfo.ChallengerHeroInfo);

                    if (pData.ArenFightInfo.DefendHeros != null) pData.ArenFightInfo.DefendHeros.Clear();
                    pData.ArenFightInfo.DefendHeros = pData.ConvertRecordHero(pData.ArenFightInfo.DefendHeroInfo);

                    if (pData.ArenFightInfo.ChallengerHeros == null || pData.ArenFightInfo.DefendHeros == null)
                    {
                        return;
                    }
                    LJUIHelperFight.Instance.GoToFight(LJFightType.PvpReplayFight, string.Empty);
                }

            }

            /// <summary>
            /// Replays produce no change results, so this does nothing.
            /// </summary>
            protected override void SetChangeResultImp(LJDtOperationParam param)
            {

            }
            #endregion

           
        }
        #endregion
    }
}
