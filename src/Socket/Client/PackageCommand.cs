/*
 * Cuts an incoming byte stream into messages, carrying a partial message across calls in the
 * session's ReceiveData. Each pass fills the 10-byte header first. It then validates the header,
 * and after that copies body bytes until the declared length is reached. A message is finished
 * only once its body is complete, including any decompression and rewinding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Socket.Core;
using Socket.Core.Configuration;
using Socket.Core.Error;

namespace Socket.Client
{
	/// <summary>
	/// 数据拆分: 把收到的字节流按 数据头(方法码, 长度, 压缩, 加密) + 数据体 拆成消息.
	/// 不完整的消息留在会话的 ReceiveData 里, 等下一段数据; 数据头不合格式时抛 ClientException.
	/// </summary>
	public class PackageCommand : IPackageCommand
	{
		public PackageCommand(ConfigAbstract config)
		{
			Config = config;
		}

		public int MessageHeadLength
		{
			get { return Message.HeadLength; }
		}

		public ConfigAbstract Config { get; set; }

		public List<IReceiveInfo> PartPackageCommand(ISession session, byte[] bytes, int Offset, int Length)
		{
			List<IReceiveInfo> list = new List<IReceiveInfo>();
			int pos = Offset;
			int end = Offset + Length;
			while (pos < end)
			{
				// State lives on the session, so a header or body split across two socket reads
				// continues where the last call stopped.
				ReceiveInfo info = session.ReceiveData as ReceiveInfo;
				if (info == null)
				{
					info = new ReceiveInfo(MessageHeadLength);
					session.ReceiveData = info;
				}

				if (info.ReceiveHeadOffset < MessageHeadLength)
				{
					// For example, if only 6 header bytes arrive, n is 6, the offset becomes 6 and
					// the loop breaks; the next call supplies the remaining 4.
					int n = Math.Min(MessageHeadLength - info.ReceiveHeadOffset, end - pos);
					Buffer.BlockCopy(bytes, pos, info.ReceiveHead, info.ReceiveHeadOffset, n);
					info.ReceiveHeadOffset += n;
					pos += n;
					if (info.ReceiveHeadOffset < MessageHeadLength)
					{
						break;
					}
					ReadHead(info);
				}

				// With a zero-length body m is 0 and the stream's length already equals 0, so the
				// message completes at once with no body bytes.
				int m = Math.Min(info.ReceiveLength - (int)info.ReceiveStream.Length, end - pos);
				info.ReceiveStream.Write(bytes, pos, m);
				pos += m;
				if (info.ReceiveStream.Length == info.ReceiveLength)
				{
					Complete(info);
					list.Add(info);
					// Clearing this makes the next loop pass start a fresh ReceiveInfo for any
					// bytes left in this buffer.
					session.ReceiveData = null;
				}
			}
			return list;
		}

		private void ReadHead(ReceiveInfo info)
		{
			byte[] head = info.ReceiveHead;
			int code = Message.ReadInt(head, 0);
			int length = Message.ReadInt(head, 4);
			// The length is checked before a buffer of that size is allocated.
			if (length < 0 || length > Config.MaxMessageLength)
			{
				throw new ClientException(ClientExceptionType.MessageLength, "message length " + length + " out of range");
			}
			if (!Enum.IsDefined(typeof(CompressionType), head[8]) || !Enum.IsDefined(typeof(EncryptionType), head[9]))
			{
				throw new ClientException(ClientExceptionType.UnknownError, "unknown compression or encryption in message head");
			}
			info.MethodCode = code;
			info.ReceiveLength = length;
			info.Compression = (CompressionType)head[8];
			info.IsHeartbeat = code == Config.HeartbeatCode;
			// Passing the length as capacity means a large body does not regrow the buffer.
			info.ReceiveStream = new MemoryStream(length);
		}

		private static void Complete(ReceiveInfo info)
		{
			info.ReceiveTime = DateTime.Now;
			if (info.Compression == CompressionType.Gzip)
			{
				byte[] body;
				try
				{
					body = Message.Decompress(info.GetBody());
				}
				catch (InvalidDataException e)
				{
					throw new ClientException(ClientExceptionType.UnknownError, "broken compressed body: " + e.Message);
				}
				// The compressed stream is replaced, and ReceiveLength is updated to the
				// decompressed size.
				info.ReceiveStream.Dispose();
				info.ReceiveStream = new MemoryStream(body);
				info.ReceiveLength = body.Length;
			}
			// Rewinds the stream so readers start at the first body byte.
			info.ReceiveStream.Position = 0;
		}
	}
}
