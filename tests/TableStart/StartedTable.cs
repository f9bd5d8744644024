extern alias TableClient;
extern alias TableClientHost;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PBClient;
using Tests.PBBridge;
using UnityEngine;
using Xunit;
using CredentialsSO = TableClient::CredentialsSO;
using GameState = TableClient::_PROJECT_NEW.Prefabs.Components.TableEventHandler.GameState;
using TableScene = TableClientHost::TableClientHost.TableScene;
using TableSettingsComponent = TableClient::TableSettingsComponent;

namespace Tests.TableStart
{
    /// <summary>
    /// A table started through its real chain: a bridge harness opens the table, the start
    /// program loads the scene, the table connects to the bridge's table pipe and the server's
    /// table data initialises it. The test process has no table arguments on its command line, so
    /// CliArgs falls back to the scene's credentials asset for the server and room, and to the
    /// room name for the pipe.
    /// </summary>
    internal sealed class StartedTable : IDisposable
    {
        public readonly BridgeHarness Harness = new BridgeHarness();

        public StartedTable()
        {
            try
            {
                ResetTableStatics();
                Harness.SendFromLobby("open_table", Harness.OpenTableData(Harness.Table, 1));
                Harness.WaitForLobby("receive_from_bridge", "table_pipe_server_started");
                var credentials = ScriptableObject.CreateInstance<CredentialsSO>();
                credentials.serverIP = Harness.Address;
                credentials.roomName = Harness.Table;
                TableScene.Load(credentials);
                Initialise(Harness.Table, "1001");
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>The table asks the server for the room's data, and the server's table data initialises it.</summary>
        public void Initialise(string room, string gameHandId)
        {
            RunFramesUntil(() => Harness.Requests.Any(r => (string)r["cmd"] == "game.game_alldata" && (string)r["room"] == room), "the table's data request for " + room);
            Harness.Server.HandleLine($"game.game_alldata room={room} {{\"userName\":\"alice\",\"userId\":\"7\",\"gameHandId\":\"{gameHandId}\",\"initTimeStamp\":\"1\","
                + $"\"roomProperties\":{{\"roomName\":\"{room}\",\"miniGameTypeId\":1,\"gameType\":\"Cash\",\"smallBlind\":1,\"bigBlind\":2,\"minBuyIn\":40,\"maxBuyIn\":200,\"maxSize\":6}},"
                + "\"tourneyTableProperties\":{},\"seatInfoRsponseData\":{\"seatResponseDataList\":[]}}");
            RunFramesUntil(() => GameState.TableInitialised, "table-init in " + room);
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
}
