/*
 * Carries the arena data the client receives: the player's attempt counters (LJArenaInfo), one
 * character entry type (LJArenaCharInfo) shared by the player, the opponents and the leaderboard,
 * and one result class per arena reply, each deriving from LJClientReicveProtocolBase. The result
 * classes only hold values, and several share pieces: ArenaInfo is in both the info and buy-ticket
 * results, Defenders in both the info and change-defender results, and LJArenaRecordInfo in both
 * the record and challenge results. No constructor sets anything, so numbers start at zero and
 * lists and nested objects start as null.
 */
using System;
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 竞技场的次数信息
    /// </summary>
    public class LJArenaInfo
    {
        public LJArenaInfo()
        {
        }

        public int RemainTimes
        {
            get;
            set;
        }

        /// <summary>
        /// A plain DateTime, not nullable, so an unset value is DateTime.MinValue rather than null;
        /// LJArenaResetResultProtocol carries this same field alone.
        /// </summary>
        public DateTime CoolDownTime
        {
            get;
            set;
        }

        /// <summary>
        /// The buy-ticket result returns a whole LJArenaInfo rather than this count alone, so a
        /// reader of that reply gets RemainTimes and CoolDownTime with it.
        /// </summary>
        public int BuyTicketTimes
        {
            get;
            set;
        }

        public int TopMax
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 竞技场上的一个角色
    /// </summary>
    public class LJArenaCharInfo
    {
        public LJArenaCharInfo()
        {
        }

        /// <summary>
        /// The same class serves the player's own entry, each defender and each leaderboard row, so
        /// Rank appears in all three.
        /// </summary>
        public int Rank
        {
            get;
            set;
        }

        public int WinTimes
        {
            get;
            set;
        }

        public int Icon
        {
            get;
            set;
        }

        public string Alliance
        {
            get;
            set;
        }

        /// <summary>
        /// Typed as LJVipRankEnum here, while LJVipMessageResultProtocol.VipRank is a plain int.
        /// </summary>
        public LJVipRankEnum VipRank
        {
            get;
            set;
        }

        /// <summary>
        /// A string, the same type as LJArenaChangeLineupResultProtocol.WarCharInfo.
        /// </summary>
        public string WarCharInfo
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 竞技场信息结果: 次数, 自己和可挑战的对手
    /// </summary>
    public class LJArenaCharInfoResultProtocol : LJClientReicveProtocolBase
    {
        public LJArenaCharInfoResultProtocol()
        {
        }

        public LJArenaInfo ArenaInfo
        {
            get;
            set;
        }

        /// <summary>
        /// The player's own entry, apart from the opponents in Defenders.
        /// </summary>
        public LJArenaCharInfo ArenaCharInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Null, not empty, unless the reply sets it, because no constructor creates the list.
        /// </summary>
        public List<LJArenaCharInfo> Defenders
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 修改阵容结果: 新的战斗信息
    /// </summary>
    public class LJArenaChangeLineupResultProtocol : LJClientReicveProtocolBase
    {
        public LJArenaChangeLineupResultProtocol()
        {
        }

        public string WarCharInfo
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 换一批对手结果
    /// </summary>
    public class LJArenaChangeDefenderResultProtocol : LJClientReicveProtocolBase
    {
        public LJArenaChangeDefenderResultProtocol()
        {
        }

        /// <summary>
        /// The same list type and name as Defenders in LJArenaCharInfoResultProtocol.
        /// </summary>
        public List<LJArenaCharInfo> Defenders
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 购买挑战次数结果
    /// </summary>
    public class LJArenaBuyTicketResultProtocol : LJClientReicveProtocolBase
    {
        public LJArenaBuyTicketResultProtocol()
        {
        }

        public LJArenaInfo ArenaInfo
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 重置冷却结果
    /// </summary>
    public class LJArenaResetResultProtocol : LJClientReicveProtocolBase
    {
        public LJArenaResetResultProtocol()
        {
        }

        public DateTime CoolDownTime
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 排行榜结果: 排行更新的时间和排行上的角色
    /// </summary>
    public class LJArenaTopInfosResultProtocol : LJClientReicveProtocolBase
    {
        public LJArenaTopInfosResultProtocol()
        {
        }

        /// <summary>
        /// Held as a long, unlike the DateTime fields elsewhere in this file such as CoolDownTime.
        /// </summary>
        public long TopPlayersTime
        {
            get;
            set;
        }

        public List<LJArenaCharInfo> CharInfos
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 战斗记录结果
    /// </summary>
    public class LJArenaRecordInfosResultProtocol : LJClientReicveProtocolBase
    {
        public LJArenaRecordInfosResultProtocol()
        {
        }

        public List<LJArenaRecordInfo> RecordInfos
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 挑战结果: 排名上升的钻石奖励和这场战斗的记录
    /// </summary>
    public class LJArenaChallengeResultProtocol : LJClientReicveProtocolBase
    {
        public LJArenaChallengeResultProtocol()
        {
        }

        public int Money
        {
            get;
            set;
        }

        /// <summary>
        /// The same record type that LJArenaRecordInfosResultProtocol returns as a list.
        /// </summary>
        public LJArenaRecordInfo RecordInfo
        {
            get;
            set;
        }
    }
}
