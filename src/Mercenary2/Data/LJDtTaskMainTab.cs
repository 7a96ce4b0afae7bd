/*
 * Builds TaskMain table records from rows already split into cells, finding each of nine columns
 * by name. ReadTitleInfos records the header positions in the static titleIndex, ReadInstance
 * reads every row through it, and ReleaseTitleInfos clears it. They must run in that order, for
 * one table at a time. The layout matches the TaskDaily rows, except that SpecalType, an int, and
 * ExcutePars, kept as text, sit where Parameters sits there.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// One record per row of the TaskMain table, keyed by Id.
    /// </summary>
    public class LJDtTaskMainTab : LJDtConfigTab
    {
        //0.Id
        //1.EventType
        //2.TaskName
        //3.TaskInfo
        //4.TaskIcon
        //5.CompleteValue
        //6.SpecalType
        //7.ExcutePars
        //8.AwardId
        private static List<int> titleIndex;

        /// <summary>
        /// Key is Id, so it is 0 when the Id column is absent.
        /// </summary>
        public override int Key
        {
            get
            {
                return Id;
            }
        }

        public int Id { get; protected set; }

        public int EventType { get; protected set; }

        public string TaskName { get; protected set; }

        public string TaskInfo { get; protected set; }

        public int TaskIcon { get; protected set; }

        public int CompleteValue { get; protected set; }

        public int SpecalType { get; protected set; }

        public string ExcutePars { get; protected set; }

        public int AwardId { get; protected set; }

        /// <summary>
        /// Records where each known column sits, or -1 when it is absent.
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            // Set before the empty check, so a false return leaves an empty map and ReadInstance
            // would then throw ArgumentOutOfRangeException at titleIndex[0].
            titleIndex = new List<int>();

            List<string> titles = new List<string>(titleNames);
            if (titles.Count < 1)
            {
                return false;
            }

            // Order must follow indexes 0 to 8 in ReadInstance. A missing or differently cased
            // name gives -1, and a repeated name gives its first position. Example: titles
            // {"AwardId","SpecalType","Id"} give Id 2, SpecalType 1, AwardId 0 and -1 for the
            // other six.
            titleIndex.Add(titles.IndexOf("Id"));
            titleIndex.Add(titles.IndexOf("EventType"));
            titleIndex.Add(titles.IndexOf("TaskName"));
            titleIndex.Add(titles.IndexOf("TaskInfo"));
            titleIndex.Add(titles.IndexOf("TaskIcon"));
            titleIndex.Add(titles.IndexOf("CompleteValue"));
            titleIndex.Add(titles.IndexOf("SpecalType"));
            titleIndex.Add(titles.IndexOf("ExcutePars"));
            titleIndex.Add(titles.IndexOf("AwardId"));

            return true;
        }

        public static void ReleaseTitleInfos()
        {
            // ReadInstance now throws NullReferenceException until ReadTitleInfos runs again.
            titleIndex = null;
        }

        /// <summary>
        /// Needs ReadTitleInfos first; absent columns keep their default values.
        /// </summary>
        public static LJDtTaskMainTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            // Absent columns keep 0 in the ints and null in the strings; an index past the end of
            // segments throws IndexOutOfRangeException.
            LJDtTaskMainTab inst = new LJDtTaskMainTab();

            if (titleIndex[0] > -1)
            {
                inst.Id = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                inst.EventType = LJStringConverter.StringToValue<int>(segments[titleIndex[1]]);
            }
            if (titleIndex[2] > -1)
            {
                inst.TaskName = LJStringConverter.StringToString(segments[titleIndex[2]], checkSpecialChar);
            }
            if (titleIndex[3] > -1)
            {
                inst.TaskInfo = LJStringConverter.StringToString(segments[titleIndex[3]], checkSpecialChar);
            }
            if (titleIndex[4] > -1)
            {
                inst.TaskIcon = LJStringConverter.StringToValue<int>(segments[titleIndex[4]]);
            }
            if (titleIndex[5] > -1)
            {
                inst.CompleteValue = LJStringConverter.StringToValue<int>(segments[titleIndex[5]]);
            }
            if (titleIndex[6] > -1)
            {
                // SpecalType is read as an int, while ExcutePars below stays text and, like
                // TaskName and TaskInfo, receives checkSpecialChar.
                inst.SpecalType = LJStringConverter.StringToValue<int>(segments[titleIndex[6]]);
            }
            if (titleIndex[7] > -1)
            {
                inst.ExcutePars = LJStringConverter.StringToString(segments[titleIndex[7]], checkSpecialChar);
            }
            if (titleIndex[8] > -1)
            {
                inst.AwardId = LJStringConverter.StringToValue<int>(segments[titleIndex[8]]);
            }

            return inst;
        }
    }
}
