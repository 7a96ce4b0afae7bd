/*
 * Connects the maze data to the network. The constructor registers handler parts under each
 * parameter type, and the public interface methods forward query and change lists to the inherited
 * implementation methods. PartBase turns queries and changes into network requests through the net
 * manager. When replies come back, it writes them into the protected maze fields and the shared
 * maze UI data, then notifies listeners. PartAssist handles the assist-hero query and reply on its
 * own. Every request branch calls SendRequest on the net manager, so SetNetManager has to run
 * first.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.MercenarySoldier2;
using Cymevel.Mercenary2.UI.Utils;
namespace Cymevel.Mercenary2.Data.ProtectedData
{
    public class LJPDtMazeLogic : LJDtMazeLogic, LJIPDtNet, LJIProtectedData
    {
        public LJPDtMazeLogic()
        {
            // One PartBase instance serves all main maze query, operation and reply types, so
            // every branch works on this same data object.
            LJPDtMazeLogic.PartBase part = new LJPDtMazeLogic.PartBase(this);
            parts[typeof(LJDtMazeLogic.QPMazeLogicInfo)] = part;
            parts[typeof(LJDtMazeLogic.OPMazeLogicInfoRes)] = part;

            parts[typeof(LJDtMazeLogic.QPMazeLogicInfoVirtual)] = part;
            parts[typeof(LJDtMazeLogic.OPMazeLogicInfoResVirtual)] = part;

            parts[typeof(LJDtMazeLogic.OPMazeEnterInfo)] = part;
            parts[typeof(LJDtMazeLogic.OPMazeEnterInfoRes)] = part;

            parts[typeof(LJDtMazeLogic.OPMazeLogicMoveInfo)] = part;
            parts[typeof(LJDtMazeLogic.OPMazeLogicMoveInfoRes)] = part;

            parts[typeof(LJDtMazeLogic.OPMazeLogicBuyStepInfo)] = part;
            parts[typeof(LJDtMazeLogic.OPMazeLogicBuyStepInfoRes)] = part;

            parts[typeof(LJDtMazeLogic.OpMazeLogicBattleEndInfo)] = part;
            parts[typeof(LJDtMazeLogic.OPMazeLogicBattleEndInfoRes)] = part;

            parts[typeof(LJDtMazeLogic.OpMazeReset)] = part;
            parts[typeof(LJDtMazeLogic.OpMazeResetRes)] = part;

            parts[typeof(LJDtMazeLogic.OPDataChangeNotice)] = part;

            parts[typeof(LJDtMazeLogic.OpMazeGetPassAward)] = part;
            parts[typeof(LJDtMazeLogic.OpMazeGetPassAwardRes)] = part;

            parts[typeof(LJDtMazeLogic.OpMazeFlashInfo)] = part;
            parts[typeof(LJDtMazeLogic.OPMazeFlashRes)] = part;

            // The assist query and its reply get their own part.
            LJPDtMazeLogic.PartAssist assist = new LJPDtMazeLogic.PartAssist(this);
            parts[typeof(LJDtMazeLogic.QPMazeAssist)] = assist;
            parts[typeof(LJDtMazeLogic.OPMazeAssistRes)] = assist;
        }
        /// <summary>
        /// Stores the manager that every request branch in both parts sends through.
        /// </summary>
        public void SetNetManager(LJNetManager netMgr)
        {
            this.netMgr = netMgr;
        }
        /// <summary>
        /// This and the following interface members forward unchanged to the inherited
        /// implementation methods; the per-type work is in the part overrides below.
        /// </summary>
        public void Query(List<LJDtQueryParam> queryParams, DataQueryHandler queryHandler)
        {
            QueryImp(queryParams, queryHandler);
        }
        public void SetQueryResult(List<LJDtOperationParam> operationParams)
        {
            SetQueryResultImp(operationParams);
        }
        public void Change(List<LJDtOperationParam> operationParams)
        {
            ChangeImp(operationParams);
        }
        public void SetChangeResult(List<LJDtOperationParam> operationParams)
        {
            SetChangeResultImp(operationParams);
        }
        public void AddChangeHandler(DataChangeHandler handler)
        {
            AddChangeHandlerImp(handler);
        }
        public void DelChangeHandler(DataChangeHandler handler)
        {
            DelChangeHandlerImp(handler);
        }
        //----------------- 私有实现部分 ------------------
        protected class PartBase : LJData.Part
        {
            public PartBase(LJData data)
                : base(data)
            {
            }

            protected override void QueryImp(LJDtQueryParam param)
            {
                // data is the owning object given to the part's constructor, cast back so the
                // nested class can reach its protected fields and net manager.
                LJPDtMazeLogic proData = data as LJPDtMazeLogic;
                //QP查询号协议
                if (param is LJDtMazeLogic.QPMazeLogicInfo)
                {
                    //请求打包
                    LJNetReqMazeLogicInfo req = new LJNetReqMazeLogicInfo();
                    //打包发送
                    proData.netMgr.SendRequest(req);
                }
                else if (param is LJDtMazeLogic.QPMazeLogicInfoVirtual)
                {
                    //直接打包OP
                    LJDtMazeLogic.OPMazeLogicInfoResVirtual infoRes = new LJDtMazeLogic.OPMazeLogicInfoResVirtual();
                    //设置缓存数据及刷新
                    SetQueryResultImp(infoRes);
                }
            }

            // 将Op的结果解包，并将结果输出到数据
            // 设置数据源
            // 不会触发相应Query的回调通知，只有设置数据源头才会
            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                // Applies an info reply or the local virtual reply to the stored state.
                LJPDtMazeLogic proData = data as LJPDtMazeLogic;
                if (param is LJDtMazeLogic.OPMazeLogicInfoRes)
                {
                    LJDtMazeLogic.OPMazeLogicInfoRes newInfo = param as LJDtMazeLogic.OPMazeLogicInfoRes;
                    // Every counter is overwritten from the server, so local changes made by
                    // KillMoster, GetBox or BattleMoster are discarded here.
                    proData.mConfigID = newInfo.Info.ConfigId;
                    proData.mCurrentPointID = newInfo.Info.CurrentPointId;
                    proData.mAlreadyFoundBoxNum = newInfo.Info.AlreadyFoundBoxNum;
                    proData.mAlreadyFoundMonsterNum = newInfo.Info.AlreadyFoundMonsterNum;
                    proData.mRemainFreeStepNum = newInfo.Info.RemainFreeStepNum;
                    proData.mDiammandStepTotal = newInfo.Info.DiamandStepTotal;
                    proData.mTodayBuyNum = newInfo.Info.TodayBuyNum;
                    proData.mTodayResetNum = newInfo.Info.TodayResetNum;
                    proData.mAlreadyPassPoint = newInfo.Info.AlreadyPassPoints;
                    proData.FightHeros = newInfo.Info.Heres;
                    // The UI hero list is rebuilt only for an active maze (nonzero config id) with
                    // a non-empty lineup, and otherwise keeps its old contents. Ids of zero or
                    // less are skipped, so a lineup of 5, 0 and 8 gives 5 and 8.
                    if (proData.mConfigID != 0 && proData.FightHeros != null && proData.FightHeros.Count != 0)
                    {
                        LJUIDataMaze.Instance.FightHeroId.Clear();
                        for (int i = 0; i < proData.FightHeros.Count; i++)
                        {
                            int heroId = proData.FightHeros[i];
                            if (heroId > 0)
                            {
                                LJUIDataMaze.Instance.FightHeroId.Add(heroId);
                            }
                        }
                    }
                }
                else if (param is LJDtMazeLogic.OPMazeLogicInfoResVirtual)
                {
                    // Fixed state for the virtual reply: config 1, point 0, 10 free steps, and
                    // nothing found, bought or reset. FightHeros is not touched.
                    proData.mConfigID = 1;
                    proData.mCurrentPointID = 0;
                    proData.mAlreadyFoundBoxNum = 0;
                    proData.mAlreadyFoundMonsterNum = 0;
                    proData.mRemainFreeStepNum = 10;
                    proData.mDiammandStepTotal = 0;
                    proData.mTodayBuyNum = 0;
                    proData.mTodayResetNum = 0;
                    proData.mAlreadyPassPoint = new List<int>();
                }
                // Listeners are notified for every param, including one that matches neither
                // branch.
                OnSetQueryResult();
            }

            protected override void ChangeImp(LJDtOperationParam param)
            {
                LJPDtMazeLogic proData = data as LJPDtMazeLogic;
                //选择难度
                if (param is LJDtMazeLogic.OPMazeEnterInfo)
                {
                   // Enter request fields come straight from the operation.
                   LJDtMazeLogic.OPMazeEnterInfo info = param as LJDtMazeLogic.OPMazeEnterInfo;
                   LJNetReqMazeLogicEnter req = new LJNetReqMazeLogicEnter();
                   req.Quality = info.Quality;
                   req.Heros = info.Heros;
                   req.Friends = info.Friends;
                    //打包发送
                    proData.netMgr.SendRequest(req);
                }
                //移动选择
                else if (param is LJDtMazeLogic.OPMazeLogicMoveInfo)
                {
                    // A move is sent only with at least one free or diamond step; otherwise
                    // nothing is sent and no notice follows. Steps are not deducted here, because
                    // the move reply sets both counts.
                    if (proData.RemainFreeStepTotal + proData.DiammandStepTotal > 0)
                    {
                        LJDtMazeLogic.OPMazeLogicMoveInfo info = param as LJDtMazeLogic.OPMazeLogicMoveInfo;
                        LJNetReqMazeLogicMove req = new LJNetReqMazeLogicMove();
                        req.PointId = info.PointId;
                        req.RemoveType = info.Dir;
                        req.FightPrepareBase = info.FightPrepareBase;
                        proData.netMgr.SendRequest(req);
                    }
                }
                //购买步数
                else if (param is LJDtMazeLogic.OPMazeLogicBuyStepInfo)
                {
                    LJNetReqMazeLogicBuyStep req = new LJNetReqMazeLogicBuyStep();
                    proData.netMgr.SendRequest(req);
                }
                //战斗结束调用
                else if (param is LJDtMazeLogic.OpMazeLogicBattleEndInfo)
                {
                    LJDtMazeLogic.OpMazeLogicBattleEndInfo info = param as LJDtMazeLogic.OpMazeLogicBattleEndInfo;
                    LJNetReqMazeLogicBattleEnd req = new LJNetReqMazeLogicBattleEnd();
                    req.PointId = info.PointId;
                    req.FighteEndBase = info.FighteEndBase;
                    proData.netMgr.SendRequest(req);
                }
                else if (param is LJDtMazeLogic.OpMazeReset)
                {
                    // The reset and pass-award requests carry no fields.
                    LJNetReqMazeLogicReset req = new LJNetReqMazeLogicReset();
                    proData.netMgr.SendRequest(req);
                }
                else if(param is LJDtMazeLogic.OpMazeGetPassAward)
                {
                    LJNetReqMazeLogicGetPassAward req = new LJNetReqMazeLogicGetPassAward();
                    proData.netMgr.SendRequest(req);
                }
                else if (param is LJDtMazeLogic.OpMazeFlashInfo)
                {
                    LJDtMazeLogic.OpMazeFlashInfo info = param as LJDtMazeLogic.OpMazeFlashInfo;
                    LJNetReqMazeFlash req = new LJNetReqMazeFlash();
                    // Copies the current cell and the target cell into the flash request.
                    req.CurrentPoint = info.CurrentCellId;
                    req.FlashPoint = info.FlashCellId;
                    proData.netMgr.SendRequest(req);
                }
            }

            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                // Collects the params passed to listeners; it stays empty for a reply type that
                // adds nothing.
                List<LJDtOperationParam> operationParams = new List<LJDtOperationParam>();
                LJPDtMazeLogic proData = data as LJPDtMazeLogic;
                //进入迷宫
                if (param is LJDtMazeLogic.OPMazeEnterInfoRes)
                {
                    LJDtMazeLogic.OPMazeEnterInfoRes info = param as LJDtMazeLogic.OPMazeEnterInfoRes;
                    // Entering replaces the config and point ids, and AssistHero starts empty
                    // before the friend string is parsed.
                    proData.mConfigID = info.Info.ConfigId;
                    proData.mCurrentPointID = info.Info.PointId;
                    proData.AssistHero = new List<LJDtHero>();
                    ParseAssistHero(info.Info.FriendHeroInfo);
                    proData.Challenger = info.Info.HeroInfos;
                    // Adds assist hero ids to the UI fight list, skipping ids already present, so
                    // a friend hero whose id matches an own hero appears once.
                    for (int i = 0; i < proData.AssistHero.Count; i++)
                    {
                        int heroId = proData.AssistHero[i].Id;
                        if (!LJUIDataMaze.Instance.FightHeroId.Contains(heroId))
                        {
                            LJUIDataMaze.Instance.FightHeroId.Add(heroId);
                        }
                    }
                    operationParams.Add(param);
                }
                //移动结果
                else if (param is LJDtMazeLogic.OPMazeLogicMoveInfoRes)
                {
                    LJDtMazeLogic.OPMazeLogicMoveInfoRes info = param as LJDtMazeLogic.OPMazeLogicMoveInfoRes;
                    // A move without a fight keeps RandomSeed and FightItems at their old values,
                    // although DropGoods below becomes null.
                    if (info.Info.FightePrepareResult != null)
                    {
                        proData.RandomSeed = info.Info.FightePrepareResult.RandomSpeed;
                        proData.FightItems = info.Info.FightePrepareResult.FightItems;
                    }
                    //更新LogicData数据
                    proData.GoodsInfo = info.Info.GoodsInfos;
                    proData.DropGoods = info.Info.FightePrepareResult != null ? info.Info.FightePrepareResult.DrownItems : null;
                    // The server's step counts replace the local ones.
                    proData.mRemainFreeStepNum = info.Info.RemainFreeStepNum;
                    proData.mDiammandStepTotal = info.Info.DiamandStepTotal;
                    operationParams.Add(param);
                    LJDtMazeLogic.OPDataChangeNotice noticeParam = param as LJDtMazeLogic.OPDataChangeNotice;
                    operationParams.Add(noticeParam);
                }
                //购买步数成功
                else if (param is LJDtMazeLogic.OPMazeLogicBuyStepInfoRes)
                {
                    LJDtMazeLogic.OPMazeLogicBuyStepInfoRes info = param as LJDtMazeLogic.OPMazeLogicBuyStepInfoRes;
                    // Only the diamond total and buy count change; free steps keep their value.
                    proData.mDiammandStepTotal = info.info.DiamandStepTotal;
                    proData.mTodayBuyNum = info.info.TodayBuyNum;
                    operationParams.Add(param);
                }
                //战斗结束后结果
                else if (param is LJDtMazeLogic.OPMazeLogicBattleEndInfoRes)
                {
                    operationParams.Add(param);
                }
                //重置回复
                else if (param is LJDtMazeLogic.OpMazeResetRes)
                {
                    LJDtMazeLogic.OpMazeResetRes info = param as LJDtMazeLogic.OpMazeResetRes;
                    //更新LogicData数据
                    proData.mConfigID = 0;
                    proData.mTodayResetNum = info.Res.TodayResetNum;
                    // Cleared in place, so a list obtained earlier through AlreadyPassPoint is
                    // emptied too.
                    proData.mAlreadyPassPoint.Clear();
                    operationParams.Add(param);
                }
                //通关回复
                else if (param is LJDtMazeLogic.OpMazeGetPassAwardRes)
                {
                    LJDtMazeLogic.OpMazeGetPassAwardRes info = param as LJDtMazeLogic.OpMazeGetPassAwardRes;
                    proData.AwardGoods = info.Res.GoodsInfos;
                    // This reply is not added to operationParams. Listeners get an empty list and
                    // the award panel (WIN), which shows AwardGoods, is opened here instead.
                    LJUIUtils.Instance.ShowPanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.WIN, true, false, false);
                    // Flag on the maze preparation UI data, set after the award panel opens.
                    LJUIDataMazePrepare.Instance.IsCompleteOnce = true;
                }
                else if(param is LJDtMazeLogic.OPMazeFlashRes)
                {
                    operationParams.Add(param);
                }
                // Called for every reply, even when the list is empty.
                OnSetChangeResult(operationParams);
            }

            private void ParseAssistHero(string playerData)
            {
                LJPDtMazeLogic proData = data as LJPDtMazeLogic;
                // A null or empty string leaves AssistHero empty.
                if (string.IsNullOrEmpty(playerData))
                {
                    return;
                }
                // Each '%'-separated piece is one player. A player whose data cannot be converted
                // is skipped and the rest are still added, and all heroes end up in one flat list.
                string[] parsePlayers = playerData.Split('%');
                for (int i = 0; i < parsePlayers.Length; i++)
                {
                    LJParsePlayer parsePlayer = LJParsePlayerTools.ParsePlayer(parsePlayers[i]);
                    List<LJDtHero> teamList = ConvertRecordHero(parsePlayer);
                    if (teamList == null)
                    {
                        continue;
                    }
                    for (int j = 0; j < teamList.Count; j++)
                    {
                        proData.AssistHero.Add(teamList[j]);
                    }
                }
            }
            private List<LJDtHero> ConvertRecordHero(LJParsePlayer parsePlayer)
            {
                // Returns null rather than an empty list when heroes cannot be paired with
                // details. A missing player, a missing list or a count mismatch does this, so 3
                // heroes with 2 details gives null.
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
                List<LJDtHero> teamList = new List<LJDtHero>();
                for (int i = 0; i < parsePlayer.Heroes.Count; i++)
                {
                    // Heroes and details are paired by index.
                    LJParseHero cHero = parsePlayer.Heroes[i];
                    LJParseHeroDetail cDetail = parsePlayer.HeroDetails[i];
                    int heroId = cHero.Id;
                    LJPDtHero cLJPDtHero = new LJPDtHero();
                    // Each converted hero is marked as a robot and gets the owning player's char
                    // id and name.
                    cLJPDtHero.IsRobot = true;
                    LJHeroInfo info = new LJHeroInfo();
                    info.HeroId = cHero.Id;
                    info.Quality = cHero.Quality;
                    info.Star = cHero.Star;
                    info.Level = cHero.Level;
                    //装备
                    info.EquipInfos = new Dictionary<string, LJHeroEquipInfo>();
                    if (cDetail.Equips != null)
                    {
                        foreach (KeyValuePair<LJEquipmentPositionEnum, LJParseHeroEquip> entry in cDetail.Equips)
                        {
                            LJHeroEquipInfo equipInfo = new LJHeroEquipInfo();
                            equipInfo.Position = entry.Key;
                            equipInfo.Config = entry.Value.EquipId;
                            equipInfo.EnhanceExp = entry.Value.Exp;
                            // Keys are the enum's byte value as a decimal string, so position byte
                            // 3 gives the key "3".
                            info.EquipInfos.Add(((byte)entry.Key).ToString(), equipInfo);
                        }
                    }
                    //技能
                    info.SkillInfos = new Dictionary<string, LJHeroSkillInfo>();
                    if (cDetail.Skills != null)
                    {
                        foreach (KeyValuePair<LJSkillTypeEnum, LJParseSkill> entry in cDetail.Skills)
                        {
                            LJHeroSkillInfo sillInfo = new LJHeroSkillInfo();
                            sillInfo.Level = entry.Value.Level;
                            // The skill config id comes from the hero table by skill type and
                            // level, and is 0 when the hero has no table row.
                            sillInfo.ConfigId = GetHeroSkillId(heroId, entry.Key, entry.Value.Level);
                            info.SkillInfos.Add(((byte)entry.Key).ToString(), sillInfo);
                        }
                    }
                    cLJPDtHero.charID = parsePlayer.Player.CharId;
                    cLJPDtHero.charName = parsePlayer.Player.CharName;
                    cLJPDtHero.Prepare(info, null);
                    teamList.Add(cLJPDtHero);
                }
                return teamList;
            }
            private int GetHeroSkillId(int heroId, LJSkillTypeEnum skillType, short Level)
            {
                LJDtHeroTab heroTab = LJUIUtils.Instance.GetHeroTab(heroId);
                if (heroTab == null)
                {
                    return 0;
                }
                return heroTab.GetSkillByType((byte)skillType, Level);
              
            }
        }
        /// <summary>
        /// Handles only the assist query and its reply; its change overrides do nothing.
        /// </summary>
        protected class PartAssist : LJData.Part
        {
            public PartAssist(LJData data)
                : base(data)
            {
            }
            protected override void QueryImp(LJDtQueryParam param)
            {
                LJPDtMazeLogic proData = data as LJPDtMazeLogic;
                //QP查询号协议
                if (param is LJDtMazeLogic.QPMazeAssist)
                {
                    //请求打包
                    LJNetReqMazeLogicAssist req = new LJNetReqMazeLogicAssist();
                    //打包发送
                    proData.netMgr.SendRequest(req);
                }
            }
            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                LJPDtMazeLogic proData = data as LJPDtMazeLogic;
                if (param is LJDtMazeLogic.OPMazeAssistRes)
                {
                    LJDtMazeLogic.OPMazeAssistRes info = param as LJDtMazeLogic.OPMazeAssistRes;
                    // A null server list becomes an empty one, so AssistInfo can be iterated after
                    // any assist result.
                    proData.AssistInfo = info.Res.FriendHeroInfo;
                    if (proData.AssistInfo == null)
                    {
                        proData.AssistInfo = new List<LJPveFriendHeroInfo>();
                    }
                    // Unlike PartBase, listeners are notified only when the param is an assist
                    // reply.
                    OnSetQueryResult();
                }
            }
            protected override void ChangeImp(LJDtOperationParam param)
            {
            }
            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
            }
        }
    }
}
