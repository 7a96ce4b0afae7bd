/*
 * Owns one socket client at a time and moves everything that client reports onto the game thread.
 * The connect result, received messages, heartbeats and disconnects are queued as actions under
 * queueLock, and Update runs them in arrival order. Each Connect and Disconnect increments
 * connectSerial, so a connect result that finishes after a newer call is discarded and its socket
 * closed, and handlers ignore events whose sender is not the current client. Incoming codes are
 * mapped to response classes found by reflection, then deserialized and processed. SendRequest
 * serializes a request and may arm answerDeadline, which any message clears and Update enforces.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Cymevel.MercenarySoldier2.Protocols;
using Socket.Client;
using Socket.Core.Configuration;
using Socket.Core.Model;

namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// 网络管理器: 连接登陆时选的服务器, 请求按协议号发出, 收到的消息按协议号变成对应的 LJNetRes* 对象并处理.
    /// 网络线程只把事件排队, 连接结果, 消息和断线都在游戏线程的 Update 里处理.
    /// 服务器踢人(LJKickByManagerCmd)或通知断开(LJNotifyClientDisconnect)时, 处理完消息后断开连接.
    /// 请求带 fReConnect (秒) 时, 发出后这么久没有收到任何消息, 连接算作已断开.
    /// </summary>
    public class LJNetManager
    {
        public enum StateEnum
        {
            Disconnected,
            Connecting,
            Connected,
        }

        /// <summary>
        /// Code-to-type map that GetResponseTypes builds on first use; it is static and shared by
        /// all instances.
        /// </summary>
        private static Dictionary<int, Type> responseTypes;

        private readonly object queueLock = new object();
        private Queue<Action> events = new Queue<Action>();
        private SocketClient client;
        /// <summary>
        /// Incremented by every Connect and Disconnect; a pending connect compares the value it
        /// captured with this one to see whether it has been superseded.
        /// </summary>
        private int connectSerial = 0;
        // 等待回应的期限 (fReConnect), 收到任何消息即清除
        private DateTime? answerDeadline;

        public LJNetManager()
        {
            state = StateEnum.Disconnected;
        }

        public StateEnum state { get; private set; }

        /// <summary>
        /// Connects to the server; onConnected gets the result in a later Update on the game thread.
        /// An open connection is closed first.
        /// </summary>
        public void Connect(string ip, int port, Action<bool> onConnected)
        {
            // Closing first also increments connectSerial and clears the queue, so results and
            // messages of the previous connection are not delivered after this call.
            Disconnect();

            ClientConfig config = new ClientConfig();
            config.Ip = ip;
            config.Port = port;
            config.HeartbeatCode = (int)LJProtocolCode.LJHeartPackeage;

            SocketClient newClient = new SocketClient();
            newClient.Setup(config);
            // Handlers are attached and client is set before the connect thread starts, so the
            // sender checks accept the new socket's events from the start.
            newClient.Received += OnReceived;
            newClient.HeartbeatReceived += OnHeartbeatReceived;
            newClient.DisConnected += OnDisConnected;
            client = newClient;
            state = StateEnum.Connecting;
            int serial = ++connectSerial;

            // The blocking StartConnect runs on a pool thread; only the queued action below
            // touches state, and it runs on the game thread.
            Task.Run(delegate
            {
                bool ok;
                try
                {
                    ok = newClient.StartConnect();
                }
                catch (Exception e)
                {
                    Debug.LogWarning("LJNetManager: connect to " + ip + ":" + port + " failed: " + e.Message);
                    ok = false;
                }
                Enqueue(delegate
                {
                    // Example: Connect captures serial 3, then Disconnect makes it 4 before the
                    // attempt ends; the result sees 3 != 4, closes this socket and never calls
                    // onConnected.
                    if (serial != connectSerial)
                    {
                        // Disconnected or connected elsewhere meanwhile: this connection is not
                        // wanted any more.
                        newClient.DisConnect();
                        return;
                    }
                    // Both StartConnect's result and IsConnected must hold; otherwise, including
                    // after an exception, the state becomes Disconnected and onConnected receives
                    // false.
                    if (ok && newClient.IsConnected)
                    {
                        state = StateEnum.Connected;
                    }
                    else
                    {
                        state = StateEnum.Disconnected;
                        ok = false;
                    }
                    if (onConnected != null)
                    {
                        onConnected(ok);
                    }
                });
            });
        }

        /// <summary>
        /// Closes the connection; messages not yet processed are dropped.
        /// </summary>
        public void Disconnect()
        {
            SocketClient old = client;
            client = null;
            // Incrementing the serial invalidates a connect that is still in progress.
            connectSerial++;
            state = StateEnum.Disconnected;
            answerDeadline = null;
            if (old != null)
            {
                // Handlers are removed before DisConnect, so events the old socket raises
                // afterwards are not queued; the sender checks cover events already in flight.
                old.Received -= OnReceived;
                old.HeartbeatReceived -= OnHeartbeatReceived;
                old.DisConnected -= OnDisConnected;
                old.DisConnect();
            }
            lock (queueLock)
            {
                // Clearing under the lock drops any queued connect result, message or disconnect;
                // if Update is draining the queue, it stops at the now-empty queue.
                events.Clear();
            }
        }

        /// <summary>
        /// Sends request.ToMessage() under the request's code. A request while not connected is
        /// dropped with a warning.
        /// </summary>
        public void SendRequest(LJINetRequest request)
        {
            if (request == null)
            {
                return;
            }
            SocketClient c = client;
            // All three must hold: a client object, the Connected state set on the game thread,
            // and the socket's own IsConnected.
            if (c == null || state != StateEnum.Connected || !c.IsConnected)
            {
                Debug.LogWarning("LJNetManager: not connected, request " + request.ProtocolCode + " dropped");
                return;
            }
            LJClientSendProtocolBase message = request.ToMessage();
            byte[] body = JsonBody.Serialize(message);
            if (!c.Send((int)request.ProtocolCode, body))
            {
                Debug.LogWarning("LJNetManager: sending " + request.ProtocolCode + " failed");
                return;
            }
            // A deadline is armed only after a successful Send and only when fReConnect is above
            // 0.
            if (message != null && message.fReConnect > 0f)
            {
                DateTime deadline = DateTime.UtcNow.AddSeconds(message.fReConnect);
                // The earliest deadline is kept. Example: at t=0 a request with fReConnect 10 sets
                // t=10; at t=2 one with 5 gives t=7 and replaces it; a later one giving t=12 would
                // not.
                if (answerDeadline == null || deadline < answerDeadline.Value)
                {
                    answerDeadline = deadline;
                }
            }
        }

        /// <summary>
        /// Runs on the game thread each frame: handles the connect result, the messages received and
        /// the disconnect, in arrival order.
        /// </summary>
        public void Update()
        {
            while (true)
            {
                Action action;
                // The lock is held only while dequeuing, so the network thread can keep queueing
                // while an action runs, and an action may itself call Disconnect or Connect.
                lock (queueLock)
                {
                    if (events.Count == 0)
                    {
                        break;
                    }
                    action = events.Dequeue();
                }
                action();
            }

            // Checked after draining, so a message that arrived this frame clears the deadline
            // before it is tested.
            if (answerDeadline != null && DateTime.UtcNow > answerDeadline.Value)
            {
                answerDeadline = null;
                // If the state is not Connected, the expired deadline is simply discarded.
                if (state == StateEnum.Connected)
                {
                    Debug.LogWarning("LJNetManager: no answer from the server in time, connection lost");
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Builds the response object of a code from a message body; null for a code no response
        /// class answers.
        /// </summary>
        public static LJINetResponse CreateResponse(int code, byte[] body)
        {
            Type type;
            // An unknown code gives null; a body that fails to deserialize throws, and
            // HandleMessage catches that.
            if (!GetResponseTypes().TryGetValue(code, out type))
            {
                return null;
            }
            return (LJINetResponse)JsonBody.Deserialize(body, type);
        }

        private static Dictionary<int, Type> GetResponseTypes()
        {
            if (responseTypes != null)
            {
                return responseTypes;
            }
            Dictionary<int, Type> types = new Dictionary<int, Type>();
            List<Type> candidates = new List<Type>();
            foreach (Type t in typeof(LJNetManager).Assembly.GetTypes())
            {
                // Only concrete classes in this assembly that implement LJINetResponse and have a
                // public parameterless constructor can ever be matched.
                if (t.IsClass && !t.IsAbstract && typeof(LJINetResponse).IsAssignableFrom(t) &&
                    t.GetConstructor(Type.EmptyTypes) != null)
                {
                    candidates.Add(t);
                }
            }
            // Sorting by full name makes the outcome for two classes with the same code fixed: the
            // one that sorts first wins, and the other is logged and skipped.
            candidates.Sort(delegate(Type a, Type b) { return string.CompareOrdinal(a.FullName, b.FullName); });
            foreach (Type t in candidates)
            {
                // An instance is created only to read its ProtocolCode, so that getter must work
                // on a freshly constructed object.
                LJINetResponse res = (LJINetResponse)Activator.CreateInstance(t);
                int code = (int)res.ProtocolCode;
                if (types.ContainsKey(code))
                {
                    Debug.LogWarning("LJNetManager: " + t.Name + " and " + types[code].Name + " both answer " + res.ProtocolCode);
                    continue;
                }
                types[code] = t;
            }
            responseTypes = types;
            return types;
        }

        private void Enqueue(Action action)
        {
            lock (queueLock)
            {
                events.Enqueue(action);
            }
        }

        private void OnReceived(object sender, ReceivedArgs args)
        {
            // Runs on the network thread; events from a socket that is no longer current are
            // dropped.
            if (sender != client)
            {
                return;
            }
            int code = args.MethodCode;
            byte[] body = args.Body;
            // The code and body are read into locals now, so the queued action does not depend on
            // args later.
            Enqueue(delegate { HandleMessage(code, body); });
        }

        private void OnHeartbeatReceived(object sender, HeartbeatReceivedArgs args)
        {
            if (sender != client)
            {
                return;
            }
            // A heartbeat is handled as a message with a null body under the heartbeat code, so it
            // also clears answerDeadline.
            Enqueue(delegate { HandleMessage((int)LJProtocolCode.LJHeartPackeage, null); });
        }

        private void OnDisConnected(object sender, SessionArgs args)
        {
            if (sender != client)
            {
                return;
            }
            Enqueue(delegate
            {
                // Checked again on the game thread, because Disconnect or Connect may have
                // replaced client between queueing and running.
                if (sender == client)
                {
                    Debug.LogWarning("LJNetManager: disconnected from the server");
                    // Unlike Disconnect, this does not increment connectSerial or clear the queue,
                    // so messages queued before the disconnect still run.
                    client = null;
                    state = StateEnum.Disconnected;
                    answerDeadline = null;
                }
            });
        }

        private void HandleMessage(int code, byte[] body)
        {
            // Cleared before parsing, so even an unreadable or unmapped message counts as an
            // answer.
            answerDeadline = null;
            LJINetResponse res;
            try
            {
                res = CreateResponse(code, body);
            }
            catch (Exception e)
            {
                Debug.LogWarning("LJNetManager: message " + (LJProtocolCode)code + " unreadable: " + e.Message);
                return;
            }
            if (res == null)
            {
                Debug.LogWarning("LJNetManager: no response class for code " + (LJProtocolCode)code);
                return;
            }
            // Exceptions from ProcessMessage are not caught here; they leave Update, and the rest
            // of the queue waits for the next frame.
            res.ProcessMessage();

            // Disconnect comes after ProcessMessage, so the kick or notice is handled first; it
            // also drops any messages queued behind it.
            if (code == (int)LJProtocolCode.LJKickByManagerCmd || code == (int)LJProtocolCode.LJNotifyClientDisconnect)
            {
                Disconnect();
            }
        }
    }
}
