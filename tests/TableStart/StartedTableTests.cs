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
using PlayersComponent = TableClient::PlayersComponent;
using TableScene = TableClientHost::TableClientHost.TableScene;
using TableSettingsComponent = TableClient::TableSettingsComponent;

namespace Tests.TableStart
{
    /// <summary>
    /// What a started table sends and keeps: each test starts the table as TableStartTests does
    /// (the start program's scene on a bridge's table pipe, then the server's table data).
    /// </summary>
    public class StartedTableTests
    {
        private sealed class StartedTable : IDisposable
        {
            public readonly BridgeHarness Harness = new BridgeHarness();

            public StartedTable()
            {
                try
                {
                    ResetTableStatics();
                    Harness.SendFromLobby("open_table", new Dictionary<string, object>
                    {
                        { "serverIp", Harness.Address }, { "roomName", Harness.Table }, { "tableSize", 6 }, { "theme", "default" }, { "lobbyId", 1 },
                    });
                    Harness.WaitForLobby("receive_from_bridge", "table_pipe_server_started");
                    var credentials = ScriptableObject.CreateInstance<CredentialsSO>();
                    credentials.serverIP = Harness.Address;
                    credentials.roomName = Harness.Table;
                    TableScene.Load(credentials);
                    RunFramesUntil(() => Harness.Requests.Any(r => (string)r["cmd"] == "game.game_alldata"), "the table's data request");
                    Harness.Server.HandleLine($"game.game_alldata room={Harness.Table} {{\"userName\":\"alice\",\"userId\":\"7\",\"gameHandId\":\"1001\",\"initTimeStamp\":\"1\","
                        + $"\"roomProperties\":{{\"roomName\":\"{Harness.Table}\",\"miniGameTypeId\":1,\"gameType\":\"Cash\",\"smallBlind\":1,\"bigBlind\":2,\"minBuyIn\":40,\"maxBuyIn\":200,\"maxSize\":6}},"
                        + "\"tourneyTableProperties\":{},\"seatInfoRsponseData\":{\"seatResponseDataList\":[]}}");
                    RunFramesUntil(() => GameState.TableInitialised, "table-init");
                }
                catch
                {
                    Dispose();
                    throw;
                }
            }

            /// <summary>The first message the table sent the lobby (through the bridge) that matches.</summary>
            public Dictionary<string, object> WaitForTableToLobby(Func<Dictionary<string, object>, bool> match, string what)
            {
                Dictionary<string, object> found = null;
                RunFramesUntil(() => (found = Harness.LobbyMessages.Where(m => m.EventName == "receive_from_table")
                    .Select(m => (Dictionary<string, object>)m.Data).FirstOrDefault(match)) != null, what);
                return found;
            }

            public static void RunFramesUntil(Func<bool> done, string what)
            {
                var deadline = DateTime.UtcNow.AddSeconds(15);
                Assert.True(EngineLoop.RunUntil(() => done() || DateTime.UtcNow > deadline) && done(), "Timed out waiting for " + what);
            }

            /// <summary>The table's statics outlive its scene, as in one table process; each test starts a new table.</summary>
            private static void ResetTableStatics()
            {
                EngineLoop.Reset();
                GameState.RoomConnectionParams = null;
                GameState.isSceneReloading = false;
                typeof(TableSettingsComponent).GetField("tableSettings", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            }

            public void Dispose()
            {
                ResetTableStatics();
                UnityPipeManager.Instance.StopUnityPipeClient();
                Harness.Dispose();
            }
        }

        [Fact]
        public void LobbyHudStatsRefresh_FetchesTheKnownUsersAgain()
        {
            using var table = new StartedTable();
            void SendHudStats(Dictionary<string, object> data) => table.Harness.SendFromLobby("send_to_table", new Dictionary<string, object>
            {
                { "roomName", table.Harness.Table }, { "event_type", "api" }, { "api", "hud_stats" }, { "data", data },
            });
            SendHudStats(new Dictionary<string, object> { { "msg", "{\"2\":{}}" } });
            SendHudStats(new Dictionary<string, object> { { "refresh", true } });

            var request = table.WaitForTableToLobby(m => m.GetValueOrDefault("api") as string == "hud_stats", "the hud_stats request");
            Assert.Equal(new[] { "2" }, JObject.FromObject(request["data"])["user_ids"].ToObject<string[]>());
        }

        [Fact]
        public void DealerChatRedirect_CarriesTheTablesRoom()
        {
            using var table = new StartedTable();
            GameObject.Find("Table/HandHistoryMenu/DealerChatButton").GetComponent<Button>().onClick.Invoke();

            var redirect = table.WaitForTableToLobby(m => m.GetValueOrDefault("event_type") as string == "redirection", "the dealer-chat redirect");
            Assert.Equal("dealer_chat", (string)redirect["screen"]);
            Assert.Equal(table.Harness.Table, (string)JObject.FromObject(redirect["data"])["room_id"]);
        }

        [Fact]
        public void ServerOffloadState_SetsTheTablesAutoOffloadState()
        {
            using var table = new StartedTable();
            table.Harness.Server.HandleLine($"game.hand_end_buy_out_new room={table.Harness.Table} {{\"autoBuyoutEnabled\":true}}");

            StartedTable.RunFramesUntil(() => GameState.IsAutoBuyoutEnabled, "the auto-offload state");
        }

        [Fact]
        public void PreflopExtraTimeButton_HiddenFromStart_ShownOnShow()
        {
            using var table = new StartedTable();
            var timer = GameObject.Find("Table/Players").GetComponent<PlayersComponent>().preflopExtraTimerComponent;
            Assert.False(timer.gameObject.activeSelf);

            timer.Show(20, false);
            Assert.True(timer.gameObject.activeSelf);
        }

        [Fact]
        public void RunItTwiceAndAutoOffloadToggles_SendTheirRequests()
        {
            using var table = new StartedTable();
            GameObject.Find("Table/TableOptions/runItTwiceButton").GetComponent<Toggle>().isOn = true;
            Assert.True((bool)JObject.Parse((string)table.Harness.WaitForExtensionRequest("game.rit")["params"]["data"])["isRit"]);

            // Auto-offload starts hidden in the options panel; its toggle is set as the player would once shown.
            GameObject.Find("Table/TableOptions").transform.Find("autoOffloadButton").GetComponent<Toggle>().isOn = true;
            Assert.True((bool)JObject.Parse((string)table.Harness.WaitForExtensionRequest("game.hand_end_buy_out_new")["params"]["data"])["enableAutoBuyout"]);
        }
    }
}
