/*
 * Declares the base config class for a random name table and the row type read from it. Each row
 * holds an integer ID, an Adj string and a Name string, and is keyed by ID. ReadTitleInfos maps
 * the header names to column positions in a static list that every ReadInstance call depends on,
 * so it has to be called before any row is read. ReleaseTitleInfos sets the list back to null.
 */
using System;
using System.Collections.Generic;

using Cymevel.Mercenary2.Data;


namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 表格读取.
    /// </summary>
    public abstract class LJDtCRandomNameCfg : LJDtConfig
    {
        #region singleton

        /// <summary>
        /// Protected, so only derived classes construct it; it only chains to the LJDtConfig
        /// constructor.
        /// </summary>
        protected LJDtCRandomNameCfg()
            : base()
        {
        }

        #endregion
    }

    /// <summary>
    /// 表格读取.
    /// </summary>
    public class LJDtCRandomNameTab : LJDtConfigTab
    {
        #region key

        /// <summary>
        /// 主键.ID
        /// </summary>
        public override int Key { get { return ID; } }

        #endregion
        #region members

        private static List<int> titleIndex;
        public int ID { get; protected set; }
        public string Adj { get; protected set; }
        public string Name { get; protected set; }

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

            titleIndex.Add(names.IndexOf("ID"));
            titleIndex.Add(names.IndexOf("Adj"));
            titleIndex.Add(names.IndexOf("Name"));
            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        public static LJDtCRandomNameTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtCRandomNameTab instance = new LJDtCRandomNameTab();
            if (titleIndex[0] > -1)
            {
                instance.ID = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                // Both string columns forward the caller's checkSpecialChar to StringToString
                // unchanged.
                instance.Adj = LJStringConverter.StringToString(segments[titleIndex[1]], checkSpecialChar);
            }
            if (titleIndex[2] > -1)
            {
                instance.Name = LJStringConverter.StringToString(segments[titleIndex[2]], checkSpecialChar);
            }
            return instance;
        }
        #endregion
    }
}
