/*
 * Declares the base config class for the function open table and the row type read from it.
 * Several properties take their values from columns with different header names, and rows are
 * keyed by BuildingId rather than by Id. ReadTitleInfos maps those header names to positions in a
 * static list, ReadInstance reads each row through it, and ReleaseTitleInfos clears it. The header
 * must therefore be mapped before any row is read.
 */
using System;
using System.Collections.Generic;

using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 表格读取.
    /// </summary>
    public abstract class LJDtFunctionOpenCfg : LJDtConfig
    {
        #region singleton

        protected LJDtFunctionOpenCfg()
            : base()
        {
        }

        #endregion
    }

    /// <summary>
    /// 表格读取.
    /// </summary>
    public class LJDtFunctionOpenTab : LJDtConfigTab
    {
        #region key

        /// <summary>
        /// 主键.
        /// </summary>
        public override int Key { get { return BuildingId; } }

        #endregion
        #region members

        /// <summary>
        /// Positions in header order Id, FunType, Name, Level, Condition, Info, enBoard, disBoard,
        /// FunctionID, FunctionOpen, FunctionInfo. Entries 1 to 5 fill BuildingId, BuildingName,
        /// OpenLevel, OpenCondition and OpenInfo.
        /// </summary>
        private static List<int> titleIndex;
        public ushort Id { get; protected set; }
        /// <summary>
        /// BuildingId is the row's Key, so two rows with the same FunType value share a key; Id
        /// plays no part in it.
        /// </summary>
        public ushort BuildingId { get; protected set; }
        public string BuildingName { get; protected set; }
        public ushort OpenLevel { get; protected set; }
        public string OpenCondition { get; protected set; }
        public string OpenInfo { get; protected set; }
        public string enBoard { get; protected set; }
        public string disBoard { get; protected set; }
        public int FunctionID { get; protected set; }
        public string FunctionOpen { get; protected set; }
        public string FunctionInfo { get; protected set; }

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
            // The property names do not match these header names: FunType feeds BuildingId, Name
            // feeds BuildingName, Level feeds OpenLevel, Condition feeds OpenCondition and Info
            // feeds OpenInfo. Renaming a column in the table means changing the string here, not
            // the property.
            titleIndex.Add(names.IndexOf("FunType"));
            titleIndex.Add(names.IndexOf("Name"));
            titleIndex.Add(names.IndexOf("Level"));
            titleIndex.Add(names.IndexOf("Condition"));
            titleIndex.Add(names.IndexOf("Info"));
            titleIndex.Add(names.IndexOf("enBoard"));
            titleIndex.Add(names.IndexOf("disBoard"));
            titleIndex.Add(names.IndexOf("FunctionID"));
            titleIndex.Add(names.IndexOf("FunctionOpen"));
            titleIndex.Add(names.IndexOf("FunctionInfo"));
            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        public static LJDtFunctionOpenTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtFunctionOpenTab instance = new LJDtFunctionOpenTab();
            if (titleIndex[0] > -1)
            {
                instance.Id = LJStringConverter.StringToValue<ushort>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                // With no FunType column, BuildingId stays 0, which makes Key 0.
                instance.BuildingId = LJStringConverter.StringToValue<ushort>(segments[titleIndex[1]]);
            }
            if (titleIndex[2] > -1)
            {
                instance.BuildingName = LJStringConverter.StringToString(segments[titleIndex[2]], checkSpecialChar);
            }
            if (titleIndex[3] > -1)
            {
                instance.OpenLevel = LJStringConverter.StringToValue<ushort>(segments[titleIndex[3]]);
            }
            if (titleIndex[4] > -1)
            {
                instance.OpenCondition = LJStringConverter.StringToString(segments[titleIndex[4]], checkSpecialChar);
            }
            if (titleIndex[5] > -1)
            {
                instance.OpenInfo = LJStringConverter.StringToString(segments[titleIndex[5]], checkSpecialChar);
            }
            if (titleIndex[6] > -1)
            {
                // enBoard and disBoard are read as strings under the same names as their columns.
                instance.enBoard = LJStringConverter.StringToString(segments[titleIndex[6]], checkSpecialChar);
            }
            if (titleIndex[7] > -1)
            {
                instance.disBoard = LJStringConverter.StringToString(segments[titleIndex[7]], checkSpecialChar);
            }
            if (titleIndex[8] > -1)
            {
                instance.FunctionID = LJStringConverter.StringToValue<int>(segments[titleIndex[8]]);
            }
            if (titleIndex[9] > -1)
            {
                // FunctionOpen and FunctionInfo pass true for checkSpecialChar, whatever the
                // caller passes; the other text columns forward the caller's value.
                instance.FunctionOpen = LJStringConverter.StringToString(segments[titleIndex[9]], true);
            }
            if (titleIndex[10] > -1)
            {
                instance.FunctionInfo = LJStringConverter.StringToString(segments[titleIndex[10]], true);
            }
            return instance;
        }
        #endregion
    }
}
