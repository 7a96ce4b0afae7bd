/*
 * Fills the daily-fight fields from an LJActivityInfo, casting its numeric type to FightType,
 * marks the instance Prepared, and then calls the given handler synchronously if one was passed.
 */
using Cymevel.Mercenary2.Data.Net;
using Cymevel.MercenarySoldier2.Protocols;
using System;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    public class LJPDtEveryDayFight : LJDtEveryDayFight
    {
        protected DataPreparedHandler handler;

        public bool Prepared { get; protected set; }

        public LJPDtEveryDayFight()
        {
        }

        public void Prepare(LJActivityInfo info, DataPreparedHandler handler)
        {
            this.IsOpenTime = info.IsOpenTime;
            this.ResetTime = info.ResetTime;
            this.CoolDownTime = info.CoolDownTime;
            // An enum cast does not validate, so a type number outside FightType is stored as is.
            this.Type = (FightType)info.Type;
            this.UsedTimes = info.UsedTimes;
            Prepared = true;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
