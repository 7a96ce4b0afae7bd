using System;
using Socket.Core.Model;
using Socket.Core.Configuration;

namespace Socket.Core
{
	/// <summary>
	/// Setup must run before StartConnect, because the connection depends on the ClientConfig it
	/// supplies.
	/// </summary>
	public interface IClient
	{
		/// <summary>
		/// 收到消息处理事件
		/// </summary>
		event EventHandler<ReceivedArgs> Received;
		/// <summary>
		/// 连接上事件
		/// </summary>
		event EventHandler<SessionArgs> Connected;
		/// <summary>
		/// 断线事件
		/// </summary>
		event EventHandler<SessionArgs> DisConnected;
		/// <summary>
		/// 收到心跳处理事件
		/// </summary>
		event EventHandler<HeartbeatReceivedArgs> HeartbeatReceived;

		/// <summary>
		/// 是否连接上
		/// </summary>
		bool IsConnected { get; }
		/// <summary>
		/// 会话
		/// </summary>
		ISession ServerSession { get; }
		/// <summary>
		/// 数据拆分实现类
		/// </summary>
		IPackageCommand PackageCommand { get; }

		/// <summary>
		/// 客户端配置
		/// </summary>
		/// <param name="config"></param>
		void Setup(ClientConfig config);
		/// <summary>
		/// 连接
		/// </summary>
		/// <returns></returns>
		bool StartConnect();
		/// <summary>
		/// 断开连接
		/// </summary>
		void DisConnect();
	}
}
