/*
 * Holds one row of a rank-keyed team table with level, name, icon, alliance, win count and five
 * hero strings, and fills it from split text. ReadTitleInfos first stores the column position of
 * each expected header in a static list shared by the class. ReadInstance then turns each row's
 * segments into typed properties through those positions, and ReleaseTitleInfos nulls the list
 * when loading ends.
 */
namespace Cymevel.Mercenary2.Data
{
    using System;
    using System.Collections.Generic;
    // 竞技场机器人

    public class LJDtArenaRobotTab : LJDtConfigTab
    {
        
        // 当前 LJDtData 的索引对应数据列
        private static List<int> titleIndex;
        
        // 构造
        public LJDtArenaRobotTab()
        {
        }

		// 标识
		public override int Key { 
		    get {
		        // Rank is widened from ushort; a table without a Rank column gives every row key
		        // 0.
		        return Rank;
		    }
		}

		// 排名
		public ushort Rank { get; protected set; }
		// 等级
		public ushort TeamLevel { get; protected set; }
		// 名称
		public string TeamName { get; protected set; }
		// 头像
		public int TeamPhoto { get; protected set; }
		// 联盟
		public string Alliance { get; protected set; }
		// 胜利次数
		public ushort WinTimes { get; protected set; }
		// 英雄1
		public string Hero1 { get; protected set; }
		// 英雄2
		public string Hero2 { get; protected set; }
		// 英雄3
		public string Hero3 { get; protected set; }
		// 英雄4
		public string Hero4 { get; protected set; }
		// 英雄5
		public string Hero5 { get; protected set; }

        // 读取数据列头描述信息
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();
            List<string> titleString = new List<string>(titleNames);
            // An empty header returns false but leaves titleIndex as an empty list, so
            // ReadInstance must not be called after a false result.
            if (titleString.Count < 1)
            {
                return false;
            }
			titleIndex.Add(titleString.IndexOf("Rank"));
			// Header names are shorter than the properties they fill: "Level" feeds TeamLevel,
			// "Name" feeds TeamName and "Icon" feeds TeamPhoto, which is parsed as an int.
			titleIndex.Add(titleString.IndexOf("Level"));
			titleIndex.Add(titleString.IndexOf("Name"));
			titleIndex.Add(titleString.IndexOf("Icon"));
			titleIndex.Add(titleString.IndexOf("Alliance"));
			titleIndex.Add(titleString.IndexOf("WinTimes"));
			// The five hero columns are looked up separately and take slots 6 to 10 in this order,
			// each stored as a string.
			titleIndex.Add(titleString.IndexOf("Hero1"));
			titleIndex.Add(titleString.IndexOf("Hero2"));
			titleIndex.Add(titleString.IndexOf("Hero3"));
			titleIndex.Add(titleString.IndexOf("Hero4"));
			titleIndex.Add(titleString.IndexOf("Hero5"));
            return true;
        }

        public static void ReleaseTitleInfos()
        {            
            titleIndex = null;
        }

        /// <summary>
        /// Reads slot n from titleIndex[n], so the Add order above must match the checks below.
        /// Missing columns leave numbers at 0 and strings null. TeamName, Alliance and the five
        /// hero fields all go through StringToString with the same checkSpecialChar flag.
        /// </summary>
        public static LJDtArenaRobotTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtArenaRobotTab data = new LJDtArenaRobotTab();
			if (titleIndex[0] > -1)
			{
				data.Rank = LJStringConverter.StringToValue<System.UInt16>(segments[titleIndex[0]]);
			}
			if (titleIndex[1] > -1)
			{
				data.TeamLevel = LJStringConverter.StringToValue<System.UInt16>(segments[titleIndex[1]]);
			}
			if (titleIndex[2] > -1)
			{
				data.TeamName = LJStringConverter.StringToString(segments[titleIndex[2]], checkSpecialChar);
			}
			if (titleIndex[3] > -1)
			{
				data.TeamPhoto = LJStringConverter.StringToValue<System.Int32>(segments[titleIndex[3]]);
			}
			if (titleIndex[4] > -1)
			{
				data.Alliance = LJStringConverter.StringToString(segments[titleIndex[4]], checkSpecialChar);
			}
			if (titleIndex[5] > -1)
			{
				data.WinTimes = LJStringConverter.StringToValue<System.UInt16>(segments[titleIndex[5]]);
			}
			if (titleIndex[6] > -1)
			{
				data.Hero1 = LJStringConverter.StringToString(segments[titleIndex[6]], checkSpecialChar);
			}
			if (titleIndex[7] > -1)
			{
				data.Hero2 = LJStringConverter.StringToString(segments[titleIndex[7]], checkSpecialChar);
			}
			if (titleIndex[8] > -1)
			{
				data.Hero3 = LJStringConverter.StringToString(segments[titleIndex[8]], checkSpecialChar);
			}
			if (titleIndex[9] > -1)
			{
				data.Hero4 = LJStringConverter.StringToString(segments[titleIndex[9]], checkSpecialChar);
			}
			if (titleIndex[10] > -1)
			{
				data.Hero5 = LJStringConverter.StringToString(segments[titleIndex[10]], checkSpecialChar);
			}

            return data;
        }
    }
}
