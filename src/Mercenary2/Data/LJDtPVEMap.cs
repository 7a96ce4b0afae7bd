/*
 * Holds one PVE map's progress as read by the rest of the game: map id, fight times, daily counts,
 * pass state, claimed star rewards, the map's config tab and its missions. A subclass fills the
 * protected setters and the missions list.
 */
#region Using
using System;
using System.Collections.Generic;

using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data.ProtectedData;
#endregion

namespace Cymevel.Mercenary2.Data
{
    public class LJDtPVEMap
    {
        #region Properties
        public ushort Id{ get; protected set;}
        public DateTime LastFightTime { get; protected set; }
        public DateTime LastWinFightTime { get; protected set; }
        public ushort DayFightCount {get; protected set;}
        public ushort DayWinFightCount { get; protected set; }
        public bool IsPass { get; protected set; }

        public List<int> AlreadyGetedGift = new List<int>();//已经领取地奖励

        public LJDtMapTab Tab { get; protected set; }
        #endregion
        #region OperationMethods
        public List<LJDtMission> Missions
        {
            // Builds a new list on every read, and an empty one while missions is null, so a
            // caller editing the returned list leaves the stored missions unchanged.
            get { return missions == null ? new List<LJDtMission>() : missions.ConvertAll<LJDtMission>(x => x); }
        }
        protected List<LJPDtMission> missions;
        static Converter<LJPDtMission, LJDtMission> hs;
        #endregion
    }
}
