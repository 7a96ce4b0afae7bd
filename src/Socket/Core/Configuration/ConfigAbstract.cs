namespace Socket.Core.Configuration
{
	/// <summary>
	/// 客户端与服务端共用的配置
	/// </summary>
	public abstract class ConfigAbstract
	{
		protected ConfigAbstract()
		{
			BufferSize = 8192;
			MaxMessageLength = 4 * 1024 * 1024;
			HeartbeatCode = 0;
			Compression = CompressionType.No;
			Encryption = EncryptionType.No;
		}

		/// <summary>
		/// 接收缓冲区大小
		/// </summary>
		public int BufferSize { get; set; }
		/// <summary>
		/// 数据体最大长度, 超过即为错误数据
		/// </summary>
		public int MaxMessageLength { get; set; }
		/// <summary>
		/// 心跳的方法码
		/// </summary>
		public int HeartbeatCode { get; set; }
		/// <summary>
		/// 发送时的压缩方式
		/// </summary>
		public CompressionType Compression { get; set; }
		/// <summary>
		/// 发送时的加密方式
		/// </summary>
		public EncryptionType Encryption { get; set; }
	}
}
