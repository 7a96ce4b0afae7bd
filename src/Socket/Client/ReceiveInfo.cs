/*
 * Holds one message as it arrives: header bytes are collected in ReceiveHead until the offset
 * reaches the header length. After that, body bytes go into ReceiveStream up to ReceiveLength.
 * Disposing it releases the stream.
 */
using System;
using System.IO;
using Socket.Core;

namespace Socket.Client
{
	/// <summary>
	/// 一条正在接收或已收完的消息: 数据头按字节收齐后才知道方法码和数据体长度
	/// </summary>
	public class ReceiveInfo : IReceiveInfo
	{
		public ReceiveInfo(int headLength)
		{
			ReceiveHead = new byte[headLength];
			ReceiveHeadOffset = 0;
		}

		public Stream ReceiveStream { get; set; }
		public int ReceiveLength { get; set; }
		public byte[] ReceiveHead { get; set; }
		public int ReceiveHeadOffset { get; set; }
		public DateTime ReceiveTime { get; set; }
		public bool IsHeartbeat { get; set; }
		public int MethodCode { get; set; }

		/// <summary>
		/// 数据体的压缩方式 (来自数据头)
		/// </summary>
		public CompressionType Compression { get; set; }

		/// <summary>
		/// 数据体全部字节 (已解压)
		/// </summary>
		public byte[] GetBody()
		{
			MemoryStream ms = ReceiveStream as MemoryStream;
			if (ms != null)
			{
				// ToArray copies the whole buffer regardless of Position, so the result does not
				// depend on how far a reader got.
				return ms.ToArray();
			}
			if (ReceiveStream == null)
			{
				return new byte[0];
			}
			using (MemoryStream copy = new MemoryStream())
			{
				// This branch needs a seekable stream, because it rewinds before copying.
				ReceiveStream.Position = 0;
				ReceiveStream.CopyTo(copy);
				return copy.ToArray();
			}
		}

		public void Dispose()
		{
			if (ReceiveStream != null)
			{
				ReceiveStream.Dispose();
				// Setting this to null makes a second Dispose a no-op and makes GetBody return an
				// empty array.
				ReceiveStream = null;
			}
		}
	}
}
