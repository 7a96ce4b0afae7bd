namespace Cymevel.MercenarySoldier2.Protocols
{
	/// <summary>
	/// 出战好友的类型 (LJPveFriend.Type); 0 表示没有类型.
	/// </summary>
	public enum LJFriendTypeEnum : short
	{
		/// <summary>
		/// 助战
		/// </summary>
		Assist = 1,
	}
}
