namespace Cymevel.MercenarySoldier2.Protocols
{
	/// <summary>
	/// 账号关联的结果码 (LJCharBindResultProtocol.ErrorCode); 0 是成功, 其他值是失败.
	/// </summary>
	public enum LJAccountErrorEnum : short
	{
		Succeed = 0,
	}
}
