/*
 * Declares the base config class for a drop bag table and the row type read from it. Rows are
 * keyed by the integer Id and carry ShowList as a single string. ReadTitleInfos records where the
 * Id and ShowList columns sit in the header, and ReadInstance uses those positions on each row.
 * ReleaseTitleInfos clears them.
 */
using System;
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 表格读取.
    /// </summary>
    public abstract class LJDtDropBagCfg : LJDtConfig
    {
        #region singleton

        protected LJDtDropBagCfg()
            : base()
        {
        }

        #endregion
    }

    /// <summary>
    /// 表格读取.
    /// </summary>
    public class LJDtDropBagTab : LJDtConfigTab
    {
        #region key

        /// <summary>
        /// 主键.id
        /// </summary>
        public override int Key { get { return Id; } }

        #endregion
        #region members

        private static List<int> titleIndex;
        public int Id { get; protected set; }
        /// <summary>
        /// ShowList is kept as the text StringToString returns, not split into a list.
        /// </summary>
        public string ShowList { get; protected set; }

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
            titleIndex.Add(names.IndexOf("ShowList"));
            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        public static LJDtDropBagTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtDropBagTab instance = new LJDtDropBagTab();
            if (titleIndex[0] > -1)
            {
                // titleIndex must be filled by ReadTitleInfos first. After ReleaseTitleInfos it is
                // null, and this line throws NullReferenceException.
                instance.Id = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                instance.ShowList = LJStringConverter.StringToString(segments[titleIndex[1]], checkSpecialChar);
            }
            return instance;
        }
        #endregion
    }
}
