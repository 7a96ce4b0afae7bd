/*
 * Holds one row of the hero level table, keyed by Level. Each row carries the total experience,
 * four skill level caps and the equipment enhance cap for that level. Rows are read in three
 * steps: ReadTitleInfos maps header names to column positions in the static titleIndex,
 * ReadInstance converts each row's segments through it, and ReleaseTitleInfos clears it.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    public class LJDtHeroLevelTab : LJDtConfigTab
    {
        /*
         * 经验值开启配置文件属性
        */
        // 唯一索引 ID 英雄等级
        public ushort Level { get; protected set; }
        // 需要的总经验
        public uint Exp { get; protected set; }

        // 技能等级上限1
        public ushort Skill1 { get; protected set; }
        // 技能等级上限2
        public ushort Skill2 { get; protected set; }
        // 技能等级上限3
        public ushort Skill3 { get; protected set; }
        // 技能等级上限4
        public ushort Skill4 { get; protected set; }

        // 英雄装备最高强化等级
        public ushort EquipEnhance { get; protected set; }

        /*
         * 辅助属性
        */
        // 作为键值的属性
        public override int Key
        {
            // Level is a ushort and widens to int without loss, so keys run from 0 to 65535.
            get
            {
                return Level;
            }
        }

        /*
         * 静态方法
        */

        private static List<int> titleIndex;
        /// <summary>
        /// Slots 0 to 6 hold the column positions of Level, Exp, Skill1 to Skill4 and EquipEnhance,
        /// in the order ReadInstance reads them. A missing header gives -1, and an empty header
        /// returns false with titleIndex left empty.
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();

            List<string> nameList = new List<string>(titleNames);
            if (nameList.Count < 1)
                return false;

            titleIndex.Add(nameList.IndexOf("Level"));
            titleIndex.Add(nameList.IndexOf("Exp"));
            titleIndex.Add(nameList.IndexOf("Skill1"));
            titleIndex.Add(nameList.IndexOf("Skill2"));
            titleIndex.Add(nameList.IndexOf("Skill3"));
            titleIndex.Add(nameList.IndexOf("Skill4"));
            titleIndex.Add(nameList.IndexOf("EquipEnhance"));


            return true;
        }

        /// <summary>
        /// After this, ReadInstance cannot run until ReadTitleInfos is called again.
        /// </summary>
        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        /// <summary>
        /// Missing columns leave their property at 0. Level, the skill caps and EquipEnhance
        /// convert as ushort and Exp converts as uint, so the text must fit those unsigned types.
        /// Example: header ["Exp","Level"] maps slot 0 to column 1 and slot 1 to column 0, so
        /// segments ["1200","3"] give Level 3 and Exp 1200.
        /// </summary>
        public static LJDtHeroLevelTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtHeroLevelTab data = new LJDtHeroLevelTab();

            // 解析属性1
            if (titleIndex[0] > -1)
                data.Level = LJStringConverter.StringToValue<ushort>(segments[titleIndex[0]]);

            // 解析属性2
            if (titleIndex[1] > -1)
                data.Exp = LJStringConverter.StringToValue<uint>(segments[titleIndex[1]]);

            // 解析属性3
            if (titleIndex[2] > -1)
                data.Skill1 = LJStringConverter.StringToValue<ushort>(segments[titleIndex[2]]);
            // 解析属性4
            if (titleIndex[3] > -1)
                data.Skill2 = LJStringConverter.StringToValue<ushort>(segments[titleIndex[3]]);

            // 解析属性5
            if (titleIndex[4] > -1)
                data.Skill3 = LJStringConverter.StringToValue<ushort>(segments[titleIndex[4]]);

            // 解析属性6
            if (titleIndex[5] > -1)
                data.Skill4 = LJStringConverter.StringToValue<ushort>(segments[titleIndex[5]]);

            // 解析属性7
            if (titleIndex[6] > -1)
                data.EquipEnhance = LJStringConverter.StringToValue<ushort>(segments[titleIndex[6]]);

            return data;
        }
    }
}
