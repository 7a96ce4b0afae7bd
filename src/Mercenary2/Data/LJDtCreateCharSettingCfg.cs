/*
 * Declares the base config class for a character creation settings table and its row type, which
 * reads a single NameLength integer. Header mapping, row reading and release follow the same
 * static titleIndex sequence as the other table rows.
 */
using System;
using System.Collections.Generic;

using Cymevel.Mercenary2.Data;


namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 表格读取.
    /// </summary>
    public abstract class LJDtCreateCharSettingCfg : LJDtConfig
    {
        #region singleton

        protected LJDtCreateCharSettingCfg()
            : base()
        {
        }

        #endregion
    }

    /// <summary>
    /// 表格读取.
    /// </summary>
    public class LJDtCreateCharSettingTab : LJDtConfigTab
    {
        #region key

        /// <summary>
        /// 主键.
        /// </summary>
        public override int Key { get { return 0; } }

        #endregion
        #region members

        private static List<int> titleIndex;
        /// <summary>
        /// Key always returns 0, so every row read from this table shares the same key.
        /// </summary>
        public int NameLength { get; protected set; }

        #endregion

        #region read
        /// <summary>
        /// Any non-empty header returns true, even when NameLength is missing from it.
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();
            List<string> names = new List<string>(titleNames);
            if (names.Count < 1)
            {
                return false;
            }

            titleIndex.Add(names.IndexOf("NameLength"));
            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        public static LJDtCreateCharSettingTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtCreateCharSettingTab instance = new LJDtCreateCharSettingTab();
            if (titleIndex[0] > -1)
            {
                // With no NameLength column, titleIndex[0] is -1 and NameLength stays 0.
                instance.NameLength = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            }
            return instance;
        }
        #endregion
    }
}
