/*
 * Runs one TCP connection to a server. Setup must come first and StartConnect second. StartConnect
 * connects, starts a background receive thread and an optional heartbeat timer for that session,
 * and raises Connected on the caller's thread. The receive thread feeds raw reads to
 * PackageCommand and passes each finished message to Dispatch, so Received and HeartbeatReceived
 * fire on that thread. Teardown, whether from the peer, bad data or DisConnect, goes through
 * OnDisConnected, which runs only once per session.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using Socket.Core;
using Socket.Core.Configuration;
using Socket.Core.Model;

namespace Socket.Client
{
	/// <summary>
	/// TCP 客户端: 连上后在后台线程接收, 按 PackageCommand 拆包, 心跳之外的消息发 Received 事件;
	/// 按配置的间隔发心跳(方法码 HeartbeatCode, 空数据体). 事件在网络线程上触发.
	/// 收到不合格式的数据时断开连接.
	/// </summary>
	public class SocketClient : IClient
	{
		private ClientConfig config;
		private ClientSession session;
		private Thread receiveThread;
		private Timer heartbeatTimer;
		/// <summary>
		/// Set to 0 on connect and to 1 on the first teardown, through Interlocked, so the flag
		/// also works across threads.
		/// </summary>
		private int disconnected;

		public event EventHandler<ReceivedArgs> Received;
		public event EventHandler<SessionArgs> Connected;
		public event EventHandler<SessionArgs> DisConnected;
		public event EventHandler<HeartbeatReceivedArgs> HeartbeatReceived;

		public bool IsConnected
		{
			get { return session != null && session.IsConnected; }
		}

		public ISession ServerSession
		{
			get { return session; }
		}

		public IPackageCommand PackageCommand { get; private set; }

		public void Setup(ClientConfig config)
		{
			this.config = config;
			PackageCommand = new PackageCommand(config);
		}

		public bool StartConnect()
		{
			if (config == null)
			{
				throw new InvalidOperationException("Setup must run before StartConnect");
			}
			if (IsConnected)
			{
				return true;
			}

			System.Net.Sockets.Socket socket = new System.Net.Sockets.Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			socket.NoDelay = true;
			try
			{
				// Wait takes the timeout in milliseconds. When it expires, the socket is closed
				// and the method reports failure.
				if (!socket.ConnectAsync(config.Ip, config.Port).Wait(config.ConnectTimeout) || !socket.Connected)
				{
					socket.Close();
					return false;
				}
			}
			catch (AggregateException)
			{
				socket.Close();
				return false;
			}
			catch (SocketException)
			{
				socket.Close();
				return false;
			}

			session = new ClientSession(socket);
			disconnected = 0;
			receiveThread = new Thread(ReceiveLoop);
			receiveThread.IsBackground = true;
			receiveThread.Name = "SocketClient.Receive";
			// The thread gets its own session as state, so it keeps working on that session even
			// if the field is replaced later.
			receiveThread.Start(session);
			if (config.HeartbeatInterval > 0)
			{
				// The first heartbeat goes out one interval after connecting.
				heartbeatTimer = new Timer(SendHeartbeat, session, config.HeartbeatInterval, config.HeartbeatInterval);
			}

			EventHandler<SessionArgs> handler = Connected;
			if (handler != null)
			{
				handler(this, new SessionArgs(session));
			}
			return true;
		}

		public void DisConnect()
		{
			ClientSession s = session;
			if (s == null)
			{
				return;
			}
			OnDisConnected(s);
		}

		/// <summary>
		/// 发送一条消息
		/// </summary>
		public bool Send(int methodCode, byte[] body)
		{
			ClientSession s = session;
			if (s == null)
			{
				return false;
			}
			// Uses the configured compression, while heartbeats below always go out uncompressed
			// with an empty body.
			return s.Send(new Message(methodCode, body, config.Compression));
		}

		private void SendHeartbeat(object state)
		{
			ClientSession s = state as ClientSession;
			if (s != null && s.IsConnected)
			{
				s.Send(new Message(config.HeartbeatCode, new byte[0]));
			}
		}

		private void ReceiveLoop(object state)
		{
			ClientSession s = (ClientSession)state;
			System.Net.Sockets.Socket socket = (System.Net.Sockets.Socket)s.SAEAOrEndPoint;
			byte[] buffer = new byte[config.BufferSize];
			try
			{
				while (true)
				{
					int n = socket.Receive(buffer, 0, buffer.Length, SocketFlags.None);
					// A read of 0 bytes means the peer closed the connection.
					if (n <= 0)
					{
						break;
					}
					// The buffer is reused on the next read, so PartPackageCommand copies what it
					// needs into ReceiveInfo before returning.
					List<IReceiveInfo> infos = PackageCommand.PartPackageCommand(s, buffer, 0, n);
					foreach (IReceiveInfo info in infos)
					{
						Dispatch(s, info);
					}
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			catch (ClientException e)
			{
				// Malformed data is logged, and the connection is then dropped below.
				Console.Error.WriteLine("SocketClient: " + e.Type + ": " + e.Message);
			}
			// Also reached when DisConnect closes the socket under a blocked Receive; the flag
			// check in OnDisConnected then stops a second teardown.
			OnDisConnected(s);
		}

		private void Dispatch(ClientSession s, IReceiveInfo info)
		{
			// The message's stream is disposed once the handlers return; Received handlers get a
			// copied byte array, so they are unaffected.
			using (info)
			{
				if (info.IsHeartbeat)
				{
					EventHandler<HeartbeatReceivedArgs> hb = HeartbeatReceived;
					if (hb != null)
					{
						hb(this, new HeartbeatReceivedArgs(s, info.ReceiveTime));
					}
					return;
				}
				EventHandler<ReceivedArgs> handler = Received;
				if (handler != null)
				{
					handler(this, new ReceivedArgs(s, info.MethodCode, ((ReceiveInfo)info).GetBody()));
				}
			}
		}

		private void OnDisConnected(ClientSession s)
		{
			// Returns for a session that is no longer current, or when teardown already ran, so
			// the DisConnected event fires once.
			if (s != session || Interlocked.Exchange(ref disconnected, 1) == 1)
			{
				return;
			}
			if (heartbeatTimer != null)
			{
				heartbeatTimer.Dispose();
				heartbeatTimer = null;
			}
			s.Release();
			EventHandler<SessionArgs> handler = DisConnected;
			if (handler != null)
			{
				handler(this, new SessionArgs(s));
			}
		}
	}
}
