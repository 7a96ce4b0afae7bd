/*
 * Reads the hero level table, where each row pairs a Level with an Exp value and is keyed by
 * Level. Call ReadTitleInfos on the header first, then ReadInstance for each row, then
 * ReleaseTitleInfos.
 */
using System.Collections.Generic;


namespace Cymevel.Mercenary2.Data {
    public class LJDtPHeroLevelSettingTab : LJDtConfigTab
    {
        //0.Level
        //1.Exp

        private static List<int> titleIndex;

        //单个可培养武将技能等级对应消耗的精华
        public override int Key
        {
            get
            {
                return Level;
            }
        }

        //技能等级
        public ushort Level { get; protected set; }

        //经验值
        public uint Exp { get; protected set; }

        /// <summary>
        /// Slot 0 holds the Level column position and slot 1 the Exp position, each -1 when the
        /// header lacks it; an empty header returns false and leaves an empty list.
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();

            List<string> titles = new List<string>(titleNames);
            if (titles.Count < 1)
            {
                return false;
            }

            titleIndex.Add(titles.IndexOf("Level"));
            titleIndex.Add(titles.IndexOf("Exp"));

            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        public static LJDtPHeroLevelSettingTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtPHeroLevelSettingTab inst = new LJDtPHeroLevelSettingTab();

            if (titleIndex[0] > -1)
            {
                inst.Level = LJStringConverter.StringToValue<ushort>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                // Exp is read as uint here, while the character level table reads its Exp as int.
                inst.Exp = LJStringConverter.StringToValue<uint>(segments[titleIndex[1]]);
            }

            return inst;
        }
    }
}
