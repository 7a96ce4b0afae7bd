/*
 * Parses rows of the map sheet into LJDtMapTab objects keyed by MapId, in the same two steps as
 * the other tables. ReadTitleInfos stores each expected header's column position, or -1, in the
 * static titleIndex, and ReadInstance reads a row's cells at those positions. Every row shares
 * that static list, so ReadInstance is only valid between ReadTitleInfos and ReleaseTitleInfos.
 * Missing columns leave properties at their defaults, and list properties are then null rather
 * than empty.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
	/// <summary>
    /// 地图.
	/// </summary>
	public class LJDtMapTab : LJDtConfigTab
	{
		// Titles of Excel
		static List<int> titleIndex = null;

	    public LJDtMapTab() {

		}
		
		// Property key
		public override int Key
		{
			// Key is MapId widened to int, so it is never negative.
			get { return this.MapId; }
		}

		/// <summary>
		/// Parsed from the MapId header, which is entry 0 of titleIndex.
		/// </summary>
		public ushort MapId { get; protected set; }

		public string MapName { get; protected set; }

		public int ResId { get; protected set; }

		public string ResName { get; protected set; }

		/// <summary>
		/// MissionId, NextMap and LastMap are ushort lists; an absent column leaves them null.
		/// </summary>
		public List<ushort> MissionId { get; protected set; }

		//进入地图需求玩家等级
		public ushort PlayerLevelCondition { get; protected set; }

		//可进入的下一关卡，可有多个
		public List<ushort> NextMap { get; protected set; }

		//可返回的上一关卡，可有多个
		public List<ushort> LastMap { get; protected set; }

		//星级关联礼包包名列表
		public List<string> StarGift { get; protected set; }

		//地图类型
		public byte MapType { get; protected set; }

		//展示道具
		public List<int> MapShowItem { get; protected set; }

		//数量
		public int RewardNumber { get; protected set; }

		//图片id
		public int Icon { get; protected set; }

		//开启关卡消耗
		public int OpenCost { get; protected set; }

		//重置道具id（已经通过的）
		public int ResetCost { get; protected set; }

		//前置关卡
		public int PreMap { get; protected set; }

		//掉落物品
		public List<int> DropItems { get; protected set; }

		/// <summary>
        /// 读取标题信息.
		/// </summary>
		public static bool ReadTitleInfos(string[] titleNames)
		{
			// Replaced before the empty-header check, so a false return leaves an empty list, and
			// ReadInstance must not follow it.
			titleIndex = new List<int>();
			
			List<string> checkNames = new List<string>(titleNames);

			// Only an empty header row fails. Headers that are merely missing get -1 and are
			// skipped when rows are read.
			if(checkNames.Count < 1)
			{
				return false;
			}

			// The entry order, from 0 (MapId) to 16 (DropItems), must match the indexes used in
			// ReadInstance.
			titleIndex.Add(checkNames.IndexOf("MapId"));
			titleIndex.Add(checkNames.IndexOf("MapName"));
			titleIndex.Add(checkNames.IndexOf("ResId"));
			titleIndex.Add(checkNames.IndexOf("ResName"));
			titleIndex.Add(checkNames.IndexOf("MissionId"));
			titleIndex.Add(checkNames.IndexOf("PlayerLevelCondition")); //进入地图需求玩家等级
			titleIndex.Add(checkNames.IndexOf("NextMap")); //可进入的下一关卡，可有多个
			titleIndex.Add(checkNames.IndexOf("LastMap")); //可返回的上一关卡，可有多个
			titleIndex.Add(checkNames.IndexOf("StarGift")); //星级关联礼包包名列表
			titleIndex.Add(checkNames.IndexOf("MapType")); //地图类型
			titleIndex.Add(checkNames.IndexOf("MapShowItem")); //展示道具
			titleIndex.Add(checkNames.IndexOf("RewardNumber")); //数量
			titleIndex.Add(checkNames.IndexOf("Icon")); //图片id
			titleIndex.Add(checkNames.IndexOf("OpenCost")); //开启关卡消耗
			titleIndex.Add(checkNames.IndexOf("ResetCost")); //重置道具id（已经通过的）
			titleIndex.Add(checkNames.IndexOf("PreMap")); //前置关卡
			titleIndex.Add(checkNames.IndexOf("DropItems")); //掉落物品
			return true;
		}

		/// <summary>
        /// 释放标题信息.
		/// </summary>
		public static void ReleaseTitleInfos()
		{
			// Call only after the last row is parsed; ReadTitleInfos must run again before the
			// next load.
			titleIndex = null;
		}

		/// <summary>
        /// 分析成对象.
		/// 
		/// @<param name="segments"/> 已经带路径的数据
		/// </summary>
		public static LJDtMapTab ReadInstance(string[] segments, bool checkSpecialChar)
		{
			// Each found position must index inside segments, and columns that are not found keep
			// their defaults.
			LJDtMapTab instance = new LJDtMapTab();

			if(titleIndex[0] > -1)
			{
				instance.MapId = LJStringConverter.StringToValue<ushort>(segments[titleIndex[0]]);
			}
			if(titleIndex[1] > -1)
			{
				// MapName and ResName pass false as the special-character flag rather than the
				// caller's checkSpecialChar value.
				instance.MapName = LJStringConverter.StringToString(segments[titleIndex[1]], false);
			}
			if(titleIndex[2] > -1)
			{
				instance.ResId = LJStringConverter.StringToValue<int>(segments[titleIndex[2]]);
			}
			if(titleIndex[3] > -1)
			{
				instance.ResName = LJStringConverter.StringToString(segments[titleIndex[3]], false);
			}
			if(titleIndex[4] > -1)
			{
				// MissionId, NextMap, LastMap, MapShowItem and DropItems pass no separator and
				// rely on StringToList's default.
				instance.MissionId = LJStringConverter.StringToList<ushort>(segments[titleIndex[4]]);
			}
			if(titleIndex[5] > -1)
			{
				instance.PlayerLevelCondition = LJStringConverter.StringToValue<ushort>(segments[titleIndex[5]]);
			}
			if(titleIndex[6] > -1)
			{
				instance.NextMap = LJStringConverter.StringToList<ushort>(segments[titleIndex[6]]);
			}
			if(titleIndex[7] > -1)
			{
				instance.LastMap = LJStringConverter.StringToList<ushort>(segments[titleIndex[7]]);
			}
			if(titleIndex[8] > -1)
			{
				// StarGift alone names a comma separator and produces a list of strings.
				instance.StarGift = LJStringConverter.StringToList<string>(segments[titleIndex[8]], ',');
			}
			if(titleIndex[9] > -1)
			{
				instance.MapType = LJStringConverter.StringToValue<byte>(segments[titleIndex[9]]);
			}
			if(titleIndex[10] > -1)
			{
				instance.MapShowItem = LJStringConverter.StringToList<int>(segments[titleIndex[10]]);
			}
			if(titleIndex[11] > -1)
			{
				instance.RewardNumber = LJStringConverter.StringToValue<int>(segments[titleIndex[11]]);
			}
			if(titleIndex[12] > -1)
			{
				instance.Icon = LJStringConverter.StringToValue<int>(segments[titleIndex[12]]);
			}
			if(titleIndex[13] > -1)
			{
				instance.OpenCost = LJStringConverter.StringToValue<int>(segments[titleIndex[13]]);
			}
			if(titleIndex[14] > -1)
			{
				instance.ResetCost = LJStringConverter.StringToValue<int>(segments[titleIndex[14]]);
			}
			if(titleIndex[15] > -1)
			{
				instance.PreMap = LJStringConverter.StringToValue<int>(segments[titleIndex[15]]);
			}
			if(titleIndex[16] > -1)
			{
				instance.DropItems = LJStringConverter.StringToList<int>(segments[titleIndex[16]]);
			}
			// The returned row's Key is the parsed MapId, or 0 when that column is missing.
			return instance;
		}
	}
}
