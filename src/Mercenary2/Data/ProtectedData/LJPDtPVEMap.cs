/*
 * Fills a PVE map from a server map record and reports readiness once two independent halves
 * finish: the missions and the map config. Each half sets one bit of a flag byte, and the handler
 * passed to Prepare runs from the flag setter when both bits are present. After copying the
 * record's fields, Prepare prepares each mission with OnMissionsPrepared as its callback and sends
 * a data query answered by OnMapCfgQueried. That handler looks up the map's tab and recomputes
 * IsPass against the tab's mission list.
 */
using System.Collections.Generic;

using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
	public class LJPDtPVEMap : LJDtPVEMap
	{
        #region Preparation
        const byte FLAG_MISSIONS = 1;
        const byte FLAG_MAP_CFG = 2;
        /// <summary>
        /// Equals 3, meaning both bits are set; Prepared compares against it exactly.
        /// </summary>
        const byte maxPreparedFlags = FLAG_MISSIONS | FLAG_MAP_CFG;

        protected DataPreparedHandler handler;

        public bool Prepared { get { return preparedFlag == maxPreparedFlags; } }

        byte preparedFlag;
        byte PreparedFlag
        {
            get { return preparedFlag; }
            set
            {
                preparedFlag = value;
                // Runs on every assignment while both bits are set, so any later OR into the flag
                // calls the handler again.
                if (Prepared && handler != null) handler();
            }
        }

        public void Prepare(LJMapInfo info, DataPreparedHandler handler)
        {
            this.handler = handler;

            Id = (ushort)info.MapId;
            LastFightTime = info.LastFightTime;
            LastWinFightTime = info.LastWinFightTime;
            DayFightCount = (ushort)info.DayFightCount;
            DayWinFightCount = (ushort)info.DayWinFightCount;
            IsPass = info.IsPass;

            // Appends to the existing list without clearing it first.
            if (info.AlreadyStarsAward != null)
            {
                for (int i = 0; i < info.AlreadyStarsAward.Count; i++)
                {
                    AlreadyGetedGift.Add(info.AlreadyStarsAward[i]);
                }
            }

            missions = new List<LJPDtMission>();
            if (info.MissionInfos != null && info.MissionInfos.Count > 0)
            {
                // All missions are created before any Prepare call, so a mission that reports back
                // immediately finds the full list in OnMissionsPrepared and cannot set the flag
                // early.
                for (int i = 0, iCount = info.MissionInfos.Count; i < iCount; i++)
                    missions.Add(new LJPDtMission());

                for (int i = 0, iCount = info.MissionInfos.Count; i < iCount; i++)
                    missions[i].Prepare(info.MissionInfos[i], OnMissionsPrepared);
            }
            else
                OnMissionsPrepared();

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(8, OnMapCfgQueried, new LJData.QPAll()));
        }

        /// <summary>
        /// Called once per mission and returns until every mission reports Prepared.
        /// </summary>
        protected void OnMissionsPrepared()
        {
            foreach (var mission in missions)
                if (!mission.Prepared) return;

            PreparedFlag |= FLAG_MISSIONS;
        }

        protected void OnMapCfgQueried(LJData data)
        {
            var cfgMap = data as LJDtMapCfg;
            if (cfgMap != null)
                Tab = cfgMap.GetTab(Id) as LJDtMapTab;

            // Overrides the record's IsPass only when the tab lists missions. Every nonzero id
            // must match a mission that has passed. For example, tab ids [101, 0, 102] with 101
            // passed and 102 absent give false. Without a tab or mission list, the copied value
            // stands.
            if (Tab != null && Tab.MissionId != null)
            {
                IsPass = true;
                for (int i = 0, iCount = Tab.MissionId.Count; i < iCount; i++)
                {
                    if (Tab.MissionId[i] == 0) continue;

                    LJPDtMission mission = null;
                    for (int j = 0, jCount = missions.Count; j < jCount; j++)
                        if (missions[j].Id == Tab.MissionId[i])
                        {
                            mission = missions[j];
                            break;
                        }

                    if (mission == null || !mission.IsPass)
                    {
                        IsPass = false;
                        break;
                    }
                }
            }

            // Set even when no config or tab was found, so preparation still completes.
            PreparedFlag |= FLAG_MAP_CFG;
        }
        #endregion
    }
}
