/*
 * Reads the platform table into rows of an Id and a Platform string keyed by Id. ReadTitleInfos
 * runs on the header, then ReadInstance runs for each row, then ReleaseTitleInfos.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    public class LJDtPlatFormTab : LJDtConfigTab  
    {
        //0.Id
        //1.Platform
        private static List<int> titleIndex;
        /// <summary>
        /// A public field rather than a protected-set property, so code outside the class can
        /// change the key after loading.
        /// </summary>
        public int Id;

        public override int Key
        {
            get
            {
                return Id;
            }
        }

        public string Platform { get; protected set; }

        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();

            List<string> titles = new List<string>(titleNames);
            if (titles.Count < 1)
            {
                return false;
            }

            titleIndex.Add(titles.IndexOf("Id"));
            titleIndex.Add(titles.IndexOf("Platform"));

            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        public static LJDtPlatFormTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtPlatFormTab inst = new LJDtPlatFormTab();

            if (titleIndex[0] > -1)
            {
                inst.Id = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                // Passes false instead of checkSpecialChar, so the Platform text is read the same
                // way whatever the caller asks for.
                inst.Platform = LJStringConverter.StringToString(segments[titleIndex[1]], false);
            }
            return inst;
        }
    }
}
