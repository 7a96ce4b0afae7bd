namespace Cymevel.MercenarySoldier2.Protocols
{
	/// <summary>
	/// Who may join an alliance.
	/// </summary>
	public enum LJAllianceSettingType
	{
		All = 1,//自动允许所有人加入
		Request = 2,//需申请审批才能加入
		No = 3,//不允许任何人加入
	}
}
