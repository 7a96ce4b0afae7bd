/*
 * Declares the base config class for an expedition mission table and the row type read from it,
 * keyed by the integer MissionId. Each row holds a MissionName, a SceneId, a byte FightLimitTimes
 * and two integer counts. The static titleIndex list ties the steps together: ReadTitleInfos fills
 * it from the header, every ReadInstance call reads through it, and ReleaseTitleInfos sets it to
 * null. Rows can therefore only be read between those two calls.
 */
using System;
using System.Collections.Generic;

using Cymevel.Mercenary2.Data;


namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 表格读取.
    /// </summary>
    public abstract class LJDtExpeditionMissionCfg : LJDtConfig
    {
        #region singleton

        protected LJDtExpeditionMissionCfg()
            : base()
        {
        }

        #endregion
    }

    /// <summary>
    /// 表格读取.
    /// </summary>
    public class LJDtExpeditionMissionTab : LJDtConfigTab
    {
        #region key

        /// <summary>
        /// 主键.
        /// </summary>
        public override int Key { get { return MissionId; } }

        #endregion
        #region members

        /// <summary>
        /// Header positions in field order MissionId, MissionName, SceneId, FightLimitTimes,
        /// ExpeditionNumber, GoldNumber, with -1 marking an absent column.
        /// </summary>
        private static List<int> titleIndex;
        public int MissionId { get; protected set; }
        public string MissionName { get; protected set; }
        public int SceneId { get; protected set; }
        public byte FightLimitTimes { get; protected set; }
        public int ExpeditionNumber { get; protected set; }
        public int GoldNumber { get; protected set; }

        #endregion

        #region read
        /// <summary>
        /// Rebuilds titleIndex on every call. It returns false only when titleNames is empty, and
        /// then leaves titleIndex empty, so ReadInstance would throw ArgumentOutOfRangeException at
        /// titleIndex[0].
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();
            List<string> names = new List<string>(titleNames);
            if (names.Count < 1)
            {
                return false;
            }

            titleIndex.Add(names.IndexOf("MissionId"));
            titleIndex.Add(names.IndexOf("MissionName"));
            titleIndex.Add(names.IndexOf("SceneId"));
            titleIndex.Add(names.IndexOf("FightLimitTimes"));
            titleIndex.Add(names.IndexOf("ExpeditionNumber"));
            titleIndex.Add(names.IndexOf("GoldNumber"));
            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        public static LJDtExpeditionMissionTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtExpeditionMissionTab instance = new LJDtExpeditionMissionTab();
            // Columns that are missing keep their defaults: 0 for the numbers and null for
            // MissionName.
            if (titleIndex[0] > -1)
            {
                instance.MissionId = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                instance.MissionName = LJStringConverter.StringToString(segments[titleIndex[1]], checkSpecialChar);
            }
            if (titleIndex[2] > -1)
            {
                instance.SceneId = LJStringConverter.StringToValue<int>(segments[titleIndex[2]]);
            }
            if (titleIndex[3] > -1)
            {
                // FightLimitTimes is a byte, so the field holds 0 to 255.
                instance.FightLimitTimes = LJStringConverter.StringToValue<byte>(segments[titleIndex[3]]);
            }
            if (titleIndex[4] > -1)
            {
                instance.ExpeditionNumber = LJStringConverter.StringToValue<int>(segments[titleIndex[4]]);
            }
            if (titleIndex[5] > -1)
            {
                instance.GoldNumber = LJStringConverter.StringToValue<int>(segments[titleIndex[5]]);
            }
            return instance;
        }
        #endregion
    }
}
