/*
 * Runs WSConnectionManager against ConnectorHarness: login and join order, an extension request
 * and its typed response, pings, and leaving a table. Each test connects to T1, then checks what
 * the server recorded or what the manager now holds. Response beans come from
 * ServerEventTransformer. It fills in values that the server payload lacks, taken from the
 * connection and from the harness rooms file.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NorneVel.TableEvents.Model;
using PelleMex;
using PelleMex.EventService;
using Xunit;

namespace Tests.PelleMex
{
    public class ConnectorTests
    {
        [Fact]
        public void CreateConnector_LogsInToPokerGameAndJoinsLobbyBeforeTable()
        {
            using var harness = new ConnectorHarness();
            harness.Connect("T1");

            // Waiting for the join means the login has already happened, so Single sees the one
            // login request.
            harness.WaitForCallback("room_joined", "T1");
            var login = harness.RequestsOf("login").Single();
            Assert.Equal("PokerGame", (string)login["zone"]);
            Assert.Equal("alice", (string)login["user"]);
            // Login params carry their data as a JSON string, which is parsed again here.
            var data = JObject.Parse((string)login["params"]["data"]);
            Assert.Equal("alice", (string)data["username"]);
            Assert.Equal("token-1", (string)data["firToken"]);
            // Joins keeps arrival order and strips the prefix, so this fails if the table is
            // joined before the Lobby.
            Assert.Equal(new[] { "Lobby", "T1" }, harness.Joins());
            Assert.Equal(harness.Address, WSConnectionManager.Instance.GetAddressUsingRoomName(harness.Room("T1")));
            Assert.True(WSConnectionManager.Instance.HasSfsRoom(harness.Room("T1")));
        }

        [Fact]
        public void ExtensionRequestReachesServer_AndTypedResponseComesBackAsItsBean()
        {
            using var harness = new ConnectorHarness();
            harness.Connect("T1");
            harness.WaitForCallback("room_joined", "T1");

            var payload = new Dictionary<string, object> { { "request_data", new Dictionary<string, object> { { "seatId", 2 } } } };
            // The payload wraps the data under request_data, and the server gets only the inner
            // object, serialized as {"seatId":2}.
            Assert.True(WSConnectionManager.Instance.SendExtensionMessageWithRoomName(harness.Room("T1"), "game.take_Seat", payload));
            // The request is sent asynchronously, so the test polls before reading it.
            ConnectorHarness.WaitUntil(() => harness.RequestsOf("ext").Any(r => (string)r["cmd"] == "game.take_Seat"), "ext request");
            var request = harness.RequestsOf("ext").Single(r => (string)r["cmd"] == "game.take_Seat");
            Assert.Equal(harness.Room("T1"), (string)request["room"]);
            Assert.Equal("{\"seatId\":2}", (string)request["params"]["data"]);

            const string allData = "{\"tableSize\":6,\"seatInfoRsponseData\":{\"seatResponseDataList\":[{\"seatId\":2,\"userName\":\"bob\",\"userChips\":150}]}}";
            // The server sends this to the room as game.game_alldata, and the connector reports it
            // as handle_extension_response.
            harness.Server.HandleLine($"game.game_alldata room={harness.Room("T1")} " + allData);
            var response = harness.WaitForCallback("handle_extension_response", "T1");

            var cmdBean = ServerEventTransformer.TransformToBean(response.Evt);
            Assert.Equal("game.game_alldata", cmdBean.Cmd);
            Assert.Equal(harness.Room("T1"), cmdBean.RoomName);
            var bean = JsonConvert.DeserializeObject<InitBean>(cmdBean.BeanData);
            Assert.Equal(6, bean.tableSize);
            // serverAddress and userName are not in the payload; they match the connection's
            // address and login user.
            Assert.Equal(harness.Address, bean.serverAddress);
            Assert.Equal("alice", bean.userName);
            // configId 7 comes from the GameRoomProperties string in the rooms file, and
            // dealButton comes from its DealButton variable.
            Assert.Equal(7, bean.roomProperties.configId);
            Assert.True(bean.dealButton);
            var bob = bean.seatInfoRsponseData.seatResponseDataList.Single();
            // The chip count compares as decimal 150.
            Assert.Equal(150m, bob.userChips);
            // 5 is the avatarImage in the seated user's userThemeSettings in the rooms file, read
            // back here as avatarId.
            Assert.Equal(5, bob.avatarId);
        }

        [Fact]
        public void ServerPings_ReachRoomsAsLagValueAndSendLobbyDummy()
        {
            using var harness = new ConnectorHarness();
            harness.Connect("T1");

            // The test sends nothing to the server, so the lag_value callback and the lobby.dummy
            // request both come from the ping exchange alone.
            var lag = harness.WaitForCallback("lag_value", "T1");
            // Only the type is checked, because the lag value depends on timing.
            Assert.IsType<int>(lag.Evt.Params["lagValue"]);
            ConnectorHarness.WaitUntil(() => harness.RequestsOf("ext").Any(r => (string)r["cmd"] == "lobby.dummy"), "lobby.dummy");
        }
        [Fact]
        public void LeavingTheLastTable_RemovesTheRoomAndThenTheConnector()
        {
            using var harness = new ConnectorHarness();
            harness.Connect("T1");
            harness.WaitForCallback("room_joined", "T1");

            // LeaveRoom returns before the leave reaches the server, which is why the checks below
            // poll.
            WSConnectionManager.Instance.LeaveRoom(harness.Room("T1"));

            ConnectorHarness.WaitUntil(() => harness.RequestsOf("leave").Any(r => (string)r["room"] == harness.Room("T1")), "leave request");
            // Removal shows up as the room-to-address lookup returning null.
            ConnectorHarness.WaitUntil(() => WSConnectionManager.Instance.GetAddressUsingRoomName(harness.Room("T1")) == null, "room removed");
            // Only the Lobby is left on the address, so the connector goes after its 2 s grace.
            ConnectorHarness.WaitUntil(() => WSConnectionManager.Instance.GetConnector(harness.Address) == null, "connector removed", 5000);
        }
    }
}
