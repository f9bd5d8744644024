/*
 * Checks what a table started through StartedTable sends to the lobby or server, and what state it
 * keeps, with a fresh table for each test. Each test acts on one side of the table: a lobby
 * message, a server line, or a UI control invoked directly. It then waits on frames, or on the
 * harness's recorded messages, for the effect on the other side. Disposing the table at the end of
 * each using block resets the table's statics and stops its pipe client before the next test.
 */
extern alias TableClient;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GameState = TableClient::_PROJECT_NEW.Prefabs.Components.TableEventHandler.GameState;
using PlayersComponent = TableClient::PlayersComponent;

namespace Tests.TableStart
{
    /// <summary>
    /// What a started table sends and keeps: each test starts the table through its real chain (StartedTable).
    /// </summary>
    public class StartedTableTests
    {
        [Fact]
        public void LobbyHudStatsRefresh_FetchesTheKnownUsersAgain()
        {
            using var table = new StartedTable();
            void SendHudStats(Dictionary<string, object> data) => table.Harness.SendFromLobby("send_to_table", new Dictionary<string, object>
            {
                { "roomName", table.Harness.Table }, { "event_type", "api" }, { "api", "hud_stats" }, { "data", data },
            });
            // The first message gives the table a user keyed "2" in msg; the refresh message
            // carries no msg.
            SendHudStats(new Dictionary<string, object> { { "msg", "{\"2\":{}}" } });
            SendHudStats(new Dictionary<string, object> { { "refresh", true } });

            // The table's reply reaches the test as a receive_from_table message at the lobby,
            // matched here by its api field.
            var request = table.WaitForTableToLobby(m => m.GetValueOrDefault("api") as string == "hud_stats", "the hud_stats request");
            // The refresh must fetch the users kept from the first message: msg {"2":{}} gives
            // user_ids ["2"].
            Assert.Equal(new[] { "2" }, JObject.FromObject(request["data"])["user_ids"].ToObject<string[]>());
        }

        [Fact]
        public void DealerChatRedirect_CarriesTheTablesRoom()
        {
            using var table = new StartedTable();
            // Invoking onClick directly runs the button's listeners without any pointer input.
            GameObject.Find("Table/HandHistoryMenu/DealerChatButton").GetComponent<Button>().onClick.Invoke();

            var redirect = table.WaitForTableToLobby(m => m.GetValueOrDefault("event_type") as string == "redirection", "the dealer-chat redirect");
            Assert.Equal("dealer_chat", (string)redirect["screen"]);
            // The redirect's data is converted to a JObject so room_id can be read by key.
            Assert.Equal(table.Harness.Table, (string)JObject.FromObject(redirect["data"])["room_id"]);
        }

        [Fact]
        public void ServerOffloadState_SetsTheTablesAutoOffloadState()
        {
            using var table = new StartedTable();
            // A server line is the command, then room=, then the JSON payload, the same form
            // Initialise uses.
            table.Harness.Server.HandleLine($"game.hand_end_buy_out_new room={table.Harness.Table} {{\"autoBuyoutEnabled\":true}}");

            StartedTable.RunFramesUntil(() => GameState.IsAutoBuyoutEnabled, "the auto-offload state");
        }

        [Fact]
        public void PreflopExtraTimeButton_HiddenFromStart_ShownOnShow()
        {
            using var table = new StartedTable();
            var timer = GameObject.Find("Table/Players").GetComponent<PlayersComponent>().preflopExtraTimerComponent;
            // The timer must be inactive right after start, before anything shows it.
            Assert.False(timer.gameObject.activeSelf);

            timer.Show(20, false);
            Assert.True(timer.gameObject.activeSelf);
        }

        [Fact]
        public void DealerCardsOfAHandWithoutRunItTwice_OpenTheMainBoard()
        {
            using var table = new StartedTable();
            // Only a FLOP entry is sent, with no second run's cards, so the flop belongs on the
            // main board.
            table.Harness.Server.HandleLine($"game.dealer_cards room={table.Harness.Table} {{\"dealerCards\":{{\"FLOP\":["
                + "{\"suit\":\"hearts\",\"value\":\"ace\"},{\"suit\":\"spades\",\"value\":\"king\"},{\"suit\":\"clubs\",\"value\":\"two\"}]}}");

            var board = GameObject.Find("Table/Players").GetComponent<PlayersComponent>().mainBoardOpenCards;
            StartedTable.RunFramesUntil(() => board.IsBoardOpen, "the flop on the main board");
        }

        [Fact]
        public void RunItTwiceAndAutoOffloadToggles_SendTheirRequests()
        {
            using var table = new StartedTable();
            // Setting isOn from off to on raises the toggle's onValueChanged, which is what sends
            // the request.
            GameObject.Find("Table/TableOptions/runItTwiceButton").GetComponent<Toggle>().isOn = true;
            // The request's params.data arrives as a JSON string, so it is parsed again before
            // isRit is read.
            Assert.True((bool)JObject.Parse((string)table.Harness.WaitForExtensionRequest("game.rit")["params"]["data"])["isRit"]);

            // Auto-offload starts hidden in the options panel; its toggle is set as the player would once shown.
            GameObject.Find("Table/TableOptions").transform.Find("autoOffloadButton").GetComponent<Toggle>().isOn = true;
            // enableAutoBuyout must come back true, read from the same JSON string inside
            // params.data.
            Assert.True((bool)JObject.Parse((string)table.Harness.WaitForExtensionRequest("game.hand_end_buy_out_new")["params"]["data"])["enableAutoBuyout"]);
        }
    }
}
