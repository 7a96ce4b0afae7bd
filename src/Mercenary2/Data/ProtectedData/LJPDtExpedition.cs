/*
 * Connects expedition data to the network: queries and changes become requests sent through
 * netMgr, and responses come back as operation parameters that update the cached state before
 * listeners are told. The shared PartBase also fetches the hero config table, which it needs later
 * to resolve enemy skill ids. An info response rebuilds own hero states, the current enemy and the
 * mercenary; a prepare response stores the battle seed and items; an end response merges hero
 * states and, when the mission number changed, loads the drops and the next enemy. Reset and
 * revive are changes whose results go to change listeners.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    public class LJPDtExpedition : LJDtExpedition,
        LJIPDtNet,
        LJIProtectedData
    {
        public LJPDtExpedition()
        {
            // One PartBase serves every expedition parameter type plus QPAll, so the hero config
            // it caches is shared by all of them.
            PartBase partBase = new PartBase(this);
            
            this.parts[typeof(QPExpeditionInfo)] =      partBase;
            this.parts[typeof(OPExpeditionInfoRes)] =   partBase;
            this.parts[typeof(QPExpeditionFight)] =     partBase;
            this.parts[typeof(OPExpeditionFightRes)] =  partBase;
            this.parts[typeof(OPExpeditionReset)] =     partBase;
            this.parts[typeof(OPExpeditionResetRes)] =  partBase;
            this.parts[typeof(OPExpeditionRelive)] =        partBase;
            this.parts[typeof(OPExpeditionReliveRes)] =     partBase;
            this.parts[typeof(QPExpeditionFightEnd)] =      partBase;
            this.parts[typeof(OPExpeditionFightEndRes)] =      partBase;
            this.parts[typeof(QPAll)] =         partBase;
        }

        #region  instance impl - LJIProtectedData

        /// <summary>
        /// Must be called before any query or change, because every request is sent through netMgr.
        /// </summary>
        public void SetNetManager(LJNetManager netMgr)
        {
            this.netMgr = netMgr;
        }

        #endregion impl LJIProtectedData

        #region  instance impl - IProtectedData
        public void Query(List<LJDtQueryParam> queryParams, DataQueryHandler queryHandler)
        {
            this.QueryImp(queryParams, queryHandler);
        }

        public void SetQueryResult(List<LJDtOperationParam> operationParams)
        {
            this.SetQueryResultImp(operationParams);
        }

        public void Change(List<LJDtOperationParam> operationParams)
        {
            this.ChangeImp(operationParams);
        }

        public void SetChangeResult(List<LJDtOperationParam> operationParams)
        {
            this.SetChangeResultImp(operationParams);
        }

        public void AddChangeHandler(DataChangeHandler handler)
        {
            this.AddChangeHandlerImp(handler);
        }

        public void DelChangeHandler(DataChangeHandler handler)
        {
            this.DelChangeHandlerImp(handler);
        }
        #endregion instance impl

        
        protected class PartBase : Part
        {
            private int _preparedHeroCount;
            private LJDtHeroCfg _heroCfg;

            public PartBase(LJData data)
                : base(data)
            {
            }
            
            #region impl
            /// <summary>
            /// Each call first asks the data layer for the hero config if it has not arrived; the
            /// reply is stored by OnDataQuery, and until it is, every query sends that request
            /// again. Then each recognized parameter type becomes its network request, and an
            /// unrecognized type sends nothing.
            /// </summary>
            protected override void QueryImp(LJDtQueryParam param)
            {
                LJPDtExpedition dtExpedition = this.data as LJPDtExpedition;

                if (this._heroCfg == null)
                {
                    LJGame.Instance.SendMessage(this, MsgTarget.Data,
                        new LJMsgDtQuery(LJDataGlobal.IdDtCfgHero,
                            new DataQueryHandler(OnDataQuery),
                            new LJDtQueryParam[1] { new QPAll() })
                        );
                }

                if (param is QPExpeditionInfo)
                {
                    LJNetReqExpeditionInfo req = new LJNetReqExpeditionInfo();
                    dtExpedition.netMgr.SendRequest(req);
                }

                if (param is QPExpeditionFight)
                {
                    QPExpeditionFight qp = param as QPExpeditionFight;
                    LJNetReqExpeditionPrepare req = new LJNetReqExpeditionPrepare();
                    req.LineupHeroIds = qp.LineupHeroIds;
                    req.Pos1ConfigId = qp.Props1Id;
                    req.Pos2ConfigId = qp.Props2Id;
                    dtExpedition.netMgr.SendRequest(req);
                    // The lineup is recorded when the request goes out, not when the server
                    // answers, so it holds the last attempted lineup.
                    dtExpedition._lineupHeros = qp.LineupHeroIds;
                }

                if (param is QPExpeditionFightEnd)
                {
                    QPExpeditionFightEnd qp = param as QPExpeditionFightEnd;
                    LJNetReqExpeditionEnd req = new LJNetReqExpeditionEnd();
                    req.WarRank = qp.WarRank;
                    req.Challenger = qp.MyFightHeroInfos;
                    req.Accepter = qp.EnemyFightHeroInfos;
                    // 此处不可以缩减
                    List<List<LJFireSkillInput>> fireSkillInput = new List<List<LJFireSkillInput>>();
                    // Each dictionary becomes a list of LJFireSkillInput key/value pairs at the
                    // same outer index, in the dictionary's enumeration order; two entries at
                    // index 0 give two items in fireSkillInput[0].
                    for(int i=0;i<qp.FireSkillInput.Count;i++)
                    {
                        fireSkillInput.Add(new List<LJFireSkillInput>());
                        Dictionary<ushort, byte>.Enumerator enumerator = qp.FireSkillInput[i].GetEnumerator();
                        while(enumerator.MoveNext())
                        {
                            fireSkillInput[i].Add(new LJFireSkillInput(enumerator.Current.Key, enumerator.Current.Value));
                        }
                    }
                    // Auto-battle, item-click and drop-click inputs are copied element by element
                    // into new containers, so the request shares no list or dictionary with the
                    // caller.
                    List<List<ushort>> autoBattleInput = new List<List<ushort>>();
                    for(int i=0;i<qp.AutoBattleInput.Count;i++)
                    {
                        autoBattleInput.Add(new List<ushort>());
                        for(int j=0;j<qp.AutoBattleInput[i].Count;j++)
                        {
                            autoBattleInput[i].Add(qp.AutoBattleInput[i][j]);
                        }
                    }
                    List<Dictionary<ushort, int>> clickItemInput = new List<Dictionary<ushort, int>>();
                    for(int i=0;i<qp.ClickItemInput.Count;i++)
                    {
                        clickItemInput.Add(new Dictionary<ushort, int>());
                        Dictionary<ushort,int>.Enumerator ienmu = qp.ClickItemInput[i].GetEnumerator();
                        while(ienmu.MoveNext())
                        {
                            clickItemInput[i].Add(ienmu.Current.Key, ienmu.Current.Value);
                        }
                    }
                    List<Dictionary<ushort, int>> cliclDropItemInput = new List<Dictionary<ushort, int>>();
                    for (int i = 0; i < qp.ClickDropItemInput.Count; i++)
                    {
                        cliclDropItemInput.Add(new Dictionary<ushort, int>());
                        Dictionary<ushort, int>.Enumerator ienmu = qp.ClickDropItemInput[i].GetEnumerator();
                        while (ienmu.MoveNext())
                        {
                            cliclDropItemInput[i].Add(ienmu.Current.Key, ienmu.Current.Value);
                        }
                    }

                    req.FireSkillInfo = fireSkillInput;
                    req.AutoBattleInfo = autoBattleInput;
                    req.ClickItemInput = clickItemInput;
                    req.ClickDropItemInput = cliclDropItemInput;
                    req.UsePos1 = qp.UsePos1;
                    req.UsePos2 = qp.UsePos2;
                    dtExpedition.netMgr.SendRequest(req);
                }
            }

            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                LJPDtExpedition dtExpedition = this.data as LJPDtExpedition;
                // An info response replaces the whole cached run state with the server's view.
                if (param is OPExpeditionInfoRes)
                {
                    // 信息处理
                    OPExpeditionInfoRes op = param as OPExpeditionInfoRes;
                    dtExpedition._resetTimes = op.Res.ResetTimes;
                    dtExpedition._currentMission = op.Res.CurrentMission;
                    // Every EnemyBaseInfos entry must parse as an int, since int.Parse throws on
                    // any other text.
                    dtExpedition.EnemyIconIds = op.Res.EnemyBaseInfos.ConvertAll<int>(delegate (string x) { return int.Parse(x); });
                    // my status
                    dtExpedition._myFightedHeros.Clear();
                    for (int i = 0; i < op.Res.HeroInfos.Count; i++)
                    {
                        dtExpedition._myFightedHeros.Add(op.Res.HeroInfos[i]);
                    }
                    dtExpedition._enemyData.Clear();
                    // Only the last entry is parsed as the current enemy, so with three entries
                    // index 2 is used; a null or empty list leaves the enemy cleared.
                    if (op.Res.EnemyCharInfos != null && op.Res.EnemyCharInfos.Count > 0)
                    {
                        int enemyCharInfoIdx = op.Res.EnemyCharInfos.Count - 1;
                        string enemyCharInfo = op.Res.EnemyCharInfos[enemyCharInfoIdx];
                        LJParsePlayer enemyPlayer = LJParsePlayerTools.ParsePlayer(enemyCharInfo);
                        SetNewEnemyData(enemyPlayer, (byte)op.Res.CurEnemyVip, op.Res.CurEnemyIcon);
                    }
                    // The mercenary is cleared first and rebuilt only when LansquenetCharInfo is
                    // non-empty; then LansquenetOwnerInfo must be present and is split on commas,
                    // so "a,b" yields two owner ids.
                    dtExpedition._mercenaryData.Clear();
                    if (!string.IsNullOrEmpty(op.Res.LansquenetCharInfo))
                    {
                        dtExpedition._mercenaryData.Player = LJParsePlayerTools.ParsePlayer(op.Res.LansquenetCharInfo);
                        dtExpedition._mercenaryData.HistoryMercenaryPlayerIds.Clear();
                        string[] strs = op.Res.LansquenetOwnerInfo.Split(new char[] { ',' });
                        for (int i = 0; i < strs.Length; i++)
                        {
                            dtExpedition._mercenaryData.HistoryMercenaryPlayerIds.Add(strs[i]);
                        }
                        SetNewMercenaryData(dtExpedition._mercenaryData.Player);
                    }

                    // Listeners are told only after all fields are updated.
                    this.OnSetQueryResult();
                }

                if(param is OPExpeditionFightRes)
                {
                    OPExpeditionFightRes op = param as OPExpeditionFightRes;
                    // The response's RandomSpeed value becomes the battle seed read through
                    // RandomSeed.
                    dtExpedition._randomSeed = op.Res.RandomSpeed;
                    dtExpedition.FightItems = op.Res.FightItems;
                    dtExpedition.Challenger = op.Res.Challenger;
                    dtExpedition.Accepter = op.Res.Accepter;
                    this.OnSetQueryResult();
                }
                
                // Hero states from both sides are merged before the mission check, so the
                // same-mission enemy keeps its updated health and energy.
                if (param is OPExpeditionFightEndRes)
                {
                    OPExpeditionFightEndRes op = param as OPExpeditionFightEndRes;
                    if(op.Res.Challenger != null)
                    {
                        for (int i = 0; i < op.Res.Challenger.Count; i++)
                        {
                            UpdateMyHeroInfo(op.Res.Challenger[i]);
                        }
                    }
                    
                    if(op.Res.Accepter != null)
                    {
                        for (int i = 0; i < op.Res.Accepter.Count; i++)
                        {
                            UpdateEnemyHeroInfo(op.Res.Accepter[i]);
                        }
                    }
                    
                    // Drops and enemy are replaced only when the mission number changed, for
                    // example 3 to 4; if it stays at 3 the current enemy and old drops stay as
                    // they are.
                    if (dtExpedition._currentMission != op.Res.CurrentMission)
                    {
                        dtExpedition._currentMission = op.Res.CurrentMission;
                        dtExpedition._drops = op.Res.DrownItems;
                        if (!string.IsNullOrEmpty(op.Res.CurEnemyCharInfo))
                        {
                            LJParsePlayer parsePlayer = LJParsePlayerTools.ParsePlayer(op.Res.CurEnemyCharInfo);
                            SetNewEnemyData(parsePlayer, (byte)op.Res.CurEnemyVip, op.Res.CurEnemyIcon);
                        }
                    }

                    this.OnSetQueryResult();
                }
            }

            /// <summary>
            /// Changes only send requests; their outcome arrives later in SetChangeResultImp.
            /// </summary>
            protected override void ChangeImp(LJDtOperationParam param)
            {
                LJPDtExpedition dtExpedition = this.data as LJPDtExpedition;
                if (param is OPExpeditionReset)
                {
                    LJNetReqExpeditionReset op = new LJNetReqExpeditionReset();
                    dtExpedition.netMgr.SendRequest(op);
                }

                if (param is OPExpeditionRelive)
                {
                    OPExpeditionRelive op1 = param as OPExpeditionRelive;
                    LJNetReqExpeditionRelive op2 = new LJNetReqExpeditionRelive();
                    op2.IsLansquenet = op1.IsLansquenet;
                    op2.HeroId = op1.HeroId;
                    dtExpedition.netMgr.SendRequest(op2);
                }
            }

            /// <summary>
            /// Reset and revive results are passed on unchanged to change listeners, a revive after
            /// its hero state is applied; any other parameter gives listeners an empty list.
            /// </summary>
            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                List<LJDtOperationParam> opParams = new List<LJDtOperationParam>();
                if (param is OPExpeditionResetRes)
                {
                    opParams.Add(param);
                }
                if (param is OPExpeditionReliveRes)
                {
                    OPExpeditionReliveRes opRes = param as OPExpeditionReliveRes;
                    ReliveHero(opRes.Res.IsLansquenet, opRes.Res.HeroInfo);
                    opParams.Add(param);
                }
                this.OnSetChangeResult(opParams);
            }
            
            /// <summary>
            /// A mercenary revive sets IsRelive and writes energy and health into the first hero of
            /// the mercenary's parsed player. An own-hero revive replaces the entry with the same
            /// Id, and if none matches nothing is added, unlike UpdateMyHeroInfo.
            /// </summary>
            private void ReliveHero(bool isMercenary, LJFighterInfo hero)
            {
                LJPDtExpedition dtExpedition = this.data as LJPDtExpedition;
                if (isMercenary)
                {
                    dtExpedition._mercenaryData.IsRelive = true;

                    dtExpedition._mercenaryData.Player.Heroes[0].CurEnergy = hero.CurEnergy;
                    dtExpedition._mercenaryData.Player.Heroes[0].CurHealth = hero.CurHealth;
                }
                else
                {
                    for (int j = 0; j < dtExpedition._myFightedHeros.Count; j++)
                    {
                        if (dtExpedition._myFightedHeros[j].Id == hero.Id)
                        {
                            dtExpedition._myFightedHeros[j] = hero;
                            break;
                        }
                    }
                }
            }

            /// <summary>
            /// Replaces the first entry with the same Id or appends, so a hero that fights for the
            /// first time is added to the saved states.
            /// </summary>
            private void UpdateMyHeroInfo(LJFighterInfo hero)
            {
                LJPDtExpedition dtExpedition = this.data as LJPDtExpedition;
                for (int j = 0; j < dtExpedition._myFightedHeros.Count; j++)
                {
                    if (dtExpedition._myFightedHeros[j].Id == hero.Id)
                    {
                        dtExpedition._myFightedHeros[j] = hero;
                        return;
                    }
                }

                dtExpedition._myFightedHeros.Add(hero);
            }

            /// <summary>
            /// Goes through UpdateHeroHpMp so the parsed player and the converted hero both get the
            /// new values.
            /// </summary>
            private void UpdateEnemyHeroInfo(LJFighterInfo hero)
            {
                LJPDtExpedition dtExpedition = this.data as LJPDtExpedition;
                dtExpedition._enemyData.UpdateHeroHpMp(hero.Id, hero.CurHealth, hero.CurEnergy);
            }

            /// <summary>
            /// Callback for the hero config query; data of any other type is ignored.
            /// </summary>
            private void OnDataQuery(LJData data)
            {
                if(data is LJDtHeroCfg)
                {
                    this._heroCfg = data as LJDtHeroCfg;
                }
            }
            
            /// <summary>
            /// Needs Heroes and HeroDetails present with equal counts, and converts only the first
            /// pair; otherwise Hero stays null from the earlier Clear.
            /// </summary>
            private void SetNewMercenaryData(LJParsePlayer parsePlayer)
            {
                LJPDtExpedition dtExpedition = this.data as LJPDtExpedition;
                if (parsePlayer.Heroes == null ||
                    parsePlayer.HeroDetails == null)
                {
                    return;
                }
                if (parsePlayer.Heroes.Count != parsePlayer.HeroDetails.Count)
                {
                    // 数据不对称
                    return;
                }
                
                LJParseHero parseHero = parsePlayer.Heroes[0];
                LJParseHeroDetail parseHeroDetail = parsePlayer.HeroDetails[0];

                LJPDtHero dtHero = this.ConvertEnemyHero(parseHero, parseHeroDetail);
                dtExpedition._mercenaryData.Hero = dtHero;
            }

            /// <summary>
            /// Player, VIP level and icon are stored first in any case, but the hero list is
            /// rebuilt only when Heroes and HeroDetails are present with equal counts; otherwise
            /// the previous hero objects stay in _heros.
            /// </summary>
            private void SetNewEnemyData(Cymevel.MercenarySoldier2.Protocols.LJParsePlayer parsePlayer, byte vip, int icon)
            {
                LJPDtExpedition dtExpedition = this.data as LJPDtExpedition;
                dtExpedition._enemyData._player = parsePlayer;
                dtExpedition._enemyData.VipLevel = vip;
                dtExpedition._enemyData.IconId = icon;
                if (dtExpedition._enemyData._player.Heroes == null ||
                    dtExpedition._enemyData._player.HeroDetails == null)
                {
                    return;
                }
                if (dtExpedition._enemyData._player.Heroes.Count != dtExpedition._enemyData._player.HeroDetails.Count)
                {
                    // 数据不对等
                    return;
                }
                dtExpedition._enemyData._heros.Clear();
                for (int i = 0; i < dtExpedition._enemyData._player.Heroes.Count; i++)
                {
                    LJParseHero parseHero = dtExpedition._enemyData._player.Heroes[i];
                    LJParseHeroDetail parseHeroDetail = dtExpedition._enemyData._player.HeroDetails[i];
                    LJPDtHero dtHero = this.ConvertEnemyHero(parseHero, parseHeroDetail);
                    // Converted heroes are given the current health and energy from the parsed
                    // record on top of their config-built state.
                    dtHero.Hp = parseHero.CurHealth;
                    dtHero.Ep = parseHero.CurEnergy;
                    dtExpedition._enemyData._heros.Add(dtHero);
                }
            }

            /// <summary>
            /// Builds an LJHeroInfo from the parsed hero and its detail, keys equips and skills by
            /// their enum value written as a decimal string (value 2 becomes "2"), and prepares a
            /// new LJPDtHero flagged as a robot from it.
            /// </summary>
            private LJPDtHero ConvertEnemyHero(LJParseHero parseHero, LJParseHeroDetail parseHeroDetail)
            {
                int configId = parseHero.Id;
                
                LJPDtHero dtHero = new LJPDtHero();
                dtHero.IsRobot = true;

                LJHeroInfo heroInfo = new LJHeroInfo();
                heroInfo.HeroId = parseHero.Id;
                heroInfo.Quality = parseHero.Quality;
                heroInfo.Star = parseHero.Star;
                heroInfo.StarPiece = parseHero.StartFloor;
                heroInfo.Level = parseHero.Level;
                heroInfo.EquipInfos = new Dictionary<string, LJHeroEquipInfo>();
                if (parseHeroDetail.Equips != null)
                {
                    foreach (KeyValuePair<LJEquipmentPositionEnum, LJParseHeroEquip> keyValue in parseHeroDetail.Equips)
                    {
                        LJHeroEquipInfo equip = new LJHeroEquipInfo();
                        equip.Position = keyValue.Key;
                        equip.Config = keyValue.Value.EquipId;
                        equip.EnhanceExp = keyValue.Value.Exp;
                        heroInfo.EquipInfos.Add(((byte)keyValue.Key).ToString(), equip);
                    }
                }
                heroInfo.SkillInfos = new Dictionary<string, LJHeroSkillInfo>();
                if (parseHeroDetail.Skills != null)
                {
                    foreach (KeyValuePair<LJSkillTypeEnum, LJParseSkill> keyValue in parseHeroDetail.Skills)
                    {
                        LJHeroSkillInfo skill = new LJHeroSkillInfo();
                        skill.Level = keyValue.Value.Level;
                        // The skill's config id comes from the hero config table by hero id, skill
                        // type and level.
                        skill.ConfigId = this.GetHeroSkillId(configId, keyValue.Key, keyValue.Value.Level);
                        heroInfo.SkillInfos.Add(((byte)keyValue.Key).ToString(), skill);
                    }
                }
                dtHero.Prepare(heroInfo, null);

                return dtHero;
            }

            /// <summary>
            /// Needs _heroCfg set by OnDataQuery; returns 0 when the config has no tab for the
            /// hero.
            /// </summary>
            private int GetHeroSkillId(int heroId, LJSkillTypeEnum skillType, short Level)
            {
                LJDtHeroTab heroTab = this._heroCfg.GetTab(heroId) as LJDtHeroTab;
                if (heroTab == null)
                {
                    return 0;
                }
                return heroTab.GetSkillByType((byte)skillType, Level);
            }
            #endregion impl
        }
    }
}
