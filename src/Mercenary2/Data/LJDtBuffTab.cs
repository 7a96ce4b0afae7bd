/*
 * Holds one Id-keyed buff row and loads it from split text in two steps. ReadTitleInfos stores
 * each expected header's column position in a static list, then ReadInstance reads a row through
 * those positions into typed properties. ReleaseTitleInfos nulls the list.
 */
namespace Cymevel.Mercenary2.Data
{
    using System;
    using System.Collections.Generic;
    // BUFF

    public class LJDtBuffTab : LJDtConfigTab
    {
        
        // 当前 LJDtData 的索引对应数据列
        private static List<int> titleIndex;
        
        // 构造
        public LJDtBuffTab()
        {
        }

		// 标识
		public override int Key { 
		    get {
		        // Id is a ushort widened to int; SubId takes no part in the key, so rows with the
		        // same Id and different SubId report the same key.
		        return Id;
		    }
		}

		// Id
		public ushort Id { get; protected set; }
		// 子Id
		public ushort SubId { get; protected set; }
		// 动作代号
		public ushort ActionId { get; protected set; }
		// 持续时间
		public float AllTime { get; protected set; }
		// 是否可驱散
		public bool CanDisperse { get; protected set; }
		// 效果对象是否我方
		public bool IsFriend { get; protected set; }
		// 效果描述
		public string Effect { get; protected set; }
		// 类型
		public byte Type { get; protected set; }
		// 伤害类型
		public byte DemageType { get; protected set; }

        // 读取数据列头描述信息
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();
            List<string> titleString = new List<string>(titleNames);
            // On an empty header the method returns false after titleIndex is already reset to an
            // empty list, so rows must not be read afterwards.
            if (titleString.Count < 1)
            {
                return false;
            }
			// Here every header name matches its property name exactly; slots 0 to 8 follow this
			// Add order.
			titleIndex.Add(titleString.IndexOf("Id"));
			titleIndex.Add(titleString.IndexOf("SubId"));
			titleIndex.Add(titleString.IndexOf("ActionId"));
			titleIndex.Add(titleString.IndexOf("AllTime"));
			titleIndex.Add(titleString.IndexOf("CanDisperse"));
			titleIndex.Add(titleString.IndexOf("IsFriend"));
			titleIndex.Add(titleString.IndexOf("Effect"));
			titleIndex.Add(titleString.IndexOf("Type"));
			titleIndex.Add(titleString.IndexOf("DemageType"));
            return true;
        }

        public static void ReleaseTitleInfos()
        {            
            titleIndex = null;
        }

        public static LJDtBuffTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            // Columns that were not found keep their defaults: CanDisperse and IsFriend false,
            // Effect null, numbers 0. Effect alone goes through StringToString, so
            // checkSpecialChar only affects it.
            LJDtBuffTab data = new LJDtBuffTab();
			if (titleIndex[0] > -1)
			{
				data.Id = LJStringConverter.StringToValue<System.UInt16>(segments[titleIndex[0]]);
			}
			if (titleIndex[1] > -1)
			{
				data.SubId = LJStringConverter.StringToValue<System.UInt16>(segments[titleIndex[1]]);
			}
			if (titleIndex[2] > -1)
			{
				data.ActionId = LJStringConverter.StringToValue<System.UInt16>(segments[titleIndex[2]]);
			}
			if (titleIndex[3] > -1)
			{
				data.AllTime = LJStringConverter.StringToValue<System.Single>(segments[titleIndex[3]]);
			}
			if (titleIndex[4] > -1)
			{
				data.CanDisperse = LJStringConverter.StringToValue<System.Boolean>(segments[titleIndex[4]]);
			}
			if (titleIndex[5] > -1)
			{
				data.IsFriend = LJStringConverter.StringToValue<System.Boolean>(segments[titleIndex[5]]);
			}
			if (titleIndex[6] > -1)
			{
				data.Effect = LJStringConverter.StringToString(segments[titleIndex[6]], checkSpecialChar);
			}
			if (titleIndex[7] > -1)
			{
				data.Type = LJStringConverter.StringToValue<System.Byte>(segments[titleIndex[7]]);
			}
			if (titleIndex[8] > -1)
			{
				data.DemageType = LJStringConverter.StringToValue<System.Byte>(segments[titleIndex[8]]);
			}

            return data;
        }
    }
}
