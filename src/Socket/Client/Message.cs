/*
 * Builds outgoing frames and holds the shared wire helpers. A frame is a 10-byte little-endian
 * header (method code, body length, compression byte, encryption byte) followed by the body.
 * PackageCommand uses ReadInt and Decompress to take frames back apart, so both sides must agree
 * on this layout.
 */
using System;
using System.IO;
using System.IO.Compression;
using Socket.Core;

namespace Socket.Client
{
	/// <summary>
	/// 一条消息: 方法码和数据体.
	/// 发送字节流 = 数据头(方法码 4字节, 数据体长度 4字节, 压缩方式 1字节, 加密方式 1字节, 小端) + 数据体(按压缩方式压缩);
	/// 接收字节流 = 收方解包后的数据体 (未压缩).
	/// </summary>
	public class Message : IMessage
	{
		/// <summary>
		/// 数据头长度
		/// </summary>
		public const int HeadLength = 10;

		public Message(int methodCode, byte[] body)
			: this(methodCode, body, CompressionType.No)
		{
		}

		public Message(int methodCode, byte[] body, CompressionType compression)
		{
			MethodCode = methodCode;
			// A null body becomes an empty one, so sending still produces a valid 10-byte frame.
			Body = body ?? new byte[0];
			Compression = compression;
		}

		/// <summary>
		/// 方法名
		/// </summary>
		public int MethodCode { get; private set; }

		public byte[] Body { get; private set; }

		/// <summary>
		/// 发送时的压缩方式
		/// </summary>
		public CompressionType Compression { get; private set; }

		public byte[] GetSendBytes()
		{
			// With the Gzip setting the body goes through Compress, which writes raw deflate data,
			// and the header's length field then counts the compressed bytes.
			byte[] body = Compression == CompressionType.Gzip ? Compress(Body) : Body;
			byte[] bytes = new byte[HeadLength + body.Length];
			// The encryption byte is always written as No.
			WriteHead(bytes, MethodCode, body.Length, Compression, EncryptionType.No);
			Buffer.BlockCopy(body, 0, bytes, HeadLength, body.Length);
			return bytes;
		}

		public byte[] GetReceiveBytes()
		{
			return Body;
		}

		/// <summary>
		/// 写数据头
		/// </summary>
		public static void WriteHead(byte[] bytes, int methodCode, int length, CompressionType compression, EncryptionType encryption)
		{
			WriteInt(bytes, 0, methodCode);
			WriteInt(bytes, 4, length);
			bytes[8] = (byte)compression;
			bytes[9] = (byte)encryption;
		}

		public static int ReadInt(byte[] bytes, int offset)
		{
			// The bytes are read low first, so the bytes 01 02 00 00 give 0x0201, which is 513.
			return bytes[offset] | (bytes[offset + 1] << 8) | (bytes[offset + 2] << 16) | (bytes[offset + 3] << 24);
		}

		private static void WriteInt(byte[] bytes, int offset, int value)
		{
			bytes[offset] = (byte)value;
			bytes[offset + 1] = (byte)(value >> 8);
			bytes[offset + 2] = (byte)(value >> 16);
			bytes[offset + 3] = (byte)(value >> 24);
		}

		public static byte[] Compress(byte[] body)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				// leaveOpen keeps the memory stream usable. Disposing the deflate stream flushes
				// its last block, so ToArray has to come after the inner using ends.
				using (DeflateStream ds = new DeflateStream(ms, CompressionMode.Compress, true))
				{
					ds.Write(body, 0, body.Length);
				}
				return ms.ToArray();
			}
		}

		public static byte[] Decompress(byte[] body)
		{
			using (MemoryStream input = new MemoryStream(body))
			using (DeflateStream ds = new DeflateStream(input, CompressionMode.Decompress))
			using (MemoryStream output = new MemoryStream())
			{
				// Malformed input throws InvalidDataException, which PackageCommand turns into a
				// ClientException.
				ds.CopyTo(output);
				return output.ToArray();
			}
		}
	}
}
