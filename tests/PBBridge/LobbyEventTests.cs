/*
 * Drives a BridgeHarness through lobby-to-table routing and tournament lobby replies. Each test
 * sends pipe messages as the lobby, or server lines as the server, then polls the table pipe or
 * lobby pipe for what the bridge passes on. A tournament lobby test first joins that room, and
 * only then do its server lines reach the bridge.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using PBNamedPipe.Model;
using Xunit;

namespace Tests.PBBridge
{
    /// <summary>
    /// Lobby events the bridge routes to its tables, and tourney lobby replies it passes to the lobby.
    /// </summary>
    public class LobbyEventTests
    {
        /// <summary>
        /// Returns the first matching message without removing it, so a second wait for the same
        /// type returns the same message.
        /// </summary>
        private static Dictionary<string, object> WaitForBridgeEvent(ConcurrentQueue<PipeMessage> received, string eventType)
        {
            PipeMessage found = null;
            BridgeHarness.WaitUntil(() => (found = received.FirstOrDefault(m => m.EventName == "received_from_bridge" &&
                (m.Data as Dictionary<string, object>)?["event_type"] as string == eventType)) != null, eventType + " on the table pipe");
            return (Dictionary<string, object>)found.Data;
        }

        private static void JoinTourneyLobby(BridgeHarness harness)
        {
            // request_params is a JSON string carrying the server address and the room name.
            harness.SendFromLobby("send_to_tournament_lobby", new Dictionary<string, object>
            {
                { "room_name", harness.TourneyLobby }, { "request_id", "tournamentlobby.join_room" },
                { "request_params", $"{{\"serverIp\":\"{harness.Address}\",\"roomName\":\"{harness.TourneyLobby}\"}}" },
            });
            // The bridge's winner_list request reaching the server shows the join has gone
            // through.
            harness.WaitForExtensionRequest("tournamentlobby.winner_list");
        }

        private static Dictionary<string, object> WaitForTourneyLobbyReply(BridgeHarness harness, string requestId)
        {
            Dictionary<string, object> found = null;
            // Finds the first tournament lobby reply whose request_id matches, leaving the queue
            // as it is.
            BridgeHarness.WaitUntil(() => (found = harness.LobbyMessages.Where(m => m.EventName == "receive_from_tournament_lobby")
                .Select(m => m.Data as Dictionary<string, object>).FirstOrDefault(d => d?["request_id"] as string == requestId)) != null, requestId);
            return found;
        }

        [Fact]
        public void OgeLayoutEvents_AskTheTablesForPositions_ThenPlaceThem()
        {
            using var harness = new BridgeHarness();
            var (table, received) = harness.OpenTable();

            // The OGE window asks for a layout of 1920 by 1080 with forceTile set. This makes the
            // bridge ask each open table for its position.
            harness.SendFromLobby("oge_table_layout_request_received", new Dictionary<string, object>
            {
                { "data", "{\"roomName\":\"OGE\",\"screenWidth\":1920,\"screenHeight\":1080,\"tableLayout\":0,\"isPrimary\":true,\"forceTile\":true}" },
            });
            WaitForBridgeEvent(received, "get_table_position");
            // The table answers with its room name and primary flag, as a table client would.
            table.Write(new PipeMessage
            {
                EventName = "send_to_bridge",
                Data = new Dictionary<string, object> { { "event_type", "get_table_position" }, { "data", $"{{\"roomName\":\"{harness.Table}\",\"isPrimary\":true}}" } },
            });
            // The OGE's own positions arrive last, after which the bridge sends the table its
            // placement.
            harness.SendFromLobby("oge_table_positions_received", new Dictionary<string, object>
            {
                { "data", "[{\"positionX\":0,\"positionY\":0,\"isPrimary\":true,\"isOGE\":true}]" },
            });

            var placed = JObject.Parse((string)WaitForBridgeEvent(received, "set_table_position")["data"]);
            Assert.Equal(harness.Table, (string)placed["roomName"]);
            // The table client stops before the harness disposes and quits all tables.
            table.StopClient();
        }

        [Fact]
        public void FraudMessage_ReachesTheOpenTableAsFraudDetected()
        {
            using var harness = new BridgeHarness();
            var (table, received) = harness.OpenTable();

            harness.SendFromLobby("fraud_message", new Dictionary<string, object>
            {
                { "action", "block" }, { "action_details", new Dictionary<string, object> { { "header", "Unfair play" }, { "message", "Close the tool" } } },
            });

            // The lobby's action_details dictionary reaches the table as JSON, with its header
            // intact.
            var fraud = JObject.Parse((string)WaitForBridgeEvent(received, "fraud_detected")["data"]);
            Assert.Equal("Unfair play", (string)fraud["action_details"]["header"]);
            table.StopClient();
        }

        [Fact]
        public void UserJoinedRooms_AutoOpensUnderTheRoomItCameFrom_SkippingRoomsNotToAutoOpen()
        {
            using var harness = new BridgeHarness();
            JoinTourneyLobby(harness);

            // MTT_B sets toAutoOpen to false, so only MTT_A should be listed for auto-open.
            harness.Server.HandleLine($"lobby.user_joined_rooms room={harness.TourneyLobby} {{\"serverRoomSetMap\":{{\"{harness.Address}\":[" +
                "{\"roomName\":\"MTT_A\",\"lobbyId\":5,\"roomProperties\":{\"tableSize\":9}},{\"roomName\":\"MTT_B\",\"lobbyId\":5,\"toAutoOpen\":false}]}}");

            var autoOpen = WaitForTourneyLobbyReply(harness, "tournamentlobby.auto_open_tables");
            // The reply names the tournament lobby room the line came from.
            Assert.Equal(harness.TourneyLobby, autoOpen["room_name"]);
            Assert.Equal(new[] { "MTT_A" }, JObject.Parse((string)autoOpen["data"])["tableList"].Select(t => (string)t["roomName"]));
        }

        [Fact]
        public void TournamentMessage_ReachesTheLobbyAsReceiveFromTournamentLobby()
        {
            using var harness = new BridgeHarness();
            JoinTourneyLobby(harness);

            // The server's tournament message is passed to the lobby, with the message text kept
            // inside the reply's data.
            harness.Server.HandleLine($"tournamentlobby.tournament_message room={harness.TourneyLobby} {{\"messageID\":17,\"message\":\"Break soon\"}}");

            var message = WaitForTourneyLobbyReply(harness, "tournamentlobby.tournament_message");
            Assert.Equal(harness.TourneyLobby, message["room_name"]);
            Assert.Equal("Break soon", (string)JObject.Parse((string)message["data"])["message"]);
        }
    }
}
