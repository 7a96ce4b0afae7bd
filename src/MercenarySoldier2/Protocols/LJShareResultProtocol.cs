/*
 * Plain data carriers for arena records, shared battle reports and the results of fetching a
 * report, sharing a report and using a warehouse item. None of these classes holds any logic;
 * every member is an auto-property that keeps its default (null for strings, lists and nested
 * objects, zero for numbers, DateTime.MinValue for ChallengeTime) until something sets it. The
 * result classes derive from LJClientReicveProtocolBase and add only their own payload on top of
 * what the base carries.
 */
using System;
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 竞技场战斗记录
    /// </summary>
    public class LJArenaRecordInfo
    {
        public LJArenaRecordInfo()
        {
        }

        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// A record that never had this set reports DateTime.MinValue, not a real time.
        /// </summary>
        public DateTime ChallengeTime
        {
            get;
            set;
        }

        public string ChalengerId
        {
            get;
            set;
        }

        public string ChalengerName
        {
            get;
            set;
        }

        public int ChallengerIcon
        {
            get;
            set;
        }

        public short ChallengerLevel
        {
            get;
            set;
        }

        public int ChallengerRank
        {
            get;
            set;
        }

        public LJVipRankEnum ChallengerVip
        {
            get;
            set;
        }

        public string ChallengerWarCharInfo
        {
            get;
            set;
        }

        public string DefenderId
        {
            get;
            set;
        }

        public string DefenderName
        {
            get;
            set;
        }

        public int DefenderIcon
        {
            get;
            set;
        }

        public short DefenderLevel
        {
            get;
            set;
        }

        public int DefenderRank
        {
            get;
            set;
        }

        public LJVipRankEnum DefenderVip
        {
            get;
            set;
        }

        public string DefenderWarCharInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Holds an id as a string and is compared with nothing in this class; any check of it
        /// against the challenger or defender id is left to the reader.
        /// </summary>
        public string WinerId
        {
            get;
            set;
        }

        public int RandomSpeed
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 分享的战报
    /// </summary>
    public class LJBattleReportInfo
    {
        public LJBattleReportInfo()
        {
        }

        public string Id
        {
            get;
            set;
        }

        public string WinerId
        {
            get;
            set;
        }

        public int RandomSpeed
        {
            get;
            set;
        }

        public string ChallengerWarCharInfo
        {
            get;
            set;
        }

        public string AccepterWarCharInfo
        {
            get;
            set;
        }

        public string Extra
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 获取战报结果
    /// </summary>
    public class LJGetBattleReportResultProtocol : LJClientReicveProtocolBase
    {
        public LJGetBattleReportResultProtocol()
        {
        }

        /// <summary>
        /// Null until set, so code reading a fetched report must check it before touching its
        /// fields.
        /// </summary>
        public LJBattleReportInfo BattleReportInfo
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 分享战报结果
    /// </summary>
    public class LJShareBattleResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// Adds no members, so a share result carries only what the base class carries.
        /// </summary>
        public LJShareBattleResultProtocol()
        {
        }
    }

    /// <summary>
    /// 使用背包物品结果
    /// </summary>
    public class LJWarehouseUseItemResultProtocol : LJClientReicveProtocolBase
    {
        public LJWarehouseUseItemResultProtocol()
        {
        }

        /// <summary>
        /// Null until set; a caller must check it before iterating, since an empty result and an
        /// unset one look different.
        /// </summary>
        public List<LJGoodsInfo> DrownItems
        {
            get;
            set;
        }
    }
}
