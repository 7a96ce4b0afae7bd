namespace Cymevel.MercenarySoldier2.Protocols
{
	/// <summary>
	/// Kinds of alliance war record, starting at 1.
	/// </summary>
	public enum LJAllianceWarRecordTypeEnum
	{
		Open = 1,//开始
		Reset,//重置
		Assign,//战斗分派
		AutoAssign,//自动分派
		LastHit,//补刀
	}
}
