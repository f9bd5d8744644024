extern alias TableClient;
extern alias TableClientHost;
using System;
using System.Collections.Generic;
using System.Linq;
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

        [Fact]
        public void TableStartsOnTheBridgePipe_AndServerTableDataInitialisesIt()
        {
            using var harness = new BridgeHarness();
            EngineLoop.Reset();
            try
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
                RunFramesUntil(() => harness.Requests.Any(r => (string)r["t"] == "ext" && (string)r["cmd"] == "game.game_alldata"), "the table's data request");

                harness.Server.HandleLine($"game.game_alldata room={harness.Table} {{\"userName\":\"alice\",\"userId\":\"7\",\"gameHandId\":\"1001\",\"initTimeStamp\":\"1\","
                    + $"\"roomProperties\":{{\"roomName\":\"{harness.Table}\",\"miniGameTypeId\":1,\"gameType\":\"Cash\",\"smallBlind\":1,\"bigBlind\":2,\"minBuyIn\":40,\"maxBuyIn\":200,\"maxSize\":6}},"
                    + "\"tourneyTableProperties\":{},\"seatInfoRsponseData\":{\"seatResponseDataList\":[]}}");
                RunFramesUntil(() => GameState.TableInitialised, "table-init");
                Assert.Equal(harness.Table, TableDataManager.RoomName);
                Assert.Equal("alice", TableDataManager.UserName);
                Assert.Equal(2f, TableDataManager.GameBigBlind);
                Assert.Equal("1001", GameState.GameHandId);

                // A seat update takes the same path: the seated player joins the table's player list.
                harness.Server.HandleLine($"game.seatInfo room={harness.Table} {{\"seatResponseDataList\":[{{\"seatId\":1,\"userName\":\"bob\",\"userId\":2,\"userChips\":150}}]}}");
                RunFramesUntil(() => GameState.GetPlayerList().Any(user => user.userName == "bob" && user.seatId == 1), "the seat update");

                // A player's click goes back the same way: the sit-out toggle's request reaches the server for this room.
                GameObject.Find("Table/TableOptions/sitOutButton").GetComponent<Toggle>().isOn = true;
                var request = harness.WaitForExtensionRequest("game.sitout");
                Assert.Equal(harness.Table, (string)request["room"]);
                Assert.True((bool)JObject.Parse((string)request["params"]["data"])["doSitOut"]);
            }
            finally
            {
                EngineLoop.Reset();
                UnityPipeManager.Instance.StopUnityPipeClient();
            }
        }
    }
}
