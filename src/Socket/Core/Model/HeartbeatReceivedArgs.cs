using System;

namespace Socket.Core.Model
{
	/// <summary>
	/// 收到心跳事件参数
	/// </summary>
	public class HeartbeatReceivedArgs : EventArgs
	{
		public HeartbeatReceivedArgs(ISession session, DateTime receiveTime)
		{
			Session = session;
			ReceiveTime = receiveTime;
		}

		/// <summary>
		/// 会话
		/// </summary>
		public ISession Session { get; private set; }
		/// <summary>
		/// 接收时间
		/// </summary>
		public DateTime ReceiveTime { get; private set; }
	}
}
