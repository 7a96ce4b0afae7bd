using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Main.Internal;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The start's update flow (GetInfomation, CheckVersion, CheckResource, DownLoadRes) against the
	/// game server stand-in, started on free ports of the test's own; the client finds it through
	/// the environment setting GAME_CONFIG_URL (the device address of the game configuration).
	/// </summary>
	public class ResourceUpdateTests : IDisposable
	{
		const string Tips = "Camera/LJUIPanelConnectLoading/";
		Process server;
		string resources;

		public void Dispose()
		{
			StopServer();
			Environment.SetEnvironmentVariable("GAME_CONFIG_URL", null);
			if (resources != null)
			{
				Directory.Delete(resources, true);
			}
		}

		[Fact]
		public void TheStartUpdatesAndReachesLoginAgainstTheServer()
		{
			StartServer(FreePort());
			GameRun.Start(editor: false);

			Assert.True(Until(() => GameRun.State is LJMSLogin, 600));
			// Nothing changed on the server: the version of the resource folder is recorded.
			Assert.Equal("1", File.ReadAllText(Path.Combine(Application.persistentDataPath, "ResVersion")));
		}

		[Fact]
		public void AChangedPacketIsDownloadedUnpackedAndItsVersionRecorded()
		{
			resources = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			string packet = Path.Combine(resources, "Build", "3", "Primary_Config");
			Directory.CreateDirectory(packet);
			string source = Path.Combine(AppContext.BaseDirectory, "Resources");
			File.Copy(Path.Combine(source, "GameConfig.txt"), Path.Combine(resources, "GameConfig.txt"));
			File.WriteAllText(Path.Combine(resources, "ResUpdateList.txt"),
				File.ReadAllText(Path.Combine(source, "ResUpdateList.txt")).Replace("Version\t1", "Version\t2")
					.Replace("3\tBuild/3/Primary_Config\t1\t1", "3\tBuild/3/Primary_Config\t1\t2"));
			string[] table = File.ReadAllLines(Path.Combine(source, "Build/3/Primary_Config/1001.txt"));
			table[0] = "Changed on the server.";
			File.WriteAllLines(Path.Combine(packet, "1001.txt"), table);
			StartServer(FreePort(), resources);
			GameRun.Start(editor: false);

			// The packet must finish before login: the update panel's OK button shows when it has.
			Transform root = null;
			Assert.True(Until(() => (root = UIRoot()) != null
				&& root.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIButtonOk").gameObject.activeSelf
				&& LJGame.Instance.ResUpdateManager.UpdateState == UpdateResState.enum_UpdateRes_Done, 600));
			Assert.IsType<LJMSCheckVersion>(GameRun.State);
			UICamera.Notify(root.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIButtonOk").gameObject, "OnClick", null);
			Assert.True(Until(() => GameRun.State is LJMSLogin, 60));

			// The packet is unpacked where the game's resources are read: the table is the new one.
			string loaded = null;
			LJGame.Instance.SendMessage(this, Cymevel.Mercenary2.Message.MsgTarget.Resource,
				new Cymevel.Mercenary2.Message.LJMsgResLoad(1001, (obj, name) => loaded = obj as string));
			Assert.True(Until(() => loaded != null, 30));
			Assert.StartsWith("Changed on the server.", loaded);
			Assert.Contains("3\tBuild/3/Primary_Config\t1\t2", File.ReadAllText(Path.Combine(Application.persistentDataPath, "ResUpdateList")));
		}

		[Fact]
		public void WithoutTheServerTheRetryPromptShowsAfterFiveSecondsAndRetryAsksAgain()
		{
			int port = FreePort();
			Environment.SetEnvironmentVariable("GAME_CONFIG_URL", "http://127.0.0.1:" + port + "/GameConfig.txt");
			GameRun.Start(editor: false);
			Assert.True(Until(() => GameRun.State is LJMSGetInfomation, 120));

			Transform retry = UIRoot().Find(Tips + "LJUITips1");
			Transform connecting = UIRoot().Find(Tips + "LJUITips2");
			GameRun.Frames(140);
			Assert.False(retry.gameObject.activeSelf);
			Assert.True(connecting.gameObject.activeSelf);
			GameRun.Frames(15);
			Assert.True(retry.gameObject.activeSelf);
			Assert.False(connecting.gameObject.activeSelf);
			Assert.Equal(EGetInformation.Error, LJGame.Instance.GetInformationState);

			// The prompt stays until retry; retrying asks the (now running) server again.
			StartServer(port);
			GameRun.Frames(300);
			Assert.IsType<LJMSGetInfomation>(GameRun.State);
			UICamera.Notify(retry.Find("LJUIButtonConnect").gameObject, "OnClick", null);
			Assert.False(retry.gameObject.activeSelf);
			Assert.True(Until(() => GameRun.State is LJMSCheckVersion, 300));
		}

		static Transform UIRoot()
		{
			GameObject go = GameObject.Find("UI Root");
			return go == null ? null : go.transform;
		}

		/// <summary>
		/// Runs frames, each given a little real time for the downloads, until the condition holds.
		/// </summary>
		static bool Until(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
				{
					return true;
				}
				GameRun.Frames(1);
				Thread.Sleep(10);
			}
			return condition();
		}

		static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		/// <summary>
		/// Starts the server stand-in (socket on a free port, http on the given one, resources from
		/// the given folder, else its own copy of the project's) and points the client at it.
		/// </summary>
		void StartServer(int httpPort, string resources = null)
		{
			string dll = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/GameServer/bin/Debug/net10.0/GameServer.dll"));
			ProcessStartInfo info = new ProcessStartInfo("dotnet");
			info.ArgumentList.Add(dll);
			info.ArgumentList.Add(FreePort().ToString());
			info.ArgumentList.Add(httpPort.ToString());
			if (resources != null)
			{
				info.ArgumentList.Add(resources);
			}
			info.RedirectStandardOutput = true;
			server = Process.Start(info);
			string line;
			while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("GameServer listening"))
			{
			}
			Environment.SetEnvironmentVariable("GAME_CONFIG_URL", "http://127.0.0.1:" + httpPort + "/GameConfig.txt");
		}

		void StopServer()
		{
			if (server != null && !server.HasExited)
			{
				server.Kill();
				server.WaitForExit();
			}
		}
	}
}
