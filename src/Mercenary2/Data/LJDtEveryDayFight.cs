/*
 * Holds the client-side state of one daily challenge: its kind, whether it is open now, today's
 * attempt count, and its cooldown and reset times. It also nests the empty query parameter and the
 * result parameter that carries the network response.
 */
using System;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data
{
    public class LJDtEveryDayFight : LJData
    {
        public FightType Type { get; set; } // 副本类型

        public bool IsOpenTime { get; set; } // 副本是否开启时间

        public short UsedTimes { get; set; } // 今日已经挑战次数 

        public DateTime CoolDownTime { get; set; }  // 下一次副本开启时间

        /// <summary>
        /// Nullable, so code reading this must handle a challenge that has no reset time.
        /// </summary>
        public DateTime? ResetTime { get; set; } // 副本复位时间

        public enum FightType
        {
            None = 0,
            ExpFight = 1,    // 经验本
            GoldFight = 2,   // 金币本
            IntellFight = 3,   // 智近似
            AgilityFight = 4,  // 敏近似
            ChampFight = 5,    // 冠军赛
            HardFight = 6,     // 噩梦副本
            GodFight = 7,      // 死亡副本
        }

        #region LJQPGetEveryDayFight
        public class QPGetEveryDayFight : LJDtQueryParam
        {

        }
        #endregion

        #region LJQPGetEveryDayFight
        public class QPGetEveryDayFightRes : LJDtOperationParam
        {
            /// <summary>
            /// Carries the raw network response for the daily-fight query unchanged.
            /// </summary>
            public Cymevel.Mercenary2.Data.Net.LJNetResEveryDayFight Res { get; set; }
        }
        #endregion

    }
}
