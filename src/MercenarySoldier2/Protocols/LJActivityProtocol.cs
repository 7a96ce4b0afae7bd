/*
 * Describes activities as LJActivityInfo records, each with a type, an open flag, used and
 * remaining counts held as shorts, a cooldown end and an optional reset time.
 * LJActivityInfosResultProtocol returns a list of them, LJActivityFightPrepareResultProtocol adds
 * an ActivityType to the fight-prepare result it extends, and LJActivityFightEndResultProtocol
 * returns one updated LJActivityInfo together with a Type.
 */
using System;
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    public class LJActivityInfo
    {
        public LJActivityInfo()
        {

        }

        public int Type
        {
            get;
            set;
        }

        public bool IsOpenTime
        {
            get;
            set;
        }

        public short UsedTimes
        {
            get;
            set;
        }

        public short RemainTimes
        {
            get;
            set;
        }

        public DateTime CoolDownTime
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so a missing reset time is null and stays distinct from DateTime.MinValue.
        /// </summary>
        public DateTime? ResetTime
        {
            get;
            set;
        }
    }


    public class LJActivityInfosResultProtocol : LJClientReicveProtocolBase
    {
        public List<LJActivityInfo> ActivityInfos;
    }

    public class LJActivityFightPrepareResultProtocol : LJFightePrepareResultProtocol
    {
        public LJActivityFightPrepareResultProtocol()
        {
        }

        public int ActivityType
        {
            get;
            set;
        }
    }

    public class LJActivityFightEndResultProtocol : LJFightEndResultBaseProtocol
    {
        public LJActivityInfo ActivityInfo;

        public LJActivityFightEndResultProtocol()
        {
        }

        public int Type
        {
            get;
            set;
        }
    }
}
