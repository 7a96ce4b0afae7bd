using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using Cymevel.MercenarySoldier2.Protocols;
using Socket.Client;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A second account beside the game, for jobs that need another player on the server: its own
	/// connection in the client's framing, logged in and named.
	/// </summary>
	public sealed class RawClient : IDisposable
	{
		private readonly System.Net.Sockets.Socket socket;
		private readonly List<KeyValuePair<int, byte[]>> received = new List<KeyValuePair<int, byte[]>>();

		public string CharId { get; private set; }

		public RawClient(int port, string account, string name)
		{
			socket = new System.Net.Sockets.Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			socket.Connect("127.0.0.1", port);
			Thread reader = new Thread(Read);
			reader.IsBackground = true;
			reader.Start();
			Send(LJProtocolCode.LJClientLoginCmd, new LJClientLoginProtocol { LoginKey = account });
			CharId = Receive<LJClientLoginResultProtocol>(LJProtocolCode.LJClientLoginResultCmd).CharId;
			Send(LJProtocolCode.LJCharRenameCmd, new LJCharRenameProtocol { Name = name });
			Receive<LJCharRenameResultProtocol>(LJProtocolCode.LJCharRenameResultCmd);
		}

		private void Read()
		{
			PackageCommand package = new PackageCommand(new Socket.Core.Configuration.ClientConfig());
			ClientSession session = new ClientSession(socket);
			byte[] buffer = new byte[8192];
			try
			{
				int n;
				while ((n = socket.Receive(buffer)) > 0)
				{
					foreach (Socket.Core.IReceiveInfo info in package.PartPackageCommand(session, buffer, 0, n))
					{
						lock (received)
						{
							received.Add(new KeyValuePair<int, byte[]>(info.MethodCode, ((ReceiveInfo)info).GetBody()));
						}
					}
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}

		/// <summary>
		/// Sends a request: a protocol class of the client's, written as the client writes it.
		/// </summary>
		public void Send(LJProtocolCode code, object body)
		{
			socket.Send(new Message((int)code, JsonBody.Serialize(body)).GetSendBytes());
		}

		/// <summary>
		/// The next reply or push of this code (waiting for it), read as the client reads it.
		/// </summary>
		public T Receive<T>(LJProtocolCode code, double seconds = 10)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			while (DateTime.UtcNow < end)
			{
				lock (received)
				{
					int i = received.FindIndex(r => r.Key == (int)code);
					if (i >= 0)
					{
						byte[] body = received[i].Value;
						received.RemoveAt(i);
						return (T)JsonBody.Deserialize(body, typeof(T));
					}
				}
				Thread.Sleep(10);
			}
			Assert.Fail("no " + code + " for the second account");
			return default(T);
		}

		public void Dispose()
		{
			socket.Close();
		}
	}
}
