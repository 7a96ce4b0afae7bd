/*
 * Holds one row of the alliance settings table and fills it from text in two steps. ReadTitleInfos
 * maps each expected header name to its column position in the static titleIndex list, which the
 * whole class shares. ReadInstance is then called once per row and uses those positions to pick
 * segments and convert them to typed properties through LJStringConverter. ReleaseTitleInfos drops
 * the mapping, so rows can only be read after a successful ReadTitleInfos and before the release.
 */
namespace Cymevel.Mercenary2.Data
{
    using System;
    using System.Collections.Generic;
    // 联盟配置表

    public class LJDtAllianceMasterTab : LJDtConfigTab
    {
        
        // 当前 LJDtData 的索引对应数据列
        private static List<int> titleIndex;
        
        // 构造
        public LJDtAllianceMasterTab()
        {
        }

		// 标识
		public override int Key { 
		    get {
		        // Every instance returns 0 whatever its data; no column feeds the key.
		        return 0;
		    }
		}

		// 创建联盟消费
		public string CreateAllianceSpend { get; protected set; }
		// 联盟初始等级
		public byte Initlevel { get; protected set; }
		// 联盟初始宣言
		public string InitManifesto { get; protected set; }
		// 联盟信息数量
		public byte AllianceInfoNumber { get; protected set; }
		// 联盟名称长度
		public byte NameLength { get; protected set; }
		// 最低入会等级
		public byte MinJoinLevel { get; protected set; }
		// 刷新时间
		public byte RefreshTime { get; protected set; }
		// 等级限制差
		public byte LevelDistance { get; protected set; }
		// 祈福结果
		public string WorshipResult { get; protected set; }
		// 第一等待时间
		public int OneWaitTime { get; protected set; }
		// 第二等待时间
		public int TwoWaitTime { get; protected set; }
		// 上限
		public byte MaxNumber { get; protected set; }
		// 联盟申请上限
		public byte RequestCountMax { get; protected set; }
		// 旗帜数量
		public byte BannerNumber { get; protected set; }
		// 长老数量
		public int PresbyterNum { get; protected set; }
		// 金币比例
		public float GoldRatio { get; protected set; }
		// 最后一击奖励
		public int LastHitReward { get; protected set; }
		// 每天可捐献贡献上限
		public int ContributionDailyLimit { get; protected set; }
		// 贡献上限
		public int ContributionLimit { get; protected set; }
		// 申请保留时间
		public int ApplyTime { get; protected set; }

        // 读取数据列头描述信息
        public static bool ReadTitleInfos(string[] titleNames)
        {
            // The list is replaced before the empty check, so a false return still leaves an
            // empty, non-null mapping; indexing it in ReadInstance would then throw
            // ArgumentOutOfRangeException, so callers must not read rows after false.
            titleIndex = new List<int>();
            List<string> titleString = new List<string>(titleNames);
            if (titleString.Count < 1)
            {
                return false;
            }
			// IndexOf yields the first exact match position, or -1 when the column is absent. The
			// order of these Add calls fixes the slot numbers ReadInstance uses: slot 0 is
			// CreateAllianceSpend and slot 19 is ApplyTime. Example: headers ["Initlevel",
			// "CreateAllianceSpend"] give slot 0 = 1, slot 1 = 0, and all other slots -1.
			// Inserting a column anywhere but the end shifts every later slot in both methods.
			titleIndex.Add(titleString.IndexOf("CreateAllianceSpend"));
			titleIndex.Add(titleString.IndexOf("Initlevel"));
			titleIndex.Add(titleString.IndexOf("InitManifesto"));
			titleIndex.Add(titleString.IndexOf("AllianceInfoNumber"));
			titleIndex.Add(titleString.IndexOf("NameLength"));
			titleIndex.Add(titleString.IndexOf("MinJoinLevel"));
			titleIndex.Add(titleString.IndexOf("RefreshTime"));
			titleIndex.Add(titleString.IndexOf("LevelDistance"));
			titleIndex.Add(titleString.IndexOf("WorshipResult"));
			titleIndex.Add(titleString.IndexOf("OneWaitTime"));
			titleIndex.Add(titleString.IndexOf("TwoWaitTime"));
			titleIndex.Add(titleString.IndexOf("MaxNumber"));
			titleIndex.Add(titleString.IndexOf("RequestCountMax"));
			titleIndex.Add(titleString.IndexOf("BannerNumber"));
			titleIndex.Add(titleString.IndexOf("PresbyterNum"));
			titleIndex.Add(titleString.IndexOf("GoldRatio"));
			titleIndex.Add(titleString.IndexOf("LastHitReward"));
			titleIndex.Add(titleString.IndexOf("ContributionDailyLimit"));
			titleIndex.Add(titleString.IndexOf("ContributionLimit"));
			titleIndex.Add(titleString.IndexOf("ApplyTime"));
            return true;
        }

        /// <summary>
        /// Sets the shared mapping to null; any later ReadInstance throws NullReferenceException
        /// until ReadTitleInfos runs again.
        /// </summary>
        public static void ReleaseTitleInfos()
        {            
            titleIndex = null;
        }

        /// <summary>
        /// Builds one instance from a row already split into segments. Each property is set only
        /// when its column was found, so absent columns keep the type default (0 or null). segments
        /// is indexed by absolute column position, so every row must have more segments than the
        /// largest found index. checkSpecialChar reaches only the three string columns, through
        /// StringToString.
        /// </summary>
        public static LJDtAllianceMasterTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtAllianceMasterTab data = new LJDtAllianceMasterTab();
			if (titleIndex[0] > -1)
			{
				// The converted cell is split on '|' and only the second part is kept; for example
				// "a|120" gives CreateAllianceSpend = "120". A non-empty value with no '|' yields
				// a one-element array, and index 1 then throws IndexOutOfRangeException.
				string stringKvValue = LJStringConverter.StringToString(segments[titleIndex[0]], checkSpecialChar);
				// A null or empty converted value skips the split and leaves CreateAllianceSpend
				// null.
				if (!string.IsNullOrEmpty(stringKvValue))
				{
					string[] stringArray = stringKvValue.Split('|');
					data.CreateAllianceSpend = stringArray[1];
				}
			}
			if (titleIndex[1] > -1)
			{
				data.Initlevel = LJStringConverter.StringToValue<System.Byte>(segments[titleIndex[1]]);
			}
			if (titleIndex[2] > -1)
			{
				data.InitManifesto = LJStringConverter.StringToString(segments[titleIndex[2]], checkSpecialChar);
			}
			if (titleIndex[3] > -1)
			{
				data.AllianceInfoNumber = LJStringConverter.StringToValue<System.Byte>(segments[titleIndex[3]]);
			}
			if (titleIndex[4] > -1)
			{
				data.NameLength = LJStringConverter.StringToValue<System.Byte>(segments[titleIndex[4]]);
			}
			if (titleIndex[5] > -1)
			{
				data.MinJoinLevel = LJStringConverter.StringToValue<System.Byte>(segments[titleIndex[5]]);
			}
			if (titleIndex[6] > -1)
			{
				data.RefreshTime = LJStringConverter.StringToValue<System.Byte>(segments[titleIndex[6]]);
			}
			if (titleIndex[7] > -1)
			{
				data.LevelDistance = LJStringConverter.StringToValue<System.Byte>(segments[titleIndex[7]]);
			}
			if (titleIndex[8] > -1)
			{
				data.WorshipResult = LJStringConverter.StringToString(segments[titleIndex[8]], checkSpecialChar);
			}
			if (titleIndex[9] > -1)
			{
				data.OneWaitTime = LJStringConverter.StringToValue<System.Int32>(segments[titleIndex[9]]);
			}
			if (titleIndex[10] > -1)
			{
				data.TwoWaitTime = LJStringConverter.StringToValue<System.Int32>(segments[titleIndex[10]]);
			}
			if (titleIndex[11] > -1)
			{
				data.MaxNumber = LJStringConverter.StringToValue<System.Byte>(segments[titleIndex[11]]);
			}
			if (titleIndex[12] > -1)
			{
				data.RequestCountMax = LJStringConverter.StringToValue<System.Byte>(segments[titleIndex[12]]);
			}
			if (titleIndex[13] > -1)
			{
				data.BannerNumber = LJStringConverter.StringToValue<System.Byte>(segments[titleIndex[13]]);
			}
			if (titleIndex[14] > -1)
			{
				data.PresbyterNum = LJStringConverter.StringToValue<System.Int32>(segments[titleIndex[14]]);
			}
			if (titleIndex[15] > -1)
			{
				data.GoldRatio = LJStringConverter.StringToValue<System.Single>(segments[titleIndex[15]]);
			}
			if (titleIndex[16] > -1)
			{
				data.LastHitReward = LJStringConverter.StringToValue<System.Int32>(segments[titleIndex[16]]);
			}
			if (titleIndex[17] > -1)
			{
				data.ContributionDailyLimit = LJStringConverter.StringToValue<System.Int32>(segments[titleIndex[17]]);
			}
			if (titleIndex[18] > -1)
			{
				data.ContributionLimit = LJStringConverter.StringToValue<System.Int32>(segments[titleIndex[18]]);
			}
			if (titleIndex[19] > -1)
			{
				data.ApplyTime = LJStringConverter.StringToValue<System.Int32>(segments[titleIndex[19]]);
			}

            return data;
        }
    }
}
