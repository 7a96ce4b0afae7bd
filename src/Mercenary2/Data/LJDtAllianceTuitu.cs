/*
 * Holds the client state for the guild chapter mode. This covers per-chapter war info and
 * challenge counts, the reward goods with their applicants and assignment records, and damage
 * rankings. It also covers the setup and outcome of the current guild fight, along with its replay
 * input. Only the four collections created in the constructor start non-null; every other
 * collection stays null until a subclass sets it. The nested classes are the query and operation
 * parameters: request classes carry ids, and each Res class wraps one server result for the
 * request it is named after.
 */
using System;
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 联盟推图数据: 各章节战况, 奖励分配, 伤害排行, 以及当前一场联盟战斗.
    /// </summary>
    public abstract class LJDtAllianceTuitu : LJData
    {
        /// <summary>
        /// Only these four start as empty collections; GoodsInfo, ApplyNum, FighterInfos, the
        /// damage and drop collections and the replay lists start null, so readers must check them
        /// first.
        /// </summary>
        public LJDtAllianceTuitu()
        {
            AllianceWarInfos = new List<LJAllianceWarInfo>();
            ChallengeTimes = new Dictionary<int, int>();
            LineupHeros = new List<int>();
            LineupFriends = new List<LJPveFriend>();
        }

        #region 章节
        public List<LJAllianceWarInfo> AllianceWarInfos { get; protected set; }
        /// <summary>
        /// 各章节已挑战次数
        /// </summary>
        public Dictionary<int, int> ChallengeTimes { get; protected set; }
        /// <summary>
        /// Unlike the other properties, this one has a public setter, so code outside the
        /// subclasses can change it.
        /// </summary>
        public DateTime NextAssignTime { get; set; }
        public DateTime NextAutoAssignTime { get; protected set; }
        /// <summary>
        /// 首次进入章节的时间
        /// </summary>
        public DateTime FirstEnterTime { get; protected set; }
        /// <summary>
        /// 正在挑战 Boss 的玩家
        /// </summary>
        public LJCurPlayerInfo CurPlayerInfo { get; protected set; }
        #endregion

        #region 奖励
        public List<LJAllianceWarGoodsInfo> GoodsInfo { get; protected set; }
        /// <summary>
        /// 自己申请的物品
        /// </summary>
        public int GoodsId { get; protected set; }
        /// <summary>
        /// Keyed by string, whereas ChallengeTimes is keyed by int.
        /// </summary>
        public Dictionary<string, int> ApplyNum { get; protected set; }
        public int ApplyRank { get; protected set; }
        /// <summary>
        /// 申请该物品的玩家
        /// </summary>
        public List<LJFighterInfoBase> FighterInfos { get; protected set; }
        public List<LJGoodsAssignRecord> GoodsAssignRecord { get; protected set; }
        #endregion

        #region 伤害
        public List<LJFighterDamageInfo> FighterDamageInfos { get; protected set; }
        #endregion

        #region 战斗
        /// <summary>
        /// Ids of the mission and map of the fight in progress.
        /// </summary>
        public int CurReqMissionId { get; protected set; }
        public int CurMapId { get; protected set; }
        public List<int> LineupHeros { get; protected set; }
        public List<LJPveFriend> LineupFriends { get; protected set; }
        public int RandomSeed { get; protected set; }
        /// <summary>
        /// A list of lists of drops, one inner list per entry.
        /// </summary>
        public List<List<LJFightDropItem>> FightItems { get; protected set; }
        /// <summary>
        /// 挑战方和防守方(字符串形式的战斗角色)
        /// </summary>
        public string Challenger { get; protected set; }
        public string Accepter { get; protected set; }
        /// <summary>
        /// Drops are kept both grouped under int keys and as flat lists, separately for the player
        /// and for the guild.
        /// </summary>
        public Dictionary<int, List<LJFightDropItem>> PlayerDropItems { get; protected set; }
        public Dictionary<int, List<LJFightDropItem>> GuildDropItems { get; protected set; }
        public List<LJFightDropItem> PlayerDropItemList { get; protected set; }
        public List<LJFightDropItem> GuildDropItemList { get; protected set; }
        public int Damage { get; protected set; }
        public int GetMoney { get; protected set; }
        public LJWarResult WarResult { get; protected set; }
        /// <summary>
        /// 战报回放的操作记录
        /// </summary>
        public List<List<LJFireSkillInput>> FireSkillInfo { get; protected set; }
        /// <summary>
        /// Replay input held as lists of lists, in the same shape as FireSkillInfo.
        /// </summary>
        public List<List<ushort>> AutoBattleInfo { get; protected set; }
        public short CurFrag { get; protected set; }
        #endregion

        #region 查询参数
        /// <summary>
        /// The query classes carry only ids; their Res partners derive from LJDtOperationParam and
        /// expose the result as a public field named res.
        /// </summary>
        public class QPAllianceTuitu : LJDtQueryParam
        {
        }

        public class QPAllianceTuituRes : LJDtOperationParam
        {
            public LJAllianceWarInfosResultProtocol res;
        }

        public class QPAllianceTuituGoodInfo : LJDtQueryParam
        {
        }

        public class QPAllianceTuituGoodInfoRes : LJDtOperationParam
        {
            public LJAllianceWarGoodsInfoResultProtocol res;
        }

        public class QPAllianceTuituApplyGoodQueue : LJDtQueryParam
        {
            public int GoodsId { get; set; }
        }

        public class QPAllianceTuituApplyGoodQueueRes : LJDtOperationParam
        {
            public LJAllianceWarGoodsApplyListResultProtocol res;
        }

        /// <summary>
        /// Has no query class of its own in this file; it holds the result of applying for goods.
        /// </summary>
        public class QPAllianceTuituApplyGoodRes : LJDtOperationParam
        {
            public LJAllianceWarApplyGoodsResultProtocol res;
        }

        public class QPAllianceTuituDamage : LJDtQueryParam
        {
            public int ChapterId { get; set; }
        }

        public class QPAllianceTuituDamageRes : LJDtOperationParam
        {
            public LJAllianceWarDamageRankingResultProtocol res;
        }

        /// <summary>
        /// Takes both a chapter id and a mission id, whereas QPAllianceTuituDamage above takes only
        /// the chapter.
        /// </summary>
        public class QPAllianceWarDamage : LJDtQueryParam
        {
            public int ChapterId { get; set; }
            public int MissonId { get; set; }
        }

        public class QPAllianceWarDamageRes : LJDtOperationParam
        {
            public LJAllianceWarDamageListResultProtocol res;
        }

        public class QPAllianceTuituAssignRecord : LJDtQueryParam
        {
        }

        public class QPAllianceTuituAssignRecordRes : LJDtOperationParam
        {
            public LJAllianceWarAssignRecordResultProtocol res;
        }

        /// <summary>
        /// 开始联盟战斗
        /// </summary>
        public class QPAllianceTuituFightBegin : LJDtQueryParam
        {
            public int MapId { get; set; }
            public int MissionId { get; set; }
            /// <summary>
            /// Hero ids and friends for the lineup, followed by two prop ids.
            /// </summary>
            public List<int> LineupHeroIds { get; set; }
            public List<LJPveFriend> Friends { get; set; }
            public int Props1Id { get; set; }
            public int Props2Id { get; set; }
        }

        public class QPAllianceTuituFightBeginRes : LJDtOperationParam
        {
            public LJAllianceFightPrepareResultProtocol res;
        }

        /// <summary>
        /// 结束联盟战斗: 与关卡战斗相同的结果和回放记录, 加上当前回合(Boss 的第几段)
        /// </summary>
        public class QPAllianceTuituFightEnd : LJDtPVEFight.QPEnd
        {
            public int CurRound { get; set; }
        }

        public class QPAllianceTuituFightEndRes : LJDtOperationParam
        {
            public LJAllianceFighteEndResultProtocol res;
        }

        /// <summary>
        /// 查询某关某名次的战报
        /// </summary>
        public class QPAllianceFightRecord : LJDtQueryParam
        {
            public int ChapterId { get; set; }
            public int MissionId { get; set; }
            public int Ranking { get; set; }
        }

        /// <summary>
        /// Unlike the other result classes here, this one exposes its result through a property
        /// named Res.
        /// </summary>
        public class QPAllianceFightRecordRes : LJDtOperationParam
        {
            public LJAllianceFightInfoResultProtocol Res { get; set; }
        }
        #endregion

        #region 操作参数
        /// <summary>
        /// The chapter whose current fighter is asked for.
        /// </summary>
        public class OPAllianceTuituCurFightPlayer : LJDtOperationParam
        {
            public int ChapterId { get; set; }
        }

        public class OPAllianceTuituCurFightPlayerRes : LJDtOperationParam
        {
            public LJAllianceWarCurFighterInfoResultProtocol res;
        }

        /// <summary>
        /// 申请奖励物品
        /// </summary>
        public class OPAllianceTuituApplyGood : LJDtOperationParam
        {
            public int ChapterId { get; set; }
            public int GoodId { get; set; }
        }

        /// <summary>
        /// 分配奖励物品给玩家
        /// </summary>
        public class OPAllianceTuituAssignGood : LJDtOperationParam
        {
            public int GoodId { get; set; }
            /// <summary>
            /// The character id is an int here, whereas the guild data uses string character ids.
            /// </summary>
            public int CharId { get; set; }
        }

        public class OPAllianceTuituAssignGoodRes : LJDtOperationParam
        {
            public LJAllianceWarAssignGoodsResultProtocol res;
        }

        public class OPAllianceTuituReset : LJDtOperationParam
        {
            public int ChapterId { get; set; }
        }

        public class OPAllianceTuituResetRes : LJDtOperationParam
        {
            public LJAllianceWarResetResultProtocol res;
        }

        /// <summary>
        /// 通知: 章节重置后的战况
        /// </summary>
        public class OPAllianceTuituResetResNotice : LJDtOperationParam
        {
            /// <summary>
            /// A single war info, not the whole list.
            /// </summary>
            public LJAllianceWarInfo ChangeWarInfo { get; set; }
        }

        public class OPAllianceTuituEnter : LJDtOperationParam
        {
            public int ChapterId { get; set; }
        }

        public class OPAllianceTuituEnterRes : LJDtOperationParam
        {
            /// <summary>
            /// Carries a time rather than a protocol, and its type matches FirstEnterTime.
            /// </summary>
            public DateTime FirstEnterTime { get; set; }
        }

        /// <summary>
        /// The chapter to open.
        /// </summary>
        public class OPAllianceTuituOpen : LJDtOperationParam
        {
            public int ChapterId { get; set; }
        }

        public class OPAllianceTuituOpenRes : LJDtOperationParam
        {
            public LJAllianceWarOpenResultProtocol res;
        }
        #endregion
    }
}
