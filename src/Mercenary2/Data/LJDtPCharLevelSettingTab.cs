/*
 * Maps a tab-style table of character level settings into typed rows keyed by level.
 * ReadTitleInfos must run first with the header row: it records where each known column sits, in a
 * static list that every row shares. ReadInstance then turns one split data row into an instance
 * through those positions. ReleaseTitleInfos drops the list once loading ends.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    public class LJDtPCharLevelSettingTab : LJDtConfigTab  
    {
        //0.Level
        //1.Exp
        //2.Physical
        //3.PhysicalReward
        //4.FirendCount
        //5.HeroLevel
        //6.VigourCount
        private static List<int> titleIndex;

        //单个冒险者总经验
        public override int Key
        {
            get
            {
                // Level is a ushort, so the key widens to int and spans 0 to 65535; two rows with
                // the same level produce the same key.
                return Level;
            }
        }

        //等级
        public ushort Level { get; protected set; }

        //下一级所需经验
        public int Exp { get; protected set; }

        //体力值
        public ushort Physical { get; protected set; }

        //获得的体力
        public ushort PhysicalReward { get; protected set; }

        //最大助战好友数
        public byte FirendCount { get; protected set; }

        //开启英雄栏位数
        public ushort HeroLevel { get; protected set; }

        //扩充背包空间
        public ushort VigourCount { get; protected set; }

        /// <summary>
        /// Builds titleIndex from the header names. List.IndexOf matches case-sensitively, takes
        /// the first match when a name repeats, and yields -1 for an absent column, which
        /// ReadInstance treats as skip. An empty header returns false but leaves titleIndex as an
        /// empty list rather than null, so a later ReadInstance fails on titleIndex[0].
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();

            List<string> titles = new List<string>(titleNames);
            if (titles.Count < 1)
            {
                return false;
            }

            // The order of these Add calls fixes the slot numbers, Level at 0 through VigourCount
            // at 6, and ReadInstance reads the slots by those same numbers.
            titleIndex.Add(titles.IndexOf("Level"));
            titleIndex.Add(titles.IndexOf("Exp"));
            titleIndex.Add(titles.IndexOf("Physical"));
            titleIndex.Add(titles.IndexOf("PhysicalReward"));
            titleIndex.Add(titles.IndexOf("FirendCount"));
            titleIndex.Add(titles.IndexOf("HeroLevel"));
            titleIndex.Add(titles.IndexOf("VigourCount"));

            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        /// <summary>
        /// Needs titleIndex from ReadTitleInfos; if it is null this throws. Each present column's
        /// text is converted with LJStringConverter to the property's type, and missing columns
        /// leave 0. Example: header [Exp, Level] puts Level in position 1, so segments ["120", "5"]
        /// yield Level 5 and Exp 120. checkSpecialChar is not used here.
        /// </summary>
        public static LJDtPCharLevelSettingTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtPCharLevelSettingTab inst = new LJDtPCharLevelSettingTab();

            if (titleIndex[0] > -1)
            {
                inst.Level = LJStringConverter.StringToValue<ushort>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                inst.Exp = LJStringConverter.StringToValue<int>(segments[titleIndex[1]]);
            }
            if (titleIndex[2] > -1)
            {
                inst.Physical = LJStringConverter.StringToValue<ushort>(segments[titleIndex[2]]);
            }
            if (titleIndex[3] > -1)
            {
                inst.PhysicalReward = LJStringConverter.StringToValue<ushort>(segments[titleIndex[3]]);
            }
            if (titleIndex[4] > -1)
            {
                inst.FirendCount = LJStringConverter.StringToValue<byte>(segments[titleIndex[4]]);
            }
            if (titleIndex[5] > -1)
            {
                inst.HeroLevel = LJStringConverter.StringToValue<ushort>(segments[titleIndex[5]]);
            }
            if (titleIndex[6] > -1)
            {
                inst.VigourCount = LJStringConverter.StringToValue<ushort>(segments[titleIndex[6]]);
            }
            return inst;
        }
    }
}
