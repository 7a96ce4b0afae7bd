using System;
using Socket.Core.Error;

namespace Socket.Client
{
	/// <summary>
	/// 客户端异常: 收到的数据不合格式 (长度超限, 未知的压缩或加密方式)
	/// </summary>
	public class ClientException : Exception
	{
		public ClientException(ClientExceptionType type, string message)
			: base(message)
		{
			Type = type;
		}

		/// <summary>
		/// 异常类型
		/// </summary>
		public ClientExceptionType Type { get; private set; }
	}
}
