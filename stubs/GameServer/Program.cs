// Stand-in for the game's server: listens on 127.0.0.1 at the port given on the command line and
// answers the client's requests from a small in-memory player per account; with an http port, also
// serves the game configuration and resource updates (ResourceHttp) from a resource folder.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port) || port <= 0 || port > 65535)
            {
                Console.Error.WriteLine("usage: GameServer <port> [<http port> [<resource folder>]]");
                return 2;
            }
            if (args.Length > 2)
            {
                ConfigTable.Folder = args[2];
            }
            int httpPort;
            if (args.Length > 1 && int.TryParse(args[1], out httpPort))
            {
                string resources = ConfigTable.Folder;
                new ResourceHttp(resources, httpPort, port).Start();
                Console.WriteLine("GameServer http on 127.0.0.1:" + httpPort + " from " + resources);
            }

            PlayerStore store = new PlayerStore();
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("GameServer listening on 127.0.0.1:" + port);

            while (true)
            {
                System.Net.Sockets.Socket socket = listener.AcceptSocket();
                ServerSession session = new ServerSession(socket, new RequestHandler(store));
                Thread thread = new Thread(session.Run);
                thread.IsBackground = true;
                thread.Start();
            }
        }
    }
}
