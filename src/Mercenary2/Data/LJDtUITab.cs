using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// One record per row of the UI table, keyed by Id.
    /// </summary>
    public class LJDtUITab : LJDtConfigTab
    {
        //0.Id
        //1.ResId
        private static List<int> titleIndex;

        public override int Key
        {
            get
            {
                return Id;
            }
        }

        public int Id { get; protected set; }

        public int ResId { get; protected set; }

        /// <summary>
        /// Records where each known column sits, or -1 when it is absent.
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();

            List<string> titles = new List<string>(titleNames);
            if (titles.Count < 1)
            {
                return false;
            }

            titleIndex.Add(titles.IndexOf("Id"));
            titleIndex.Add(titles.IndexOf("ResId"));

            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        /// <summary>
        /// Needs ReadTitleInfos first; absent columns keep their default values.
        /// </summary>
        public static LJDtUITab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtUITab inst = new LJDtUITab();

            if (titleIndex[0] > -1)
            {
                inst.Id = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                inst.ResId = LJStringConverter.StringToValue<int>(segments[titleIndex[1]]);
            }

            return inst;
        }
    }
}
