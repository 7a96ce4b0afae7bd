namespace Socket.Core.Error
{
	/// <summary>
	/// 客户端异常
	/// </summary>
	public enum ClientExceptionType
	{
		/// <summary>
		/// 数据长度问题
		/// </summary>
		MessageLength=0,
		/// <summary>
		/// 未知错误
		/// </summary>
		UnknownError = 999,
	}
}
