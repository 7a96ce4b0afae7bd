namespace Socket.Core
{
	/// <summary>
	/// Only No exists, so encryption cannot be turned on through this type.
	/// </summary>
	public enum EncryptionType : byte
	{
		/// <summary>
		/// 不加密
		/// </summary>
		No
	}
}
