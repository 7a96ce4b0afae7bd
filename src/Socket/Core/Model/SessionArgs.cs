using System;

namespace Socket.Core.Model
{
	/// <summary>
	/// 连接/断线事件参数
	/// </summary>
	public class SessionArgs : EventArgs
	{
		public SessionArgs(ISession session)
		{
			Session = session;
		}

		/// <summary>
		/// 会话
		/// </summary>
		public ISession Session { get; private set; }
	}
}
