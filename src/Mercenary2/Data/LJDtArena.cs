/*
 * Holds the client's arena state: its own counters and cooldown, its rank entry, the opponents it
 * can challenge, the ranking list, battle records and the fight being shown, together with the
 * parameter classes that name arena queries and operations. The constructor builds every container
 * up front, so readers see empty objects and lists rather than null before any server data is
 * stored. Every state property has a protected setter, so only derived classes can replace the
 * objects, though anyone can still write their public fields. Classes prefixed QP carry request
 * inputs; OP classes carry either an action's inputs or, through Res, a server reply.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 自己的竞技场状态: 剩余挑战次数, 冷却结束时间, 已买票次数, 历史最高排名
    /// </summary>
    public class LJArenaMyInfo
    {
        public int RemainTimes;
        public DateTime CoolDownTime;
        public int BuyTicketTimes;
        public int TopMax;
    }

    /// <summary>
    /// 竞技场里的一个玩家: 排名和阵容
    /// </summary>
    public class LJArenaPlayerInfo
    {
        public int Rank;
        public int WinTimes;
        public int Icon;
        public string Alliance;
        public LJVipRankEnum VipRank;
        public LJParsePlayer HeroInfo;
    }

    /// <summary>
    /// 一场竞技场战斗(或回放)的双方
    /// </summary>
    public class LJArenaFightInfo
    {
        public LJArenaRecordInfo RecordInfo;
        public LJParsePlayer ChallengerHeroInfo;
        public LJParsePlayer DefendHeroInfo;
        /// <summary>
        /// Both hero lists start empty rather than null, while RecordInfo and the two LJParsePlayer
        /// fields start null until filled.
        /// </summary>
        public List<LJDtHero> ChallengerHeros = new List<LJDtHero>();
        public List<LJDtHero> DefendHeros = new List<LJDtHero>();
    }

    /// <summary>
    /// 竞技场数据: 自己的状态和阵容, 对手, 排行, 战报, 以及当前战斗.
    /// </summary>
    public abstract class LJDtArena : LJData
    {
        public LJDtArena()
        {
            // Nothing here touches the network; each object is only allocated so that the
            // properties below are not null on a fresh instance.
            ArenaMyInfo = new LJArenaMyInfo();
            ArenaMyPlayerInfo = new LJArenaPlayerInfo();
            ArenFightInfo = new LJArenaFightInfo();
            ArenaDefenders = new List<LJArenaPlayerInfo>();
            RankingData = new List<LJArenaPlayerInfo>();
            RecordData = new List<LJArenaRecordInfo>();
        }

        #region Properties
        public LJArenaMyInfo ArenaMyInfo { get; protected set; }
        public LJArenaPlayerInfo ArenaMyPlayerInfo { get; protected set; }
        public LJArenaFightInfo ArenFightInfo { get; protected set; }
        /// <summary>
        /// 可挑战的对手
        /// </summary>
        public List<LJArenaPlayerInfo> ArenaDefenders { get; protected set; }
        /// <summary>
        /// 排行前列的玩家
        /// </summary>
        public List<LJArenaPlayerInfo> RankingData { get; protected set; }
        /// <summary>
        /// 战报, 最多 10 条, 新的在后
        /// </summary>
        public List<LJArenaRecordInfo> RecordData { get; protected set; }

        /// <summary>
        /// The record at the index, or null when the index is outside the list.
        /// </summary>
        public LJArenaRecordInfo GetRecord(int index)
        {
            // Both ends are checked, so with 3 records an index of -1 or 3 gives null instead of
            // throwing ArgumentOutOfRangeException; callers must test the result.
            if (index < 0 || index >= RecordData.Count)
            {
                return null;
            }
            return RecordData[index];
        }

        /// <summary>
        /// 排行数据的服务器时间, 不变时不重建排行
        /// </summary>
        protected long _lastUpdateTime;
        #endregion

        #region 查询参数
        /// <summary>
        /// This class and the next three declare no members; the type alone tells which request is
        /// meant.
        /// </summary>
        public class QPArenaBase : LJDtQueryParam
        {
        }

        public class QPArenaRanking : LJDtQueryParam
        {
        }

        public class QPArenaRecord : LJDtQueryParam
        {
        }

        public class QPArenaReplay : LJDtQueryParam
        {
        }

        /// <summary>
        /// 挑战: 对手, 对手排名, 出战英雄
        /// </summary>
        public class QPArenaFight : LJDtQueryParam
        {
            /// <summary>
            /// CharId and CharRank describe the opponent; MyFightHeroId has no initializer, so it
            /// stays null unless the caller assigns a list.
            /// </summary>
            public string CharId { get; set; }
            public int CharRank { get; set; }
            public List<int> MyFightHeroId { get; set; }
        }
        #endregion

        #region 操作参数
        /// <summary>
        /// Each ...Result class carries one server reply object in Res, which is null until
        /// assigned.
        /// </summary>
        public class OPArenaBaseResult : LJDtOperationParam
        {
            public LJNetResArenaBase Res { get; set; }
        }

        /// <summary>
        /// 设置防守阵容
        /// </summary>
        public class OPArenaLineup : LJDtOperationParam
        {
            /// <summary>
            /// Starts as an empty list, so hero ids can be added directly without creating it
            /// first.
            /// </summary>
            public List<int> heroId = new List<int>();
        }

        public class OPArenaLineupResult : LJDtOperationParam
        {
            public LJNetResArenaLineup Res { get; set; }
        }

        /// <summary>
        /// 换一批对手
        /// </summary>
        public class OPArenaChangeEnemy : LJDtOperationParam
        {
        }

        public class OPArenaChangeEnemyResult : LJDtOperationParam
        {
            public LJNetResArenaRefresh Res { get; set; }
        }

        public class OPArenaBuyTicket : LJDtOperationParam
        {
        }

        public class OPArenaBuyTicketResult : LJDtOperationParam
        {
            public LJNetResArenaBuyTicket Res { get; set; }
        }

        public class OPArenaResetCd : LJDtOperationParam
        {
        }

        public class OPArenaResetCdResult : LJDtOperationParam
        {
            public LJNetResArenaResetCd Res { get; set; }
        }

        /// <summary>
        /// 通知: 竞技场数据已更新
        /// </summary>
        public class OPArenaUpdateEvent : LJDtOperationParam
        {
        }

        /// <summary>
        /// 服务器推送: 自己的排名变了
        /// </summary>
        public class OPArenaRankingChange : LJDtOperationParam
        {
            /// <summary>
            /// Holds only the new rank number; nothing in this class writes it into
            /// ArenaMyPlayerInfo.
            /// </summary>
            public int Ranking { get; set; }
        }

        public class OPArenaRankingResult : LJDtOperationParam
        {
            public LJNetResArenaRanking Res { get; set; }
        }

        public class OPArenaRecordResult : LJDtOperationParam
        {
            public LJNetResArenaRecord Res { get; set; }
        }

        /// <summary>
        /// 服务器推送: 新战报
        /// </summary>
        public class OPArenaRecordAdd : LJDtOperationParam
        {
            /// <summary>
            /// No initializer: RecordInfos is null unless the sender sets a list.
            /// </summary>
            public List<LJArenaRecordInfo> RecordInfos { get; set; }
        }

        /// <summary>
        /// 回放第 RecordIndex 条战报
        /// </summary>
        public class OPArenaReplayRecord : LJDtOperationParam
        {
            /// <summary>
            /// Passing this value to GetRecord yields null when it lies outside RecordData, e.g. 5
            /// when RecordData holds 5 entries.
            /// </summary>
            public int RecordIndex { get; set; }
        }

        /// <summary>
        /// 回放分享的战报
        /// </summary>
        public class OPArenaReplayReport : LJDtOperationParam
        {
            /// <summary>
            /// Carries a whole LJBattleReportInfo instead of an index, so the report need not be in
            /// RecordData.
            /// </summary>
            public LJBattleReportInfo ReportInfo { get; set; }
        }

        public class OPArenaFightResult : LJDtOperationParam
        {
            public LJNetResArenaFight Res { get; set; }
        }

        /// <summary>
        /// 战斗结束, 查询完成
        /// </summary>
        public class OPArenaQueryFinish : LJDtOperationParam
        {
        }
        #endregion
    }
}
