/*
 * Gives each connector test a StandInServer on a loopback port, loaded with a rooms file written
 * to a temp path. It records two streams as they arrive: requests the server receives and
 * callbacks the connector raises. Tests call Connect, then poll with WaitUntil or WaitForCallback
 * until the expected entry appears. Room names get a prefix per harness because
 * WSConnectionManager is a process-wide singleton. Dispose stops the connector first, then the
 * server, and then deletes the file.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using NorneVel;
using NorneVel.Models;
using PelleMex;
using Sfs2X.Core;
using SmartFoxServer;

namespace Tests.PelleMex
{
    /// <summary>
    /// A server stand-in on a free loopback port plus a record of what 008's connector callback and
    /// the server received. Disposing tears the connector down and stops the server.
    /// </summary>
    internal sealed class ConnectorHarness : IDisposable
    {
        /// <summary>
        /// Every "#" becomes this harness's prefix. T1 carries room variables and one seated user,
        /// while T2 and T3 are empty. GameRoomProperties and userThemeSettings are JSON nested as
        /// strings, and the tests read configId 7 and avatar 5 back from them.
        /// </summary>
        private const string RoomsJson = @"{
  ""rooms"": { ""#T1"": { ""variables"": { ""GameRoomProperties"": ""{\""configId\"":7}"", ""DealButton"": true }, ""users"": [""bob""] }, ""#T2"": {}, ""#T3"": {} },
  ""users"": { ""bob"": { ""userThemeSettings"": ""{\""avatarImage\"":5}"" } }
}";

        /// <summary>
        /// Incremented with Interlocked so harnesses built on parallel threads still get distinct
        /// prefixes, h1-, h2- and so on.
        /// </summary>
        private static int _instances;
        private readonly string roomsFile = Path.GetTempFileName();
        // The connection manager keeps rooms per name for the whole process: each harness has its own names.
        private readonly string roomPrefix = $"h{Interlocked.Increment(ref _instances)}-";

        public ConnectorHarness()
        {
            NorneVelApplication.Instance.SetDomainConfig("", "");
            NorneVelApplication.Instance.SetTlsDomains(Array.Empty<string>());
            // For the first harness, "#T1" becomes "h1-T1".
            File.WriteAllText(roomsFile, RoomsJson.Replace("#", roomPrefix));
            // Port 0 lets the system pick a free port, and Address reads the chosen port back from
            // Server.Port.
            Server = new StandInServer(0, roomsFile);
            // The event fires on the server's threads, so a concurrent queue lets tests read it
            // while it fills.
            Server.RequestReceived += (user, request) => Requests.Enqueue(request);
            Server.Start();
        }

        public StandInServer Server { get; }

        public string Address => $"127.0.0.1:{Server.Port}";

        public ConcurrentQueue<JObject> Requests { get; } = new ConcurrentQueue<JObject>();

        public ConcurrentQueue<(string Room, string Type, BaseEvent Evt, int? Code)> Callbacks { get; } =
            new ConcurrentQueue<(string, string, BaseEvent, int?)>();

        /// <summary>
        /// Has the shape of the connector callback; extraMessage is dropped and only room, type,
        /// event and error code are kept.
        /// </summary>
        public void Callback(ConnectionParams connectionParams, string messageType, BaseEvent evt, string extraMessage = null, int? errorCode = null)
        {
            Callbacks.Enqueue((connectionParams.RoomName, messageType, evt, errorCode));
        }

        /// <summary>This harness's name for the room T1, T2 or T3 (the Lobby keeps its name).</summary>
        public string Room(string name) => name == "Lobby" ? name : roomPrefix + name;

        public void Connect(string room)
        {
            WSConnectionManager.Instance.CreateConnector("alice", "token-1", "session-1", new ConnectionParams(Address, Room(room)), Callback);
        }

        public List<JObject> RequestsOf(string kind) => Requests.Where(r => (string)r["t"] == kind).ToList();

        /// <summary>
        /// Strips the prefix so tests can compare plain names: "h2-T1" becomes "T1", and Lobby
        /// never had a prefix.
        /// </summary>
        public List<string> Joins() => RequestsOf("join").Select(r => ((string)r["room"]).Replace(roomPrefix, "")).ToList();

        /// <summary>
        /// skip picks the n-th match in arrival order. With skip 1, the call waits for a second
        /// event of the same type, such as the join after a reconnect.
        /// </summary>
        public (string Room, string Type, BaseEvent Evt, int? Code) WaitForCallback(string type, string room = null, int skip = 0)
        {
            (string, string, BaseEvent, int?) found = default;
            WaitUntil(() =>
            {
                // The room name goes through Room(), so callers pass plain names like "T1".
                var matches = Callbacks.Where(c => c.Type == type && (room == null || c.Room == Room(room))).ToList();
                if (matches.Count <= skip) return false;
                found = matches[skip];
                return true;
            }, $"callback {type} {room}");
            return found;
        }

        /// <summary>
        /// Polls every 20 ms and throws TimeoutException naming what after timeoutMs, which
        /// defaults to 10 s. A condition that is already true returns without sleeping.
        /// </summary>
        public static void WaitUntil(Func<bool> condition, string what, int timeoutMs = 10000)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline) throw new TimeoutException("Timed out waiting for " + what);
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Stops the connector of that address for good: no reconnect, timers or listeners left.
        /// </summary>
        public static void StopConnector(string address)
        {
            // Only an SfsBaseConnector is stopped; if the address has no connector, the method
            // does nothing.
            if (WSConnectionManager.Instance.GetConnector(address) is SfsBaseConnector connector)
            {
                // Reconnect, listeners and both timers are removed before the disconnect, so
                // nothing left running acts on it.
                connector.CancelReconnect();
                connector.RemoveAllListeners();
                connector.DisposePingPongDropTimer();
                connector.DisposeTimerForNetworkMonitor();
                connector.DisconnectConnector();
            }
        }

        public void Dispose()
        {
            StopConnector(Address);
            // Removes the address from the manager's process-wide set of failed addresses so that
            // it does not carry over into other tests.
            WSConnectionManager.RemoveFromAddressesFailedAfterAuthRetry(Address);
            Server.Dispose();
            File.Delete(roomsFile);
        }
    }
}
