/*
 * Wraps one connected TCP socket as a session: it sends whole messages under a lock and shuts the
 * socket down exactly once. A receive loop elsewhere keeps its half-assembled message in
 * ReceiveData, and Release disposes that message. Release then raises Released. The socket is
 * exposed through SAEAOrEndPoint so that the receive loop reads from the same socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Socket.Core;

namespace Socket.Client
{
	/// <summary>
	/// 客户端会话: 一条已连上的 TCP 连接
	/// </summary>
	public class ClientSession : ISession
	{
		/// <summary>
		/// Serialises writes so the bytes of two messages never interleave, and also guards the
		/// released flag so Release waits for a send already in progress.
		/// </summary>
		private readonly object sendLock = new object();
		private System.Net.Sockets.Socket socket;
		private bool released;

		public ClientSession(System.Net.Sockets.Socket socket)
		{
			this.socket = socket;
			UserToken = new UserToken();
			SessionId = GetSessionId();
			IPEndPoint ep = socket.RemoteEndPoint as IPEndPoint;
			// A socket without an IP endpoint gets an empty RemoteIp rather than null.
			RemoteIp = ep != null ? ep.Address.ToString() : string.Empty;
			RemoteEndPoint = socket.RemoteEndPoint != null ? socket.RemoteEndPoint.ToString() : string.Empty;
		}

		public event EventHandler Released;

		public string SessionId { get; private set; }
		public UserToken UserToken { get; private set; }
		public object SAEAOrEndPoint
		{
			get { return socket; }
		}
		public string RemoteIp { get; private set; }
		public string RemoteEndPoint { get; private set; }
		public IReceiveInfo ReceiveData { get; set; }

		public bool IsConnected
		{
			get { return !released && socket != null && socket.Connected; }
		}

		public bool Send(IMessage command)
		{
			if (!IsConnected)
			{
				return false;
			}
			byte[] bytes = command.GetSendBytes();
			try
			{
				lock (sendLock)
				{
					int sent = 0;
					// Socket.Send may write fewer bytes than asked, so it loops from the current
					// offset until the whole frame is out.
					while (sent < bytes.Length)
					{
						sent += socket.Send(bytes, sent, bytes.Length - sent, SocketFlags.None);
					}
				}
				return true;
			}
			catch (SocketException)
			{
				return false;
			}
			catch (ObjectDisposedException)
			{
				return false;
			}
		}

		public void Release()
		{
			lock (sendLock)
			{
				// A second Release returns here, so shutdown, close and the Released event happen
				// only once.
				if (released)
				{
					return;
				}
				released = true;
			}
			try
			{
				socket.Shutdown(SocketShutdown.Both);
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			socket.Close();
			// Drops any partly received message along with its stream.
			InitReceive();
			EventHandler handler = Released;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		public string GetSessionId()
		{
			// The "N" format gives 32 hex digits without hyphens.
			return Guid.NewGuid().ToString("N");
		}

		public void InitReceive()
		{
			if (ReceiveData != null)
			{
				ReceiveData.Dispose();
			}
			ReceiveData = null;
		}

		public void Dispose()
		{
			Release();
		}
	}
}
