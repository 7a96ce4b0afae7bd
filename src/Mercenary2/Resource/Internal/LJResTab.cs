using System.Collections.Generic;

namespace Cymevel.Mercenary2.Resource.Internal
{
    /// <summary>
    /// One row of the resource table: a resource id, the packet that holds it, its type, its name
    /// in the project and its version.
    /// </summary>
    public sealed class LJResTab
    {
        public LJResTab()
        {
        }

        public int Id
        {
            get;
            set;
        }

        public int PacketId
        {
            get;
            set;
        }

        public ResTypeEnum Type
        {
            get;
            set;
        }

        /// <summary>
        /// The resource's name in the project folder; editor packets load by it.
        /// </summary>
        public string RawName
        {
            get;
            set;
        }

        public int VersionNum
        {
            get;
            set;
        }

        /// <summary>
        /// Column positions shared by ReadTitleInfos and ReadInstance; filled before ReadInstance
        /// runs and cleared afterwards.
        /// </summary>
        private static List<int> titleIndex = null;
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();
            List<string> titles = new List<string>(titleNames);
            if (titles.Count < 1)
                return false;

            // 0=Id, 1=PacketId, 2=Type, 3=Name, 4=Version; a missing title is stored as -1.
            titleIndex.Add(titles.IndexOf("Id"));
            titleIndex.Add(titles.IndexOf("PacketId"));
            titleIndex.Add(titles.IndexOf("Type"));
            titleIndex.Add(titles.IndexOf("Name"));
            titleIndex.Add(titles.IndexOf("Version"));
            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        /// <summary>
        /// An absent column leaves its property at the default; a row without an id is skipped
        /// (null).
        /// </summary>
        public static LJResTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            if (titleIndex[0] < 0 || titleIndex[0] >= segments.Length || segments[titleIndex[0]].Trim() == string.Empty)
                return null;

            LJResTab tab = new LJResTab();
            tab.Id = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            if (titleIndex[1] > -1) tab.PacketId = LJStringConverter.StringToValue<int>(segments[titleIndex[1]]);
            if (titleIndex[2] > -1) tab.Type = (ResTypeEnum)LJStringConverter.StringToValue<byte>(segments[titleIndex[2]]);
            if (titleIndex[3] > -1) tab.RawName = LJStringConverter.StringToString(segments[titleIndex[3]], checkSpecialChar);
            if (titleIndex[4] > -1) tab.VersionNum = LJStringConverter.StringToValue<int>(segments[titleIndex[4]]);
            return tab;
        }
    }
}
