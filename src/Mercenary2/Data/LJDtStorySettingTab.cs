/*
 * Builds StorySetting table records from rows already split into cells, locating each of thirteen
 * columns by name. ReadTitleInfos stores the header positions in the static titleIndex,
 * ReadInstance reads one row at a time through it, and ReleaseTitleInfos clears it. These calls
 * must therefore run in that order, and the map serves one table layout at a time. Cells are
 * converted by LJStringConverter; model rotation, scale, position and action are kept as raw
 * strings and are not split into parts here.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// One record per row of the StorySetting table, keyed by Id.
    /// </summary>
    public class LJDtStorySettingTab : LJDtConfigTab
    {
        //0.Id
        //1.TriggerInfo
        //2.ActiveInfo
        //3.IsRepete
        //4.ModelId
        //5.Talk
        //6.NextPoltId
        //7.NpcName
        //8.ModelAction
        //9.ModelRotation
        //10.ModelScale
        //11.ModelPosition
        //12.HeadPosition
        private static List<int> titleIndex;

        /// <summary>
        /// Key is Id, so it reads 0 for a row built without an Id column.
        /// </summary>
        public override int Key
        {
            get
            {
                return Id;
            }
        }

        public int Id { get; protected set; }

        public string TriggerInfo { get; protected set; }

        public string ActiveInfo { get; protected set; }

        /// <summary>
        /// False when the IsRepete column is absent.
        /// </summary>
        public bool IsRepete { get; protected set; }

        public int ModelId { get; protected set; }

        public string Talk { get; protected set; }

        /// <summary>
        /// 0 when the NextPoltId column is absent.
        /// </summary>
        public int NextPoltId { get; protected set; }

        public string NpcName { get; protected set; }

        public string ModelAction { get; protected set; }

        public string ModelRotation { get; protected set; }

        public string ModelScale { get; protected set; }

        public string ModelPosition { get; protected set; }

        public int HeadPosition { get; protected set; }

        /// <summary>
        /// Records where each known column sits, or -1 when it is absent.
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            // Assigned before the empty check, so a false return still leaves an empty map, and
            // ReadInstance would then throw ArgumentOutOfRangeException on titleIndex[0].
            titleIndex = new List<int>();

            // A null titleNames array makes this constructor throw ArgumentNullException.
            List<string> titles = new List<string>(titleNames);
            if (titles.Count < 1)
            {
                return false;
            }

            // Entries are appended in the order 0 to 12 that ReadInstance indexes. A missing or
            // differently cased name gives -1, and a repeated name resolves to its first position.
            // Example: titles {"Id","Talk","NextPoltId"} give Id 0, Talk 1, NextPoltId 2 and -1
            // for the other ten.
            titleIndex.Add(titles.IndexOf("Id"));
            titleIndex.Add(titles.IndexOf("TriggerInfo"));
            titleIndex.Add(titles.IndexOf("ActiveInfo"));
            titleIndex.Add(titles.IndexOf("IsRepete"));
            titleIndex.Add(titles.IndexOf("ModelId"));
            titleIndex.Add(titles.IndexOf("Talk"));
            titleIndex.Add(titles.IndexOf("NextPoltId"));
            titleIndex.Add(titles.IndexOf("NpcName"));
            titleIndex.Add(titles.IndexOf("ModelAction"));
            titleIndex.Add(titles.IndexOf("ModelRotation"));
            titleIndex.Add(titles.IndexOf("ModelScale"));
            titleIndex.Add(titles.IndexOf("ModelPosition"));
            titleIndex.Add(titles.IndexOf("HeadPosition"));

            return true;
        }

        public static void ReleaseTitleInfos()
        {
            // Until ReadTitleInfos runs again, ReadInstance throws NullReferenceException.
            titleIndex = null;
        }

        /// <summary>
        /// Needs ReadTitleInfos first; absent columns keep their default values.
        /// </summary>
        public static LJDtStorySettingTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            // Only found columns are assigned; the rest keep their defaults: null for the strings,
            // 0 for the ints and false for IsRepete.
            LJDtStorySettingTab inst = new LJDtStorySettingTab();

            // The stored index is a position in segments, and a row shorter than that position
            // throws IndexOutOfRangeException.
            if (titleIndex[0] > -1)
            {
                inst.Id = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                // Every string column passes checkSpecialChar to StringToString; the int and bool
                // columns use StringToValue, which takes no such flag.
                inst.TriggerInfo = LJStringConverter.StringToString(segments[titleIndex[1]], checkSpecialChar);
            }
            if (titleIndex[2] > -1)
            {
                inst.ActiveInfo = LJStringConverter.StringToString(segments[titleIndex[2]], checkSpecialChar);
            }
            if (titleIndex[3] > -1)
            {
                inst.IsRepete = LJStringConverter.StringToValue<bool>(segments[titleIndex[3]]);
            }
            if (titleIndex[4] > -1)
            {
                inst.ModelId = LJStringConverter.StringToValue<int>(segments[titleIndex[4]]);
            }
            if (titleIndex[5] > -1)
            {
                inst.Talk = LJStringConverter.StringToString(segments[titleIndex[5]], checkSpecialChar);
            }
            if (titleIndex[6] > -1)
            {
                inst.NextPoltId = LJStringConverter.StringToValue<int>(segments[titleIndex[6]]);
            }
            if (titleIndex[7] > -1)
            {
                inst.NpcName = LJStringConverter.StringToString(segments[titleIndex[7]], checkSpecialChar);
            }
            if (titleIndex[8] > -1)
            {
                inst.ModelAction = LJStringConverter.StringToString(segments[titleIndex[8]], checkSpecialChar);
            }
            if (titleIndex[9] > -1)
            {
                inst.ModelRotation = LJStringConverter.StringToString(segments[titleIndex[9]], checkSpecialChar);
            }
            if (titleIndex[10] > -1)
            {
                inst.ModelScale = LJStringConverter.StringToString(segments[titleIndex[10]], checkSpecialChar);
            }
            if (titleIndex[11] > -1)
            {
                inst.ModelPosition = LJStringConverter.StringToString(segments[titleIndex[11]], checkSpecialChar);
            }
            if (titleIndex[12] > -1)
            {
                // HeadPosition is read as an int, unlike the four text Model columns before it.
                inst.HeadPosition = LJStringConverter.StringToValue<int>(segments[titleIndex[12]]);
            }

            return inst;
        }
    }
}
