/*
 * Holds one row of a type-keyed table with two int-list costs. The row is parsed from split text
 * after ReadTitleInfos has recorded column positions in a static list, and ReleaseTitleInfos
 * clears those positions.
 */
namespace Cymevel.Mercenary2.Data
{
    using System;
    using System.Collections.Generic;
    // 宝箱配置

    public class LJDtBoxTab : LJDtConfigTab
    {
        
        // 当前 LJDtData 的索引对应数据列
        private static List<int> titleIndex;
        
        // 构造
        public LJDtBoxTab()
        {
        }

		// 标识
		public override int Key { 
		    get {
		        // Type is a byte widened to int, so keys range from 0 to 255, and a missing Type
		        // column gives key 0.
		        return Type;
		    }
		}

		// 类型
		public byte Type { get; protected set; }
		// 单抽消费
		public List<int> OneMoney { get; protected set; }
		// 十抽消费
		public List<int> TenMoney { get; protected set; }

        // 读取数据列头描述信息
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();
            List<string> titleString = new List<string>(titleNames);
            if (titleString.Count < 1)
            {
                return false;
            }
			titleIndex.Add(titleString.IndexOf("Type"));
			titleIndex.Add(titleString.IndexOf("OneMoney"));
			titleIndex.Add(titleString.IndexOf("TenMoney"));
            return true;
        }

        public static void ReleaseTitleInfos()
        {            
            titleIndex = null;
        }

        public static LJDtBoxTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtBoxTab data = new LJDtBoxTab();
			if (titleIndex[0] > -1)
			{
				data.Type = LJStringConverter.StringToValue<System.Byte>(segments[titleIndex[0]]);
			}
			if (titleIndex[1] > -1)
			{
				// OneMoney and TenMoney are int lists parsed with StringToList and no explicit
				// separator; absent columns leave them null rather than empty.
				data.OneMoney = LJStringConverter.StringToList<System.Int32>(segments[titleIndex[1]]);
			}
			if (titleIndex[2] > -1)
			{
				data.TenMoney = LJStringConverter.StringToList<System.Int32>(segments[titleIndex[2]]);
			}

            return data;
        }
    }
}
