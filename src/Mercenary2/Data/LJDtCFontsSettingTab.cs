/*
 * Reads rows of a font settings table into LJDtCFontsSettingTab records keyed by ID.
 * ReadTitleInfos must run first on the header names. It records where each known column sits in a
 * static list that every row read shares. ReadInstance then builds one record per row from its
 * split fields, and ReleaseTitleInfos clears the list once the table is done.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{ 
	public   class LJDtCFontsSettingTab : LJDtConfigTab
    {
		/// <summary> ID
		/// </summary>
		public override int Key { get { return ID; } }

		#region members

		/// <summary>
		/// One header position per field, in the order ReadTitleInfos adds them. IndexOf gives -1
		/// for an absent column, and that field then keeps its default (0 or null).
		/// </summary>
		private static List<int> titleIndex;
		public byte ID { get; protected set; }
		public int FontID { get; protected set; }
		public List<float> OutlineInfo { get; protected set; }
		public List<float> ShadowInfo { get; protected set; }
		public float FontSize { get; protected set; }
		public List<float> FontSpacing { get; protected set; }
		#endregion

		#region read
		public static bool ReadTitleInfos(string[] titleNames)
		{
			titleIndex = new List<int>();
			List<string> names = new List<string>(titleNames);
			if (names.Count < 1)
			{
				return false;
			}
			
			titleIndex.Add(names.IndexOf("ID"));
			titleIndex.Add(names.IndexOf("FontID"));
			titleIndex.Add(names.IndexOf("OutlineInfo"));
			titleIndex.Add(names.IndexOf("ShadowInfo"));
			titleIndex.Add(names.IndexOf("FontSize"));
			titleIndex.Add(names.IndexOf("FontSpacing"));
			return true;
		}

		public static void ReleaseTitleInfos()
		{
			titleIndex = null;
		}

		public static LJDtCFontsSettingTab ReadInstance(string[] segments, bool checkSpecialChar)
		{
			LJDtCFontsSettingTab instance = new LJDtCFontsSettingTab();
			// titleIndex[0] holds the header position of ID. With header [FontID, ID] it is 1, so
			// segments[1] is the cell parsed here.
			if (titleIndex[0] > -1)
			{
				instance.ID = LJStringConverter.StringToValue<byte>(segments[titleIndex[0]]);
			}
			if (titleIndex[1] > -1)
			{
				instance.FontID = LJStringConverter.StringToValue<int>(segments[titleIndex[1]]);
			}
			if (titleIndex[2] > -1)
			{
				instance.OutlineInfo = LJStringConverter.StringToList<float>(segments[titleIndex[2]]);
			}
			if (titleIndex[3] > -1)
			{
				instance.ShadowInfo = LJStringConverter.StringToList<float>(segments[titleIndex[3]]);
			}
			if (titleIndex[4] > -1)
			{
				instance.FontSize = LJStringConverter.StringToValue<float>(segments[titleIndex[4]]);
			}
			if (titleIndex[5] > -1)
			{
				instance.FontSpacing = LJStringConverter.StringToList<float>(segments[titleIndex[5]]);
			}
			return instance;
		}
		#endregion
	}
}
