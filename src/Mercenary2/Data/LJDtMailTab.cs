/*
 * Parses rows of the mail-content sheet into LJDtMailTab objects keyed by Id. ReadTitleInfos
 * stores each expected header's column position, or -1, in the static titleIndex. ReadInstance
 * then reads each row's cells at those positions through LJStringConverter, so it is only valid
 * between ReadTitleInfos and ReleaseTitleInfos. Columns that are not found leave their property at
 * its default value.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
	/// <summary>
    /// 邮件内容类型数据表.
	/// </summary>
	public class LJDtMailTab : LJDtConfigTab
	{
		// Titles of Excel
		static List<int> titleIndex = null;

	    public LJDtMailTab() {

		}
		
		// Property key
		public override int Key
		{
			// Widens the ushort mail Id to int for the key.
			get { return this.Id; }
		}

		//邮件类型
		public ushort Id { get; protected set; }

		//是否为手册邮件
		public bool IsNew { get; protected set; }

		//邮件标题
		public string Title { get; protected set; }

		//邮件内容
		public string Desc { get; protected set; }

		//邮件icon图片
		public int IconResId { get; protected set; }

		//掉落包列表
		public List<string> DropList { get; protected set; }

		//初始化检查
		public bool CharCreateCheck { get; protected set; }

		//获得时间
		public string GetDate { get; protected set; }

		//获得额外条件
		public string GetConditions { get; protected set; }

		//过期时间
		public string ExpireDate { get; protected set; }

		//过期额外条件
		public string ExpireConditions { get; protected set; }

		//邮件组编号
		public ushort GroupId { get; protected set; }

		//发送类型
		public byte SendTypeEnum { get; protected set; }

		//邮件类型枚举
		public byte MailType { get; protected set; }

		//开始时间
		public string BeginTime { get; protected set; }

		//邮件来源
		public string From { get; protected set; }

		/// <summary>
        /// 读取标题信息.
		/// </summary>
		public static bool ReadTitleInfos(string[] titleNames)
		{
			// Replaced before the empty check, so a false return leaves an empty list, and
			// ReadInstance must not run after it.
			titleIndex = new List<int>();
			
			List<string> checkNames = new List<string>(titleNames);

			if(checkNames.Count < 1)
			{
				return false;
			}

			// This order fixes the indexes ReadInstance uses, from 0 (Id) to 15 (From). A new
			// column goes at the end in both methods.
			titleIndex.Add(checkNames.IndexOf("Id")); //邮件类型
			titleIndex.Add(checkNames.IndexOf("IsNew")); //是否为手册邮件
			titleIndex.Add(checkNames.IndexOf("Title")); //邮件标题
			titleIndex.Add(checkNames.IndexOf("Desc")); //邮件内容
			titleIndex.Add(checkNames.IndexOf("IconResId"));
			titleIndex.Add(checkNames.IndexOf("DropList")); //掉落包列表
			titleIndex.Add(checkNames.IndexOf("CharCreateCheck"));
			titleIndex.Add(checkNames.IndexOf("GetDate"));
			titleIndex.Add(checkNames.IndexOf("GetConditions"));
			titleIndex.Add(checkNames.IndexOf("ExpireDate"));
			titleIndex.Add(checkNames.IndexOf("ExpireConditions"));
			titleIndex.Add(checkNames.IndexOf("GroupId"));
			titleIndex.Add(checkNames.IndexOf("SendTypeEnum"));
			titleIndex.Add(checkNames.IndexOf("MailType")); //邮件类型枚举
			titleIndex.Add(checkNames.IndexOf("BeginTime"));
			titleIndex.Add(checkNames.IndexOf("From")); //邮件来源
			return true;
		}

		/// <summary>
        /// 释放标题信息.
		/// </summary>
		public static void ReleaseTitleInfos()
		{
			// Call only after the last ReadInstance for this sheet, because ReadInstance indexes
			// this list.
			titleIndex = null;
		}

		/// <summary>
        /// 分析成对象.
		/// 
		/// @<param name="segments"/> 已经带路径的数据
		/// </summary>
		public static LJDtMailTab ReadInstance(string[] segments, bool checkSpecialChar)
		{
			// Columns that are not found keep 0, false or null, and every found position must fall
			// inside segments.
			LJDtMailTab instance = new LJDtMailTab();

			if(titleIndex[0] > -1)
			{
				instance.Id = LJStringConverter.StringToValue<ushort>(segments[titleIndex[0]]);
			}
			if(titleIndex[1] > -1)
			{
				instance.IsNew = LJStringConverter.StringToValue<bool>(segments[titleIndex[1]]);
			}
			if(titleIndex[2] > -1)
			{
				instance.Title = LJStringConverter.StringToString(segments[titleIndex[2]], checkSpecialChar);
			}
			if(titleIndex[3] > -1)
			{
				// Desc always passes true instead of checkSpecialChar.
				instance.Desc = LJStringConverter.StringToString(segments[titleIndex[3]], true);
			}
			if(titleIndex[4] > -1)
			{
				instance.IconResId = LJStringConverter.StringToValue<int>(segments[titleIndex[4]]);
			}
			if(titleIndex[5] > -1)
			{
				// DropList is split explicitly on commas into strings, and the entries are not
				// parsed further here.
				instance.DropList = LJStringConverter.StringToList<string>(segments[titleIndex[5]], ',');
			}
			if(titleIndex[6] > -1)
			{
				instance.CharCreateCheck = LJStringConverter.StringToValue<bool>(segments[titleIndex[6]]);
			}
			if(titleIndex[7] > -1)
			{
				// GetDate, ExpireDate, BeginTime and the condition columns are kept as raw
				// strings; nothing here parses them as dates.
				instance.GetDate = LJStringConverter.StringToString(segments[titleIndex[7]], checkSpecialChar);
			}
			if(titleIndex[8] > -1)
			{
				instance.GetConditions = LJStringConverter.StringToString(segments[titleIndex[8]], checkSpecialChar);
			}
			if(titleIndex[9] > -1)
			{
				instance.ExpireDate = LJStringConverter.StringToString(segments[titleIndex[9]], checkSpecialChar);
			}
			if(titleIndex[10] > -1)
			{
				instance.ExpireConditions = LJStringConverter.StringToString(segments[titleIndex[10]], checkSpecialChar);
			}
			if(titleIndex[11] > -1)
			{
				instance.GroupId = LJStringConverter.StringToValue<ushort>(segments[titleIndex[11]]);
			}
			if(titleIndex[12] > -1)
			{
				instance.SendTypeEnum = LJStringConverter.StringToValue<byte>(segments[titleIndex[12]]);
			}
			if(titleIndex[13] > -1)
			{
				instance.MailType = LJStringConverter.StringToValue<byte>(segments[titleIndex[13]]);
			}
			if(titleIndex[14] > -1)
			{
				instance.BeginTime = LJStringConverter.StringToString(segments[titleIndex[14]], checkSpecialChar);
			}
			if(titleIndex[15] > -1)
			{
				instance.From = LJStringConverter.StringToString(segments[titleIndex[15]], checkSpecialChar);
			}
			// The returned row's Key is the parsed Id, or 0 when the Id column is missing.
			return instance;
		}
	}
}
