/*
 * Holds one stage's play record: its id, last fight times, daily fight and win counts, stars, pass
 * flag, table row and reset count, all with protected setters. Reset clears the daily counters,
 * ChangeResetNum overwrites the reset count, and OnWipe records a sweep as that many fights and
 * wins at the current server time.
 */
using System;


namespace Cymevel.Mercenary2.Data
{
    public class LJDtMission
    {
        public LJDtMission()
        {
        }
        //----------------------数据--------------------
        /// <summary>
        /// 关卡Id
        /// </summary>
        public UInt16 Id
        {
            get;
            protected set;
        }
        public DateTime LastFightTime
        {
            get;
            protected set;
        }
        public DateTime LastWinFightTime
        {
            get;
            protected set;
        }
        public UInt16 DayFightCount
        {
            get;
            protected set;
        }
        public UInt16 DayWinFightCount
        {
            get;
            protected set;
        }
        public byte StarCount
        {
            get;
            protected set;
        }
        public bool IsPass
        {
            get;
            protected set;
        }

        public LJDtMissionTab Tab
        {
            get;
            protected set;
        }
        /// <summary>
        /// 副本重置次数
        /// </summary>
        public int ResetNumber
        {
            get;
            protected set;
        }
        /// <summary>
        /// 每日重置信息
        /// </summary>
        public void Reset()
        {
            // The fight times, stars and pass flag are kept; only the per-day counters go back to
            // zero.
            DayFightCount = 0;
            DayWinFightCount = 0;
            ResetNumber = 0;
        }
        /// <summary>
        /// 改变重置次数
        /// </summary>
        /// <param name="resetNumber"></param>
        public void ChangeResetNum(int resetNumber)
        {
            ResetNumber = resetNumber;
        }
        /// <summary>
        /// 重置成功处理
        /// </summary>
        /// <param name="wipeTimes">成功重置次数</param>
        public void OnWipe(UInt16 wipeTimes)
        {
            // Both timestamps take the same server time; with 2 fights and 2 wins today, OnWipe(3)
            // gives 5 fights and 5 wins.
            LastFightTime = LJTime.ServerTime;
            LastWinFightTime = LJTime.ServerTime;
            // Adding to a UInt16 wraps past 65535 rather than failing unless checked arithmetic is
            // enabled.
            DayFightCount += wipeTimes;
            DayWinFightCount += wipeTimes;
        }
    }
}
