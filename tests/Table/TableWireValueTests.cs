extern alias TableClient;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NorneVel.Models;
using NorneVel.TableEvents.Enums;
using NorneVel.TableEvents.Model;
using PBClient;
using PBNamedPipe;
using PBNamedPipe.H.Pipes;
using PBNamedPipe.Model;
using InteractiveRitHandler = TableClient::_PROJECT_NEW.Scripts.TableEventHandlers.InteractiveRitHandler;
using TableDataManager = TableClient::TableDataManager;
using TableStuckOnLoadingGAParams = TableClient::_PROJECT_NEW.Scripts.LobbyUtils.Models.TableStuckOnLoadingGAParams;
using UserActionHandler = TableClient::_PROJECT_NEW.Scripts.TableEventHandlers.UserActionHandler;
using Tests.PBBridge;
using Xunit;

namespace Tests.Table.WireValues
{
    /// <summary>
    /// What the table's action requests carry to the bridge, read on a pipe server standing in for
    /// the bridge's table pipe.
    /// </summary>
    public class TableWireValueTests
    {
        private sealed class NoHandler : IPipeMessageHandler
        {
            public void OnConnected() { }
            public void OnDisconnected() { }
            public void ProcessMessage(PipeMessage pipeMessage) { }
        }

        private static (PipeServer Server, ConcurrentQueue<PipeMessage> Received) StartBridgeSide()
        {
            var received = new ConcurrentQueue<PipeMessage>();
            var server = new PipeServer($"enums_table_{Environment.ProcessId}_{Guid.NewGuid():N}");
            server.MessageReceived += (_, args) => received.Enqueue(args.Message);
            server.Start();
            UnityPipeManager.Instance.StartPipeClient(new ConnectionParams("127.0.0.1:1", "R1"), new NoHandler(), server.PipeName);
            BridgeHarness.WaitUntil(() => server.IsConnected, "table pipe connected");
            TableDataManager.RoomName = "R1";
            return (server, received);
        }

        private static JObject RequestData(ConcurrentQueue<PipeMessage> received, string cmd, int index)
        {
            PipeMessage found = null;
            BridgeHarness.WaitUntil(() => (found = received.Where(m => m.RequestId == cmd).ElementAtOrDefault(index)) != null, cmd);
            var data = (Dictionary<string, object>)found.Data;
            return JObject.FromObject(data["request_data"]);
        }

        /// <summary>
        /// Job: act on the turn. A raise sends action id 5 with the slider amount; call, check and
        /// fold send their ids with no amount; the all-in-or-fold all-in sends the all-in id.
        /// </summary>
        [Fact]
        public void UserAction_SendsTheActionIdAndTheAmountOnlyForARaise()
        {
            var (server, received) = StartBridgeSide();
            try
            {
                UserActionHandler.UserAction(ActionId.Raise, 120f);
                UserActionHandler.UserAction(ActionId.Call, 50f);
                UserActionHandler.UserAction(ActionId.AllIn, null);
                Assert.Equal((5, 120f), ((int)RequestData(received, "game.user_action", 0)["userAction"], (float)RequestData(received, "game.user_action", 0)["potValue"]));
                Assert.Equal((4, 0f), ((int)RequestData(received, "game.user_action", 1)["userAction"], (float)RequestData(received, "game.user_action", 1)["potValue"]));
                Assert.Equal(6, (int)RequestData(received, "game.user_action", 2)["userAction"]);
            }
            finally
            {
                UnityPipeManager.Instance.StopUnityPipeClient();
                server.StopAsync().Wait();
            }
        }

        /// <summary>
        /// Job: answer an interactive run-it-twice offer. The reply carries the chosen option's
        /// number: run once 0, twice 1, twice plus one 2, accept 3, reject 4.
        /// </summary>
        [Fact]
        public void InteractiveRitReply_CarriesTheOptionNumber()
        {
            var (server, received) = StartBridgeSide();
            try
            {
                var options = new[] { InteractiveRITOption.RunItTwicePlusOne, InteractiveRITOption.Accept, InteractiveRITOption.Reject };
                foreach (var option in options) InteractiveRitHandler.ProcessOptions(option);
                Assert.Equal(new[] { 2, 3, 4 }, options.Select((_, i) => (int)RequestData(received, "game.interactive_rit_options", i)["ritOptionId"]));
            }
            finally
            {
                UnityPipeManager.Instance.StopUnityPipeClient();
                server.StopAsync().Wait();
            }
        }

        /// <summary>
        /// Job: open a cash table. The room's game id and run-it-twice settings decide the game
        /// the table deals and the RIT type the table specs show: runId 1 is compulsory twice,
        /// 2 twice plus one, and 0 with interactive options lists the options offered.
        /// </summary>
        [Theory]
        [InlineData("{\"miniGameTypeId\":20,\"isRit\":true,\"runId\":1}", GameId.Plo6, "Compulsory Twice")]
        [InlineData("{\"miniGameTypeId\":18,\"isRit\":true,\"runId\":0,\"interactiveRitTime\":10,\"iRitOptions\":\"0,1\"}", GameId.TexasSixPlus, "Once, Twice")]
        public void TableInit_TakesGameAndRitTypeFromTheRoom(string room, GameId game, string ritType)
        {
            TableDataManager.Reset();
            var roomProperties = JsonConvert.DeserializeObject<RoomPropertiesBean>(room);
            roomProperties.gameType = "Ring";
            roomProperties.bigBlind = 2;
            TableDataManager.InitData(roomProperties, new TourneyTablePropertiesBean(), "alice", "1", null, null, null);
            Assert.Equal(game, TableDataManager.GetGameId());
            Assert.Equal(ritType, TableDataManager.RitTableType());
        }

        /// <summary>
        /// Job: report the table's connection to the lobby's analytics. room_name is the table's
        /// room; the game's name goes as game_type.
        /// </summary>
        [Fact]
        public void ConnectionAnalytics_NameTheTablesRoom()
        {
            TableDataManager.Reset();
            var roomProperties = JsonConvert.DeserializeObject<RoomPropertiesBean>("{\"miniGameTypeId\":1,\"gameType\":\"Ring\",\"bigBlind\":2}");
            TableDataManager.InitData(roomProperties, new TourneyTablePropertiesBean(), "alice", "1", null, null, null);
            TableDataManager.RoomName = "R7";
            Assert.Equal("R7", new TableStuckOnLoadingGAParams(1).room_name);
        }
    }
}
