/*
 * Sends lobby screen-navigation requests down the same pipe used for API requests. Each public
 * method names a target screen and may add a dictionary from a params object. They all call the
 * private LobbyRedirect, which wraps the screen and data in an envelope marked "redirection" and
 * sends it on "send_to_lobby". Some methods first call
 * CustomTitlebar.TitlebarHandler.BringElectronWindowToFront, so that the window comes forward
 * before the lobby switches screens.
 */
using System.Collections.Generic;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.UnityUtils;
using Assets._PROJECT_NEW.Scripts.LobbyUtils.Params;
using _PROJECT_NEW.Scripts.LobbyUtils.Params;
using _PROJECT_NEW.Scripts.LobbyUtils.Params.Models;
using Newtonsoft.Json;
using PBClient;
using UnityEngine;

namespace _PROJECT_NEW.Scripts.LobbyUtils
{
    public class LobbyRedirectionManager
    {
        public static void RedirectOnViewAllSplash()
        {
            LobbyRedirect("view_all_splash");
        }

        public static void RedirectOnTableSettings(TableSettingParams tableSettingParams)
        {
            // The window is brought forward before the message is sent, so the settings screen
            // opens in a visible window.
            CustomTitlebar.TitlebarHandler.BringElectronWindowToFront();
            LobbyRedirect("table_settings", tableSettingParams.ToDictionary());
        }

        public static void RedirectOnHandHistory(HandHistoryParams handHistoryParams)
        {
            // ToDictionary is called without a null check here, so a null argument throws. The
            // methods that use ?. send null data instead.
            LobbyRedirect("hand_history", handHistoryParams.ToDictionary());
        }

        public static void RedirectOnDealerChat(DealerChatParams dealerChatParams)
        {
            LobbyRedirect("dealer_chat", dealerChatParams.ToDictionary());
        }

        public static void RedirectOnHome()
        {
            LobbyRedirect("home");
        }

        public static void RedirectOnLeaderboard(LeaderboardParams leaderboardParams = null)
        {
            // Because of ?., a missing params object sends "data": null rather than throwing.
            LobbyRedirect("leaderboard", leaderboardParams?.ToDictionary());
        }

        public static void RedirectOnAddCash(AddCashParams addCashParams = null)
        {
            CustomTitlebar.TitlebarHandler.BringElectronWindowToFront();
            LobbyRedirect("add_cash", addCashParams?.ToDictionary());
        }

        public static void RedirectOnResponsibleGaming(ResponsibleGamingParams responsibleGamingParams)
        {
            // This method has no default argument, but it still tolerates null through ?.
            LobbyRedirect("responsible_gaming", responsibleGamingParams?.ToDictionary());
        }


        public static void RedirectOnMyTicketsDashboard(Assets._PROJECT_NEW.Scripts.LobbyUtils.Params.MyTicketsDashboardParams myTicketsDashboardParams)
        {
            LobbyRedirect("tickets_redirection", myTicketsDashboardParams?.ToDictionary());
        }

        public static void RedirectOnPokerShots()
        {
            LobbyRedirect("poker_shots");
        }

        public static void RedirectOnTournamentLobby(TournamentLobbyRedirectionParams redirectionParams)
        {
            LobbyRedirect("tournament_lobby", redirectionParams.ToDictionary());
        }

        public static void RedirectOnTrophyCabinet(TrophyAndCabinetRedirectionParams redirectionParams)
        {
            LobbyRedirect("trophy_and_cabinet", redirectionParams.ToDictionary());
        }

        public static void RedirectOnPersonalisedTarget(PersonalisedTargetParams personalisedTargetParams)
        {
            LobbyRedirect("personalised_target", personalisedTargetParams.ToDictionary());
        }

        public static void RedirectOnAICDashboard()
        {
            LobbyRedirect("aic_dashboard");
        }

        public static void RedirectOnBlindRollbackScreen(BlindRollbackRedirectParams blindRollbackRedirectParams)
        {
            LobbyRedirect("blind_rollback", blindRollbackRedirectParams.ToDictionary());
        }

        public static void RedirectOnSportsBookScreen()
        {
            LobbyRedirect("sportsbook");
        }

        public static void RedirectOnCasinoScreen()
        {
            LobbyRedirect("casino");
        }

        public static void RedirectOnLiveCasinoScreen()
        {
            LobbyRedirect("live_casino");
        }

        public static void RedirectOnPOY()
        {
            LobbyRedirect("poy");
        }

        public static void RedirectOnLiveScreen(LiveScreenParams liveScreenParams)
        {
            // The params object is serialized with indented formatting only for this log line. The
            // redirect below still uses ToDictionary, which throws if liveScreenParams is null.
            UnityLogger.Instance.LogWithFunctionName($"Special Player tag : call live streaming button1 { JsonConvert.SerializeObject(liveScreenParams, Formatting.Indented)} ", "RedirectOnLiveScreen");

            // The screen name "go_to_my_stream" does not match the method's name, so search for
            // this string when tracing it in the lobby.
            LobbyRedirect("go_to_my_stream", liveScreenParams.ToDictionary());
        }

        public static void RedirectOnMysteryBounty()
        {
            LobbyRedirect("mystery_bounty_details");
        }

        public static void RedirectIngress(string screen, Dictionary<string, object> data = null)
        {
            // Forwards any screen name and data unchecked, for callers that have no dedicated
            // method.
            LobbyRedirect(screen, data);
        }

        /// <summary>
        /// Builds {event_type: "redirection", screen, data}, with data null when omitted, and sends
        /// it on the channel shared with API requests.
        /// </summary>
        private static void LobbyRedirect(string screen, Dictionary<string, object> data = null)
        {
            var eventData = new Dictionary<string, object>
            {
                { "event_type", "redirection" },
                { "screen", screen },
                {"data",data}
            };

            UnityPipeManager.Instance.SendMessageToPipe("send_to_lobby", eventData);
        }

        public static void RedirectToMoreStats()
        {
            // Has no screen of its own: it delegates, so it lands on "poker_shots".
            RedirectOnPokerShots();
        }

        public static void RedirectToCashGamesLobby()
        {
            // Sends the same "home" screen as RedirectOnHome, but first brings the window forward.
            CustomTitlebar.TitlebarHandler.BringElectronWindowToFront();
            LobbyRedirect("home");
        }

         public static void RedirectOnCgwcLeaderboard()
        {
            CustomTitlebar.TitlebarHandler.BringElectronWindowToFront();
            // The window is raised before the CGWC leaderboard redirect is sent.
            LobbyRedirect("cgwc_leaderboard_lobby");
        }

    }
}
