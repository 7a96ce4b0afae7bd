/*
 * Reads rows of the Sign config into typed records: an int Id key and five ushort columns for sign
 * time, award type, award id, award count and double level. ReadTitleInfos records where each
 * column sits in a static list shared by all rows, ReadInstance parses one row through it, and
 * ReleaseTitleInfos clears it.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// One record per row of the Sign table, keyed by Id.
    /// </summary>
    public class LJDtSignTab : LJDtConfigTab
    {
        //0.Id
        //1.SignTime
        //2.AwardType
        //3.AwardID
        //4.AwardNum
        //5.DoubleLevel
        private static List<int> titleIndex;

        public override int Key
        {
            get
            {
                return Id;
            }
        }

        public int Id { get; protected set; }

        /// <summary>
        /// All five non-key columns are ushort, so each holds values from 0 to 65535.
        /// </summary>
        public ushort SignTime { get; protected set; }

        public ushort AwardType { get; protected set; }

        public ushort AwardID { get; protected set; }

        public ushort AwardNum { get; protected set; }

        public ushort DoubleLevel { get; protected set; }

        /// <summary>
        /// Records where each known column sits, or -1 when it is absent.
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();

            List<string> titles = new List<string>(titleNames);
            // An empty header returns false and leaves titleIndex empty rather than null, so a
            // following ReadInstance throws ArgumentOutOfRangeException at titleIndex[0].
            if (titles.Count < 1)
            {
                return false;
            }

            // A header of Id, AwardNum, SignTime gives positions 0, 2, -1, -1, 1, -1.
            titleIndex.Add(titles.IndexOf("Id"));
            titleIndex.Add(titles.IndexOf("SignTime"));
            titleIndex.Add(titles.IndexOf("AwardType"));
            titleIndex.Add(titles.IndexOf("AwardID"));
            titleIndex.Add(titles.IndexOf("AwardNum"));
            titleIndex.Add(titles.IndexOf("DoubleLevel"));

            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        /// <summary>
        /// Needs ReadTitleInfos first; absent columns keep their default values.
        /// </summary>
        public static LJDtSignTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtSignTab inst = new LJDtSignTab();

            // Each column is checked on its own, so a row can fill Id and leave any missing column
            // at 0.
            if (titleIndex[0] > -1)
            {
                inst.Id = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                inst.SignTime = LJStringConverter.StringToValue<ushort>(segments[titleIndex[1]]);
            }
            if (titleIndex[2] > -1)
            {
                inst.AwardType = LJStringConverter.StringToValue<ushort>(segments[titleIndex[2]]);
            }
            if (titleIndex[3] > -1)
            {
                inst.AwardID = LJStringConverter.StringToValue<ushort>(segments[titleIndex[3]]);
            }
            if (titleIndex[4] > -1)
            {
                inst.AwardNum = LJStringConverter.StringToValue<ushort>(segments[titleIndex[4]]);
            }
            if (titleIndex[5] > -1)
            {
                // DoubleLevel is the last column; segments needs more entries than the largest
                // position found.
                inst.DoubleLevel = LJStringConverter.StringToValue<ushort>(segments[titleIndex[5]]);
            }

            return inst;
        }
    }
}
