/*
 * Follows values end to end from server lines through the connectors and the bridge. It covers
 * tournament table init data, the lobby balance-refresh rule, table layout messages and loader
 * error codes. The tests drive a StandInServer on loopback and read what arrives through connector
 * callbacks or pipe messages. The connection and layout managers are singletons, so each test
 * clears or tears down what it set up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NorneVel;
using NorneVel.Models;
using NorneVel.TableEvents.Enums;
using NorneVel.TableEvents.Model;
using PBBridge;
using PBBridge.TableLayout;
using PBNamedPipe.Model;
using PelleMex;
using PelleMex.EventService;
using Sfs2X.Core;
using SmartFoxServer;
using Tests.PBBridge;
using Tests.PelleMex;
using Xunit;

namespace Tests.NorneVel.WireValues
{
    public class WireValueTests
    {
        /// <summary>
        /// The room variables hold JSON as strings inside the JSON. MTT1 has table size 9, a 500
        /// guarantee and a theme whose BUBBLE stage is 3. MTT2 has only id 42, a guarantee of 0 and
        /// no theme.
        /// </summary>
        private const string RoomsJson = @"{ ""rooms"": {
  ""MTT1"": { ""variables"": {
    ""TournamentLobbyRoomProperties"": ""{\""tournamentId\"":41,\""tournamentName\"":\""Sunday\"",\""tableSize\"":9,\""guaranteeAmountInDollar\"":500,\""isTicketEventOn\"":true,\""allowLateRegistration\"":true,\""isFreeRollTournament\"":false,\""isMultiDayTournament\"":true}"",
    ""TournamentTheme"": ""{\""current_stage\"":\""BUBBLE\"",\""stage\"":{\""BUBBLE\"":3,\""FINAL_TABLE\"":4}}"" } },
  ""MTT2"": { ""variables"": {
    ""TournamentLobbyRoomProperties"": ""{\""tournamentId\"":42,\""guaranteeAmountInDollar\"":0}"" } } } }";

        /// <summary>
        /// Job: open a tournament table. The init snapshot takes the table size, the prize pool
        /// (only for a positive guarantee), the tournament flags and the stage number of the
        /// theme's current stage, bubble stages included, from the room variables.
        /// </summary>
        [Fact]
        public void TournamentTableInit_CarriesLobbyPropertiesAndThemeStage()
        {
            var roomsFile = Path.GetTempFileName();
            File.WriteAllText(roomsFile, RoomsJson);
            // This is set before any connector starts, so pings go to loopback only.
            Environment.SetEnvironmentVariable("PELLEMEX_PING_TARGETS", "127.0.0.1");
            // Blank domain settings and no TLS domains undo what earlier tests left on the
            // singleton. The address then passes through without rewriting.
            NorneVelApplication.Instance.SetDomainConfig("", "");
            NorneVelApplication.Instance.SetTlsDomains(Array.Empty<string>());
            // Port 0 leaves the choice of port to the server, and server.Port gives the one in
            // use.
            using var server = new StandInServer(0, roomsFile);
            server.Start();
            var address = $"127.0.0.1:{server.Port}";
            // The callback fills these while the test thread polls them, hence the concurrent
            // dictionaries. A later event for the same room overwrites the earlier one.
            var responses = new System.Collections.Concurrent.ConcurrentDictionary<string, BaseEvent>();
            var joined = new System.Collections.Concurrent.ConcurrentDictionary<string, bool>();
            void Callback(ConnectionParams p, string type, BaseEvent evt, string extra = null, int? code = null)
            {
                if (type == "room_joined") joined[p.RoomName] = true;
                if (type == "handle_extension_response") responses[p.RoomName] = evt;
            }
            try
            {
                // Both rooms use the same address, so the cleanup below looks up a connector by
                // that one address.
                WSConnectionManager.Instance.CreateConnector("alice", "token-1", "session-1", new ConnectionParams(address, "MTT1"), Callback);
                ConnectorHarness.WaitUntil(() => joined.ContainsKey("MTT1"), "join MTT1");
                WSConnectionManager.Instance.CreateConnector("alice", "token-1", "session-1", new ConnectionParams(address, "MTT2"), Callback);
                ConnectorHarness.WaitUntil(() => joined.ContainsKey("MTT2"), "join MTT2");

                // The same init payload goes to both rooms. Its tableSize of 6 differs from the
                // lobby property of 9. The leading space divides the room field from the JSON.
                const string init = " {\"tableSize\":6,\"seatInfoRsponseData\":{\"seatResponseDataList\":[]}}";
                server.HandleLine("game.game_alldata room=MTT1" + init);
                server.HandleLine("game.game_alldata room=MTT2" + init);
                ConnectorHarness.WaitUntil(() => responses.ContainsKey("MTT1") && responses.ContainsKey("MTT2"), "init events");

                var first = JsonConvert.DeserializeObject<InitBean>(ServerEventTransformer.TransformToBean(responses["MTT1"]).BeanData);
                // The init payload's 6 wins over the 9 in the room variables, both here and in the
                // table properties.
                Assert.Equal(6, first.tournamentLobbyRoomProperties.tableSize);
                var table = first.tourneyTableProperties;
                // The guarantee of 500 comes through as the prize pool string "500".
                Assert.Equal((41, 6, "Sunday", "500"), (table.tournamentId, table.tableSize, table.tourneyName, table.tournamentPrizePool));
                Assert.Equal((true, true, false, true),
                    (table.isTicketEventOn, table.allowLateRegistration, table.isFreeRollTournament, table.isMultiDayTournament));
                Assert.Equal(TournamentStages.BUBBLE, first.tournamentThemeBean.CurrentStage);
                // current_stage BUBBLE is looked up in the stage map, which gives 3.
                Assert.Equal(3, table.tournamentCurrentStage);

                var second = JsonConvert.DeserializeObject<InitBean>(ServerEventTransformer.TransformToBean(responses["MTT2"]).BeanData);
                Assert.Equal(42, second.tourneyTableProperties.tournamentId);
                // A guarantee of 0 leaves the prize pool null. MTT2 carries no theme.
                Assert.Null(second.tourneyTableProperties.tournamentPrizePool);
            }
            finally
            {
                // WSConnectionManager is process-wide, so the connector is stopped here, after its
                // reconnect, listeners and timers, to keep it out of later tests.
                if (WSConnectionManager.Instance.GetConnector(address) is SfsBaseConnector connector)
                {
                    connector.CancelReconnect();
                    connector.RemoveAllListeners();
                    connector.DisposePingPongDropTimer();
                    connector.DisposeTimerForNetworkMonitor();
                    connector.DisconnectConnector();
                }
                // Also clears this address from the manager's list of addresses that failed after
                // auth retry.
                WSConnectionManager.RemoveFromAddressesFailedAfterAuthRetry(address);
                File.Delete(roomsFile);
            }
        }

        /// <summary>
        /// Job: the lobby refreshes the balance after a table event. Of game.message events only
        /// the hand result and game paused messages count; seat and top-up commands always count.
        /// </summary>
        [Fact]
        public void BalanceRefresh_OnlyForBalanceCommandsAndHandResultOrPausedMessages()
        {
            using var harness = new ConnectorHarness();
            harness.Connect("T1");
            harness.WaitForCallback("room_joined", "T1");

            var room = harness.Room("T1");
            // Each server line is paired with the expected refresh result. The message IDs come
            // from the GameMessages enum, so the lines track its values.
            var lines = new (string Line, bool Refresh)[]
            {
                ($"game.message room={room} {{\"messageID\":{(int)GameMessages.HAND_RESULT}}}", true),
                ($"game.message room={room} {{\"messageID\":{(int)GameMessages.GAME_PAUSED}}}", true),
                ($"game.message room={room} {{\"messageID\":{(int)GameMessages.ServerMaintenance}}}", false),
                ($"game.topup room={room} {{\"amount\":5}}", true),
                ($"game.chating room={room} {{\"message\":\"hi\"}}", false),
            };
            for (var i = 0; i < lines.Length; i++)
            {
                harness.Server.HandleLine(lines[i].Line);
                // Passing i waits for a further handle_extension_response on T1, pairing each line
                // with the event it produced.
                var evt = harness.WaitForCallback("handle_extension_response", "T1", i).Evt;
                // The line text is the failure message, so a failing case names itself.
                Assert.True(lines[i].Refresh == LobbyBalanceUpdater.IsBalanceUpdateRequired(evt), lines[i].Line);
            }
        }

        /// <summary>
        /// Job: tile the tables. A table's Tile request gathers every window's position and sends
        /// each window its new place; an Original request only gathers the positions.
        /// </summary>
        [Fact]
        public void TableLayout_TileMovesWindowsAndOriginalOnlyGathers()
        {
            using var harness = new BridgeHarness();
            harness.SendFromLobby("open_table", new Dictionary<string, object>
            {
                { "serverIp", harness.Address }, { "roomName", harness.Table }, { "tableSize", 6 }, { "theme", "default" }, { "lobbyId", 3 },
            });
            // The bridge's reply puts its JSON in a "data" string, and the table's pipe name is
            // read from there.
            var started = JObject.Parse((string)harness.WaitForLobby("receive_from_bridge", "table_pipe_server_started")["data"]);
            var (table, received) = harness.ConnectTable((string)started["pipeName"]);

            // Counts messages of one bridge event type received so far on the table's pipe.
            // Messages are never removed, so counts only grow.
            int Count(string eventType) => received.Count(m => m.EventName == "received_from_bridge" &&
                (m.Data as Dictionary<string, object>)?["event_type"] as string == eventType);
            void ToBridge(string eventType, object data) => table.Write(new PipeMessage
            {
                EventName = "send_to_bridge",
                Data = new Dictionary<string, object> { { "event_type", eventType }, { "data", JsonConvert.SerializeObject(data) } },
            });
            // A layout request, then a wait for the round-th position request, since the count
            // spans both calls. The table answers with its position, and the OGE positions go
            // straight to TableLayoutManager.
            void Layout(IPCBridgeEvents.TableLayoutType type, int round)
            {
                ToBridge("table_layout", new TableLayoutRequest(harness.Table, 1920, 1080, null, type, 0, true, 0, 0, 28));
                BridgeHarness.WaitUntil(() => Count("get_table_position") == round, "position request " + round);
                ToBridge("get_table_position", JObject.FromObject(new { roomName = harness.Table, positionX = 50, positionY = 60, isPrimary = true }));
                TableLayoutManager.OgeTablePositionReceived(new Dictionary<string, object>
                {
                    { "data", "[{\"positionX\":0,\"positionY\":0,\"isPrimary\":true,\"isOGE\":true}]" },
                });
            }

            Layout(IPCBridgeEvents.TableLayoutType.Original, 1);
            // An absence can only be shown after a wait. Two seconds pass before checking that no
            // placement was sent.
            Thread.Sleep(2000);
            Assert.Equal(0, Count("set_table_position"));

            // Tile sends exactly one placement to the table window, and the lobby also receives a
            // set_table_position message.
            Layout(IPCBridgeEvents.TableLayoutType.Tile, 2);
            BridgeHarness.WaitUntil(() => Count("set_table_position") == 1, "table window placed");
            harness.WaitForLobby("receive_from_bridge", "set_table_position");
        }

        /// <summary>
        /// The loader event the bridge sends a table carries the error code as its number, and the
        /// table reads it back into the same LoadingErrorCode through the bean's constructor.
        /// </summary>
        [Theory]
        [InlineData(LoadingErrorCode.Disconnection, 500)]
        [InlineData(LoadingErrorCode.PingDropped, 499)]
        [InlineData(LoadingErrorCode.RoomDoesNotExist, 22)]
        public void LoaderEvent_CarriesTheLoadingErrorCodeNumber(LoadingErrorCode code, int wire)
        {
            var cmdBean = LoaderAndErrorHandler.CreateCmdBeanForLoaderEvent("T1", true, "lost", true, code);
            Assert.Equal("game.show_loader_error", cmdBean.Cmd);
            // Code is written as the enum's number, e.g. PingDropped as 499, and not as its name.
            Assert.Equal(wire, (int)JObject.Parse(cmdBean.BeanData)["Code"]);
            var bean = JsonConvert.DeserializeObject<LoaderAndErrorBean>(cmdBean.BeanData);
            // Reading the JSON back through LoaderAndErrorBean gives the same code, flag and
            // message.
            Assert.Equal((code, true, "lost"), (bean.Code, bean.ShowTryAgain, bean.Message));
        }
    }
}
