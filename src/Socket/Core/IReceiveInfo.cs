using System;
using System.IO;

namespace Socket.Core
{
	/// <summary>
	/// 接收对象
	/// </summary>
	public interface IReceiveInfo : IDisposable
	{
		/// <summary>
		/// 数据体（除去数据头的数据流）
		/// </summary>
		Stream ReceiveStream { get; set; }
		/// <summary>
		/// 数据长度
		/// </summary>
		int ReceiveLength { get; set; }
		/// <summary>
		/// 数据头数据
		/// </summary>
		byte[] ReceiveHead { get; set; }
		/// <summary>
		/// 数据头偏移量
		/// </summary>
		int ReceiveHeadOffset { get; set; }
		/// <summary>
		/// 接收数据时间
		/// </summary>
		DateTime ReceiveTime { get; set; }
		/// <summary>
		/// 是否是心跳
		/// </summary>
		bool IsHeartbeat { get; set; }
		/// <summary>
		/// 方法名
		/// </summary>
		int MethodCode { get; set; }
	}
}
