/*
 * Checks two parts of the pipe layer: how PipeMessageFormatter turns message JSON back into data,
 * and that LobbyPipeManager keeps a message sent before any lobby pipe server listens. The second
 * test drives the process-wide LobbyPipeManager singleton, so it stops that client in finally. Its
 * pipe name carries the process id so that test runs in separate processes do not share a pipe.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using NorneVel.Models;
using PBBridge;
using PBNamedPipe.H.Pipes;
using PBNamedPipe.H.Pipes.Messaging;
using PBNamedPipe.Model;
using Xunit;

namespace Tests.PBBridge
{
    public class PipeTests
    {
        [Fact]
        public void ReadMessage_DataIsADictionary_NestedObjectsAreJObjects_AndStringsStayStrings()
        {
            var json = new PipeMessage
            {
                EventName = "receive_from_bridge",
                Data = new Dictionary<string, object>
                {
                    { "event_type", "switch_table" }, { "when", "2024-01-02T03:04:05Z" },
                    { "data", new Dictionary<string, object> { { "room_name", "T9" } } },
                },
            }.ToString();

            // The cast works because object Data at the top level comes back as Dictionary<string,
            // object>, while the nested dictionary comes back as a JObject, as the next assertions
            // read it.
            var data = (Dictionary<string, object>)PipeMessageFormatter.Deserialize(json).Data;

            // The timestamp is compared as a string, so the formatter must leave it as text and
            // not turn it into a date.
            Assert.Equal("2024-01-02T03:04:05Z", data["when"]);
            Assert.Equal("T9", (string)((JObject)data["data"])["room_name"]);
            Assert.Equal("just text", PipeMessageFormatter.Deserialize("{\"EventName\":\"x\",\"Data\":\"just text\"}").Data);
        }

        [Fact]
        public void LobbyMessagesSentBeforeTheLobbyPipeExists_AreDeliveredOnceItAppears()
        {
            var pipeName = $"bridge_test_late_lobby_{System.Environment.ProcessId}";
            // The client starts while nothing listens on pipeName, which is the case under test.
            LobbyPipeManager.Instance.StartLobbyPipeClient(new ConnectionParams("", pipeName), pipeName);
            LobbyPipeManager.Instance.SendMessageToPipe("firebase_token_request");

            var received = new ConcurrentQueue<PipeMessage>();
            var lobby = new PipeServer(pipeName);
            lobby.MessageReceived += (_, args) => received.Enqueue(args.Message);
            lobby.Start();
            try
            {
                // Single also proves the message arrived exactly once and was not sent again.
                BridgeHarness.WaitUntil(() => received.Any(), "queued message");
                Assert.Equal("firebase_token_request", received.Single().EventName);
            }
            finally
            {
                LobbyPipeManager.Instance.StopPipeClient();
                lobby.StopAsync().Wait();
            }
        }
    }
}
