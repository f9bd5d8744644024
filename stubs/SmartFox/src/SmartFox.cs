// Stand-in for the SmartFox client library (Sfs2X): the SmartFox client. It talks to the server
// stand-in (stubs/SmartFoxServer) and dispatches events to listeners on the engine's "in" thread
// (the way callers run it: ThreadSafeMode = false).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Sfs2X.Bitswarm;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
    public class SmartFox
    {
        private readonly BitSwarmClient bitSwarm;
        private readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
        private readonly SFSRoomManager roomManager = new SFSRoomManager();
        private readonly SFSUserManager userManager = new SFSUserManager();
        private readonly object lagLock = new object();
        private readonly Queue<long> lagValues = new Queue<long>();
        private Timer lagTimer;
        private int lagQueueSize;
        private long pingSentAt = -1;

        public SmartFox()
        {
            bitSwarm = new BitSwarmClient(this);
        }

        public Logger Logger { get; } = new Logger();

        /// <summary>
        /// Stored but never read in this stub: events are dispatched at once on whatever thread
        /// calls Dispatch, unlike Sfs2X, which with ThreadSafeMode true queues them until
        /// ProcessEvents is called.
        /// </summary>
        public bool ThreadSafeMode { get; set; }

        public bool IsConnected => bitSwarm.Connected;

        public Room LastJoinedRoom { get; set; }

        public IRoomManager RoomManager => roomManager;

        public IUserManager UserManager => userManager;

        internal ConfigData Config { get; private set; }

        public ISocketClient GetSocketEngine()
        {
            return bitSwarm;
        }

        public Room GetRoomByName(string name)
        {
            return roomManager.GetRoomByName(name);
        }

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            lock (listeners)
            {
                if (!listeners.TryGetValue(eventType, out var list)) listeners[eventType] = list = new List<EventListenerDelegate>();
                list.Add(listener);
            }
        }

        public void RemoveEventListener(string eventType, EventListenerDelegate listener)
        {
            lock (listeners)
            {
                if (listeners.TryGetValue(eventType, out var list)) list.Remove(listener);
            }
        }

        public void RemoveAllEventListeners()
        {
            lock (listeners) listeners.Clear();
        }

        public void Connect(ConfigData cfg)
        {
            Config = cfg;
            Logger.Log(LogLevel.INFO, $"Connecting to {cfg.Host}:{cfg.Port}");
            bitSwarm.Connect(cfg.Host, cfg.Port);
        }

        public void Disconnect()
        {
            bitSwarm.Disconnect();
        }

        public void KillConnection()
        {
            bitSwarm.Kill();
        }

        public void Send(IRequest request)
        {
            if (!IsConnected)
            {
                Logger.Log(LogLevel.WARN, $"Not connected: {request.GetType().Name} not sent");
                return;
            }
            bitSwarm.Send(((BaseRequest)request).Build(this));
        }

        /// <summary>Pings the server every <paramref name="interval"/> seconds; PING_PONG carries the mean of the last <paramref name="queueSize"/> round trips in ms.</summary>
        public void EnableLagMonitor(bool enabled, int interval, int queueSize)
        {
            lock (lagLock)
            {
                lagTimer?.Dispose();
                lagTimer = null;
                lagValues.Clear();
                pingSentAt = -1;
                if (!enabled) return;
                lagQueueSize = Math.Max(1, queueSize);
                var period = TimeSpan.FromSeconds(Math.Max(1, interval));
                lagTimer = new Timer(_ => SendPing(), null, period, period);
            }
        }

        private void SendPing()
        {
            if (!IsConnected) return;
            lock (lagLock) pingSentAt = Stopwatch.GetTimestamp();
            bitSwarm.Send(new JObject { ["t"] = "ping" });
        }

        internal void Dispatch(string type, Dictionary<string, object> parameters)
        {
            EventListenerDelegate[] targets;
            lock (listeners)
            {
                if (!listeners.TryGetValue(type, out var list) || list.Count == 0) return;
                targets = list.ToArray();
            }
            var evt = new SFSEvent(type, parameters);
            foreach (var listener in targets)
            {
                try
                {
                    listener(evt);
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevel.ERROR, $"Listener for {type} failed: {ex}");
                }
            }
        }

        internal void HandleConnection(bool success, string errorMessage)
        {
            var parameters = new Dictionary<string, object> { { "success", success } };
            if (!success) parameters["errorMessage"] = errorMessage;
            Dispatch(SFSEvent.CONNECTION, parameters);
        }

        internal void HandleConnectionLost(string reason)
        {
            EnableLagMonitor(false, 0, 0);
            roomManager.Clear();
            userManager.Clear();
            LastJoinedRoom = null;
            Dispatch(SFSEvent.CONNECTION_LOST, new Dictionary<string, object> { { "reason", reason } });
        }

        internal void HandleMessage(JObject message)
        {
            try
            {
                HandleServerMessage(message);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.ERROR, $"Bad message from server {message}: {ex.Message}");
            }
        }

        private void HandleServerMessage(JObject message)
        {
            switch ((string)message["t"])
            {
                case "login":
                    var me = new SFSUser((string)message["user"], true, SFSVariable.FromJson(message["vars"] as JObject));
                    userManager.Add(me);
                    Dispatch(SFSEvent.LOGIN, new Dictionary<string, object>
                    {
                        { "user", me },
                        { "data", SFSObject.FromJson(message["params"] as JObject) }
                    });
                    break;
                case "login_error":
                    Dispatch(SFSEvent.LOGIN_ERROR, ErrorParams(message));
                    break;
                case "logout":
                    roomManager.Clear();
                    userManager.Clear();
                    LastJoinedRoom = null;
                    Dispatch(SFSEvent.LOGOUT, new Dictionary<string, object>());
                    break;
                case "join":
                    var roomJson = (JObject)message["room"];
                    var room = new SFSRoom((string)roomJson["name"], SFSVariable.FromJson(roomJson["vars"] as JObject));
                    foreach (var userJson in (message["users"] as JArray ?? new JArray()).OfType<JObject>())
                    {
                        var name = (string)userJson["name"];
                        var user = (SFSUser)userManager.GetUserByName(name) is { IsItMe: true } self
                            ? self
                            : new SFSUser(name, false, SFSVariable.FromJson(userJson["vars"] as JObject));
                        userManager.Add(user);
                        room.Users.Add(user);
                    }
                    roomManager.Add(room);
                    LastJoinedRoom = room;
                    Dispatch(SFSEvent.ROOM_JOIN, new Dictionary<string, object> { { "room", room } });
                    break;
                case "join_error":
                    Dispatch(SFSEvent.ROOM_JOIN_ERROR, ErrorParams(message));
                    break;
                case "user_exit":
                    var exitRoom = roomManager.GetRoomByName((string)message["room"]) as SFSRoom
                                   ?? new SFSRoom((string)message["room"], new Dictionary<string, SFSVariable>());
                    var exitUser = exitRoom.Users.FirstOrDefault(u => u.Name == (string)message["user"])
                                   ?? userManager.GetUserByName((string)message["user"]) as SFSUser
                                   ?? new SFSUser((string)message["user"], false, new Dictionary<string, SFSVariable>());
                    exitRoom.Users.Remove(exitUser);
                    if (exitUser.IsItMe)
                    {
                        roomManager.Remove(exitRoom.Name);
                        if (LastJoinedRoom?.Name == exitRoom.Name) LastJoinedRoom = null;
                    }
                    Dispatch(SFSEvent.USER_EXIT_ROOM, new Dictionary<string, object> { { "user", exitUser }, { "room", exitRoom } });
                    break;
                case "pong":
                    HandlePong();
                    break;
                case "ext":
                    var parameters = new Dictionary<string, object>
                    {
                        { "cmd", (string)message["cmd"] },
                        { "params", SFSObject.FromJson(message["params"] as JObject) }
                    };
                    var sourceRoom = GetRoomByName((string)message["room"]);
                    if (sourceRoom != null) parameters["room"] = sourceRoom;
                    Dispatch(SFSEvent.EXTENSION_RESPONSE, parameters);
                    break;
                default:
                    Logger.Log(LogLevel.WARN, "Unknown message from server: " + message);
                    break;
            }
        }

        private void HandlePong()
        {
            int lagValue;
            lock (lagLock)
            {
                if (pingSentAt < 0 || lagTimer == null) return;
                lagValues.Enqueue((long)Stopwatch.GetElapsedTime(pingSentAt).TotalMilliseconds);
                pingSentAt = -1;
                while (lagValues.Count > lagQueueSize) lagValues.Dequeue();
                lagValue = (int)Math.Round(lagValues.Average());
            }
            Dispatch(SFSEvent.PING_PONG, new Dictionary<string, object> { { "lagValue", lagValue } });
        }

        private static Dictionary<string, object> ErrorParams(JObject message)
        {
            return new Dictionary<string, object>
            {
                { "errorMessage", (string)message["message"] },
                { "errorCode", (int?)message["code"] ?? 0 }
            };
        }
    }
}
