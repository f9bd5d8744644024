/*
 * Covers how the connector reacts to login errors, dropped connections, kicks and join errors, and
 * tests LoginReplyWatchdog on its own. Login and join faults are set with a "!" control line
 * before Connect, so they hit the first attempt; drops and kicks are sent once the table is
 * joined. PelleMexApplication.Init registers the token refetch callback, and tests count its
 * calls. Fixed sleeps give the connector time to do something it must not do, such as a second
 * login, before the test asserts that it did not.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using NorneVel.Models;
using PelleMex;
using PelleMex.Utils;
using Xunit;

namespace Tests.PelleMex
{
    public class LoginAndConnectionTests
    {
        /// <summary>
        /// Codes 3 and 21 must both take the expired-session path.
        /// </summary>
        [Theory]
        [InlineData(3)]
        [InlineData(21)]
        public void ExpiredSession_AsksLobbyForTokenOnce_AndRetryLogsInWithNewToken(int code)
        {
            using var harness = new ConnectorHarness();
            var refetches = 0;
            // Interlocked because the connector may call this from its own threads.
            PelleMexApplication.Instance.Init(() => Interlocked.Increment(ref refetches));
            // Set before Connect so the first login gets this error.
            harness.Server.HandleLine($"!login_error {code} Session expired");
            harness.Connect("T1");

            harness.WaitForCallback("login_error", "T1");
            ConnectorHarness.WaitUntil(() => refetches == 1, "token refetch");

            // The lobby answers with a new token and the bridge retries the failed addresses.
            WSConnectionManager.UpdateFirebaseToken("token-2");
            // Retries the failed addresses using the token set on the line above.
            WSConnectionManager.Instance.JoinAllFailedAddresses();

            harness.WaitForCallback("room_joined", "T1");
            var logins = harness.RequestsOf("login");
            // The failed login plus the retry; the retry is the second entry and carries token-2.
            Assert.Equal(2, logins.Count);
            Assert.Equal("token-2", (string)JObject.Parse((string)logins[1]["params"]["data"])["firToken"]);
            // Still 1, so the successful retry did not fetch a token again.
            Assert.Equal(1, refetches);
        }

        [Fact]
        public void AlreadyLoggedIn_AutoLogsOutWithoutRetryOrTokenRefetch()
        {
            using var harness = new ConnectorHarness();
            var refetches = 0;
            PelleMexApplication.Instance.Init(() => Interlocked.Increment(ref refetches));
            // Code 6 takes a different path from an expired session.
            harness.Server.HandleLine("!login_error 6 Already logged in");
            harness.Connect("T1");

            harness.WaitForCallback("lobby-auto-logout", "T1");
            // If the connector retried within these 300 ms, a second login would appear.
            Thread.Sleep(300);
            Assert.Single(harness.RequestsOf("login"));
            Assert.Equal(0, refetches);
        }

        [Fact]
        public void Code38_TripsCircuitBreaker_WhichBlocksReconnecting()
        {
            using var harness = new ConnectorHarness();
            harness.Server.HandleLine("!login_error 38 Too many attempts");
            harness.Connect("T1");

            // The breaker callback carries the login error code.
            var breaker = harness.WaitForCallback("circuti_breaker_active", "T1");
            Assert.Equal(38, breaker.Code);
            // An explicit retry while the breaker is active must not reach the server; the sleep
            // gives it time to try before the count is checked.
            WSConnectionManager.Instance.RetryConnection(new ConnectionParams(harness.Address, harness.Room("T1")));
            Thread.Sleep(500);
            Assert.Single(harness.RequestsOf("login"));
        }

        [Fact]
        public void LostConnection_ReconnectsAndRejoinsLobbyThenTable()
        {
            using var harness = new ConnectorHarness();
            harness.Connect("T1");
            harness.WaitForCallback("room_joined", "T1");

            // Cuts the connection from the server side with no error code.
            harness.Server.HandleLine("!drop");

            harness.WaitForCallback("disconnected", "T1");
            // skip 1 waits for the second room_joined, the one after the reconnect.
            harness.WaitForCallback("room_joined", "T1", skip: 1);
            Assert.Equal(2, harness.RequestsOf("login").Count);
            // The reconnect repeats the full order, Lobby and then the table, and the manager
            // still maps the room to the same address.
            Assert.Equal(new[] { "Lobby", "T1", "Lobby", "T1" }, harness.Joins());
            Assert.Equal(harness.Address, WSConnectionManager.Instance.GetAddressUsingRoomName(harness.Room("T1")));
        }

        [Fact]
        public void KickWithMultiLoginReason_AutoLogsOutAndDoesNotReconnect()
        {
            using var harness = new ConnectorHarness();
            harness.Connect("T1");
            harness.WaitForCallback("room_joined", "T1");

            // The kick carries the multi-login reason id as its reason.
            harness.Server.HandleLine("!kick " + SfsDisconnectionReasonPatch.MultiLoginReasonId);

            var logout = harness.WaitForCallback("lobby-auto-logout", "T1");
            // The reason id reaches the callback as the text MULTI_LOGIN.
            Assert.Equal("MULTI_LOGIN", logout.Evt.Params["reason"]);
            Thread.Sleep(300);
            Assert.Single(harness.RequestsOf("login"));
        }

        [Fact]
        public void JoinErrors_19CountsAsJoined_22IsFinal_OthersAreRetried()
        {
            using var harness = new ConnectorHarness();
            // Code 19 counts as joined, so the table goes on to request game_alldata.
            harness.Server.HandleLine($"!join_error {harness.Room("T1")} 19 Already joined");
            harness.Connect("T1");
            harness.WaitForCallback("room_joined", "T1");
            ConnectorHarness.WaitUntil(() => harness.RequestsOf("ext").Any(r => (string)r["cmd"] == "game.game_alldata"), "game_alldata request");

            // Code 22 is reported and T2 is not joined again.
            harness.Server.HandleLine($"!join_error {harness.Room("T2")} 22 Table closed");
            harness.Connect("T2");
            Assert.Equal(22, harness.WaitForCallback("room_join_error", "T2").Code);

            harness.Server.HandleLine($"!join_error {harness.Room("T3")} 5 Busy");
            harness.Connect("T3");
            // Code 5 is reported first, then the join is retried and succeeds, so T3 appears twice
            // in Joins.
            Assert.Equal(5, harness.WaitForCallback("room_join_error", "T3").Code);
            harness.WaitForCallback("room_joined", "T3");

            // The Lobby appears once because all three tables share the one connector at this
            // address.
            Assert.Equal(new[] { "Lobby", "T1", "T2", "T3", "T3" }, harness.Joins());
        }

        [Fact]
        public void LoginWatchdog_RetriesUpToBudgetThenGivesUpOnce_AndDisarmStopsIt()
        {
            var retries = new ConcurrentQueue<int>();
            var giveUps = 0;
            // Declared first so the retry lambda can refer to the watchdog it belongs to.
            LoginReplyWatchdog watchdog = null;
            // With arguments 30 and 2, the test expects retry attempts 1 and 2 and then one
            // give-up. Each retry re-arms the watchdog so that the next expiry can follow.
            watchdog = new LoginReplyWatchdog(30, 2, attempt =>
            {
                retries.Enqueue(attempt);
                watchdog.Arm();
            }, () => Interlocked.Increment(ref giveUps));

            watchdog.Arm();
            ConnectorHarness.WaitUntil(() => giveUps == 1, "give up");
            // The extra 100 ms shows that no further retry or give-up follows.
            Thread.Sleep(100);
            Assert.Equal(new[] { 1, 2 }, retries);
            Assert.Equal(1, giveUps);

            // After the budget is reset, Arm is followed at once by Disarm; no new retry within
            // 100 ms shows that Disarm cancels the pending expiry.
            watchdog.ResetBudget();
            watchdog.Arm();
            watchdog.Disarm();
            Thread.Sleep(100);
            Assert.Equal(2, retries.Count);
            watchdog.Dispose();
        }
    }
}
