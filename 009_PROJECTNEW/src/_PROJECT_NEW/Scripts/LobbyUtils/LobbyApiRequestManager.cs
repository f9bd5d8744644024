/*
 * Builds lobby API request messages and sends them down the pipe to the lobby. Each public method
 * chooses an API name and, if it takes arguments, turns them into a dictionary, either with a
 * params object's ToDictionary or with one built inline. Every method then calls the private
 * LobbyApiRequest, which wraps the name and data in an envelope marked "api_request" and sends it
 * on the "send_to_lobby" channel of UnityPipeManager.Instance. The methods return void and keep no
 * state, so they can be called in any order, and nothing here waits for a reply.
 */
using System;
using System.Collections.Generic;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.LobbyUtils.Params;
using _PROJECT_NEW.Scripts.UnityUtils;
using Assets._PROJECT_NEW.Scripts.LobbyUtils;
using Newtonsoft.Json.Linq;
using PBClient;
using UnityEngine;

namespace _PROJECT_NEW.Scripts.LobbyUtils
{
    public class LobbyApiRequestManager
    {
        public static void FetchLastSplashPotList(LastSplashPotsRequestParams lastSplashPotsRequestParams)
        {
            // ToDictionary is called without a null check, here and in every other method of this
            // class that takes a params object, so passing null throws NullReferenceException
            // before anything is sent.
            LobbyApiRequest("splash_table_stats", lastSplashPotsRequestParams.ToDictionary());
        }

        public static void FetchHudStats(HudStatsParams hudStatsParams)
        {
            // The log line is written before the request is sent, so it appears even if sending
            // then fails.
            UnityLogger.Instance.Log($"[HUD-ELECTRON] FetchHudStats called", false);
            LobbyApiRequest("hud_stats", hudStatsParams.ToDictionary());
        }

        public static void FetchBadBeatCounterDetails(BadBeatCounterParams badBeatCounterParams)
        {
            LobbyApiRequest("bad_beat_counter", badBeatCounterParams.ToDictionary());
        }

        /// <summary>
        /// Fetch Leaderboard Details
        /// </summary>
        public static void FetchLeaderboards(LeaderboardApiParams leaderboardParams)
        {
            LobbyApiRequest("leaderboards", leaderboardParams.ToDictionary());
        }

        public static void FetchPoyLeaderboards()
        {
            // No data is passed, so the envelope's "data" entry is null rather than an empty
            // dictionary.
            LobbyApiRequest("poy_leaderboards");
        }

        public static void FetchSkillScoreBoards()
        {
            LobbyApiRequest("skillScoreBoard");
        }

        /// <summary>
        /// Fetch SkillScore Details for a hand
        /// </summary>
        public static void FetchSkillScore(SkillScoreApiParams skillScoreApiParams)
        {
            LobbyApiRequest("winner_details", skillScoreApiParams.ToDictionary());
        }

        /// <summary>
        /// Fetch SkillScore Details in bulk
        /// </summary>
        public static void FetchSkillScoreBulk(SkillScoreApiParams skillScoreApiParams)
        {
            // This takes the same params type as FetchSkillScore; only the API name tells the
            // lobby to treat it as a bulk request.
            LobbyApiRequest("winner_details_bulk", skillScoreApiParams.ToDictionary());
        }

        public static void FetchThreeBetUserStats(SkillScoreApiParams skillScoreApiParams)
        {
            // Reuses SkillScoreApiParams, so the payload has the same keys as the winner-details
            // calls.
            LobbyApiRequest("three_bet_user_stats", skillScoreApiParams.ToDictionary());
        }

        public static void FetchTableSettings()
        {
            LobbyApiRequest("table_settings");
        }

        public static void FetchAppStaticConfig()
        {
            LobbyApiRequest("app_static_config");
        }

        public static void FetchAppLanguageConfig()
        {
            UnityLogger.Instance.Log("FetchAppLanguageConfig", true);
            LobbyApiRequest("language_config");
        }

        public static void FetchTableInitData()
        {
            LobbyApiRequest("user_specific_table_data");
        }

        public static void FetchTableThemeData()
        {
            LobbyApiRequest("table_theme_data");
        }

        public static void ClaimPracticeChips()
        {
            LobbyApiRequest("claim_practice_chips");
        }

        public static void GetPlayerNotes(GetPlayerNotesParams getPlayerNotesParams)
        {
            LobbyApiRequest("get_player_notes", getPlayerNotesParams.ToDictionary());
        }

        public static void UpdatePlayerNotes(UpdatePlayerNotesParams updatePlayerNotesParams)
        {
            LobbyApiRequest("update_player_notes", updatePlayerNotesParams.ToDictionary());
        }

        public static void GetOpponentTrophies(GetOpponentTrophies getOpponentTrophiesParams)
        {
            LobbyApiRequest("get_opponents_trophies", getOpponentTrophiesParams.ToDictionary());
        }



        /// <summary>
        /// Calls Activate AIC Powerup API
        /// </summary>
        public static void ActivateAicPowerUp()
        {
            LobbyApiRequest("activate_aic_power_up");
        }

        public static void FetchParentSattyData(FetchParentSattyDataParams fetchParentSattyDataParams)
        {
            LobbyApiRequest("fetch_parent_satty_data", fetchParentSattyDataParams.ToDictionary());
        }

        public static void RequestThemeCacheDownload(string remoteUrl)
        {
            DownloadThemeCacheParams downloadThemeCacheParams = new DownloadThemeCacheParams(remoteUrl);
            // The remote URL is wrapped in a params object so the payload has the same shape as
            // the other requests.
            LobbyApiRequest("download_theme_cache", downloadThemeCacheParams.ToDictionary());
        }

        public static void RequestImageDownload(string remoteUrl)
        {
            DownloadThemeCacheParams downloadThemeCacheParams = new DownloadThemeCacheParams(remoteUrl);
            // Reuses DownloadThemeCacheParams, so an image download and a theme-cache download
            // carry the same payload and differ only in API name.
            LobbyApiRequest("download_image", downloadThemeCacheParams.ToDictionary());
        }

        public static void FetchCgwcStandings(string miniGameType, int configId)
        {
            // The payload is built inline with snake_case keys. configId goes in as an int, so it
            // is boxed in the dictionary.
            var queryParams = new Dictionary<string, object>
            {
                { "mini_game_type", miniGameType },
                { "config_id", configId },
            };
            LobbyApiRequest("cgwc_standings", queryParams);
        }
   
        /// <summary>
        /// Common path for every request. For example, FetchCgwcStandings("x", 5) produces
        /// {event_type: "api_request", api: "cgwc_standings", data: {mini_game_type: "x",
        /// config_id: 5}}.
        /// </summary>
        private static void LobbyApiRequest(string api, Dictionary<string, object> data = null)
        {
            var eventData = new Dictionary<string, object>
            {
                { "event_type", "api_request" },
                { "api", api },
                { "data", data }
            };

            // LobbyRedirectionManager uses the same "send_to_lobby" channel, so the receiver can
            // only tell API requests from redirections by the "event_type" value.
            UnityPipeManager.Instance.SendMessageToPipe("send_to_lobby", eventData);
        }
        public static void Check3BetActionMultiplier(
            ActionMultiplierParams actionMultiplierParams)
        {
            // Shares ActionMultiplierParams with FetchActionStatsDetails; the two differ only in
            // API name.
            LobbyApiRequest("action_multiplier_check", actionMultiplierParams.ToDictionary());
        }

        /// <summary>
        /// Calls AIC DATA CONFIG API
        /// </summary>
        public static void FetchAICDataConfig()
        {
            LobbyApiRequest("fetch_aic_data_config");
        }

        /// <summary>
        /// Special Player Tag Feature related calls
        /// </summary>
        public static void FetchSpecialPlayerTags(SpecialPlayerTagParams specialPlayerTagParams)
        {
            LobbyApiRequest("special_player_tags", specialPlayerTagParams.ToDictionary());
        }

        /// <summary>
        /// Fetch CGWC current-table alias map.
        /// Payload: current user id/room/seated users.
        /// </summary>
        public static void FetchCgwcCurrentTable(string currentUserId, string roomName, string[] seatedUserIds)
        {
            // Copying into a new list keeps the caller's array unchanged, and a null array becomes
            // an empty list.
            var userIds = new System.Collections.Generic.List<string>(seatedUserIds ?? Array.Empty<string>());

            // The current user is put first only if the ID is non-empty and not already present.
            // For example, "u1" with seated ["u2","u3"] gives ["u1","u2","u3"], while ["u2","u1"]
            // is left as it is.
            if (!string.IsNullOrEmpty(currentUserId) && !userIds.Contains(currentUserId))
            {
                userIds.Insert(0, currentUserId);
            }

            // Unlike the other inline payloads, this one uses camelCase keys and repeats the API
            // name as "eventName". A null roomName becomes "", but currentUserId is sent as given,
            // even when it is null.
            var queryParams = new Dictionary<string, object>
            {
                { "eventName", "cgwc_currenttable" },
                { "currentUserId", currentUserId },
                { "roomName", roomName ?? "" },
                { "userIds", userIds.ToArray() }
            };

            LobbyApiRequest("cgwc_currenttable", queryParams);
        }

        /// <summary>
        /// Fetch CGWC rankings/aliases.
        /// Payload: current user id and room.
        /// </summary>
        public static void FetchCgwcRankings(string currentUserId, string roomName)
        {
            // Same shape as the current-table payload, but without the user ID list.
            var queryParams = new Dictionary<string, object>
            {
                { "eventName", "cgwc_rankings" },
                { "currentUserId", currentUserId },
                { "roomName", roomName ?? "" }
            };

            LobbyApiRequest("cgwc_rankings", queryParams);
        }

        /// <summary>
        /// This is used to get the AIC Action Multiplier
        /// </summary>
        public static void FetchActionStatsDetails(ActionMultiplierParams actionMultiplierParams)
        {
            LobbyApiRequest("aic_action_multiplier", actionMultiplierParams.ToDictionary());
        }
    }
}
