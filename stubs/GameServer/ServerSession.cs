// Stand-in for the game's server: one client connection, framed as the client frames it
// (Socket.Client.PackageCommand / Message).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Socket.Client;
using Socket.Core;
using Socket.Core.Configuration;

namespace GameServer
{
    /// <summary>
    /// Server side configuration: the same framing limits as the client's.
    /// </summary>
    public class ServerConfig : ConfigAbstract
    {
    }

    public class ServerSession : ISession
    {
        private readonly object sendLock = new object();
        private readonly System.Net.Sockets.Socket socket;
        private readonly RequestHandler handler;
        private readonly PackageCommand package;
        private bool released;

        public ServerSession(System.Net.Sockets.Socket socket, RequestHandler handler)
        {
            this.socket = socket;
            this.handler = handler;
            package = new PackageCommand(new ServerConfig());
            UserToken = new UserToken();
            SessionId = GetSessionId();
            IPEndPoint ep = socket.RemoteEndPoint as IPEndPoint;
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
            get { return !released && socket.Connected; }
        }

        public void Run()
        {
            Console.WriteLine("client connected: " + RemoteEndPoint);
            byte[] buffer = new byte[8192];
            try
            {
                while (true)
                {
                    int n = socket.Receive(buffer);
                    if (n <= 0)
                    {
                        break;
                    }
                    List<IReceiveInfo> infos = package.PartPackageCommand(this, buffer, 0, n);
                    foreach (IReceiveInfo info in infos)
                    {
                        using (info)
                        {
                            byte[] body = ((ReceiveInfo)info).GetBody();
                            foreach (Reply reply in handler.Handle(this, info.MethodCode, body))
                            {
                                Send(new Message(reply.Code, reply.Body));
                            }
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
            catch (ClientException e)
            {
                Console.WriteLine("broken frame from " + RemoteEndPoint + ": " + e.Message);
            }
            Release();
            Console.WriteLine("client disconnected: " + RemoteEndPoint);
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
            socket.Close();
            InitReceive();
            EventHandler h = Released;
            if (h != null)
            {
                h(this, EventArgs.Empty);
            }
        }

        public string GetSessionId()
        {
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
