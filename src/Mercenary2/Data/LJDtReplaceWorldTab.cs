/*
 * Reads a table of World strings keyed by Num. Column positions are resolved from the header by
 * ReadTitleInfos before any row goes through ReadInstance.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    public class LJDtReplaceWorldTab : LJDtConfigTab 
    {
        //0.key
        //1.World
        private static List<int> titleIndex;

        public override int Key
        {
            get
            {
                return Num;
            }
        }

        //编号
        public int Num { get; protected set; }

        public string World { get; protected set; }

        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();

            List<string> titles = new List<string>(titleNames);
            if (titles.Count < 1)
            {
                return false;
            }

            // The key column is looked up as lowercase "key", and IndexOf is case-sensitive. A
            // header spelled "Key" or "Num" leaves Num at 0 for every row, so all rows share one
            // key.
            titleIndex.Add(titles.IndexOf("key"));
            titleIndex.Add(titles.IndexOf("World"));

            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        public static LJDtReplaceWorldTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtReplaceWorldTab inst = new LJDtReplaceWorldTab();

            if (titleIndex[0] > -1)
            {
                inst.Num = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                // World is the only field here that passes the caller's checkSpecialChar through.
                inst.World = LJStringConverter.StringToString(segments[titleIndex[1]], checkSpecialChar);
            }

            return inst;
        }
    }
}
