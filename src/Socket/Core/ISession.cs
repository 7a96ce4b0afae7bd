using System;

namespace Socket.Core
{
	/// <summary>
	/// 会话接口
	/// </summary>
	public interface ISession : IDisposable
	{
		/// <summary>
		/// 释放时触发
		/// </summary>
		event EventHandler Released;
		/// <summary>
		/// 会话ID
		/// </summary>
		string SessionId { get; }
		/// <summary>
		/// 用户令牌
		/// </summary>
		UserToken UserToken { get; }
		/// <summary>
		/// 网络数据发送与接收对象
		/// 客户端：System.Net.Sockets.Socket
		/// 服务端：SocketAsyncEventArgs
		/// </summary>
		object SAEAOrEndPoint { get; }
		/// <summary>
		/// 远程IP
		/// </summary>
		string RemoteIp { get; }
		/// <summary>
		/// 获取连接远程IP
		/// </summary>
		string RemoteEndPoint { get; }
		/// <summary>
		/// 接收消息包
		/// </summary>
		IReceiveInfo ReceiveData { get; set; }
		/// <summary>
		/// 是否连接
		/// </summary>
		bool IsConnected { get; }

		/// <summary>
		/// 发送消息
		/// </summary>
		/// <param name="command">消息</param>
		/// <returns></returns>
		bool Send(IMessage command);
		/// <summary>
		/// 释放会话
		/// </summary>
		void Release();
		/// <summary>
		/// 获取唯一ID
		/// </summary>
		/// <returns></returns>
		string GetSessionId();
		/// <summary>
		/// 初始化接收数据
		/// </summary>
		void InitReceive();
	}
}
