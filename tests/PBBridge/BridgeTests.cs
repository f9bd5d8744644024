using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
using NorneVel.Models;
using NorneVel.TableEvents.Model;
using PBBridge;
using PBBridge.MainLobby;
using PBBridge.TableChat;
using PBNamedPipe.H.Pipes;
using PBNamedPipe.Model;
using PelleMex;
using Xunit;

namespace Tests.PBBridge
{
    public class BridgeTests
    {
        [Fact]
        public void Init_ConnectsToLobbyPipe_LogsInToMainLobbyAndJoinsLobby()
        {
            // The constructor returns only after a join for "Lobby" has been queued, so the login
            // sent before it is already in Requests and First needs no wait.
            using var harness = new BridgeHarness();

            // The login's params.data is itself a JSON string, so it is parsed a second time to
            // read firToken; "alice" and "token-1" are the values the harness passes to Init.
            var login = harness.Requests.First(r => (string)r["t"] == "login");
            Assert.Equal("PokerGame", (string)login["zone"]);
            Assert.Equal("alice", (string)login["user"]);
            Assert.Equal("token-1", (string)JObject.Parse((string)login["params"]["data"])["firToken"]);
            // Joins() keeps the order requests arrived in, so First shows the main lobby was the
            // first room the bridge joined.
            Assert.Equal("Lobby", harness.Joins().First());
        }

        [Fact]
        public void RefusedMainLobbyLogin_EndsTheConnectWait_AndTheNextConnectLogsIn()
        {
            using var harness = new BridgeHarness();
            // The bridge is disconnected first, and the wait confirms WSConnectionManager has
            // dropped the connector for this address before the server is primed to refuse.
            harness.SendFromLobby("disconnect_main_lobby", new Dictionary<string, object>());
            BridgeHarness.WaitUntil(() => WSConnectionManager.Instance.GetConnector(harness.Address) == null, "main lobby disconnected");
            harness.Server.HandleLine("!login_error 2 refused");

            // The task is polled rather than awaited, so a connect that never ends fails as a
            // timed-out WaitUntil with a message.
            var refused = MainLobbyManager.Instance.ConnectAsync();
            BridgeHarness.WaitUntil(() => refused.IsCompleted, "the refused connect to end");
            Assert.True(refused.IsFaulted);
            // The next ConnectAsync must complete within 10 s, which shows the refused attempt
            // left nothing that blocks a later login.
            Assert.True(MainLobbyManager.Instance.ConnectAsync().Wait(10000), "the next connect");
        }

        [Fact]
        public void JoinGameFromLobby_ReachesServer_AndReplyReturnsAsReceiveFromMainLobby()
        {
            using var harness = new BridgeHarness();

            // request_params travels as a JSON string; the bridge forwards it unchanged as the
            // extension's params.data, which is why configId is read by parsing that string again.
            harness.SendFromLobby("send_to_main_lobby", new Dictionary<string, object>
            {
                { "request_id", "join_game" }, { "request_params", "{\"configId\":7,\"buyInAmount\":100}" },
            });
            var request = harness.WaitForExtensionRequest("lobby.join_game");
            // A main lobby request carries no room, unlike table requests, which carry the table's
            // room name.
            Assert.Null((string)request["room"]);
            Assert.Equal(7, (int)JObject.Parse((string)request["params"]["data"])["configId"]);

            // This reply line has no room= token, unlike the table pushes later on, and the bridge
            // passes it to the lobby as receive_from_main_lobby.
            harness.Server.HandleLine("lobby.join_game {\"isSuccess\":true,\"uniquePlayerId\":42}");
            var reply = harness.WaitForLobby("receive_from_main_lobby");
            // The reply is tagged with the command as request_id and with the server address, and
            // its payload stays a JSON string.
            Assert.Equal("lobby.join_game", reply["request_id"]);
            Assert.Equal(harness.Address, reply["serverIp"]);
            Assert.Equal(42, (int)JObject.Parse((string)reply["data"])["uniquePlayerId"]);
        }

        [Fact]
        public void OpenTable_StartsTablePipe_RequestsReachServer_AndRoomEventsComeBackDownThePipe()
        {
            using var harness = new BridgeHarness();

            // The bridge answers open_table on the lobby pipe with receive_from_bridge, event_type
            // table_pipe_server_started, and its data as a JSON string.
            harness.SendFromLobby("open_table", harness.OpenTableData(harness.Table));
            var started = JObject.Parse((string)harness.WaitForLobby("receive_from_bridge", "table_pipe_server_started")["data"]);
            // With the name free, the table's pipe is named exactly after the room; the
            // prefixed-name test covers the taken case.
            Assert.Equal(harness.Table, (string)started["pipeName"]);
            Assert.Equal(6, (int)started["tableSize"]);

            // ConnectTable returns only after the bridge has joined the table room, so requests
            // written after it have a room to go to.
            var (table, received) = harness.ConnectTable((string)started["pipeName"]);
            // Sent by the bridge once the table room is joined.
            harness.WaitForExtensionRequest("tournamentgame.tour_lobby_info");

            // A table request puts the command in RequestId and the payload under request_data;
            // the server must receive it in the table's room with request_data serialised to the
            // string {"seatId":2}.
            table.Write(new PipeMessage
            {
                EventName = "send_extension_event_to_connector", RequestId = "game.take_Seat",
                Data = new Dictionary<string, object> { { "request_data", new Dictionary<string, object> { { "seatId", 2 } } } },
            });
            var request = harness.WaitForExtensionRequest("game.take_Seat");
            Assert.Equal(harness.Table, (string)request["room"]);
            Assert.Equal("{\"seatId\":2}", (string)request["params"]["data"]);

            // A server push to the table room must reach the table pipe as extension_event, with
            // the command both in RequestId and in Cmd, the room in RoomName, and the payload left
            // as the BeanData JSON string.
            harness.Server.HandleLine($"game.leave_Seat room={harness.Table} {{\"seatId\":2}}");
            PipeMessage message = null;
            BridgeHarness.WaitUntil(() => (message = received.FirstOrDefault(m => m.EventName == "extension_event")) != null, "extension_event on the table pipe");
            var data = (Dictionary<string, object>)message.Data;
            Assert.Equal("game.leave_Seat", message.RequestId);
            Assert.Equal("game.leave_Seat", data["Cmd"]);
            Assert.Equal(harness.Table, data["RoomName"]);
            Assert.Equal(2, (int)JObject.Parse((string)data["BeanData"])["seatId"]);
            // The client is stopped here; the harness's Dispose then quits the tables and stops
            // the lobby pipe.
            table.StopClient();
        }

        [Fact]
        public void RefusedTakeSeat_TellsTheLobbyTheTableIsObservedAgain()
        {
            using var harness = new BridgeHarness();
            var (table, _) = harness.OpenTable();
            // States lists every table_activity_state reported to the lobby in arrival order, so
            // SequenceEqual checks the whole history, not only the latest state.
            List<string> States() => harness.LobbyMessages.Where(m => m.EventName == "receive_from_bridge")
                .Select(m => (Dictionary<string, object>)m.Data)
                .Where(d => (string)d["event_type"] == "table_activity_state")
                .Select(d => (string)JObject.Parse((string)d["data"])["state"]).ToList();

            // A full game snapshot with an empty seat list yields OBSERVING as the first report.
            harness.Server.HandleLine($"game.game_alldata room={harness.Table} {{\"seatInfoRsponseData\":{{\"seatResponseDataList\":[]}}}}");
            BridgeHarness.WaitUntil(() => States().SequenceEqual(new[] { "OBSERVING" }), "observing after init");
            table.Write(new PipeMessage
            {
                EventName = "send_extension_event_to_connector", RequestId = "game.take_Seat",
                Data = new Dictionary<string, object> { { "request_data", new Dictionary<string, object> { { "seatId", 2 } } } },
            });
            // The take_Seat request alone adds a second report before any reply; the final check
            // shows that it is WAITLISTED.
            BridgeHarness.WaitUntil(() => States().Count == 2, "waitlisted while the request is in flight");
            // A take_Seat reply with isSeated false is the refusal, and it must add a third report
            // returning to OBSERVING.
            harness.Server.HandleLine($"game.take_Seat room={harness.Table} {{\"isSeated\":false}}");
            BridgeHarness.WaitUntil(() => States().SequenceEqual(new[] { "OBSERVING", "WAITLISTED", "OBSERVING" }), "observing after the refusal");
            table.StopClient();
        }

        [Fact]
        public void TableChatIds_StayUniqueAndRising_WhenServerMessageIdsMeetSyntheticOnes()
        {
            // TableChatStore is called statically with a room key, so the room name is tied to the
            // process id.
            var room = "chat-ids-" + Process.GetCurrentProcess().Id;
            // An emoji with no messageId comes first, then two chats that both carry server
            // messageId 1; reusing that server id as is would repeat an id.
            var ids = new[]
            {
                TableChatStore.AppendEmoji(room, new EmojiBean { userName = "bob", smilyId = 1 }).id,
                TableChatStore.AppendChat(room, new ChatBean { userName = "bob", message = "hi", messageId = 1 }).id,
                TableChatStore.AppendChat(room, new ChatBean { userName = "bob", message = "hi", messageId = 1 }).id,
            };
            // The ids equal their own distinct, sorted copy only if they are unique and already
            // ascending; for example, ids 1, 2, 2 fail because Distinct drops one, and 2, 1, 3
            // fail on order.
            Assert.Equal(ids.Distinct().OrderBy(id => id), ids);
        }

        [Fact]
        public void OpenTable_WhenThePipeNameIsTaken_ServesTheTableUnderAPrefixedName()
        {
            using var harness = new BridgeHarness();
            // This pipe server takes the room name before the table is opened, so the bridge
            // cannot use that name for its own table pipe.
            var squatter = new PipeServer(harness.Table);
            squatter.Start();
            try
            {
                harness.SendFromLobby("open_table", harness.OpenTableData(harness.Table));
                var started = JObject.Parse((string)harness.WaitForLobby("receive_from_bridge", "table_pipe_server_started")["data"]);
                // The fallback name is six digits, an underscore and the room name; RoomName in
                // the same data keeps the plain room.
                Assert.Matches(new Regex($"^\\d{{6}}_{harness.Table}$"), (string)started["pipeName"]);
                Assert.Equal(harness.Table, (string)started["RoomName"]);
            }
            finally
            {
                // The squatter is stopped in finally, so its pipe does not outlive the test even
                // when an assertion fails.
                squatter.StopAsync().Wait();
            }
        }

        [Fact]
        public void TourneyLobbyJoin_RequestsItsListsAndForwardsThemToTheLobby()
        {
            using var harness = new BridgeHarness();

            // After the join, the bridge requests both the rank list and the prize list from the
            // tourney lobby room without further input from the lobby.
            harness.SendFromLobby("send_to_tournament_lobby", new Dictionary<string, object>
            {
                { "room_name", harness.TourneyLobby }, { "request_id", "tournamentlobby.join_room" },
                { "request_params", $"{{\"username\":\"alice\",\"fbToken\":\"token-1\",\"sessionId\":\"session-1\",\"serverIp\":\"{harness.Address}\",\"roomName\":\"{harness.TourneyLobby}\"}}" },
            });
            // The rank list request is addressed to the tourney lobby room, not to the main lobby.
            Assert.Equal(harness.TourneyLobby, (string)harness.WaitForExtensionRequest("tournamentlobby.rank_list")["room"]);
            harness.WaitForExtensionRequest("tournamentlobby.prize_list");

            // This push has a bytes token between the room and the JSON; it must still reach the
            // lobby as receive_from_tournament_lobby, with room_name and request_id set.
            harness.Server.HandleLine($"tournamentlobby.rank_list room={harness.TourneyLobby} bytes {{\"rankList\":[{{\"rank\":1,\"chips\":500}}]}}");
            var ranks = harness.WaitForLobby("receive_from_tournament_lobby");
            Assert.Equal(harness.TourneyLobby, ranks["room_name"]);
            Assert.Equal("tournamentlobby.rank_list", ranks["request_id"]);
            Assert.Equal(500, (int)JObject.Parse((string)ranks["data"])["rankList"][0]["chips"]);
        }

        [Fact]
        public void LostTableClient_IsQuitOnlyAfterItsGracePeriod()
        {
            using var harness = new BridgeHarness();
            var (table, _) = harness.OpenTable();
            // Sent by the bridge once the table room is joined.
            harness.WaitForExtensionRequest("tournamentgame.tour_lobby_info");

            // Timing starts just before the client drops, so the elapsed time covers the grace
            // period plus polling delay.
            var clock = Stopwatch.StartNew();
            table.StopClient();
            // The table counts as quit once WSConnectionManager no longer maps the room to an
            // address; the 20 s limit allows for the grace period and the polling on top of it.
            BridgeHarness.WaitUntil(() => WSConnectionManager.Instance.GetAddressUsingRoomName(harness.Table) == null, "table quit", 20000);

            // The 9500 ms lower bound rejects a quit that follows the disconnect too soon; a quit
            // after 2 s, for example, falls outside the range.
            Assert.InRange(clock.ElapsedMilliseconds, 9500, 20000);
            // Quitting the table also sends the lobby an update_lobby_balance.
            harness.WaitForLobby("update_lobby_balance");
        }

        [Fact]
        public void LobbyDispatcher_SurvivesABadMessage_AndRoutesReplaceTableToLobbyAndTable()
        {
            using var harness = new BridgeHarness();
            // This open_table has no serverIp and a tableSize of "six"; the dispatcher must keep
            // running, so the valid open_table inside OpenTable still works.
            harness.SendFromLobby("open_table", new Dictionary<string, object> { { "roomName", harness.Table }, { "tableSize", "six" } });
            var (table, received) = harness.OpenTable();

            // The bridge must report replace_table to the lobby as switch_table and also pass it
            // down the table pipe.
            harness.SendFromLobby("replace_table", new Dictionary<string, object>
            {
                { "previousRoom", harness.Table }, { "newRoom", harness.TourneyLobby }, { "serverAddress", harness.Address },
            });
            // Here data arrives as a JObject rather than a JSON string, so it is cast instead of
            // parsed.
            var toLobby = (JObject)harness.WaitForLobby("receive_from_bridge", "switch_table")["data"];
            Assert.Equal(harness.TourneyLobby, (string)toLobby["room_name"]);
            Assert.Equal(harness.Table, (string)toLobby["previous_room_name"]);
            PipeMessage toTable = null;
            // On the table pipe the event name is received_from_bridge, with switch_table as the
            // event_type inside its data dictionary.
            BridgeHarness.WaitUntil(() => (toTable = received.FirstOrDefault(m => m.EventName == "received_from_bridge")) != null, "switch_table on the table pipe");
            Assert.Equal("switch_table", ((Dictionary<string, object>)toTable.Data)["event_type"]);
            table.StopClient();
        }
    }
}
