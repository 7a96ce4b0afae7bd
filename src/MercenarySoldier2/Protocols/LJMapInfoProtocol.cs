/*
 * Carries PVE campaign data: each LJMapInfo holds its pass flag, fight times and daily counters
 * plus a list of LJMissionInfo with the same counters per mission, and the result classes carry
 * pieces of that tree. The PVE fight-end result returns a whole LJMissionInfo addressed by MapId
 * and MissionId, while the reset and star-award results return single values.
 * LJPVEFightePrepareResultProtocol and LJPVEFighteEndResultProtocol extend the shared fight base
 * classes; the others derive from LJClientReicveProtocolBase. A sweep result is a list with one
 * LJSweepResult per entry plus extra goods.
 */
using System;
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 地图(章节)信息
    /// </summary>
    public class LJMapInfo
    {
        public LJMapInfo()
        {
        }

        public int MapId
        {
            get;
            set;
        }

        public bool IsPass
        {
            get;
            set;
        }

        /// <summary>
        /// Kept apart from LastWinFightTime, just as DayFightCount is kept apart from
        /// DayWinFightCount, giving a time and a daily count for fights and another pair for wins.
        /// </summary>
        public DateTime LastFightTime
        {
            get;
            set;
        }

        public DateTime LastWinFightTime
        {
            get;
            set;
        }

        public int DayFightCount
        {
            get;
            set;
        }

        public int DayWinFightCount
        {
            get;
            set;
        }

        /// <summary>
        /// A list of ints; LJPVEGetMapStarAwardResultProtocol returns an Index for one award of the
        /// map named by its MapId.
        /// </summary>
        public List<int> AlreadyStarsAward
        {
            get;
            set;
        }

        /// <summary>
        /// Null unless set; each entry has the same counters as the map itself.
        /// </summary>
        public List<LJMissionInfo> MissionInfos
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 关卡信息
    /// </summary>
    public class LJMissionInfo
    {
        public LJMissionInfo()
        {
        }

        public int MissionId
        {
            get;
            set;
        }

        public bool IsPass
        {
            get;
            set;
        }

        public LJWarRankEnum WarRank
        {
            get;
            set;
        }

        public DateTime LastFightTime
        {
            get;
            set;
        }

        public DateTime LastWinFightTime
        {
            get;
            set;
        }

        public int DayFightCount
        {
            get;
            set;
        }

        public int DayWinFightCount
        {
            get;
            set;
        }

        /// <summary>
        /// The same count that LJPVEResetMissionResultProtocol returns as ResetNum.
        /// </summary>
        public int ResetNumber
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 地图列表结果
    /// </summary>
    public class LJMapInfosResultProtocol : LJClientReicveProtocolBase
    {
        public LJMapInfosResultProtocol()
        {
        }

        public List<LJMapInfo> MapInfos
        {
            get;
            set;
        }
    }

    /// <summary>
    /// PVE战斗准备结果
    /// </summary>
    public class LJPVEFightePrepareResultProtocol : LJFightePrepareResultProtocol
    {
        public LJPVEFightePrepareResultProtocol()
        {
        }

        /// <summary>
        /// 战斗获得的金币
        /// </summary>
        public int Gold
        {
            get;
            set;
        }
    }

    /// <summary>
    /// PVE战斗结束结果: 关卡的新信息和评级
    /// </summary>
    public class LJPVEFighteEndResultProtocol : LJFightEndResultBaseProtocol
    {
        public LJPVEFighteEndResultProtocol()
        {
        }

        public int MapId
        {
            get;
            set;
        }

        public int MissionId
        {
            get;
            set;
        }

        /// <summary>
        /// A whole LJMissionInfo, found in the tree by MapId and then MissionId, rather than single
        /// changed fields.
        /// </summary>
        public LJMissionInfo Info
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 领取地图星级奖励结果
    /// </summary>
    public class LJPVEGetMapStarAwardResultProtocol : LJClientReicveProtocolBase
    {
        public LJPVEGetMapStarAwardResultProtocol()
        {
        }

        public int MapId
        {
            get;
            set;
        }

        public int Index
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 重置关卡次数结果
    /// </summary>
    public class LJPVEResetMissionResultProtocol : LJClientReicveProtocolBase
    {
        public LJPVEResetMissionResultProtocol()
        {
        }

        public int MissionId
        {
            get;
            set;
        }

        /// <summary>
        /// 关卡已重置的次数
        /// </summary>
        public int ResetNum
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 一次扫荡的结果
    /// </summary>
    public class LJSweepResult
    {
        public LJSweepResult()
        {
        }

        public int CharExp
        {
            get;
            set;
        }

        public int Gold
        {
            get;
            set;
        }

        /// <summary>
        /// The goods list of this one sweep; goods outside the per-sweep lists come in AddItemd on
        /// LJSweepResultProtocol.
        /// </summary>
        public List<LJGoodsInfo> DrownItems
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 扫荡结果
    /// </summary>
    public class LJSweepResultProtocol : LJClientReicveProtocolBase
    {
        public LJSweepResultProtocol()
        {
        }

        /// <summary>
        /// Each entry is one sweep's LJSweepResult; the list is null unless the reply sets it.
        /// </summary>
        public List<LJSweepResult> SweepResults
        {
            get;
            set;
        }

        /// <summary>
        /// 扫荡额外获得的物品
        /// </summary>
        public List<LJGoodsInfo> AddItemd
        {
            get;
            set;
        }
    }
}
