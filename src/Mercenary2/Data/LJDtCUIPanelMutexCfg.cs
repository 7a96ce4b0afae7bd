/*
 * Declares the base config class for a UI panel table and the row type read from it, keyed by the
 * byte Id. Each row carries three integer lists (Mutual, CloseMutex, Children) and two byte fields
 * (MenuOp, IsFullBack). ReadTitleInfos turns the header into a static list of column positions,
 * and ReadInstance reads one row's split fields against that list. ReleaseTitleInfos clears the
 * list, so rows can only be read between the first call and the last.
 */
using System;
using System.Collections.Generic;

using Cymevel.Mercenary2.Data;


namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 表格读取.
    /// </summary>
    public abstract class LJDtCUIPanelMutexCfg : LJDtConfig
    {
        #region singleton

        protected LJDtCUIPanelMutexCfg()
            : base()
        {
        }

        #endregion
    }

    /// <summary>
    /// 表格读取.
    /// </summary>
    public class LJDtCUIPanelMutexTab : LJDtConfigTab
    {
        #region key

        /// <summary>
        /// 主键.id
        /// </summary>
        public override int Key { get { return Id; } }

        #endregion
        #region members

        /// <summary>
        /// Column positions in field order Id, Mutual, CloseMutex, MenuOp, IsFullBack, Children,
        /// with -1 where the header lacks the column.
        /// </summary>
        private static List<int> titleIndex;
		public byte Id { get; protected set; }
		public List<int> Mutual { get; protected set; }
		public List<int> CloseMutex { get; protected set; }
		public byte MenuOp { get; protected set; }
		public byte IsFullBack { get; protected set; }
		public List<int> Children { get; protected set; }

        #endregion

        #region read
        /// <summary>
        /// Returns false only for an empty header, which leaves titleIndex as an empty list. Any
        /// later ReadInstance then throws ArgumentOutOfRangeException at titleIndex[0].
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();
            List<string> names = new List<string>(titleNames);
            if (names.Count < 1)
            {
                return false;
            }

            titleIndex.Add(names.IndexOf("Id"));
            titleIndex.Add(names.IndexOf("Mutual"));
            titleIndex.Add(names.IndexOf("CloseMutex"));
            titleIndex.Add(names.IndexOf("MenuOp"));
            titleIndex.Add(names.IndexOf("IsFullBack"));
            titleIndex.Add(names.IndexOf("Children"));
            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        public static LJDtCUIPanelMutexTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtCUIPanelMutexTab instance = new LJDtCUIPanelMutexTab();
            if (titleIndex[0] > -1)
            {
                // Id is a byte, so Key can only carry values from 0 to 255.
                instance.Id = LJStringConverter.StringToValue<byte>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                instance.Mutual = LJStringConverter.StringToList<int>(segments[titleIndex[1]]);
            }
            if (titleIndex[2] > -1)
            {
                instance.CloseMutex = LJStringConverter.StringToList<int>(segments[titleIndex[2]]);
            }
            if (titleIndex[3] > -1)
            {
                instance.MenuOp = LJStringConverter.StringToValue<byte>(segments[titleIndex[3]]);
            }
            if (titleIndex[4] > -1)
            {
                instance.IsFullBack = LJStringConverter.StringToValue<byte>(segments[titleIndex[4]]);
            }
            if (titleIndex[5] > -1)
            {
                instance.Children = LJStringConverter.StringToList<int>(segments[titleIndex[5]]);
            }
            return instance;
        }
        #endregion
    }
}
