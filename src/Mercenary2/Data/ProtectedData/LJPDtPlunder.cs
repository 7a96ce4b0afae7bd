/*
 * Fills the plunder data from server traffic. The constructor assigns each query and operation
 * param type to one of four part objects. Those parts turn queries and changes into network
 * requests through netMgr. When results come back, they copy them onto the shared data object and
 * raise the result events. The hero config is requested from the data layer at construction, and
 * ConvertRecordHero needs it to turn a parsed player into a sorted list of battle heroes.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Message.ProtectedData;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
	/// <summary>
	/// 掠夺数据类
	/// </summary>
	public class LJPDtPlunder : LJDtPlunder, LJIPDtNet, LJIProtectedData
	{
		/// <summary>
		/// Each param type is registered against the part that handles it, and one part object
		/// serves all of its types.
		/// </summary>
		public LJPDtPlunder()
        {
            PartPlunder partPlunder = new PartPlunder(this);
            // 抢劫
            parts[typeof(QPExclusiveRob)] = partPlunder;
            parts[typeof(OPExclusiveRobRes)] = partPlunder;
            parts[typeof(OPExclusiveRobFightEnd)] = partPlunder;
            parts[typeof(OPExclusiveRobFightEndRes)] = partPlunder;
            parts[typeof(OPExclusiveRobFightEndNotice)] = partPlunder;
            parts[typeof(OPExclusiveUseStaminaItem)] = partPlunder;

            // 刷新
            PartPlunderRefresh partRefresh = new PartPlunderRefresh(this);
            parts[typeof(QPExclusiveRefresh)] = partRefresh;
            parts[typeof(OPExclusiveRefreshRes)] = partRefresh;

            // 基础
            PartPlunderBase partBase = new PartPlunderBase(this);
            parts[typeof(QPExclusiveBase)] = partBase;
            parts[typeof(OPExclusiveBaseRes)] = partBase;

            // 记录 
            PartPlunderRecode partRecode = new PartPlunderRecode(this);
            parts[typeof(QPExclusiveGetRobRecode)] = partRecode;
            parts[typeof(OPExclusiveGetRobRecodeRes)] = partRecode;
            parts[typeof(OPExclusiveGetRobRecodeNotice)] = partRecode;

			// Asks the data layer for the hero config. The reply goes to OnDataQuery, which keeps
			// it only if it is an LJDtHeroCfg.
			if(_heroCfg == null)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(10, OnDataQuery, new QPAll()));
            }
		}

        #region 英雄配置
		/// <summary>
		/// Set by OnDataQuery and read by GetHeroSkillId, so skill lookups depend on the config
		/// having arrived.
		/// </summary>
		private LJDtHeroCfg _heroCfg;
        #endregion

		#region property

        /// <summary>
        /// Sets the connection that every part uses to send requests. It has to be set before the
        /// first Query or Change that sends one.
        /// </summary>
        public void SetNetManager(LJNetManager netMgr)
        {
            this.netMgr = netMgr;
        }

        #endregion
		#region method

        /// <summary>
        /// Each interface method forwards to the matching Imp method of the base class.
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



        /// <summary>
        /// Returns null for a null player, for missing lists, or for lists of different lengths,
        /// because Heroes and HeroDetails are paired by index. Each pair becomes a robot hero that
        /// is prepared from the gathered info. The list is then sorted by stand position, so heroes
        /// at positions 3, 1, 2 come back in the order 1, 2, 3.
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
			
            List<LJDtHero> result =new List<LJDtHero>();
            for (int i = 0; i < parsePlayer.Heroes.Count; i++)
            {
                LJParseHero recordHero = parsePlayer.Heroes[i];
                LJParseHeroDetail recordHeroDetail = parsePlayer.HeroDetails[i];

                int heroId = recordHero.Id;
                var hero = new LJPDtHero();
                hero.IsRobot = true;
                LJHeroInfo info = new LJHeroInfo();
                info.HeroId = recordHero.Id;
                info.Quality = recordHero.Quality;
                info.Star = recordHero.Star ;
                info.Level = recordHero.Level;
                info.StarPiece = recordHero.StartFloor;
				info.StarPiece=recordHero.StartFloor;
				// The equip and skill tables are keyed by the byte value of the enum key written
				// as a decimal string, so a key with value 2 becomes "2". Add throws if two
				// entries produce the same string.
				info.EquipInfos = new Dictionary<string, LJHeroEquipInfo>();
                if (recordHeroDetail.Equips != null)
                {
                    foreach (var recordEquip in recordHeroDetail.Equips)
                    {
                        LJHeroEquipInfo equip = new LJHeroEquipInfo();
                        equip.Position = recordEquip.Key;
                        equip.Config = recordEquip.Value.EquipId;
                        equip.EnhanceExp = recordEquip.Value.Exp;
                        
                        byte position = (byte)recordEquip.Key;
                        info.EquipInfos.Add(position.ToString(), equip);
                    }
                }
                info.SkillInfos = new Dictionary<string, LJHeroSkillInfo>();
				if(recordHeroDetail.Skills!=null)
				{
					foreach (var heroSkill in recordHeroDetail.Skills)
					{
						LJHeroSkillInfo skillInfo=new LJHeroSkillInfo();
						skillInfo.Level=heroSkill.Value.Level;
						// The config id depends on hero, skill type and level, and is 0 when the
						// hero has no tab.
						skillInfo.ConfigId=GetHeroSkillId(heroId,heroSkill.Key,heroSkill.Value.Level);

						byte key=(byte)heroSkill.Key;
						info.SkillInfos.Add(key.ToString(),skillInfo);
					}
                }
                
                hero.Prepare(info, null);
                result.Add(hero);
            }

            result.Sort(delegate(LJDtHero hero1, LJDtHero hero2)
            {
                return hero1.Tab.StandPosition.CompareTo(hero2.Tab.StandPosition);
            });
            return result;
        }

        /// <summary>
        /// 获取英雄技能ID，没有技能则返回0
        /// </summary>
        /// <returns>英雄技能ID，没有技能则返回0.</returns>
        /// <param name="heroId">英雄的配置ID</param>
        /// <param name="skillType">技能类型</param>
        /// <param name="level">升级次数</param>
        private int GetHeroSkillId(int heroId, LJSkillTypeEnum skillType, short level)
        {
            // Needs the hero config to be loaded. The tab is cast to LJDtHeroTab, and a missing
            // tab or a tab of another type gives 0.
            LJDtHeroTab tab = _heroCfg.GetTab(heroId) as LJDtHeroTab;
            if (tab == null)
                return 0;
            return tab.GetSkillByType((byte)skillType, level);
        }

        /// <summary>
        /// Callback for the constructor's query. Any reply that is not a hero config is ignored.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtHeroCfg)
            {
                _heroCfg = data as LJDtHeroCfg;
            }
        }
		#endregion

        #region PartAdv


        /// <summary>
        /// Handles the rob itself: the rob request and its result, the fight-end request and its
        /// result, and the stamina item change.
        /// </summary>
        protected class PartPlunder : LJData.Part
        {
            public PartPlunder(LJData data):base(data)
            { 
            }

            /// <summary>
            /// Only QPExclusiveRob sends a request here. Its result type, OPExclusiveRobRes, is
            /// registered to this same part.
            /// </summary>
            override protected void QueryImp(LJDtQueryParam param)
            {
                LJPDtPlunder plunder = (LJPDtPlunder)data;
                if (param is QPExclusiveRob)
                {
                    QPExclusiveRob qpRob=(QPExclusiveRob)param;
                    LJNetReqLJExclusiveRob req=new  LJNetReqLJExclusiveRob();
                    req.Index=qpRob.Index;
                    req.IsAutoWar=qpRob.IsAutoWar;
                    req.MaterialChipId=qpRob.MaterialChipId;
                    req.FightPrepareBase=qpRob.FightPrepareBase;

                    // Sent through the connection given to SetNetManager. Nothing on the data
                    // object changes until the result arrives.
                    plunder.netMgr.SendRequest(req);
                }
            }

            /// <param name="param">设置请求的返回数据.</param>
            override protected void SetQueryResultImp(LJDtOperationParam param)
            {
                LJPDtPlunder plunder = (LJPDtPlunder)data;
                if (param is OPExclusiveRobRes)
                {
                    OPExclusiveRobRes opRes = (OPExclusiveRobRes)param;
					// The prepare result's RandomSpeed is stored as the UI's CharRank, and the
					// challenger's CharId also goes to the UI. Both sides are parsed before the
					// hero lists are rebuilt from them.
					LJUIDataExclusiveEquip.Instance.CharRank=opRes.Res.FightePrepareResult.RandomSpeed;
                    
                    plunder.PlunderMyInfo.ChallengerHeroInfo = LJParsePlayerTools.ParsePlayer(opRes.Res.FightePrepareResult.Challenger);
                    plunder.PlunderMyInfo.DefendHeroInfo = LJParsePlayerTools.ParsePlayer(opRes.Res.FightePrepareResult.Accepter);
					LJUIDataExclusiveEquip.Instance.CharId=plunder.PlunderMyInfo.ChallengerHeroInfo.Player.CharId;
                    // The old list is cleared before it is replaced, so anyone still holding it
                    // sees it empty. The new value is null whenever ConvertRecordHero rejects the
                    // parsed player.
                    if (plunder.PlunderMyInfo.ChallengerHeros != null) plunder.PlunderMyInfo.ChallengerHeros.Clear();
                    plunder.PlunderMyInfo.ChallengerHeros = plunder.ConvertRecordHero(plunder.PlunderMyInfo.ChallengerHeroInfo);
                    
                    if (plunder.PlunderMyInfo.DefendHeros != null) plunder.PlunderMyInfo.DefendHeros.Clear();
                    plunder.PlunderMyInfo.DefendHeros = plunder.ConvertRecordHero(plunder.PlunderMyInfo.DefendHeroInfo);

                    // These fields are overwritten again when the fight-end result comes in.
                    plunder.IsRobSuccess = opRes.Res.IsRobSuccess; 
                    plunder.GoodsInfos = opRes.Res.GoodsInfos ;
                    plunder.FightEndResult = opRes.Res.FightEndResult;
                    LJUIDataExclusiveEquip.Instance.IsAutoWar=opRes.Res.IsAutoWar;
                    
                    // 防守时效，成功失败均会有值，需要进行获取和更新
                    LJDtPlayerMe.OPUpdateDefendEndTime updateTime = new LJDtPlayerMe.OPUpdateDefendEndTime();
                    updateTime.DefendEndTime = opRes.Res.DefendEndTime;
                    
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(184, updateTime));
                    
                    // Raised last, so listeners see every field stored above and the defend time
                    // update already sent.
                    OnSetQueryResult();
                }
            }

            /// <summary>
            /// These are two separate checks, and each sends its own request. Nothing is stored
            /// locally until the result comes back.
            /// </summary>
            override protected void ChangeImp(LJDtOperationParam param)
            {
				LJPDtPlunder plunder=(LJPDtPlunder)data;
                if (param is OPExclusiveRobFightEnd)
                {
                    OPExclusiveRobFightEnd opRobFightEnd=(OPExclusiveRobFightEnd)param;
                    LJNetReqLJExclusiveRobFightEnd request=new LJNetReqLJExclusiveRobFightEnd();
                    
                    request.Index=opRobFightEnd.Index;
                    request.FighteEndBase=opRobFightEnd.FighteEndBase;
                    
                    plunder.netMgr.SendRequest(request);
                }

                // 掠夺增加体力药剂
                if (param is OPExclusiveUseStaminaItem)
                {
                    OPExclusiveUseStaminaItem op = (OPExclusiveUseStaminaItem) param;
                    LJNetReqLJExclusiveUseStaminaItem request = new LJNetReqLJExclusiveUseStaminaItem();

                    request.UseNum = op.UseNum;

                    plunder.netMgr.SendRequest(request);
                }
            }

            /// <param name="param">对掠夺数据进行处理.</param>
            override protected void SetChangeResultImp(LJDtOperationParam param)
            {
                // OnSetChangeResult is always raised. The list is empty unless the param is a
                // fight-end result, in which case it holds one notice, added after the goods and
                // success flag are stored.
                List<LJDtOperationParam> operationParams = new List<LJDtOperationParam>();
                LJPDtPlunder plunder = (LJPDtPlunder)data;
                
                if (param is OPExclusiveRobFightEndRes)
                {
                    OPExclusiveRobFightEndRes opRobFightEndRes = (OPExclusiveRobFightEndRes) param;

                    // Replaces the goods and success flag set by the rob result, while
                    // FightEndResult keeps the value the rob result gave it.
                    plunder.GoodsInfos = opRobFightEndRes.Res.GoodsInfos;
                    plunder.IsRobSuccess = opRobFightEndRes.Res.IsRobSuccess;

                    OPExclusiveRobFightEndNotice op=new OPExclusiveRobFightEndNotice();
					operationParams.Add(op);
                }
                OnSetChangeResult(operationParams);
            }

            private class HeroPair
            {
                public int HeroId;
                public int StandPosition;
            }
        }


		/// <summary>
		/// Asks for a new set of rob targets for a material, and stores the material id and targets
		/// from the result. Its change methods only raise an empty change result.
		/// </summary>
		protected class PartPlunderRefresh:LJData.Part 
		{
			public PartPlunderRefresh(LJData data):base(data)
			{}

			override protected void QueryImp(LJDtQueryParam param)
			{
				LJPDtPlunder plunder=(LJPDtPlunder)data;
				if(param is QPExclusiveRefresh)
				{
					QPExclusiveRefresh  qpRefresh=(QPExclusiveRefresh)param;

                    LJNetReqLJExclusiveRefresh req=new LJNetReqLJExclusiveRefresh();
                    req.MaterialChipId=qpRefresh.MaterialId;
                    
                    plunder.netMgr.SendRequest(req);
				}
				
			}

			override protected void SetQueryResultImp(LJDtOperationParam param)
			{
				LJPDtPlunder plunder=(LJPDtPlunder)data;

                if (param is OPExclusiveRefreshRes)
                {
                    OPExclusiveRefreshRes opRefresh=(OPExclusiveRefreshRes)param;
					// The material id is taken from the server result, not from the query.
					plunder.MaterialChipId=opRefresh.Res.MaterialChipId;
					plunder.RobableInfos=opRefresh.Res.RobableInfos;

					OnSetQueryResult();
                }
			}

            override protected void ChangeImp(LJDtOperationParam param)
			{
				LJPDtPlunder plunder=(LJPDtPlunder)data;
				
			}

			override protected void SetChangeResultImp(LJDtOperationParam param)
			{
				List<LJDtOperationParam> operationParams = new List<LJDtOperationParam>();
                LJPDtPlunder plunder = (LJPDtPlunder)data;

                OnSetChangeResult(operationParams);
			}
		}


		/// <summary>
		/// Answers the base query locally. It sends no network request and instead posts an empty
		/// OPExclusiveBaseRes through the game message system. When that reaches SetQueryResultImp,
		/// the query result is raised with nothing stored.
		/// </summary>
		protected class PartPlunderBase:LJData.Part 
		{
			public PartPlunderBase(LJData data):base(data)
			{}

			override protected void QueryImp(LJDtQueryParam param)
			{
			    LJPDtPlunder plunder = (LJPDtPlunder) data;
                
                if (param is QPExclusiveBase)
                {
                    OPExclusiveBaseRes opBaseRes =new OPExclusiveBaseRes();

                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(203, opBaseRes));

                }
			}

			override protected void SetQueryResultImp(LJDtOperationParam param)
			{
				LJPDtPlunder plunder=(LJPDtPlunder)data;
                if (param is OPExclusiveBaseRes)
                {
                    

                    OnSetQueryResult();
                }
			}
            override protected void ChangeImp(LJDtOperationParam param)
			{
				LJPDtPlunder plunder=(LJPDtPlunder)data;
				
			}

			override protected void SetChangeResultImp(LJDtOperationParam param)
			{
				List<LJDtOperationParam> operationParams = new List<LJDtOperationParam>();
                LJPDtPlunder plunder = (LJPDtPlunder)data;

                OnSetChangeResult(operationParams);
			}
		}

		/// <summary>
		/// Fetches the rob records. The result replaces RobRecodes, and the change methods do
		/// nothing.
		/// </summary>
		protected class PartPlunderRecode:LJData.Part
		{
			public PartPlunderRecode(LJData data):base(data)
			{}

			override protected void QueryImp(LJDtQueryParam param)
			{
				LJPDtPlunder plunder=(LJPDtPlunder)data;
				if(param is QPExclusiveGetRobRecode)
				{
					LJNetReqLJExclusiveGetRobRecode req=new LJNetReqLJExclusiveGetRobRecode();
					
					// The request carries no fields. Its answer is handled as
					// OPExclusiveGetRobRecodeRes below.
					plunder.netMgr.SendRequest(req);
				}
				
			}

            override protected void SetQueryResultImp(LJDtOperationParam param)
			{
				LJPDtPlunder plunder=(LJPDtPlunder)data;

                if (param is OPExclusiveGetRobRecodeRes)
                {
                    OPExclusiveGetRobRecodeRes opRecode=(OPExclusiveGetRobRecodeRes)param;
					plunder.RobRecodes=opRecode.Res.RobRecodes;
                    OnSetQueryResult();
                }
			}
            override protected void ChangeImp(LJDtOperationParam param)
			{
			}

			override protected void SetChangeResultImp(LJDtOperationParam param)
			{
			}

		}


        #endregion
	}
}
