/*
 * Holds one row of a rank-keyed reward table and loads it from split text. ReadTitleInfos first
 * records column positions in a static list, ReadInstance then reads each row through them, and
 * ReleaseTitleInfos clears the positions.
 */
namespace Cymevel.Mercenary2.Data
{
    using System;
    using System.Collections.Generic;
    // 竞技场奖励

    public class LJDtArenaRewardTab : LJDtConfigTab
    {
        
        // 当前 LJDtData 的索引对应数据列
        private static List<int> titleIndex;
        
        // 构造
        public LJDtArenaRewardTab()
        {
        }

		// 标识
		public override int Key { 
		    get {
		        // The ushort Rank widens to int; it stays 0 when the Rank column is missing, so
		        // such rows all report key 0.
		        return Rank;
		    }
		}

		// 排名
		public ushort Rank { get; protected set; }
		// 奖励货币
		public string RewardMoney { get; protected set; }
		// 晋升
		public ushort Promote { get; protected set; }
		// 历史排名上限
		public ushort HistoryLimit { get; protected set; }
		// 挑战阶梯
		public string ChallengeStep { get; protected set; }

        // 读取数据列头描述信息
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();
            List<string> titleString = new List<string>(titleNames);
            if (titleString.Count < 1)
            {
                return false;
            }
			titleIndex.Add(titleString.IndexOf("Rank"));
			// Header names differ from property names here: the "Money" column fills RewardMoney
			// and "Challenge" fills ChallengeStep, so renaming a property does not change which
			// column it reads.
			titleIndex.Add(titleString.IndexOf("Money"));
			titleIndex.Add(titleString.IndexOf("Promote"));
			titleIndex.Add(titleString.IndexOf("HistoryLimit"));
			titleIndex.Add(titleString.IndexOf("Challenge"));
            return true;
        }

        public static void ReleaseTitleInfos()
        {            
            titleIndex = null;
        }

        public static LJDtArenaRewardTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtArenaRewardTab data = new LJDtArenaRewardTab();
			// Slots 0 to 4 follow the Add order in ReadTitleInfos; a slot of -1 leaves that
			// property at its default of 0 or null.
			if (titleIndex[0] > -1)
			{
				data.Rank = LJStringConverter.StringToValue<System.UInt16>(segments[titleIndex[0]]);
			}
			if (titleIndex[1] > -1)
			{
				data.RewardMoney = LJStringConverter.StringToString(segments[titleIndex[1]], checkSpecialChar);
			}
			if (titleIndex[2] > -1)
			{
				data.Promote = LJStringConverter.StringToValue<System.UInt16>(segments[titleIndex[2]]);
			}
			if (titleIndex[3] > -1)
			{
				data.HistoryLimit = LJStringConverter.StringToValue<System.UInt16>(segments[titleIndex[3]]);
			}
			if (titleIndex[4] > -1)
			{
				data.ChallengeStep = LJStringConverter.StringToString(segments[titleIndex[4]], checkSpecialChar);
			}

            return data;
        }
    }
}
