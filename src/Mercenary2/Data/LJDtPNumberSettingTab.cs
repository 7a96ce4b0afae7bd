/*
 * Maps the numeric settings table, keyed by Num, into typed rows that hold counts, gold costs,
 * float coefficients, raw text cells and dictionaries of float lists. ReadTitleInfos fills the
 * static titleIndex from the header with the column positions of 24 named fields in a fixed order.
 * ReadInstance reads one split row through it, and ReleaseTitleInfos clears it. ResetEliteSpend is
 * the one field cut out of a delimited text cell instead of being converted directly.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    public class LJDtPNumberSettingTab : LJDtConfigTab  
    {
        //0.Num
        //1.HeroMerge
        //2.StarLevelUpMerge
        //3.HeroResolve
        //4.HeroGold
        //5.Skill1Gold
        //6.Skill2Gold
        //7.Skill3Gold
        //8.Skill4Gold
        //9.EnhanceCritical
        //10.EquipEnhanceGold
        //11,QualityCapacity
        //12.StarCoefficient
        //13.ExchangePhysical
        //14.ExchangeGold
        //15.SkillBuy
        //16.CoronaCost
        //17.Energy
        //18.ResetEliteSpend
        //19.EnhanceExp
        //20.LabyrinthSpend
        //21.StarCost
        //22.StarCapacity
        //23.EngraveCost
        private static List<int> titleIndex;

        //单个数值对应的参数
        public override int Key
        {
            get
            {
                // Num is a ushort, so keys run from 0 to 65535 after widening to int.
                return Num;
            }
        }

        //数值序号
        public ushort Num { get; protected set; }

        //同伴合成晋级消耗同名同伴个数
        public ushort HeroMerge { get; protected set; }

        //星级合成晋级消耗的同伴个数
        public ushort StarLevelUpMerge { get; protected set; }

        //同伴分解返还同名同伴个数
        public ushort HeroResolve { get; protected set; }

        //单个同伴灵魂消耗
        public int HeroGold { get; protected set; }

        //第二个技能金币消耗
        public int Skill1Gold { get; protected set; }

        //第三个技能金币消耗
        public int Skill2Gold { get; protected set; }

        //第四个技能金币消耗
        public int Skill3Gold { get; protected set; }

        //第五个技能金币消耗
        public int Skill4Gold { get; protected set; }

        //镶嵌石头强化暴击率
        public float EnhanceCritical { get; protected set; }

        //装备强化消耗金币
        public int EquipEnhanceGold { get; protected set; }

        //品质容量要求
        public int QualityCapacity { get; protected set; }

        //同伴星级加成系数
        public float StarCoefficient { get; protected set; }

        //兑换体力消耗
        public string ExchangePhysical { get; protected set; }

        //兑换金币消耗
        public string ExchangeGold { get; protected set; }

        //购买技能获得技能点的上限
        public string SkillBuy { get; protected set; }

        //皇冠花费
        public int CoronaCost { get; protected set; }

        //行动力花费
        public int Energy { get; protected set; }

        /// <summary>
        /// Holds only the second '|'-separated part of the ResetEliteSpend cell, parsed as int;
        /// ReadInstance does the split.
        /// </summary>
        public int ResetEliteSpend { get; protected set; }

        //强化冲击盘的经验对应的比例
        public Dictionary<int, List<float>> EnhanceExp { get; protected set; }

        //迷宫挑战行动力消耗
        public int LabyrinthSpend { get; protected set; }

        //消耗回收金币的数量
        public int StarCost { get; protected set; }

        //回收金币增加部分比例
        public int StarCapacity { get; protected set; }

        //铭刻进程对应的材料比例
        public Dictionary<byte, List<float>> EngraveCost { get; protected set; }

        /// <summary>
        /// The slot order here is the contract with ReadInstance, Num at 0 through EngraveCost at
        /// 23. Missing names become -1, and an empty header returns false and leaves titleIndex
        /// empty rather than null.
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();

            List<string> titles = new List<string>(titleNames);
            if (titles.Count < 1)
            {
                return false;
            }

            titleIndex.Add(titles.IndexOf("Num"));
            titleIndex.Add(titles.IndexOf("HeroMerge"));
            titleIndex.Add(titles.IndexOf("StarLevelUpMerge"));
            titleIndex.Add(titles.IndexOf("HeroResolve"));
            titleIndex.Add(titles.IndexOf("HeroGold"));
            titleIndex.Add(titles.IndexOf("Skill1Gold"));
            titleIndex.Add(titles.IndexOf("Skill2Gold"));
            titleIndex.Add(titles.IndexOf("Skill3Gold"));
            titleIndex.Add(titles.IndexOf("Skill4Gold"));
            titleIndex.Add(titles.IndexOf("EnhanceCritical"));
            titleIndex.Add(titles.IndexOf("EquipEnhanceGold"));
            titleIndex.Add(titles.IndexOf("QualityCapacity"));
            titleIndex.Add(titles.IndexOf("StarCoefficient"));
            titleIndex.Add(titles.IndexOf("ExchangePhysical"));
            titleIndex.Add(titles.IndexOf("ExchangeGold"));
            titleIndex.Add(titles.IndexOf("SkillBuy"));
            titleIndex.Add(titles.IndexOf("CoronaCost"));
            titleIndex.Add(titles.IndexOf("Energy"));
            titleIndex.Add(titles.IndexOf("ResetEliteSpend"));
            titleIndex.Add(titles.IndexOf("EnhanceExp"));
            titleIndex.Add(titles.IndexOf("LabyrinthSpend"));
            titleIndex.Add(titles.IndexOf("StarCost"));
            titleIndex.Add(titles.IndexOf("StarCapacity"));
            titleIndex.Add(titles.IndexOf("EngraveCost"));

            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        /// <summary>
        /// Converts one row and needs titleIndex set by ReadTitleInfos. A slot of -1 leaves the
        /// default, so the three string fields and both dictionaries can be null. EnhanceCritical
        /// and StarCoefficient go through StringToValue&lt;float&gt;.
        /// </summary>
        public static LJDtPNumberSettingTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtPNumberSettingTab inst = new LJDtPNumberSettingTab();
            if (titleIndex[0] > -1)
            {
                inst.Num = LJStringConverter.StringToValue<ushort>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                inst.HeroMerge = LJStringConverter.StringToValue<ushort>(segments[titleIndex[1]]);
            }
            if (titleIndex[2] > -1)
            {
                inst.StarLevelUpMerge = LJStringConverter.StringToValue<ushort>(segments[titleIndex[2]]);
            }
            if (titleIndex[3] > -1)
            {
                inst.HeroResolve = LJStringConverter.StringToValue<ushort>(segments[titleIndex[3]]);
            }
            if (titleIndex[4] > -1)
            {
                inst.HeroGold = LJStringConverter.StringToValue<int>(segments[titleIndex[4]]);
            }
            if (titleIndex[5] > -1)
            {
                inst.Skill1Gold = LJStringConverter.StringToValue<int>(segments[titleIndex[5]]);
            }
            if (titleIndex[6] > -1)
            {
                inst.Skill2Gold = LJStringConverter.StringToValue<int>(segments[titleIndex[6]]);
            }
            if (titleIndex[7] > -1)
            {
                inst.Skill3Gold = LJStringConverter.StringToValue<int>(segments[titleIndex[7]]);
            }
            if (titleIndex[8] > -1)
            {
                inst.Skill4Gold = LJStringConverter.StringToValue<int>(segments[titleIndex[8]]);
            }
            if (titleIndex[9] > -1)
            {
                inst.EnhanceCritical = LJStringConverter.StringToValue<float>(segments[titleIndex[9]]);
            }
            if (titleIndex[10] > -1)
            {
                inst.EquipEnhanceGold = LJStringConverter.StringToValue<int>(segments[titleIndex[10]]);
            }
            if (titleIndex[11] > -1)
            {
                inst.QualityCapacity = LJStringConverter.StringToValue<int>(segments[titleIndex[11]]);
            }
            if (titleIndex[12] > -1)
            {
                inst.StarCoefficient = LJStringConverter.StringToValue<float>(segments[titleIndex[12]]);
            }
            if (titleIndex[13] > -1)
            {
                // ExchangePhysical, ExchangeGold and SkillBuy are stored as text, passed through
                // checkSpecialChar, and callers must break them down themselves.
                inst.ExchangePhysical = LJStringConverter.StringToString(segments[titleIndex[13]], checkSpecialChar);
            }
            if (titleIndex[14] > -1)
            {
                inst.ExchangeGold = LJStringConverter.StringToString(segments[titleIndex[14]], checkSpecialChar);
            }
            if (titleIndex[15] > -1)
            {
                inst.SkillBuy = LJStringConverter.StringToString(segments[titleIndex[15]], checkSpecialChar);
            }
            if (titleIndex[16] > -1)
            {
                inst.CoronaCost = LJStringConverter.StringToValue<int>(segments[titleIndex[16]]);
            }
            if (titleIndex[17] > -1)
            {
                inst.Energy = LJStringConverter.StringToValue<int>(segments[titleIndex[17]]);
            }
            if (titleIndex[18] > -1)
            {
                // The cell is read as text first so it can be split by hand; null or empty text
                // skips the parse and leaves ResetEliteSpend at 0.
                string tmp = LJStringConverter.StringToString(segments[titleIndex[18]], checkSpecialChar);
                if (tmp != null && tmp.Length > 0)
                {
                    // Takes element 1 after splitting on '|', so "2|30" gives 30. A cell with no
                    // '|' throws IndexOutOfRangeException, and a non-integer second part makes
                    // int.Parse throw FormatException. Parts after the second are ignored.
                    inst.ResetEliteSpend = int.Parse(tmp.Split('|')[1]);
                }
            }
            if (titleIndex[19] > -1)
            {
                // StringToListDictionary<int, float> produces a dictionary that maps each int key
                // to a list of floats.
                inst.EnhanceExp = LJStringConverter.StringToListDictionary<int, float>(segments[titleIndex[19]]);
            }
            if (titleIndex[20] > -1)
            {
                inst.LabyrinthSpend = LJStringConverter.StringToValue<int>(segments[titleIndex[20]]);
            }
            if (titleIndex[21] > -1)
            {
                inst.StarCost = LJStringConverter.StringToValue<int>(segments[titleIndex[21]]);
            }
            if (titleIndex[22] > -1)
            {
                inst.StarCapacity = LJStringConverter.StringToValue<int>(segments[titleIndex[22]]);
            }
            if (titleIndex[23] > -1)
            {
                // Uses the same converter as EnhanceExp but with byte keys, so the keys are
                // limited to 0 to 255.
                inst.EngraveCost = LJStringConverter.StringToListDictionary<byte, float>(segments[titleIndex[23]]);
            }

            return inst;
        }
    }
}
