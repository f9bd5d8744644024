/*
 * Drives the table client both end to end and in pieces. The first test uses BridgeHarness to open
 * a table from the lobby side. It then connects PBClientApplication to the table pipe that the
 * bridge reports, and checks that a seat request reaches the server and that server commands
 * return as typed UI events. The other tests feed ClientEventTransformer directly, or stop a pipe
 * server under a connected client. UnityPipeManager and ClientEventHandler are shared across the
 * process, so each test stops the client or clears the UI handler when it ends.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using NorneVel.Models;
using NorneVel.TableEvents.Model;
using PBClient;
using PBNamedPipe;
using PBNamedPipe.Model;
using Tests.PBBridge;
using Xunit;

namespace Tests.PBClient
{
    public class PBClientTests
    {
        /// <summary>
        /// Plays the table's pipe handler: extension events go to the transformer, as the table's
        /// own handler routes them.
        /// </summary>
        private class TablePipeHandler : IPipeMessageHandler, IUiEventHandler
        {
            /// <summary>
            /// volatile because pipe callbacks set these flags on other threads while WaitUntil
            /// polls them on the test thread.
            /// </summary>
            public volatile bool Connected, Disconnected;
            public readonly ConcurrentQueue<IBaseUpdateEvent> Events = new();
            public void OnConnected() => Connected = true;
            public void OnDisconnected() => Disconnected = true;
            public void ProcessMessage(PipeMessage pipeMessage)
            {
                // Only extension events reach the transformer. The cast expects object Data as a
                // dictionary, which is how the formatter delivers it.
                if (pipeMessage.EventName == "extension_event")
                    ClientEventTransformer.HandlePipeMessage((Dictionary<string, object>)pipeMessage.Data);
            }
            public void HandleEvent(IBaseUpdateEvent updateEvent) => Events.Enqueue(updateEvent);
        }

        [Fact]
        public void TableRequestsReachServer_AndRoomEventsArriveAsUiEvents()
        {
            using var harness = new BridgeHarness();
            harness.SendFromLobby("open_table", new Dictionary<string, object>
            {
                { "serverIp", harness.Address }, { "roomName", harness.Table }, { "tableSize", 6 }, { "theme", "default" }, { "lobbyId", 3 },
            });
            // The bridge tells the lobby which table pipe server it started; the data field holds
            // a JSON string with the pipe name, so it is parsed again here.
            var started = JObject.Parse((string)harness.WaitForLobby("receive_from_bridge", "table_pipe_server_started")["data"]);
            var handler = new TablePipeHandler();
            // One object serves as both the pipe handler and the UI handler, so events transformed
            // from pipe messages end up in its Events queue.
            PBClientApplication.Instance.Init(new ConnectionParams(harness.Address, harness.Table), (string)started["pipeName"], handler, handler);
            BridgeHarness.WaitUntil(() => handler.Connected, "table pipe connected");
            UnityPipeManager.Instance.SendMessageToPipe("send_to_bridge", new Dictionary<string, object> { { "event_type", "table_initialized" }, { "data", "" } });
            // Sent by the bridge once the table room is joined.
            harness.WaitForExtensionRequest("tournamentgame.tour_lobby_info");

            UnityPipeManager.Instance.SendSfsMessageViaPipe(harness.Table, "game.take_Seat", new { seatId = 3 });
            var request = harness.WaitForExtensionRequest("game.take_Seat");
            Assert.Equal(harness.Table, (string)request["room"]);
            // The params data reaches the server as a JSON string, so it is parsed again; 3 is the
            // seatId of the anonymous object sent above.
            Assert.Equal(3, (int)JObject.Parse((string)request["params"]["data"])["seatId"]);

            // A server line is the command, room=<room> and then JSON; the doubled braces escape
            // the interpolated string, so the payload sent is {"tableSize":6,...}.
            harness.Server.HandleLine($"game.game_alldata room={harness.Table} {{\"tableSize\":6,\"seatInfoRsponseData\":{{\"seatResponseDataList\":[]}}}}");
            harness.Server.HandleLine($"game.seatInfo room={harness.Table} {{}}");
            // The failure text lists the event names received so far, so a timeout shows what
            // arrived in place of table-init.
            BridgeHarness.WaitUntil(() => handler.Events.Any(e => e.EventName == "table-init" && e.Data is InitBean), "table-init "
                + string.Join(",", handler.Events.Select(e => e.EventName)));
            BridgeHarness.WaitUntil(() => handler.Events.Any(e => e.EventName == "table-seats-update" && e.Data is SeatInfoBean), "table-seats-update");

            // Stops the shared client so that later tests can start their own.
            UnityPipeManager.Instance.StopUnityPipeClient();
        }

        [Fact]
        public void UnknownCommand_IsDropped()
        {
            var handler = new TablePipeHandler();
            ClientEventHandler.SetUiEventHandler(handler);
            // Neither message may produce an event: the first has an unknown command, and the
            // second has a known command with bean data that does not parse.
            ClientEventTransformer.HandlePipeMessage(new Dictionary<string, object> { { "Cmd", "game.no_such_cmd" }, { "BeanData", "{}" } });
            ClientEventTransformer.HandlePipeMessage(new Dictionary<string, object> { { "Cmd", "game.seatInfo" }, { "BeanData", "{bad" } });
            Assert.Empty(handler.Events);
            ClientEventTransformer.HandlePipeMessage(new Dictionary<string, object> { { "Cmd", "game.table_chat_viewing" }, { "BeanData", "{\"isViewing\":true}" } });
            // Single proves this is the only event raised, so the two earlier messages left
            // nothing behind. IsType checks that the bean class matches the command.
            Assert.True(Assert.IsType<TableChatViewingBean>(Assert.Single(handler.Events).Data).isViewing);
            // Clears the process-wide UI handler so that later tests do not enqueue into this
            // handler.
            ClientEventHandler.SetUiEventHandler(null);
        }

        [Fact]
        public void LostPipe_CallsOnDisconnected()
        {
            var server = new global::PBNamedPipe.H.Pipes.PipeServer("pbclient_test_" + System.Environment.ProcessId);
            server.Start();
            var handler = new TablePipeHandler();
            PBClientApplication.Instance.Init(new ConnectionParams("127.0.0.1:1", "T"), "pbclient_test_" + System.Environment.ProcessId, handler, handler);
            BridgeHarness.WaitUntil(() => handler.Connected, "connected");
            // Stopping the server breaks the pipe from the far end; the client must notice this by
            // itself and call OnDisconnected.
            server.StopAsync().Wait();
            BridgeHarness.WaitUntil(() => handler.Disconnected, "disconnected");
            UnityPipeManager.Instance.StopUnityPipeClient();
        }
    }
}
