// Stand-in for the game's server: one client connection, framed as the client frames it
// (Socket.Client.PackageCommand / Message).
using System;
using System.Collections.Generic;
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

    /// <summary>
    /// One client connection on the server's side: the client's own session (sending, release),
    /// with the server's receive loop that answers each request.
    /// </summary>
    public class ServerSession : ClientSession
    {
        private readonly System.Net.Sockets.Socket socket;
        private readonly RequestHandler handler;
        private readonly PackageCommand package;

        public ServerSession(System.Net.Sockets.Socket socket, RequestHandler handler) : base(socket)
        {
            this.socket = socket;
            this.handler = handler;
            package = new PackageCommand(new ServerConfig());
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
            handler.Closed(this);
            Console.WriteLine("client disconnected: " + RemoteEndPoint);
        }
    }
}
