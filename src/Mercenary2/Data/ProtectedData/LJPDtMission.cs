/*
 * Copies a mission's progress from an LJMissionInfo into this record, then sends a data query for
 * the mission configuration. When the reply comes back, it attaches the matching mission tab, sets
 * Prepared and calls the handler that Prepare stored, so Prepare must run before the reply
 * arrives.
 */
using System;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
   public class LJPDtMission : LJDtMission
    {
        protected DataPreparedHandler handler = null;

        public LJPDtMission()
            : base()
        {

        }

        public bool Prepared
        {
            get;
            protected set;
        }

        public void Prepare(LJMissionInfo info, DataPreparedHandler handler)
        {
            // The handler is kept in a field because it is only called later, from the query
            // reply; null is allowed.
            this.handler = handler;
            Id = (UInt16)info.MissionId;
            LastFightTime = info.LastFightTime;
            LastWinFightTime = info.LastWinFightTime;
            DayFightCount = (UInt16)info.DayFightCount;
            DayWinFightCount = (UInt16)info.DayWinFightCount;
            ResetNumber = info.ResetNumber;

            // WarRank values of 10 and above become stars: 10 gives 1 and 12 gives 3, while
            // anything below 10 gives 0.
            if ((int)info.WarRank >= 10)
                StarCount = (Byte)(info.WarRank + 1 - 10);
            else
                StarCount = 0;
            IsPass = info.IsPass;

            // Prepared stays false until the reply reaches OnMissionCfgQueried.
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(
                    LJDataGlobal.IdDtCfgMission,
                    new DataQueryHandler(this.OnMissionCfgQueried),
                    new LJDtQueryParam[] { new LJData.QPAll() }));
        }

        protected void OnMissionCfgQueried(LJData data)
        {
            LJDtMissionCfg cfg = data as LJDtMissionCfg;
            // If the reply is not a mission config, Tab is left unchanged, but Prepared is still
            // set and the handler still runs.
            if (cfg != null)
            {
                // The tab is looked up by the Id set in Prepare; Tab becomes null if that tab is
                // not a LJDtMissionTab.
                Tab = cfg.GetTab(Id) as LJDtMissionTab;
            }
            Prepared = true;
            if (null != handler)
                handler.Invoke();
        }
    }
}
