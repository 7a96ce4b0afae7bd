/*
 * Builds Skill table records from rows already split into cells, finding each cell by column name
 * rather than by fixed position. ReadTitleInfos turns the header into the static titleIndex map,
 * ReadInstance then reads each data row through that map, and ReleaseTitleInfos drops it. Because
 * the map is static and shared, the header must be read before any row, and the map fits only one
 * table layout at a time.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// One record per row of the Skill table, keyed by Id.
    /// </summary>
    public class LJDtSkillTab : LJDtConfigTab
    {
        //0.Id
        //1.Name
        //2.Desc
        //3.MinuteDesc
        //4.LevelUpHint
        //5.IconResId
        //6.BattleSkillId
        //7.BuffId
        //8.bReplace
        //9.SkillCapacity
        //10.Attribute
        private static List<int> titleIndex;

        /// <summary>
        /// Returns Id, so the row's key is whatever the Id cell parsed to, or 0 when the column is
        /// absent.
        /// </summary>
        public override int Key
        {
            get
            {
                return Id;
            }
        }

        public int Id { get; protected set; }

        public string Name { get; protected set; }

        public string Desc { get; protected set; }

        public string MinuteDesc { get; protected set; }

        public string LevelUpHint { get; protected set; }

        public int IconResId { get; protected set; }

        public int BattleSkillId { get; protected set; }

        /// <summary>
        /// Null, not an empty list, when the BuffId column is absent.
        /// </summary>
        public List<int> BuffId { get; protected set; }

        public bool bReplace { get; protected set; }

        public float SkillCapacity { get; protected set; }

        /// <summary>
        /// Null when the Attribute column is absent.
        /// </summary>
        public Dictionary<byte, List<float>> Attribute { get; protected set; }

        /// <summary>
        /// Records where each known column sits, or -1 when it is absent.
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            // The new list is assigned before the empty check, so even a false return replaces any
            // earlier map with an empty one, and a later ReadInstance then throws
            // ArgumentOutOfRangeException at titleIndex[0].
            titleIndex = new List<int>();

            List<string> titles = new List<string>(titleNames);
            if (titles.Count < 1)
            {
                return false;
            }

            // Append order must match indexes 0 to 10 in ReadInstance. IndexOf is case-sensitive,
            // takes the first match when a name repeats and gives -1 when the name is missing.
            // Example: titles {"Name","Id","BuffId"} give Id 1, Name 0, BuffId 2 and -1 for the
            // other eight.
            titleIndex.Add(titles.IndexOf("Id"));
            titleIndex.Add(titles.IndexOf("Name"));
            titleIndex.Add(titles.IndexOf("Desc"));
            titleIndex.Add(titles.IndexOf("MinuteDesc"));
            titleIndex.Add(titles.IndexOf("LevelUpHint"));
            titleIndex.Add(titles.IndexOf("IconResId"));
            titleIndex.Add(titles.IndexOf("BattleSkillId"));
            titleIndex.Add(titles.IndexOf("BuffId"));
            titleIndex.Add(titles.IndexOf("bReplace"));
            titleIndex.Add(titles.IndexOf("SkillCapacity"));
            titleIndex.Add(titles.IndexOf("Attribute"));

            return true;
        }

        public static void ReleaseTitleInfos()
        {
            // A ReadInstance call after this, without a new ReadTitleInfos, throws
            // NullReferenceException.
            titleIndex = null;
        }

        /// <summary>
        /// Needs ReadTitleInfos first; absent columns keep their default values.
        /// </summary>
        public static LJDtSkillTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            // Each recorded index must fall inside segments, or IndexOutOfRangeException is
            // thrown.
            LJDtSkillTab inst = new LJDtSkillTab();

            if (titleIndex[0] > -1)
            {
                // Numbers and bools go through StringToValue; only the text columns get
                // checkSpecialChar, via StringToString.
                inst.Id = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                inst.Name = LJStringConverter.StringToString(segments[titleIndex[1]], checkSpecialChar);
            }
            if (titleIndex[2] > -1)
            {
                inst.Desc = LJStringConverter.StringToString(segments[titleIndex[2]], checkSpecialChar);
            }
            if (titleIndex[3] > -1)
            {
                inst.MinuteDesc = LJStringConverter.StringToString(segments[titleIndex[3]], checkSpecialChar);
            }
            if (titleIndex[4] > -1)
            {
                inst.LevelUpHint = LJStringConverter.StringToString(segments[titleIndex[4]], checkSpecialChar);
            }
            if (titleIndex[5] > -1)
            {
                inst.IconResId = LJStringConverter.StringToValue<int>(segments[titleIndex[5]]);
            }
            if (titleIndex[6] > -1)
            {
                inst.BattleSkillId = LJStringConverter.StringToValue<int>(segments[titleIndex[6]]);
            }
            if (titleIndex[7] > -1)
            {
                inst.BuffId = LJStringConverter.StringToList<int>(segments[titleIndex[7]]);
            }
            if (titleIndex[8] > -1)
            {
                inst.bReplace = LJStringConverter.StringToValue<bool>(segments[titleIndex[8]]);
            }
            if (titleIndex[9] > -1)
            {
                inst.SkillCapacity = LJStringConverter.StringToValue<float>(segments[titleIndex[9]]);
            }
            if (titleIndex[10] > -1)
            {
                inst.Attribute = LJStringConverter.StringToListDictionary<byte, float>(segments[titleIndex[10]]);
            }

            return inst;
        }
    }
}
