// Stand-in for the LZMA SDK's SevenZip.Compression.LZMA.Decoder (not rebuilt here): unpacks a raw
// LZMA stream, handing the decoding on to SharpCompress.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
	public class Decoder : ISetDecoderProperties
	{
		byte[] properties;

		// Takes the 5 property bytes of an LZMA header: lc/lp/pb packed in the first, then the
		// dictionary size.
		public void SetDecoderProperties(byte[] properties)
		{
			if (properties == null || properties.Length < 5 || properties[0] >= 9 * 5 * 5)
			{
				throw new ArgumentException("Invalid LZMA decoder properties");
			}
			this.properties = (byte[])properties.Clone();
		}

		// Decodes from inStream into outStream until outSize bytes are written (to the end of the
		// data when outSize is -1). inSize is not needed to decode, as with the SDK.
		public void Code(Stream inStream, Stream outStream, Int64 inSize, Int64 outSize, ICodeProgress progress)
		{
			if (properties == null)
			{
				throw new InvalidOperationException("SetDecoderProperties must be called first");
			}
			long inStart = inStream.CanSeek ? inStream.Position : 0;
			LzmaStream lzma = new LzmaStream(properties, inStream, -1, outSize);
			byte[] buffer = new byte[1 << 16];
			long written = 0;
			while (outSize < 0 || written < outSize)
			{
				int want = outSize < 0 ? buffer.Length : (int)Math.Min(buffer.Length, outSize - written);
				int read = lzma.Read(buffer, 0, want);
				if (read <= 0)
				{
					break;
				}
				outStream.Write(buffer, 0, read);
				written += read;
				if (progress != null)
				{
					progress.SetProgress(inStream.CanSeek ? inStream.Position - inStart : -1, written);
				}
			}
			if (outSize >= 0 && written < outSize)
			{
				throw new InvalidDataException("LZMA data ended after " + written + " of " + outSize + " bytes");
			}
		}
	}
}
