namespace Socket.Core
{
	/// <summary>
	/// GetSendBytes and GetReceiveBytes return separate encodings of the same message, one per
	/// direction.
	/// </summary>
	public interface IMessage
	{
		/// <summary>
		/// 请求消息体
		/// </summary>
		byte[] Body { get; }

		/// <summary>
		/// 获取发送字节流
		/// </summary>
		/// <returns></returns>
		byte[] GetSendBytes();
		/// <summary>
		/// 获取接收字节流
		/// </summary>
		/// <returns></returns>
		byte[] GetReceiveBytes();
	}
}
