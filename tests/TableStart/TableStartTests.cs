extern alias TableClient;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GameState = TableClient::_PROJECT_NEW.Prefabs.Components.TableEventHandler.GameState;
using TableDataManager = TableClient::TableDataManager;

namespace Tests.TableStart
{
    /// <summary>
    /// The table client's start through its real chain (StartedTable): the start program's scene,
    /// the frame loop, the pipe to a bridge's table pipe, and the server's table data arriving as
    /// table-init.
    /// </summary>
    public class TableStartTests
    {
        [Fact]
        public void TableStartsOnTheBridgePipe_AndServerTableDataInitialisesIt()
        {
            using var table = new StartedTable();
            var harness = table.Harness;
            Assert.Contains(harness.Table, harness.Joins());
            Assert.Equal(harness.Table, TableDataManager.RoomName);
            Assert.Equal("alice", TableDataManager.UserName);
            Assert.Equal(2f, TableDataManager.GameBigBlind);
            Assert.Equal("1001", GameState.GameHandId);

            // A seat update takes the same path: the seated players join the table's player list,
            // the logged-in user too (her hole-card images carry their buttons).
            harness.Server.HandleLine($"game.seatInfo room={harness.Table} {{\"seatResponseDataList\":[{{\"seatId\":1,\"userName\":\"bob\",\"userId\":2,\"userChips\":150}},"
                + "{\"seatId\":2,\"userName\":\"alice\",\"userId\":7,\"userChips\":150}]}");
            StartedTable.RunFramesUntil(() => GameState.GetPlayerList().Any(user => user.userName == "bob" && user.seatId == 1)
                && GameState.GetPlayerList().Any(user => user.userName == "alice" && user.seatId == 2), "the seat update");

            // A player's click goes back the same way: the sit-out toggle's request reaches the server for this room.
            GameObject.Find("Table/TableOptions/sitOutButton").GetComponent<Toggle>().isOn = true;
            var request = harness.WaitForExtensionRequest("game.sitout");
            Assert.Equal(harness.Table, (string)request["room"]);
            Assert.True((bool)JObject.Parse((string)request["params"]["data"])["doSitOut"]);
        }

        /// <summary>
        /// A table switch reloads the scene: the start program builds it again on the load, and the
        /// rebuilt table joins the new room and initialises there.
        /// </summary>
        [Fact]
        public void SwitchTable_ReloadsTheScene_AndTheRebuiltTableInitialisesInTheNewRoom()
        {
            using var table = new StartedTable();
            string newRoom = table.Harness.TourneyLobby;
            table.Harness.SendFromLobby("replace_table", new Dictionary<string, object>
            {
                { "previousRoom", table.Harness.Table }, { "newRoom", newRoom }, { "serverAddress", table.Harness.Address },
            });

            table.Initialise(newRoom, "2001");
            Assert.Equal(newRoom, TableDataManager.RoomName);
        }
    }
}
