/*
 * Holds one row of the model table and reads it in two steps. ReadTitleInfos maps four column
 * names to header positions in a static list, then ReadInstance fills one object per row from
 * those positions. ReadInstance needs a successful ReadTitleInfos call first.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// The class is abstract with a protected constructor, so only derived types can be created. It
    /// adds no members of its own.
    /// </summary>
    public abstract class LJDtModelCfg : LJDtConfig
    {
        protected LJDtModelCfg() { }
    }

    public class LJDtModelTab : LJDtConfigTab
    {
        static List<int> titleIndex = null;

        public LJDtModelTab()
        {

        }

        public override int Key
        {
            get { return ModelResId; }
        }

        // == 表属性 ==
        public int ModelResId { get; protected set; }
        public string Name { get; protected set; }			// 名字
        public string Desc { get; protected set; }			// 描述
        public int IconId { get; protected set; }			// 图标

        // == 方法 ==

        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();
            List<string> titleNamesList = new List<string>(titleNames);
            if (titleNamesList.Count < 1)
            {
                return false;
            }

            titleIndex.Add(titleNamesList.IndexOf("ModelResId"));
            titleIndex.Add(titleNamesList.IndexOf("Name"));
            titleIndex.Add(titleNamesList.IndexOf("Desc"));
            // The header text IconResId fills slot 3, which ReadInstance reads into IconId.
            titleIndex.Add(titleNamesList.IndexOf("IconResId"));
            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        /// <summary>
        /// Each block checks its slot for -1 before reading. For example, header
        /// {"Name","ModelResId"} sets slot 0 to 1 and slot 1 to 0. Row {"Stone","5"} then gives
        /// ModelResId 5 and Name Stone, while IconId stays 0.
        /// </summary>
        public static LJDtModelTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtModelTab tab = new LJDtModelTab();
            if (titleIndex[0] > -1)
            {
                tab.ModelResId = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                tab.Name = LJStringConverter.StringToString(segments[titleIndex[1]], checkSpecialChar);
            }
            if (titleIndex[2] > -1)
            {
                tab.Desc = LJStringConverter.StringToString(segments[titleIndex[2]], checkSpecialChar);
            }
            if (titleIndex[3] > -1)
            {
                tab.IconId = LJStringConverter.StringToValue<int>(segments[titleIndex[3]]);
            }
            return tab;
        }
    }
}
