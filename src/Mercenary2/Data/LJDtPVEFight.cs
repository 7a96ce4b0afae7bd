/*
 * Holds the client-side state of one PVE or daily-activity fight: it turns begin and end
 * parameters into network requests and fills its fields from the replies. LJDtPVEFight defines the
 * parameter and reply types and the fight fields, and LJPDtPVEFight maps each parameter type to
 * one of two parts, PartBegin or PartEnd. Its public query and change calls pass straight to the
 * matching *Imp methods. A PVE begin query records the map, mission and lineup before sending, and
 * the PVE end query reads that map and mission back, so begin must run first on the same instance.
 * The begin reply sets the seed, rewards and drops, and the end reply sets the war result and star
 * count.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data
{
	// PVE战斗用数据
	public class LJDtPVEFight : LJData
	{
		#region 操作

		// 开始
		public class QPBegin : LJDtQueryParam
		{
			// PVE地图ID
			public UInt16 MapId { get; set; }
			// PVE关卡ID
			public UInt16 MissionId { get; set; }
			// 战斗阵容
			public List<int> HeroIds { get; set; }
			// 好友额外出手的英雄
			public List<LJPveFriend> Friends { get; set; }
			// 使用的Pos1道具
			public int Props1Id;
			// 使用的Pos2道具
			public int Props2Id;
		}

		// 活动开始
		public class QPActivityFightBegin : LJDtQueryParam
		{
			// PVE地图ID
			public UInt16 MapId { get; set; }
			// PVE关卡ID
			public UInt16 MissionId { get; set; }
			// 战斗阵容
			public List<int> HeroIds { get; set; }
			// 好友额外出手的英雄
			public List<LJPveFriend> Friends { get; set; }
			// 使用的Pos1道具
			public int Props1Id;
			// 使用的Pos2道具
			public int Props2Id;
			/// <summary>
			/// PartBegin sends these as ActivityType, the enum cast to int, and HardLevel. This
			/// replaces the MapId that a PVE begin sends.
			/// </summary>
			public LJDtEveryDayFight.FightType FightType { get; set; }
			public int Level { get; set; }
		}

		// 开始的操作返回
		public class OPBeginRes : LJDtOperationParam
		{
			/// <summary>
			/// PartBegin reads the seed, gold, experience, drops, fight items and both detail
			/// strings from Res. A null wrapper or a null Res is reported as a finished query with
			/// no fields changed.
			/// </summary>
			public LJNetResPVEFightPrepare Res { get; set; }
		}

		// 活动开始的操作返回
		public class OPActivityFightBeginRes : LJDtOperationParam
		{
			/// <summary>
			/// Same handling as OPBeginRes, except that no gold is read, so Gold becomes 0 after an
			/// activity begin reply.
			/// </summary>
			public LJNetResActivityFight Res { get; set; }
		}

		// 战斗结束
		public class QPEnd : LJDtQueryParam
		{
			/// <summary>
			/// When true, the request rank is Timeout whatever StarCount holds.
			/// </summary>
			public bool IsTimeOut { get; set; }
			public byte StarCount { get; set; }

			/// <summary>
			/// These lists are parallel and indexed together. HeroHp and MonsterHp set the counts,
			/// so the other hero or monster lists need at least that many entries, or indexing
			/// throws.
			/// </summary>
			public List<bool> HeroRebirth { get; set; }
			public List<int> HeroHp { get; set; }
			public List<int> MonsterHp { get; set; }
			public List<UInt16> HeroEp { get; set; }
			public List<UInt16> MonsterEp { get; set; }

			public List<UInt16> HeroIndex { get; set; }
			public List<UInt16> MonsterIndex { get; set; }

			public List<int> Damage { get; set; }

			/// <summary>
			/// Each outer entry becomes one inner list in the request, in the same order. Every one
			/// of these four lists must be non-null, because its Count is read directly.
			/// </summary>
			public List<Dictionary<UInt16, byte>> FireSkillInput { get; set; }
			public List<List<UInt16>> AutoBattleInput { get; set; }
			public List<Dictionary<UInt16, int>> ClickItemInput { get; set; }
			public List<Dictionary<UInt16, int>> ClickDropItemInput { get; set; }

			/// <summary>
			/// Copied unchanged onto the end request.
			/// </summary>
			public bool UsePos1 { get; set; }
			public bool UsePos2 { get; set; }
		}


		// 战斗结束
		public class QPActivityFightEnd : LJDtQueryParam
		{
			public bool IsTimeOut { get; set; }
			public byte StarCount { get; set; }

            /// <summary>
            /// These totals are not copied into the request built by PartEnd.
            /// </summary>
            public List<int> HeroTotalDemages { get; set; }
            public List<int> MonsterTotalDemages { get; set; }
            
            public List<bool> HeroRebirth { get; set; }
			public List<int> HeroHp { get; set; }
			public List<int> MonsterHp { get; set; }
			public List<UInt16> HeroEp { get; set; }
			public List<UInt16> MonsterEp { get; set; }

			public List<UInt16> HeroIndex { get; set; }
			public List<UInt16> MonsterIndex { get; set; }

			public List<Dictionary<UInt16, byte>> FireSkillInput { get; set; }
			public List<List<UInt16>> AutoBattleInput { get; set; }
			public List<Dictionary<UInt16, int>> ClickItemInput { get; set; }
			public List<Dictionary<UInt16, int>> ClickDropItemInput { get; set; }

			public bool UsePos1 { get; set; }
			public bool UsePos2 { get; set; }
			public LJDtEveryDayFight.FightType FightType { get; set; }
			public int Level { get; set; }
		}

		// 战斗结束的操作返回
		public class OPEndRes : LJDtOperationParam
		{
			/// <summary>
			/// PartEnd copies both values onto the data. StarCount here replaces the value the end
			/// query stored.
			/// </summary>
			public LJWarResult WarResult { get; set; }
			public byte StarCount { get; set; }
		}

		// 战斗结束的操作返回
		public class OPActivityFightEndRes : LJDtOperationParam
		{
			/// <summary>
			/// Res must be non-null for WarResult and StarCount to change. Its WarRank is converted
			/// back to a star count.
			/// </summary>
			public LJNetResActivityFightEnd Res { get; set; }
		}

		#endregion 操作

		// PVE地图ID
		public UInt16 MapId { get; protected set; }
		// PVE关卡ID
		public UInt16 MissionId { get; protected set; }
		// 随机数种子
		public int RandomSeed { get; protected set; }
		// 掉落物品
		protected List<LJPDtDropGood> dropGoods;
		/// <summary>
		/// Identity converter used by DropGoods. Each element is returned as the LJDtDropGood type
		/// that the public property exposes.
		/// </summary>
		private static Converter<LJPDtDropGood, LJDtDropGood> hh = (x)=>{return x;};
		public List<LJDtDropGood> DropGoods
		{
			// ConvertAll builds a new list on each read. Callers therefore get a fresh list and
			// cannot add to or remove from dropGoods, and they get an empty list before any begin
			// reply.
			get{ return null == dropGoods ? new List<LJDtDropGood>() : dropGoods.ConvertAll(hh); }
		}
		// 战斗中掉落物品
		public List<List<LJFightDropItem>> FightItems { get; protected set; }
		// 金币
		public uint Gold { get; protected set; }
		// 经验
		public uint HeroExp { get; protected set; }
		// 角色经验
		public uint CharExp { get; protected set; }
		// 出战图腾信息
		public string ChallengerDetail { get; protected set; }
		// 防守方图腾信息
		public string DefenderDetail { get; protected set; }
		// 战斗结果
		public LJWarResult WarResult { get; protected set; }
		// 战斗中木牌数
		public byte StarCount { get; protected set; }
		// 战斗中阵容
		public List<int> LineupHeros = new List<int>();
		// 战斗中好友额外出手的英雄
		public List<LJPveFriend> LineupFriends = new List<LJPveFriend>();
	}
}

namespace Cymevel.Mercenary2.Data.ProtectedData
{
	// 网络请求的内容类
	public class LJPDtPVEFight : LJDtPVEFight, LJIPDtNet, LJIProtectedData
	{
		/// <summary>
		/// One PartBegin instance is shared by both begin parameter types and both begin reply
		/// types, and one PartEnd by the four end types. Each part therefore sees both the request
		/// and the reply of its phase through the same data object.
		/// </summary>
		public LJPDtPVEFight()
		{
			Part part = new PartBegin(this);
			parts[typeof(QPBegin)] = part;
			parts[typeof(OPBeginRes)] = part;
			parts[typeof(OPActivityFightBeginRes)] = part;
			parts[typeof(QPActivityFightBegin)] = part;

			part = new PartEnd(this);
			parts[typeof(QPEnd)] = part;
			parts[typeof(OPEndRes)] = part;
			parts[typeof(QPActivityFightEnd)] = part;
			parts[typeof(OPActivityFightEndRes)] = part;
		}
		
		// 设置网络处理器
		public void SetNetManager(LJNetManager netMgr)
		{
			// Must be set before Query, because both parts send through data.netMgr with no null
			// check.
			this.netMgr = netMgr;
		}

		/// <summary>
		/// Passes the whole list to QueryImp. Each parameter is handled by the part registered for
		/// its type in the constructor.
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

		// 开始战斗 / 活动战斗 
		protected class PartBegin : Part
		{
			public PartBegin(LJData data) : base(data)
			{}
			
			// 发出查询
			protected override void QueryImp(LJDtQueryParam param)
			{
				// The parts were built with this object in the constructor, so the cast yields the
				// owning LJPDtPVEFight.
				var data = this.data as LJPDtPVEFight;
			
				// PVE战斗
				if(param is QPBegin)
				{
					// State is stored before the send because PartEnd builds the PVE end request
					// from data.MapId and data.MissionId. The lineup lists are stored by
					// reference, so later changes by the caller show here.
					var p = param as QPBegin;
					data.MapId = p.MapId;
					data.MissionId = p.MissionId;
					data.LineupHeros = p.HeroIds;
					data.LineupFriends = p.Friends;
				
					var req = new LJNetReqPVEFightPrepare();
					req.LineupHeroIds = p.HeroIds;
					req.Friends = p.Friends;
					req.Pos1ConfigId = p.Props1Id;
					req.Pos2ConfigId = p.Props2Id;
					req.MapId = p.MapId;
					req.MissionId = p.MissionId;
					data.netMgr.SendRequest(req);
				}

				// 每日活动战斗
				if(param is QPActivityFightBegin)
				{
					// The activity branch sets MissionId and the lineup but leaves MapId
					// unchanged. The activity end request names the fight by type and level
					// instead.
					var p = param as QPActivityFightBegin;
					data.MissionId = p.MissionId;
					data.LineupHeros = p.HeroIds;
					data.LineupFriends = p.Friends;
				
					var req = new LJNetReqActivityFight();
					req.LineupHeroIds = p.HeroIds;
					req.Friends = p.Friends;
					req.Pos1ConfigId = p.Props1Id;
					req.Pos2ConfigId = p.Props2Id;
					req.ActivityType = (int)p.FightType;
					req.HardLevel = p.Level;
					data.netMgr.SendRequest(req);
				}
			}
			
			// 操作返回
			protected override void SetQueryResultImp(LJDtOperationParam param)
			{
				var data = this.data as LJPDtPVEFight;
			
				// These defaults are what the fields get when a reply type lacks a value. For
				// example, an activity reply leaves gold at 0.
				int randomSeek = 0;
				List<LJGoodsInfo> dropItems = null;
				int gold = 0;
				int charExp = 0;
				int heroExp = 0;

				// PVE战斗
				if(param is OPBeginRes)
				{
					var res = param as OPBeginRes;
					// On error, the notifier runs before any field is written, so the values from
					// the previous fight stay in place.
					if(null == res || null == res.Res)
					{
						// 通讯错误
						OnSetQueryResult();
						return;
					}

					// The reply's RandomSpeed field becomes RandomSeed.
					randomSeek = res.Res.RandomSpeed;
					dropItems = res.Res.DrownItems;
					gold = res.Res.Gold;
					charExp = res.Res.CharExp;
					heroExp = res.Res.HeroExp;
					
					data.FightItems = res.Res.FightItems;
					data.ChallengerDetail = res.Res.Challenger;
					data.DefenderDetail = res.Res.Accepter;
				}

				// 每日活动战斗
				if(param is OPActivityFightBeginRes)
				{
					var res = param as OPActivityFightBeginRes;
					if(null == res || null == res.Res)
					{
						// 通讯错误
						OnSetQueryResult();
						return;
					}

					randomSeek = res.Res.RandomSpeed;
					dropItems = res.Res.DrownItems;
					charExp = res.Res.CharExp;
					heroExp = res.Res.HeroExp;
					
					data.FightItems = res.Res.FightItems;
					data.ChallengerDetail = res.Res.Challenger;
					data.DefenderDetail = res.Res.Accepter;
				}

				data.RandomSeed = randomSeek;

				// The int-to-uint casts are unchecked. A negative value would wrap to a large
				// number.
				data.Gold = (uint)gold;
				data.HeroExp = (uint)heroExp;
				data.CharExp = (uint)charExp;

				// Replaced on every successful reply, so drops from an earlier fight never carry
				// over.
				data.dropGoods = new List<LJPDtDropGood>();
				// dropGoods is reset before this check, so a reply with no drops leaves an empty
				// list.
				if(null == dropItems || dropItems.Count < 1)
				{
					// 无结果
					OnSetQueryResult();
					return;
				}
				// All entries are created before any Prepare call. Otherwise OnDropGoodPrepared,
				// which checks every entry in the list, could see a partial list and report done
				// too early.
				for(int i=0,m=dropItems.Count; i<m; ++i)
					data.dropGoods.Add(new LJPDtDropGood());
				// Entry i is prepared from reply item i. Because the list was just filled from
				// dropItems, both lists have the same count.
				for(int i=0,m=data.dropGoods.Count; i<m; ++i)
					data.dropGoods[i].Prepare(dropItems[i], OnDropGoodPrepared);
				
				OnSetQueryResult();
			}

			/// <summary>
			/// Callback for each drop entry. It notifies only once a full scan finds every entry
			/// Prepared. For example, with three drops, the first two callbacks return early and
			/// the third one notifies.
			/// </summary>
			protected void OnDropGoodPrepared()
			{
				var data = this.data as LJPDtPVEFight;
				for(int i=0,m=data.dropGoods.Count; i<m; ++i)
				{
					if(!data.dropGoods[i].Prepared)
						return;
				}
				// 数据全部获取完成，通知接收者
				OnSetQueryResult();
			}

			// 修改数据
			protected override void ChangeImp(LJDtOperationParam param)
			{}
			
			// 操作返回
			protected override void SetChangeResultImp(LJDtOperationParam param)
			{
				// 无本逻辑
				OnSetChangeResult(new List<LJDtOperationParam>());
			}
		}

		// 操作结束：PVE 还是 活动
		protected class PartEnd : Part
		{
			public PartEnd(LJData data) : base(data)
			{}
			
			// 发出查询
			protected override void QueryImp(LJDtQueryParam param)
			{
				var data = this.data as LJPDtPVEFight;

				// PVE 战斗
				if(param is QPEnd)
				{
					// StarCount is stored before the rank is computed, so the rank uses this
					// value.
					var p = param as QPEnd;
					data.StarCount = p.StarCount;

					// Map and mission come from the earlier PVE begin query, not from QPEnd.
					var req = new LJNetReqPVEFightEnd();
					req.MapId = data.MapId;
					req.MissionId = data.MissionId;
					// 战斗结果
					if(p.IsTimeOut)
						req.WarRank = LJWarRankEnum.Timeout;
					else
						req.WarRank = (LJWarRankEnum)(data.StarCount == 0 ? 0 : data.StarCount - 1 + 10);
					
					// 出手记录用
					List<List<LJFireSkillInput>> FireSkillInput = new List<List<LJFireSkillInput>>();
					// The caller's nested collections are copied into new request lists, so the
					// request shares no inner list or dictionary with QPEnd. FireSkillInput
					// entries follow the dictionary's enumeration order.
					for(int i=0; i<p.FireSkillInput.Count; ++i)
					{
						FireSkillInput.Add(new List<LJFireSkillInput>());
						foreach (KeyValuePair<UInt16, byte> pair in p.FireSkillInput[i]) 
						{
							FireSkillInput[i].Add(new LJFireSkillInput(pair.Key, pair.Value));
						}
					}
					
					List<List<UInt16>> AutoBattleInput = new List<List<UInt16>> ();
					for (int i = 0; i < p.AutoBattleInput.Count; ++i) 
					{
						AutoBattleInput.Add(new List<UInt16>());
						for (int j=0; j<p.AutoBattleInput[i].Count; ++j)
						{
							AutoBattleInput[i].Add(p.AutoBattleInput[i][j]);
						}
					}
					
					List<Dictionary<UInt16, int>> ClickItemInput = new List<Dictionary<UInt16, int>>();
					for(int i = 0; i < p.ClickItemInput.Count; ++i)
					{
						ClickItemInput.Add(new Dictionary<ushort, int>());
						foreach (KeyValuePair<UInt16, int> pair in p.ClickItemInput[i]) 
						{
							// Keys come from a dictionary and are therefore unique, so Add cannot
							// throw for a duplicate key.
							ClickItemInput[i].Add(pair.Key, pair.Value);
						}
					}
					
					List<Dictionary<UInt16, int>> ClickDropItemInput = new List<Dictionary<UInt16, int>>();
					for(int i = 0; i < p.ClickDropItemInput.Count; ++i)
					{
						ClickDropItemInput.Add(new Dictionary<ushort, int>());
						foreach (KeyValuePair<UInt16, int> pair in p.ClickDropItemInput[i]) 
						{
							ClickDropItemInput[i].Add(pair.Key, pair.Value);
						}
					}

					// 战斗总结形式
					req.Challenger = new List<LJFighterInfo>();
					req.Accepter = new List<LJFighterInfo>();
					// 赋值！
					for (int i = 0; i < p.HeroHp.Count; i++)
					{
						// One fighter record per hero HP entry. Energy, rebirth and index are
						// taken at the same position.
						LJFighterInfo temp = new LJFighterInfo();
						temp.CurHealth = p.HeroHp[i];
						temp.CurEnergy = p.HeroEp[i];
						temp.IsReborn = p.HeroRebirth[i];
						temp.Index = p.HeroIndex[i];
						req.Challenger.Add(temp);
					}
					for (int i = 0; i < p.MonsterHp.Count; i++)
					{
						LJFighterInfo temp = new LJFighterInfo();
						temp.CurHealth = p.MonsterHp[i];
						temp.CurEnergy = p.MonsterEp[i];
						// Monsters are always sent as not reborn, because the query has no monster
						// rebirth list.
						temp.IsReborn = false;
						temp.Index = p.MonsterIndex[i];
						req.Accepter.Add(temp);
					}

					req.FireSkillInfo = FireSkillInput;
					req.AutoBattleInfo = AutoBattleInput;
					req.ClickItemInput = ClickItemInput;
					req.ClickDropItemInput = ClickDropItemInput;

					req.UsePos1 = p.UsePos1;
					req.UsePos2 = p.UsePos2;
					req.fReConnect = 2f;
					
					data.netMgr.SendRequest(req);
				}

				// 活动 战斗
				if(param is QPActivityFightEnd)
				{
					var p = param as QPActivityFightEnd;
					data.StarCount = p.StarCount;

					// The activity end request names the fight by ActivityType and HardLevel,
					// which should match the values sent at begin. No map or mission is included.
					QPActivityFightEnd p2 = param as QPActivityFightEnd;
					var req = new LJNetReqActivityFightEnd();
					req.ActivityType = (int)p2.FightType;
					req.HardLevel = p2.Level;
					// 战斗结果
					if(p.IsTimeOut)
						req.WarRank = LJWarRankEnum.Timeout;
					else
						req.WarRank = (LJWarRankEnum)(data.StarCount == 0 ? 0 : data.StarCount - 1 + 10);
					
					// 出手记录用
					List<List<LJFireSkillInput>> FireSkillInput = new List<List<LJFireSkillInput>>();
					// Same copying as the PVE branch. All four input lists in QPActivityFightEnd
					// must be non-null.
					for(int i=0; i<p2.FireSkillInput.Count; ++i)
					{
						FireSkillInput.Add(new List<LJFireSkillInput>());
						foreach (KeyValuePair<UInt16, byte> pair in p2.FireSkillInput[i]) 
						{
							FireSkillInput[i].Add(new LJFireSkillInput(pair.Key, pair.Value));
						}
					}
					
					List<List<UInt16>> AutoBattleInput = new List<List<UInt16>> ();
					for (int i = 0; i < p2.AutoBattleInput.Count; ++i) 
					{
						AutoBattleInput.Add(new List<UInt16>());
						for (int j=0; j<p2.AutoBattleInput[i].Count; ++j)
						{
							AutoBattleInput[i].Add(p2.AutoBattleInput[i][j]);
						}
					}
					
					List<Dictionary<UInt16, int>> ClickItemInput = new List<Dictionary<UInt16, int>>();
					for(int i = 0; i < p2.ClickItemInput.Count; ++i)
					{
						ClickItemInput.Add(new Dictionary<ushort, int>());
						foreach (KeyValuePair<UInt16, int> pair in p2.ClickItemInput[i]) 
						{
							ClickItemInput[i].Add(pair.Key, pair.Value);
						}
					}
					
					List<Dictionary<UInt16, int>> ClickDropItemInput = new List<Dictionary<UInt16, int>>();
					for(int i = 0; i < p2.ClickDropItemInput.Count; ++i)
					{
						ClickDropItemInput.Add(new Dictionary<ushort, int>());
						foreach (KeyValuePair<UInt16, int> pair in p2.ClickDropItemInput[i]) 
						{
							ClickDropItemInput[i].Add(pair.Key, pair.Value);
						}
					}

					// 战斗总结形式
					req.Challenger = new List<LJFighterInfo>();
					req.Accepter = new List<LJFighterInfo>();
					// 赋值！
					for (int i = 0; i < p2.HeroHp.Count; i++)
					{
						LJFighterInfo temp = new LJFighterInfo();
						temp.CurHealth = p2.HeroHp[i];
						temp.CurEnergy = p2.HeroEp[i];
						temp.IsReborn = p2.HeroRebirth[i];
						temp.Index = p2.HeroIndex[i];
						req.Challenger.Add(temp);
					}
					for (int i = 0; i < p2.MonsterHp.Count; i++)
					{
						LJFighterInfo temp = new LJFighterInfo();
						temp.CurHealth = p2.MonsterHp[i];
						temp.CurEnergy = p2.MonsterEp[i];
						temp.IsReborn = false;
						temp.Index = p2.MonsterIndex[i];
						req.Accepter.Add(temp);
					}

					req.FireSkillInfo = FireSkillInput;
					req.AutoBattleInfo = AutoBattleInput;
					req.ClickItemInput = ClickItemInput;
					req.ClickDropItemInput = ClickDropItemInput;

					req.UsePos1 = p2.UsePos1;
					req.UsePos2 = p2.UsePos2;
					req.fReConnect = 2f;
					
					data.netMgr.SendRequest(req);
				}
			}
			
			// 操作返回
			protected override void SetQueryResultImp(LJDtOperationParam param)
			{
				var data = this.data as LJPDtPVEFight;
				// Each reply type checks for its own null cases, then always notifies, whether or
				// not the data changed.
				if(param is OPEndRes)
				{
					var res = param as OPEndRes;
					// Only the wrapper is checked here, because OPEndRes carries its values
					// directly rather than in a Res object.
					if(null == res)
					{
						// 出错，通知接收者
						OnSetQueryResult();
						return;
					}

					data.WarResult = res.WarResult;
					data.StarCount = res.StarCount;
				
					// 数据就绪，通知接收者
					OnSetQueryResult();
				}

				if(param is OPActivityFightEndRes)
				{
					var res = param as OPActivityFightEndRes;
					if(null == res || null == res.Res)
					{
						// 出错，通知接收者
						OnSetQueryResult();
						return;
					}

					data.WarResult = res.Res.WarResult;
					// The activity end reply carries a rank, not a star count. The rank is mapped
					// back to stars with the inverse of the encoding used in the request.
					int rank = (int)res.Res.WarRank;
					// Example: rank 12 gives 12 − 10 + 1 = 3 stars. Timeout, or any rank below 10
					// such as 0, gives 0 stars.
					data.StarCount = (byte)(res.Res.WarRank == LJWarRankEnum.Timeout || rank < 10 ? 0 : rank - 10 + 1);
				
					// 数据就绪，通知接收者
					OnSetQueryResult();
				}
			}
			
			// 修改数据
			protected override void ChangeImp(LJDtOperationParam param)
			{}
			
			// 操作返回
			protected override void SetChangeResultImp(LJDtOperationParam param)
			{
				// 无本逻辑
				OnSetChangeResult(new List<LJDtOperationParam>());
			}
		}
	}
}
