/*
 * Declares a base config class and the row type read from its table, where each row pairs a
 * KeyWord with a KeyShow text and an ExampleID. Rows are keyed by the hash code of KeyWord, not by
 * a numeric column. Reading runs in a fixed order: ReadTitleInfos fills a shared static index list
 * from the header, ReadInstance reads rows against it, and ReleaseTitleInfos drops it.
 */
using System;
using System.Collections.Generic;

using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 表格读取.ID;内容
    /// </summary>
    public abstract class LJDtCLanguageCnCfg : LJDtConfig
    {
        #region singleton

        protected LJDtCLanguageCnCfg()
            : base()
        {
        }

        #endregion

    }
    /// <summary>
    /// 表格读取.ID;内容
    /// </summary>
    public class LJDtCLanguageCnTab : LJDtConfigTab
    {
        #region key

        /// <summary>
        /// 主键.
        /// </summary>
        public override int Key { get { return KeyWord.GetHashCode(); } }

        #endregion
        #region members

        private static List<int> titleIndex;
        /// <summary>
        /// KeyWord feeds Key through GetHashCode. A row read without a KeyWord column leaves it
        /// null, and reading Key then throws NullReferenceException.
        /// </summary>
        public string KeyWord { get; protected set; }
        public string KeyShow { get; protected set; }
        public int ExampleID { get; protected set; }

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

            titleIndex.Add(names.IndexOf("KeyWord"));
            titleIndex.Add(names.IndexOf("KeyShow"));
            titleIndex.Add(names.IndexOf("ExampleID"));
            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        public static LJDtCLanguageCnTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtCLanguageCnTab instance = new LJDtCLanguageCnTab();
			if(segments.Length<3)
			{
				UnityEngine.Debug.Log("");
			}

            if (titleIndex[0] > -1)
            {
                // Both text columns pass true for checkSpecialChar, whatever the caller passes.
                instance.KeyWord = LJStringConverter.StringToString(segments[titleIndex[0]], true);
            }
            if (titleIndex[1] > -1)
            {
                instance.KeyShow = LJStringConverter.StringToString(segments[titleIndex[1]], true);
            }
            if (titleIndex[2] > -1)
            {
                instance.ExampleID = LJStringConverter.StringToValue<int>(segments[titleIndex[2]]);
            }
            return instance;
        }
        #endregion
    }
}
