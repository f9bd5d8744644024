// Stand-in for the game server (a SmartFox server): answers connect, login, join/leave room, ping and
// logout from the Sfs2X stand-in over loopback TCP (one JSON object per line), prints every request,
// and sends what the operator types (see HandleLine). No game logic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SmartFoxServer
{
    public sealed class StandInServer : IDisposable
    {
        public const int AlreadyInRoomCode = 19;
        public const int NoSuchRoomCode = 20;
        public const int NotLoggedInCode = 21;

        private readonly TcpListener listener;
        private readonly Dictionary<string, JObject> roomVariables = new Dictionary<string, JObject>();
        private readonly Dictionary<string, List<string>> roomOccupants = new Dictionary<string, List<string>>();
        private readonly Dictionary<string, JObject> userVariables = new Dictionary<string, JObject>();
        private readonly List<Session> sessions = new List<Session>();
        private readonly Queue<JObject> nextLoginReplies = new Queue<JObject>();
        private readonly Dictionary<string, Queue<JObject>> nextJoinReplies = new Dictionary<string, Queue<JObject>>();
        private readonly object gate = new object();
        private volatile bool stopped;

        /// <param name="port">Loopback port, 0 for any free one.</param>
        /// <param name="roomsFile">Optional JSON: {"rooms": {"T1": {"variables": {..}, "users": ["bob"]}}, "users": {"bob": {..}}}.</param>
        public StandInServer(int port, string roomsFile = null)
        {
            roomVariables["Lobby"] = new JObject();
            if (roomsFile != null) LoadRooms(JObject.Parse(File.ReadAllText(roomsFile)));
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>Each printed line (requests received, replies to operator lines).</summary>
        public event Action<string> Output;

        /// <summary>Each request: the session's user name (null before login) and the request.</summary>
        public event Action<string, JObject> RequestReceived;

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public void Start()
        {
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "server accept" }.Start();
        }

        public void Dispose()
        {
            stopped = true;
            listener.Stop();
            foreach (var session in Snapshot()) session.Close();
        }

        /// <summary>
        /// One operator line:
        ///   &lt;cmd&gt; [room=&lt;name&gt;] [hand=&lt;id&gt;] [bytes] [&lt;json&gt;]  extension response (data = the JSON; "bytes" sends it as a byte array)
        ///   !login_error &lt;code&gt; &lt;message&gt;           the next login is refused with that code
        ///   !login_hold                               the next login gets no reply
        ///   !join_error &lt;room&gt; &lt;code&gt; &lt;message&gt;     the next join of that room is refused
        ///   !kick &lt;reasonId&gt;                         every client is told the reason id and dropped
        ///   !drop                                     every connection is closed without a reason
        /// </summary>
        public void HandleLine(string line)
        {
            line = line?.Trim();
            if (string.IsNullOrEmpty(line) || line.StartsWith("#")) return;
            try
            {
                var word = line.Split(' ', 2)[0];
                var rest = line.Length > word.Length ? line.Substring(word.Length).Trim() : "";
                switch (word)
                {
                    case "!login_error":
                    {
                        var parts = rest.Split(' ', 2);
                        lock (gate) nextLoginReplies.Enqueue(Error("login_error", int.Parse(parts[0]), parts.Length > 1 ? parts[1] : ""));
                        Print($"next login will be refused with code {parts[0]}");
                        break;
                    }
                    case "!login_hold":
                        lock (gate) nextLoginReplies.Enqueue(new JObject { ["t"] = "hold" });
                        Print("next login will get no reply");
                        break;
                    case "!join_error":
                    {
                        var parts = rest.Split(' ', 3);
                        lock (gate)
                        {
                            if (!nextJoinReplies.TryGetValue(parts[0], out var queue)) nextJoinReplies[parts[0]] = queue = new Queue<JObject>();
                            queue.Enqueue(Error("join_error", int.Parse(parts[1]), parts.Length > 2 ? parts[2] : ""));
                        }
                        Print($"next join of {parts[0]} will be refused with code {parts[1]}");
                        break;
                    }
                    case "!kick":
                        foreach (var session in Snapshot())
                        {
                            session.Send(new JObject { ["t"] = "dc", ["reason"] = int.Parse(rest) });
                            session.Close();
                        }
                        Print($"kicked every client (reason id {rest})");
                        break;
                    case "!drop":
                        foreach (var session in Snapshot()) session.Close();
                        Print("dropped every connection");
                        break;
                    default:
                        SendExtensionResponse(word, rest);
                        break;
                }
            }
            catch (Exception ex)
            {
                Print($"bad line '{line}': {ex.Message}");
            }
        }

        private void SendExtensionResponse(string cmd, string rest)
        {
            string room = null, hand = null;
            var bytes = false;
            while (rest.Length > 0 && !rest.StartsWith("{") && !rest.StartsWith("["))
            {
                var option = rest.Split(' ', 2)[0];
                rest = rest.Substring(option.Length).Trim();
                if (option.StartsWith("room=")) room = option.Substring(5);
                else if (option.StartsWith("hand=")) hand = option.Substring(5);
                else if (option == "bytes") bytes = true;
                else throw new FormatException("unknown option " + option);
            }
            var json = rest.Length == 0 ? "{}" : JToken.Parse(rest).ToString(Formatting.None);
            var parameters = new JObject
            {
                ["data"] = bytes ? new JObject { ["$bytes"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(json)) } : json
            };
            if (hand != null) parameters["gameHandId"] = hand;
            var message = new JObject { ["t"] = "ext", ["cmd"] = cmd, ["room"] = room, ["params"] = parameters };
            var targets = Snapshot().Where(s => s.User != null && (room == null || s.Rooms.Contains(room))).ToList();
            foreach (var session in targets) session.Send(message);
            Print($"sent {cmd}{(room == null ? "" : " to room " + room)} to {targets.Count} client(s)");
        }

        private void LoadRooms(JObject config)
        {
            foreach (var room in (config["rooms"] as JObject ?? new JObject()).Properties())
            {
                roomVariables[room.Name] = room.Value["variables"] as JObject ?? new JObject();
                roomOccupants[room.Name] = (room.Value["users"] as JArray ?? new JArray()).Select(u => (string)u).ToList();
            }
            foreach (var user in (config["users"] as JObject ?? new JObject()).Properties())
            {
                userVariables[user.Name] = user.Value as JObject ?? new JObject();
            }
        }

        private void AcceptLoop()
        {
            while (!stopped)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                var session = new Session(client);
                lock (gate) sessions.Add(session);
                Print($"{session.Remote} connected");
                new Thread(() => ReadLoop(session)) { IsBackground = true, Name = "server session" }.Start();
            }
        }

        private void ReadLoop(Session session)
        {
            try
            {
                using var reader = new StreamReader(session.Stream, new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0) continue;
                    var request = JObject.Parse(line);
                    Print($"< {session.Remote} ({session.User ?? "-"}) {line}");
                    RequestReceived?.Invoke(session.User, request);
                    Handle(session, request);
                }
            }
            catch (Exception)
            {
                // closed
            }
            session.Close();
            lock (gate)
            {
                sessions.Remove(session);
                foreach (var room in session.Rooms.ToList()) ExitRoom(session, room);
            }
            Print($"{session.Remote} ({session.User ?? "-"}) disconnected");
        }

        private void Handle(Session session, JObject request)
        {
            switch ((string)request["t"])
            {
                case "ping":
                    session.Send(new JObject { ["t"] = "pong" });
                    break;
                case "login":
                    JObject reply;
                    lock (gate) reply = nextLoginReplies.Count > 0 ? nextLoginReplies.Dequeue() : null;
                    if (reply?["t"]?.ToString() == "hold") return;
                    if (reply == null)
                    {
                        var user = (string)request["user"];
                        session.User = user;
                        reply = new JObject { ["t"] = "login", ["user"] = user, ["vars"] = UserVariables(user), ["params"] = new JObject() };
                    }
                    session.Send(reply);
                    break;
                case "logout":
                    lock (gate) foreach (var room in session.Rooms.ToList()) ExitRoom(session, room);
                    session.User = null;
                    session.Send(new JObject { ["t"] = "logout" });
                    break;
                case "join":
                    session.Send(Join(session, (string)request["room"]));
                    break;
                case "leave":
                    lock (gate)
                    {
                        var room = (string)request["room"];
                        if (room != null && session.Rooms.Contains(room)) ExitRoom(session, room);
                    }
                    break;
                case "ext":
                    // Printed above; the stand-in plays no game, so nothing is answered.
                    break;
            }
        }

        private JObject Join(Session session, string room)
        {
            lock (gate)
            {
                if (session.User == null) return Error("join_error", NotLoggedInCode, "Not logged in");
                if (room != null && nextJoinReplies.TryGetValue(room, out var queue) && queue.Count > 0) return queue.Dequeue();
                if (room == null || !roomVariables.ContainsKey(room)) return Error("join_error", NoSuchRoomCode, $"Room {room} does not exist");
                if (session.Rooms.Contains(room)) return Error("join_error", AlreadyInRoomCode, $"Already joined in room {room}");
                // The session stays in every room it joined before, unlike SmartFoxServer, which
                // by default makes the user leave the previously joined room when a new room is
                // joined.
                session.Rooms.Add(room);
                var users = new JArray();
                var names = roomOccupants.TryGetValue(room, out var occupants) ? occupants.ToList() : new List<string>();
                names.AddRange(sessions.Where(s => s.Rooms.Contains(room)).Select(s => s.User));
                foreach (var name in names.Distinct()) users.Add(new JObject { ["name"] = name, ["vars"] = UserVariables(name) });
                return new JObject
                {
                    ["t"] = "join",
                    ["room"] = new JObject { ["name"] = room, ["vars"] = roomVariables[room] },
                    ["users"] = users
                };
            }
        }

        private void ExitRoom(Session session, string room)
        {
            var exit = new JObject { ["t"] = "user_exit", ["room"] = room, ["user"] = session.User };
            foreach (var other in sessions.Where(s => s.Rooms.Contains(room))) other.Send(exit);
            session.Rooms.Remove(room);
        }

        private JObject UserVariables(string user)
        {
            return user != null && userVariables.TryGetValue(user, out var variables) ? variables : new JObject();
        }

        private static JObject Error(string kind, int code, string message)
        {
            return new JObject { ["t"] = kind, ["code"] = code, ["message"] = message };
        }

        private List<Session> Snapshot()
        {
            lock (gate) return sessions.ToList();
        }

        private void Print(string text)
        {
            Output?.Invoke(text);
        }

        private sealed class Session
        {
            private readonly TcpClient client;
            private readonly object writeLock = new object();

            public Session(TcpClient client)
            {
                this.client = client;
                client.NoDelay = true;
                Stream = client.GetStream();
                Remote = client.Client.RemoteEndPoint?.ToString();
            }

            public NetworkStream Stream { get; }
            public string Remote { get; }
            public string User { get; set; }
            public HashSet<string> Rooms { get; } = new HashSet<string>();

            public void Send(JObject message)
            {
                var bytes = Encoding.UTF8.GetBytes(message.ToString(Formatting.None) + "\n");
                try
                {
                    lock (writeLock) Stream.Write(bytes, 0, bytes.Length);
                }
                catch (Exception)
                {
                    Close();
                }
            }

            public void Close()
            {
                try { client.Client.Shutdown(SocketShutdown.Both); } catch { }
                try { client.Close(); } catch { }
            }
        }
    }
}
