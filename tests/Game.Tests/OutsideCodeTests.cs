using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using SharpCompress.Compressors.LZMA;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Jobs that rest on outside libraries: the game information read as JSON, and resource packets
	/// unpacked from LZMA.
	/// </summary>
	public class OutsideCodeTests
	{
		[Fact]
		public void TheGameInformationFillsTheServerListFromItsJson()
		{
			GameRun.Start();
			LJDtGameInfo info = null;
			// As the login screen asks for the server list.
			LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtGameInfo,
				data => info = data as LJDtGameInfo, new LJData.QPAll()));
			Assert.True(GameRun.FramesUntil(() => info != null, 30));

			GameServerInfo server = Assert.Single(info.GameServerInfos);
			Assert.Equal("Local", server.GameServerName);
			Assert.Equal("127.0.0.1", server.GameServerIp);
			Assert.Equal(9001, server.Port);
			Assert.Equal("http://127.0.0.1:8081/", info.GameUrls.ResourceUrlAndroid);
		}

		// A downloaded packet as the resource server ships it: the 5 LZMA property bytes, the
		// unpacked length as 8 little-endian bytes, then the raw LZMA stream.
		static byte[] Pack(byte[] content)
		{
			using (MemoryStream raw = new MemoryStream())
			{
				byte[] properties;
				using (LzmaStream lzma = new LzmaStream(new LzmaEncoderProperties(), false, raw))
				{
					properties = lzma.Properties;
					lzma.Write(content, 0, content.Length);
				}
				using (MemoryStream packet = new MemoryStream())
				{
					packet.Write(properties, 0, 5);
					packet.Write(BitConverter.GetBytes((long)content.Length), 0, 8);
					byte[] body = raw.ToArray();
					packet.Write(body, 0, body.Length);
					return packet.ToArray();
				}
			}
		}

		static byte[] Content()
		{
			return Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("1\tHero\t100\n", 500)));
		}

		// The update flow's writing thread unpacks each downloaded packet into the data folder.
		static bool Unpack(byte[] packet, string filePath)
		{
			MethodInfo decompress = typeof(Cymevel.Mercenary2.Main.Internal.LJResUpdateManager)
				.GetMethod("DecompressFile", BindingFlags.NonPublic | BindingFlags.Instance);
			return (bool)decompress.Invoke(LJGame.Instance.ResUpdateManager, new object[] { packet, filePath });
		}

		[Fact]
		public void ADownloadedPacketUnpacksIntoTheDataFolder()
		{
			GameRun.Start();
			byte[] content = Content();
			string filePath = Application.persistentDataPath + "/Hero.bundle";

			Assert.True(Unpack(Pack(content), filePath));
			Assert.Equal(content, File.ReadAllBytes(filePath));
		}

		[Fact]
		public void ACutShortPacketIsReportedAsFailed()
		{
			GameRun.Start();
			byte[] packet = Pack(Content());
			Array.Resize(ref packet, 20);

			Assert.False(Unpack(packet, Application.persistentDataPath + "/Hero.bundle"));
		}
	}
}
