/*
 * Reads rows of a table into LJDtCfgInfoTab records, each pairing a byte Id used as the key with
 * an integer ResId. As with the other rows, ReadTitleInfos fills a static column-position list
 * from the header. ReadInstance reads each row through that list, and ReleaseTitleInfos nulls it.
 */
using System;
using System.Collections.Generic;

using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    /// <summary>
    /// 表格读取.
    /// </summary>
    public class LJDtCfgInfoTab : LJDtConfigTab
    {
        #region key

        /// <summary>
        /// 主键.Id
        /// </summary>
        public override int Key { get { return Id; } }

        #endregion
        #region members

        /// <summary>
        /// Two positions, Id then ResId, with -1 where the header lacks the name.
        /// </summary>
        private static List<int> titleIndex;
        public byte Id { get; protected set; }
        public int ResId { get; protected set; }

        #endregion

        #region read
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();
            List<string> names = new List<string>(titleNames);
            if (names.Count < 1)
            {
                return false;
            }

            titleIndex.Add(names.IndexOf("Id"));
            titleIndex.Add(names.IndexOf("ResId"));
            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        public static LJDtCfgInfoTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtCfgInfoTab instance = new LJDtCfgInfoTab();
            if (titleIndex[0] > -1)
            {
                // Id is a byte, so Key only spans 0 to 255. A missing Id column leaves every row's
                // Key at 0.
                instance.Id = LJStringConverter.StringToValue<byte>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                instance.ResId = LJStringConverter.StringToValue<int>(segments[titleIndex[1]]);
            }
            return instance;
        }
        #endregion
    }
}
