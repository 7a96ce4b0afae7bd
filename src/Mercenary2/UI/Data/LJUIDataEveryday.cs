/*
 * Holds the view data for the daily fight activity screens: one record per activity with rewards,
 * per-difficulty level info, cooldown, remaining attempts and open state, plus a singleton that
 * stores the activity list and the indexes the player clicked. The singleton is created on first
 * access and again whenever the current instance reports itself disposed, so data stored before
 * disposal is lost. GetMissionId turns the selected activity and difficulty into a mission id.
 */
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using System;
using System.Collections.Generic;


namespace Cymevel.Mercenary2.UI.Data
{
    public class CampLimit
    {
        public bool IsLimit { get; set; }
        public Camp BelongCamp { get; set; }
    }

    public class LevelInfoUIData
    {
        public int LevelLimit { get; set; }
        public bool IsLevelEnough { get; set; }
        public int MissionId { get; set; }
    }

    public class DropItem
    {
        public int IconId { get; set; }
        public LJItemTypeEnum Type { get; set; }
        public byte Quality { get; set; }
    }
    public class ActivityUIData 
    {
        public Cymevel.Mercenary2.Data.LJDtEveryDayFight.FightType ActivityType { get; set; }
        public string Name { get; set; }
        public string OpenStr { get; set; }
        public List<DropItem> rewardIconIds { get; set; }
        public int BackIconId { get; set; }
        /// <summary>
        /// Keyed by difficulty; GetMissionId looks entries up by casting clickLevelIndex to
        /// FightLevel.
        /// </summary>
        public Dictionary<FightLevel, LevelInfoUIData> Levels { get; set; }
        public DateTime CDTime { get; set; }
        public byte LeftTimes { get; set; }
        public DateTime? ResetTime { get; set; }
        public bool IsOpen { get; set; }
        public string Desc { get; set; }
        public CampLimit CampInfo { get; set; }
        public int ActivityId { get; set; }
        public NoOpenReason CloseReason { get; set; }

    }

    public class LJUIDataEveryday : LJUIData
    {
        /// <summary>
        /// -1 means nothing selected; GetActivityUIData indexes with this value directly, so a
        /// valid index must be set before calling it.
        /// </summary>
        public int clickActivityIndex = -1;
        public int clickLevelIndex = -1;

        private static LJUIDataEveryday handler = null;
        public new static LJUIDataEveryday Instance
        {
            get
            {
                // A disposed instance is dropped so that the next check builds a fresh, empty one.
                if(handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataEveryday();
                }
                return handler;
            }
        }

        public List<ActivityUIData> activities
        {
            get;
            set;

        }

        public ActivityUIData GetActivityUIData()
        {
            return activities[clickActivityIndex];
        }

        public int GetMissionId()
        {
            // Both indexes must be set; otherwise -1 is returned as the "no mission" value.
            if (clickActivityIndex != -1 && clickLevelIndex != -1)
            {
                // The level index is cast to FightLevel and used as a dictionary key, so it must
                // match a key in that activity's Levels (for example index 1 looks up
                // (FightLevel)1).
                return activities[clickActivityIndex].Levels[(FightLevel)clickLevelIndex].MissionId;
            }
            return -1;
        }
    }
}
