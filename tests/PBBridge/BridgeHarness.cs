using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using PBBridge;
using PBNamedPipe.H.Pipes;
using PBNamedPipe.Model;
using PelleMex;
using SmartFoxServer;

namespace Tests.PBBridge
{
    /// <summary>
    /// A server stand-in on a free loopback port, a lobby pipe server standing in for the lobby app,
    /// and the bridge started on both through PBBridgeApplication.Init. Room and pipe names are new
    /// for each harness, since the bridge's managers are process-wide.
    /// </summary>
    internal sealed class BridgeHarness : IDisposable
    {
        private static int _counter;
        private readonly string _roomsFile = Path.GetTempFileName();

        public BridgeHarness()
        {
            var id = $"{Environment.ProcessId}_{Interlocked.Increment(ref _counter)}";
            Table = $"BT{id}";
            TourneyLobby = $"BTL{id}";
            LobbyPipeName = $"bridge_test_lobby_{id}";
            // No run or test may ping public addresses: the network monitor pings this machine.
            Environment.SetEnvironmentVariable("PELLEMEX_PING_TARGETS", "127.0.0.1");
            File.WriteAllText(_roomsFile, $"{{\"rooms\": {{\"{Table}\": {{}}, \"{TourneyLobby}\": {{}}}}}}");
            Server = new StandInServer(0, _roomsFile);
            Server.RequestReceived += (user, request) => Requests.Enqueue(request);
            Server.Start();

            Lobby = new PipeServer(LobbyPipeName);
            Lobby.MessageReceived += (_, args) => LobbyMessages.Enqueue(args.Message);
            Lobby.Start();
            PBBridgeApplication.Init("alice", "token-1", "session-1", LobbyPipeName, Address);
            WaitUntil(() => Lobby.IsConnected && Joins().Contains("Lobby"), "bridge on lobby pipe and main lobby joined");
        }

        public string Table { get; }
        public string TourneyLobby { get; }
        public string LobbyPipeName { get; }
        public StandInServer Server { get; }
        public PipeServer Lobby { get; }
        public string Address => $"127.0.0.1:{Server.Port}";
        public ConcurrentQueue<JObject> Requests { get; } = new ConcurrentQueue<JObject>();
        public ConcurrentQueue<PipeMessage> LobbyMessages { get; } = new ConcurrentQueue<PipeMessage>();

        public List<string> Joins() => Requests.Where(r => (string)r["t"] == "join").Select(r => (string)r["room"]).ToList();

        public JObject WaitForExtensionRequest(string cmd)
        {
            JObject found = null;
            WaitUntil(() => (found = Requests.FirstOrDefault(r => (string)r["t"] == "ext" && (string)r["cmd"] == cmd)) != null, "server request " + cmd);
            return found;
        }

        public void SendFromLobby(string eventName, Dictionary<string, object> data)
        {
            Lobby.Write(new PipeMessage { EventName = eventName, Data = data });
        }

        /// <summary>
        /// The first lobby message of that event (and bridge event_type, if given) not yet taken.
        /// </summary>
        public Dictionary<string, object> WaitForLobby(string eventName, string eventType = null, int timeoutMs = 10000)
        {
            PipeMessage found = null;
            WaitUntil(() =>
            {
                found = LobbyMessages.FirstOrDefault(m => m.EventName == eventName &&
                    (eventType == null || (m.Data as Dictionary<string, object>)?["event_type"] as string == eventType));
                return found != null;
            }, "lobby message " + eventName + " " + eventType, timeoutMs);
            return found.Data as Dictionary<string, object>;
        }

        /// <summary>The lobby's open_table data for a room on this harness's server.</summary>
        public Dictionary<string, object> OpenTableData(string room, int lobbyId = 3) => new()
        {
            { "serverIp", Address }, { "roomName", room }, { "tableSize", 6 }, { "theme", "default" }, { "lobbyId", lobbyId },
        };

        /// <summary>The lobby opens the harness's table, and a pipe client playing the table connects to the pipe the bridge reported.</summary>
        public (PipeClient Client, ConcurrentQueue<PipeMessage> Received) OpenTable()
        {
            SendFromLobby("open_table", OpenTableData(Table));
            return ConnectTable((string)JObject.Parse((string)WaitForLobby("receive_from_bridge", "table_pipe_server_started")["data"])["pipeName"]);
        }

        /// <summary>
        /// A pipe client playing the table: it connects to the pipe the bridge reported, announces
        /// itself as the table client does, and waits for the bridge to join the table's room.
        /// </summary>
        public (PipeClient Client, ConcurrentQueue<PipeMessage> Received) ConnectTable(string pipeName)
        {
            var received = new ConcurrentQueue<PipeMessage>();
            var client = new PipeClient(pipeName);
            client.MessageReceived += (_, args) => received.Enqueue(args.Message);
            client.Start();
            WaitUntil(() => client.IsConnected, "table client connected");
            client.Write(new PipeMessage
            {
                EventName = "send_to_bridge",
                Data = new Dictionary<string, object> { { "event_type", "table_initialized" }, { "data", "" } },
            });
            // The bridge joins the table's room once it has read that message on its side of the
            // pipe, so from here on it can also write down the pipe.
            WaitUntil(() => Joins().Contains(Table), "the bridge joining the table's room");
            return (client, received);
        }

        public static void WaitUntil(Func<bool> condition, string what, int timeoutMs = 10000) =>
            Tests.PelleMex.ConnectorHarness.WaitUntil(condition, what, timeoutMs);

        public void Dispose()
        {
            TableManager.Instance.QuitAllTables();
            LobbyPipeManager.Instance.StopPipeClient();
            Lobby.StopAsync().Wait();
            Tests.PelleMex.ConnectorHarness.StopConnector(Address);
            Server.Dispose();
            File.Delete(_roomsFile);
        }
    }
}
