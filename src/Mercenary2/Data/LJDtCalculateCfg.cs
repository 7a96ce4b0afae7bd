/*
 * Declares the base config class for a table of named expressions and the row type read from it.
 * Each row holds a ushort CalculateId used as its key, a CalculateName and an Expression string.
 * Reading works in two phases that share one static field. ReadTitleInfos maps the header names to
 * column positions, then each ReadInstance call indexes a row's segments through those positions.
 * ReleaseTitleInfos nulls the field afterwards.
 */
using System;
using System.Collections.Generic;

using Cymevel.Mercenary2.Data;


namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 表格读取.
    /// </summary>
    public abstract class LJDtCalculateCfg : LJDtConfig
    {
        #region singleton

        protected LJDtCalculateCfg()
            : base()
        {
        }

        #endregion
    }

    /// <summary>
    /// 表格读取.
    /// </summary>
    public class LJDtCalculateTab : LJDtConfigTab
    {
        #region key

        /// <summary>
        /// 主键.公式ID
        /// </summary>
        public override int Key { get { return CalculateId; } }

        #endregion
        #region members

        /// <summary>
        /// Holds the header positions of CalculateId, CalculateName and Expression, in that order.
        /// It is shared by every row and is null outside a read.
        /// </summary>
        private static List<int> titleIndex;
        public ushort CalculateId { get; protected set; }
        public string CalculateName { get; protected set; }
        public string Expression { get; protected set; }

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

            titleIndex.Add(names.IndexOf("CalculateId"));
            titleIndex.Add(names.IndexOf("CalculateName"));
            titleIndex.Add(names.IndexOf("Expression"));
            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        public static LJDtCalculateTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtCalculateTab instance = new LJDtCalculateTab();
            // A missing column (-1) skips the assignment, so CalculateId stays 0 and the row's Key
            // is 0.
            if (titleIndex[0] > -1)
            {
                instance.CalculateId = LJStringConverter.StringToValue<ushort>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                instance.CalculateName = LJStringConverter.StringToString(segments[titleIndex[1]], checkSpecialChar);
            }
            if (titleIndex[2] > -1)
            {
                instance.Expression = LJStringConverter.StringToString(segments[titleIndex[2]], checkSpecialChar);
            }
            return instance;
        }
        #endregion
    }
}
