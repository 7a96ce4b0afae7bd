/*
 * Gives the tests a real game server process and a game driven over the network. GameServerProcess
 * starts the server build as a child dotnet process on free loopback ports. It waits for the
 * server to report listening, then keeps draining its output until Dispose kills it. NetRun runs
 * the game to the login screen and runs frames against a real-time deadline. It logs in with the
 * login screen's three queries in order: connect, account, then server time. The tests use these
 * for the player data and the login flow, and they feed frames straight to the packet reader or
 * from a bare listener to check partial and broken frames.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Socket.Client;
using Socket.Core.Error;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The game server stand-in as a child process on a free 127.0.0.1 port.
	/// </summary>
	public sealed class GameServerProcess : IDisposable
	{
		/// <summary>
		/// Owned by this instance; Dispose kills it if it is still running and then releases it.
		/// </summary>
		private readonly Process process;

		public int Port { get; private set; }

		// with http, the server's http port (0 without)
		public int HttpPort { get; private set; }

		/// <summary>
		/// If the server's first output does not report listening, the test fails through
		/// Assert.Fail after the process is killed.
		/// </summary>
		public GameServerProcess(bool http = false)
		{
			Port = FreePort();
			HttpPort = http ? FreePort() : 0;

			string dll = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory,
				"../../../../../stubs/GameServer/bin/Debug/net10.0/GameServer.dll"));
			// The arguments are the quoted dll path, the port and, only with http, the http port.
			ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + Port + (http ? " " + HttpPort : ""));
			info.RedirectStandardOutput = true;
			info.UseShellExecute = false;
			process = Process.Start(info);
			string line = process.StandardOutput.ReadLine();
			// With http one more line is read, so the second output line is the one that must
			// contain listening; a null means the process closed its output first.
			if (http && line != null)
			{
				line = process.StandardOutput.ReadLine();
			}
			if (line == null || !line.Contains("listening"))
			{
				// Disposed before failing so the child process is not left running after the
				// failed test.
				Dispose();
				Assert.Fail("server did not start: " + line);
			}
			// the server's log is read on and dropped, so that it never blocks on a full pipe
			Thread drain = new Thread(() => { while (process.StandardOutput.ReadLine() != null) { } });
			// A background thread does not keep the test host alive after the tests end.
			drain.IsBackground = true;
			drain.Start();
		}

		private static int FreePort()
		{
			// Binding port 0 lets the operating system pick a free port, which is read back and
			// released for the server to bind.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public void Dispose()
		{
			// Waiting for exit after Kill makes sure the process has ended before its handle is
			// disposed.
			if (!process.HasExited)
			{
				process.Kill();
				process.WaitForExit();
			}
			process.Dispose();
		}
	}

	/// <summary>
	/// Starting to the login, running frames while the network works, and logging in as the login
	/// screen does.
	/// </summary>
	public static class NetRun
	{
		/// <summary>
		/// Starts the game as a player whose resources are up to date (the update flow's version file
		/// is in the data folder) and runs it to the login, where the config tables have loaded.
		/// </summary>
		public static void StartToLogin()
		{
			GameRun.Start();
			// Written after Start but before any frame runs, so the file is in place when the
			// frames begin.
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "ResVersion"), "1");
			Assert.True(GameRun.FramesUntil(() => GameRun.State is Cymevel.Mercenary2.Main.Internal.LJMSLogin, 300));
		}

		/// <summary>
		/// Runs frames (with real time passing, for the network) until the condition holds.
		/// </summary>
		public static bool FramesUntil(Func<bool> condition, double seconds = 10)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			// The condition is checked before each frame, so a condition that is already true
			// returns at once without running a frame. The 5 ms sleep lets network threads make
			// progress between frames, so 10 seconds allow at most about 2000 frames.
			while (!condition())
			{
				if (DateTime.UtcNow > end)
				{
					return false;
				}
				GameRun.Frames(1);
				Thread.Sleep(5);
			}
			return true;
		}

		public static T Query<T>(int dataId, LJDtQueryParam param) where T : LJData
		{
			LJData answer = null;
			// Refresh is set on the caller's own parameter object before it is sent.
			param.Refresh = true;
			LJGame.Instance.SendMessage(LJGame.Instance, MsgTarget.Data, new LJMsgDtQuery(dataId, d => answer = d, param));
			// A missing answer fails with the parameter type's name, and an answer of another type
			// fails at the type check below.
			Assert.True(FramesUntil(() => answer != null), "no answer to " + param.GetType().Name);
			return Assert.IsAssignableFrom<T>(answer);
		}

		/// <summary>
		/// Connects and logs in through the login data, as the login screen does.
		/// </summary>
		public static LJDtLogin Login(GameServerProcess server, string account)
		{
			LJDtLogin.QPConnectState connect = new LJDtLogin.QPConnectState();
			connect.ServerIp = "127.0.0.1";
			connect.ServerPort = server.Port;
			connect.ServerId = 1;
			LJDtLogin login = Query<LJDtLogin>(LJDataGlobal.IdDtLogin, connect);
			// Each step waits for its own answer and asserts it before the next, so a failed
			// connect stops the login there.
			Assert.Equal(ConnectStateEnum.Connected, login.ConnectState);

			LJDtLogin.QPLoginResult credentials = new LJDtLogin.QPLoginResult();
			credentials.Account = account;
			credentials.Password = "secret";
			// A non-empty CharId is taken as a successful account login.
			Assert.False(string.IsNullOrEmpty(Query<LJDtLogin>(LJDataGlobal.IdDtLogin, credentials).CharId));

			LJDtLogin.QPCheckServerTime time = new LJDtLogin.QPCheckServerTime();
			time.ClientTime = DateTime.Now.Ticks;
			// A zero server time is taken as no time answer.
			Assert.NotEqual(0, Query<LJDtLogin>(LJDataGlobal.IdDtLogin, time).ServerTime);
			// The answer to the connect query is what is returned.
			return login;
		}
	}

	public class NetTests
	{
		[Fact]
		public void ANewAccountLogsInWithoutANameAndIsRenamedThroughThePlayerData()
		{
			NetRun.StartToLogin();
			using (GameServerProcess server = new GameServerProcess())
			{
				NetRun.Login(server, "first-" + Guid.NewGuid().ToString("N"));

				LJDtPlayerMe me = NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.QPBase());
				Assert.Equal(string.Empty, me.Name);
				Assert.Equal(1, me.Level);
				Assert.False(me.virtualBattleSwitch);

				List<LJDtOperationParam> changes = null;
				DataChangeHandler onChange = (d, p) => changes = p;
				// The handler is added before the rename is sent, so the server's answer is seen
				// as a change.
				LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, onChange));
				LJDtPlayer.OPCharRename rename = new LJDtPlayer.OPCharRename();
				rename.Name = "Aldric";
				LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, rename));
				// The rename goes to the server, so frames run until the change arrives.
				Assert.True(NetRun.FramesUntil(() => changes != null));
				// Removed before the asserts, so the handler does not stay registered if one of
				// them fails.
				LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, onChange));

				Assert.Equal("Aldric", Assert.IsType<LJDtPlayer.OPCharRenameRes>(Assert.Single(changes)).Res.NewName);
				// me was fetched before the rename, so its new name shows that the held player
				// data is changed in place.
				Assert.Equal("Aldric", me.Name);
			}
		}

		[Fact]
		public void TheServerAnswersEachQueryOfTheLoginFlow()
		{
			NetRun.StartToLogin();
			using (GameServerProcess server = new GameServerProcess())
			{
				NetRun.Login(server, "flow-" + Guid.NewGuid().ToString("N"));
				// Each query waits for its answer, so the queries reach the server one at a time
				// in this order.
				NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.QPBase());
				NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.QPHero());
				NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayerMe.QPBag());
				NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayerMe.QPChatInfo());
				NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayerMe.QPPlunderMaterialBag());
				LJDtPlayerMe me = NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayerMe.QPPVEMap());
				Assert.NotNull(me.PVEMaps);
			}
		}

		[Fact]
		public void AShortFrameWaitsForItsRestAndABrokenHeadThrows()
		{
			PackageCommand package = new PackageCommand(new Socket.Core.Configuration.ClientConfig());
			using System.Net.Sockets.Socket socket = new System.Net.Sockets.Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			ClientSession session = new ClientSession(socket);
			byte[] frame = new Message(200001, new byte[] { 1, 2, 3, 4, 5 }).GetSendBytes();

			// The frame is fed in three slices: bytes 0 to 3, then everything up to the last byte,
			// then the last byte. Only the final slice completes it, yielding one message with
			// code 200001 and the 5-byte body.
			Assert.Empty(package.PartPackageCommand(session, frame, 0, 4));
			Assert.Empty(package.PartPackageCommand(session, frame, 4, frame.Length - 5));
			Socket.Core.IReceiveInfo info = Assert.Single(package.PartPackageCommand(session, frame, frame.Length - 1, 1));
			Assert.Equal(200001, info.MethodCode);
			Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, ((ReceiveInfo)info).GetBody());

			// A copy, so the valid frame stays unchanged.
			byte[] broken = (byte[])frame.Clone();
			broken[7] = 0x80; // negative body length
			Assert.Throws<ClientException>(() => package.PartPackageCommand(session, broken, 0, broken.Length));
		}

		[Fact]
		public void ABrokenFrameFromTheServerDisconnectsTheNetManager()
		{
			GameRun.Start();
			// Port 0 gives a free port, and this listener takes the server's side of the
			// connection.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				LJDtLogin.QPConnectState connect = new LJDtLogin.QPConnectState();
				connect.ServerIp = "127.0.0.1";
				connect.ServerPort = ((IPEndPoint)listener.LocalEndpoint).Port;
				// The connect query reports Connected here, before the listener has accepted the
				// socket.
				LJDtLogin login = NetRun.Query<LJDtLogin>(LJDataGlobal.IdDtLogin, connect);
				Assert.Equal(ConnectStateEnum.Connected, login.ConnectState);
				Cymevel.Mercenary2.Data.Net.LJNetManager netMgr = login.netMgr;

				// The pending connection is accepted only now, so that bytes can be sent straight
				// from the server side.
				using (System.Net.Sockets.Socket peer = listener.AcceptSocket())
				{
					// The network manager must reject these bytes and drop to Disconnected within
					// the default 10 seconds.
					peer.Send(new byte[] { 1, 0, 0, 0, 0xff, 0xff, 0xff, 0xff, 0, 0 });
					Assert.True(NetRun.FramesUntil(() => netMgr.state == Cymevel.Mercenary2.Data.Net.LJNetManager.StateEnum.Disconnected));
				}
			}
			finally
			{
				// Stopped in finally so the port is released even when an assertion fails.
				listener.Stop();
			}
		}
	}
}
