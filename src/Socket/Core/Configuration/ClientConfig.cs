namespace Socket.Core.Configuration
{
	/// <summary>
	/// 客户端配置: 服务器地址, 连接超时和心跳间隔
	/// </summary>
	public class ClientConfig : ConfigAbstract
	{
		public ClientConfig()
		{
			ConnectTimeout = 5000;
			HeartbeatInterval = 10000;
		}

		/// <summary>
		/// 服务器IP
		/// </summary>
		public string Ip { get; set; }
		/// <summary>
		/// 服务器端口
		/// </summary>
		public int Port { get; set; }
		/// <summary>
		/// 连接超时(毫秒)
		/// </summary>
		public int ConnectTimeout { get; set; }
		/// <summary>
		/// 心跳间隔(毫秒), 0不发心跳
		/// </summary>
		public int HeartbeatInterval { get; set; }
	}
}
