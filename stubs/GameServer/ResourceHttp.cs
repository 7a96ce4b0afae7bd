// Stand-in for the game's download server (the game configuration and the resource update files),
// served over http on 127.0.0.1 from a resource folder laid out as the project's src/Resources.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using SharpCompress.Compressors.LZMA;

namespace GameServer
{
    /// <summary>
    /// GET /GameConfig.txt: the game configuration of the resource folder, its addresses naming
    /// this server (the http root and the socket port). GET /&lt;name&gt;.bundle: a packet folder
    /// (e.g. Build/3/Primary_Config) as a zip of its files, LZMA-packed as the client unpacks it
    /// (5 property bytes, the 8-byte little-endian unpacked length, the LZMA stream); a text file
    /// (ResUpdateList.txt, ResVersion.txt) as is. Any other file of the folder as is; else 404.
    /// POST to the configuration's LogUrl: a client's crash report (form field "exception"),
    /// written to the console. POST to its CaldaLioSwitchCodeConfirmUrl: a switch code to confirm.
    /// POST to its CaldaLioIdentifyServerUrl: the game server that a platform account plays on.
    /// </summary>
    public sealed class ResourceHttp
    {
        public const string ConfigName = "GameConfig.txt";
        public const string BundleExtension = ".bundle";

        private readonly string root;
        private readonly int httpPort;
        private readonly int socketPort;
        private readonly HttpListener listener = new HttpListener();

        public ResourceHttp(string root, int httpPort, int socketPort)
        {
            this.root = Path.GetFullPath(root);
            this.httpPort = httpPort;
            this.socketPort = socketPort;
            listener.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
        }

        public void Start()
        {
            listener.Start();
            Thread thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Start();
        }

        private void Run()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                if (context.Request.HttpMethod == "POST")
                {
                    byte[] confirmed = ConfirmSwitchCode(context.Request) ?? IdentifyServer(context.Request);
                    if (confirmed != null)
                    {
                        response.OutputStream.Write(confirmed, 0, confirmed.Length);
                        return;
                    }
                    response.StatusCode = Report(context.Request) ? 200 : 404;
                    return;
                }
                byte[] body = Find(Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
                if (body == null)
                {
                    response.StatusCode = 404;
                }
                else
                {
                    response.ContentLength64 = body.Length;
                    response.OutputStream.Write(body, 0, body.Length);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("http " + context.Request.Url + ": " + e.Message);
                response.StatusCode = 500;
            }
            finally
            {
                response.Close();
            }
        }

        /// <summary>
        /// The answer to a path under the http root; null when there is none.
        /// </summary>
        public byte[] Find(string path)
        {
            string full = Path.GetFullPath(Path.Combine(root, path));
            if (!full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            {
                return null;
            }
            if (string.Equals(path, ConfigName, StringComparison.OrdinalIgnoreCase) && File.Exists(full))
            {
                return Encoding.UTF8.GetBytes(Config(File.ReadAllText(full)));
            }
            if (full.EndsWith(BundleExtension, StringComparison.OrdinalIgnoreCase))
            {
                string name = full.Substring(0, full.Length - BundleExtension.Length);
                if (Directory.Exists(name))
                {
                    return Pack(Zip(name));
                }
                if (File.Exists(name + ".txt"))
                {
                    return File.ReadAllBytes(name + ".txt");
                }
                return null;
            }
            return File.Exists(full) ? File.ReadAllBytes(full) : null;
        }

        /// <summary>
        /// Takes a crash report posted to the path of the configuration's LogUrl.
        /// </summary>
        private bool Report(HttpListenerRequest request)
        {
            string config = Path.Combine(root, ConfigName);
            if (!File.Exists(config))
            {
                return false;
            }
            JsonObject urls = JsonNode.Parse(File.ReadAllText(config))["GameUrls"] as JsonObject;
            Uri logUrl;
            if (urls == null || urls["LogUrl"] == null
                || !Uri.TryCreate(urls["LogUrl"].GetValue<string>(), UriKind.Absolute, out logUrl)
                || logUrl.AbsolutePath != request.Url.AbsolutePath)
            {
                return false;
            }
            string form;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                form = reader.ReadToEnd();
            }
            foreach (string field in form.Split('&'))
            {
                if (field.StartsWith("exception=", StringComparison.Ordinal))
                {
                    Console.WriteLine("client crash report: " + WebUtility.UrlDecode(field.Substring("exception=".Length)));
                }
            }
            return true;
        }

        /// <summary>
        /// The account server's part: a switch code posted (form field "code") to the path of the
        /// configuration's CaldaLioSwitchCodeConfirmUrl is confirmed with errorcode 1, the code's
        /// switch info (content, as JSON) and this game server's address, while a player has it;
        /// else errorcode 0. Null for a post to another path.
        /// </summary>
        private byte[] ConfirmSwitchCode(HttpListenerRequest request)
        {
            string config = Path.Combine(root, ConfigName);
            JsonObject json = File.Exists(config) ? JsonNode.Parse(File.ReadAllText(config)).AsObject() : null;
            Uri confirmUrl;
            if (json == null || json["CaldaLioSwitchCodeConfirmUrl"] == null
                || !Uri.TryCreate(json["CaldaLioSwitchCodeConfirmUrl"].GetValue<string>(), UriKind.Absolute, out confirmUrl)
                || confirmUrl.AbsolutePath != request.Url.AbsolutePath)
            {
                return null;
            }
            string code = null;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                foreach (string field in reader.ReadToEnd().Split('&'))
                {
                    if (field.StartsWith("code=", StringComparison.Ordinal))
                    {
                        code = WebUtility.UrlDecode(field.Substring("code=".Length));
                    }
                }
            }
            JsonObject answer = new JsonObject();
            Player player = RequestHandler.FindSwitchCode(code);
            if (player == null)
            {
                answer["errorcode"] = "0";
            }
            else
            {
                JsonObject info = new JsonObject();
                info["UserId"] = long.Parse(player.CharId);
                info["ServerId"] = json["GameServerInfos"][0]["GameServerId"].GetValue<int>();
                info["Code"] = code;
                answer["errorcode"] = "1";
                answer["content"] = info.ToJsonString();
                answer["serverip"] = "127.0.0.1";
                answer["serverport"] = socketPort.ToString();
            }
            return Encoding.UTF8.GetBytes(answer.ToJsonString());
        }

        /// <summary>
        /// The identity server's part: a post (form fields "token", "pt") to the path of the
        /// configuration's CaldaLioIdentifyServerUrl is answered with the server that the account
        /// plays on, the configuration's first game server at this machine's socket port. Null for a
        /// post to another path.
        /// </summary>
        private byte[] IdentifyServer(HttpListenerRequest request)
        {
            string config = Path.Combine(root, ConfigName);
            JsonObject json = File.Exists(config) ? JsonNode.Parse(File.ReadAllText(config)).AsObject() : null;
            Uri identifyUrl;
            if (json == null || json["CaldaLioIdentifyServerUrl"] == null
                || !Uri.TryCreate(json["CaldaLioIdentifyServerUrl"].GetValue<string>(), UriKind.Absolute, out identifyUrl)
                || identifyUrl.AbsolutePath != request.Url.AbsolutePath)
            {
                return null;
            }
            JsonNode server = json["GameServerInfos"][0];
            JsonObject info = new JsonObject();
            info["ServerId"] = server["GameServerId"].GetValue<int>();
            info["ServerIp"] = "127.0.0.1";
            info["Port"] = socketPort;
            info["ServerName"] = server["GameServerName"].GetValue<string>();
            info["ServerState"] = server["Status"].GetValue<int>();
            JsonObject answer = new JsonObject();
            answer["ServerInfos"] = info;
            return Encoding.UTF8.GetBytes(answer.ToJsonString());
        }

        /// <summary>
        /// The configuration with each address of it at this server: the http addresses keep
        /// their paths, the game servers are this machine at the socket port.
        /// </summary>
        private string Config(string json)
        {
            JsonObject config = JsonNode.Parse(json).AsObject();
            JsonObject urls = config["GameUrls"] as JsonObject;
            if (urls != null)
            {
                foreach (string key in urls.Select(pair => pair.Key).ToList())
                {
                    urls[key] = Here(urls[key]);
                }
            }
            foreach (string key in new[] { "NoticeUrl", "CaldaLioIdentifyServerUrl", "CaldaLioSwitchCodeConfirmUrl" })
            {
                if (config[key] != null)
                {
                    config[key] = Here(config[key]);
                }
            }
            JsonArray servers = config["GameServerInfos"] as JsonArray;
            if (servers != null)
            {
                foreach (JsonNode node in servers)
                {
                    JsonObject server = node as JsonObject;
                    if (server == null)
                    {
                        continue;
                    }
                    server["GameServerIp"] = "127.0.0.1";
                    server["Port"] = socketPort;
                    server["BulltinServerUrl"] = Here(server["BulltinServerUrl"]);
                }
            }
            return config.ToJsonString();
        }

        private JsonNode Here(JsonNode value)
        {
            Uri uri;
            string text = value == null ? null : value.GetValue<string>();
            if (string.IsNullOrEmpty(text) || !Uri.TryCreate(text, UriKind.Absolute, out uri))
            {
                return value == null ? null : JsonValue.Create(text);
            }
            return JsonValue.Create("http://127.0.0.1:" + httpPort + uri.PathAndQuery);
        }

        /// <summary>
        /// A zip of the folder's files, each entry named by its path inside the folder.
        /// </summary>
        private static byte[] Zip(string folder)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                {
                    string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
                    Array.Sort(files, StringComparer.Ordinal);
                    foreach (string file in files)
                    {
                        string entry = Path.GetRelativePath(folder, file).Replace('\\', '/');
                        zip.CreateEntryFromFile(file, entry);
                    }
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// 5 LZMA property bytes, the unpacked length as 8 little-endian bytes, then the stream.
        /// </summary>
        private static byte[] Pack(byte[] data)
        {
            using (MemoryStream packed = new MemoryStream())
            {
                byte[] properties;
                using (MemoryStream stream = new MemoryStream())
                {
                    using (LzmaStream lzma = new LzmaStream(new LzmaEncoderProperties(), false, stream))
                    {
                        properties = lzma.Properties;
                        lzma.Write(data, 0, data.Length);
                    }
                    packed.Write(properties, 0, 5);
                    packed.Write(BitConverter.GetBytes((long)data.Length), 0, 8);
                    byte[] body = stream.ToArray();
                    packed.Write(body, 0, body.Length);
                }
                return packed.ToArray();
            }
        }
    }
}
