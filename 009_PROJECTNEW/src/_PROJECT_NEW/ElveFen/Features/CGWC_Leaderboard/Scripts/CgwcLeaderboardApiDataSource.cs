/*
 * Turns leaderboard fetch requests into lobby API calls and hands the answers back to callers.
 * Fetch stores the caller's callback in a static map keyed by tab and then starts the request.
 * OnApiResponse later looks up the callback for that tab, removes it, and invokes it with the
 * response, or with null if the response carries an error.
 */
using System;
using System.Collections.Generic;
using NorneVel.TableEvents.Model;
using _PROJECT_NEW.Prefabs.Components;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.UnityUtils;
using _PROJECT_NEW.ElveFen.Features.CGWC_Leaderboard;

namespace _PROJECT_NEW.ElveFen.Features.CGWC_Leaderboard.Scripts
{
    public class CgwcLeaderboardApiDataSource : ICgwcLeaderboardDataSource
    {
        /// <summary>
        /// The map is static, so it is shared by every instance and holds one slot per tab. A
        /// second Fetch for the same tab before its response arrives replaces the first callback,
        /// and the first is never invoked.
        /// </summary>
        private static readonly Dictionary<CgwcLeaderboardTab, Action<CgwcLeaderboardData>> PendingCallbacks =
            new Dictionary<CgwcLeaderboardTab, Action<CgwcLeaderboardData>>();

        public void Fetch(CgwcLeaderboardTab tab, Action<CgwcLeaderboardData> onComplete)
        {
            PendingCallbacks[tab] = onComplete;

            // Only the CurrentTable tab sends the seated player ids; every other tab sends just
            // the user and the room.
            if (tab == CgwcLeaderboardTab.CurrentTable)
            {
                LobbyApiRequestManager.FetchCgwcCurrentTable(
                    TableDataManager.UserId,
                    TableDataManager.RoomName,
                    GameState.GetPlayerIdsArray());
            }
            else
            {
                LobbyApiRequestManager.FetchCgwcRankings(
                    TableDataManager.UserId,
                    TableDataManager.RoomName);
            }
        }

        public static void OnApiResponse(CgwcLeaderboardTab tab, CgwcLeaderboardData response)
        {
            // A response for a tab with no stored callback is dropped, whether it was never
            // requested or was already delivered.
            if (!PendingCallbacks.TryGetValue(tab, out var callback))
            {
                return;
            }

            // The entry is removed before the callback runs, so a repeated response for the same
            // tab finds nothing and is ignored.
            PendingCallbacks.Remove(tab);

            if (response != null && response.HasError)
            {
                UnityLogger.Instance.Log($"Cgwc {tab} api error: {response.Error}", false);
                // Callers receive null both for a failed request and for a missing response body.
                response = null;
            }

            callback?.Invoke(response);
        }
    }
}
