extern alias TableClient;
extern alias TableClientHost;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using PBClient;
using Tests.PBBridge;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using CredentialsSO = TableClient::CredentialsSO;
using GameState = TableClient::_PROJECT_NEW.Prefabs.Components.TableEventHandler.GameState;
using TableDataManager = TableClient::TableDataManager;
using TableScene = TableClientHost::TableClientHost.TableScene;
using TableSettingsComponent = TableClient::TableSettingsComponent;

namespace Tests.TableStart
{
    /// <summary>
    /// The table client's start through its real chain: the start program's scene, the frame
    /// loop, the pipe to a bridge's table pipe, and the server's table data arriving as table-init.
    /// The test process has no table arguments on its command line, so CliArgs falls back to the
    /// scene's credentials asset for the server and room, and to the room name for the pipe.
    /// </summary>
    public class TableStartTests
    {
        private static void RunFramesUntil(Func<bool> done, string what)
        {
            var deadline = DateTime.UtcNow.AddSeconds(15);
            Assert.True(EngineLoop.RunUntil(() => done() || DateTime.UtcNow > deadline) && done(), "Timed out waiting for " + what);
        }

        /// <summary>The lobby opens the harness's table, the start program loads the scene, and the table asks for its data.</summary>
        private static void StartTable(BridgeHarness harness)
        {
            harness.SendFromLobby("open_table", new Dictionary<string, object>
            {
                { "serverIp", harness.Address }, { "roomName", harness.Table }, { "tableSize", 6 }, { "theme", "default" }, { "lobbyId", 1 },
            });
            var started = JObject.Parse((string)harness.WaitForLobby("receive_from_bridge", "table_pipe_server_started")["data"]);
            Assert.Equal(harness.Table, (string)started["pipeName"]);

            var credentials = ScriptableObject.CreateInstance<CredentialsSO>();
            credentials.serverIP = harness.Address;
            credentials.roomName = harness.Table;
            TableScene.Load(credentials);

            // The table announces itself on its pipe; the bridge then joins its room and the
            // table asks for the room's data.
            RunFramesUntil(() => harness.Joins().Contains(harness.Table), "the bridge joining the table's room");
            WaitForDataRequest(harness, harness.Table);
        }

        private static void WaitForDataRequest(BridgeHarness harness, string room) =>
            RunFramesUntil(() => harness.Requests.Any(r => (string)r["t"] == "ext" && (string)r["cmd"] == "game.game_alldata" && (string)r["room"] == room), "the table's data request for " + room);

        private static void SendTableData(BridgeHarness harness, string room, string gameHandId) =>
            harness.Server.HandleLine($"game.game_alldata room={room} {{\"userName\":\"alice\",\"userId\":\"7\",\"gameHandId\":\"{gameHandId}\",\"initTimeStamp\":\"1\","
                + $"\"roomProperties\":{{\"roomName\":\"{room}\",\"miniGameTypeId\":1,\"gameType\":\"Cash\",\"smallBlind\":1,\"bigBlind\":2,\"minBuyIn\":40,\"maxBuyIn\":200,\"maxSize\":6}},"
                + "\"tourneyTableProperties\":{},\"seatInfoRsponseData\":{\"seatResponseDataList\":[]}}");

        /// <summary>The table's statics outlive its scene, as in one table process; each test starts a new table.</summary>
        private static void StopTable()
        {
            EngineLoop.Reset();
            UnityPipeManager.Instance.StopUnityPipeClient();
            GameState.RoomConnectionParams = null;
            GameState.isSceneReloading = false;
            typeof(TableSettingsComponent).GetField("tableSettings", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        [Fact]
        public void TableStartsOnTheBridgePipe_AndServerTableDataInitialisesIt()
        {
            using var harness = new BridgeHarness();
            EngineLoop.Reset();
            try
            {
                StartTable(harness);
                SendTableData(harness, harness.Table, "1001");
                RunFramesUntil(() => GameState.TableInitialised, "table-init");
                Assert.Equal(harness.Table, TableDataManager.RoomName);
                Assert.Equal("alice", TableDataManager.UserName);
                Assert.Equal(2f, TableDataManager.GameBigBlind);
                Assert.Equal("1001", GameState.GameHandId);

                // A seat update takes the same path: the seated player joins the table's player list,
                // the logged-in user too (her hole-card images carry their buttons).
                harness.Server.HandleLine($"game.seatInfo room={harness.Table} {{\"seatResponseDataList\":[{{\"seatId\":1,\"userName\":\"bob\",\"userId\":2,\"userChips\":150}},"
                    + "{\"seatId\":2,\"userName\":\"alice\",\"userId\":7,\"userChips\":150}]}");
                RunFramesUntil(() => GameState.GetPlayerList().Any(user => user.userName == "bob" && user.seatId == 1)
                    && GameState.GetPlayerList().Any(user => user.userName == "alice" && user.seatId == 2), "the seat update");

                // A player's click goes back the same way: the sit-out toggle's request reaches the server for this room.
                GameObject.Find("Table/TableOptions/sitOutButton").GetComponent<Toggle>().isOn = true;
                var request = harness.WaitForExtensionRequest("game.sitout");
                Assert.Equal(harness.Table, (string)request["room"]);
                Assert.True((bool)JObject.Parse((string)request["params"]["data"])["doSitOut"]);
            }
            finally
            {
                StopTable();
            }
        }

        /// <summary>
        /// A table switch reloads the scene: the start program builds it again on the load, and the
        /// rebuilt table joins the new room and initialises there.
        /// </summary>
        [Fact]
        public void SwitchTable_ReloadsTheScene_AndTheRebuiltTableInitialisesInTheNewRoom()
        {
            using var harness = new BridgeHarness();
            EngineLoop.Reset();
            try
            {
                StartTable(harness);
                string newRoom = harness.TourneyLobby;
                harness.SendFromLobby("replace_table", new Dictionary<string, object>
                {
                    { "previousRoom", harness.Table }, { "newRoom", newRoom }, { "serverAddress", harness.Address },
                });
                WaitForDataRequest(harness, newRoom);
                SendTableData(harness, newRoom, "2001");
                RunFramesUntil(() => GameState.TableInitialised, "table-init in the new room");
                Assert.Equal(newRoom, TableDataManager.RoomName);
            }
            finally
            {
                StopTable();
            }
        }
    }
}
