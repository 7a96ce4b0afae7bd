using System;

namespace Socket.Core.Model
{
	/// <summary>
	/// 收到消息事件参数: 方法码和数据体(已解压)
	/// </summary>
	public class ReceivedArgs : EventArgs
	{
		public ReceivedArgs(ISession session, int methodCode, byte[] body)
		{
			Session = session;
			MethodCode = methodCode;
			Body = body;
		}

		/// <summary>
		/// 会话
		/// </summary>
		public ISession Session { get; private set; }
		/// <summary>
		/// 方法名
		/// </summary>
		public int MethodCode { get; private set; }
		/// <summary>
		/// 数据体
		/// </summary>
		public byte[] Body { get; private set; }
	}
}
