/*
 * Sends table-to-lobby actions through the Unity pipe on the "send_to_lobby" channel. Each public
 * method names one action and hands its parameters to LobbyAction as a dictionary. LobbyAction
 * wraps them in a fixed envelope whose event_type is "action". Most parameter objects are
 * converted with ToDictionary; the HUD stats window uses ToCamelCaseDict, and the HUD update
 * builds its camelCase keys inline.
 */
using System.Collections.Generic;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using PBClient;

namespace _PROJECT_NEW.Scripts.LobbyUtils
{
    public class LobbyActionManager
    {
        public static void UpdateTableLayout(TableLayoutParams tableLayoutParams)
        {
            LobbyAction("table_layout", tableLayoutParams.ToDictionary());
        }

        public static void FocusLobby()
        {
            LobbyAction("focus_lobby");
        }

        public static void CloseTable()
        {
            LobbyAction("close_table");
        }

        public static void OpenTableRequest(OpenTableRequestParams openTableRequestParams)
        {
            LobbyAction("open_table_request", openTableRequestParams.ToDictionary());
        }

        public static void UpdateTableSettings(TableSettingsUpdateParams tableSettingsStackParams)
        {
            LobbyAction("update_table_settings", tableSettingsStackParams.ToDictionary());
        }

        public static void TableInitialized(TableInitializedParams tableInitializedParams)
        {
            LobbyAction("table_initialized", tableInitializedParams.ToDictionary());
        }

        public static void UpdateUserFirestoreSettings(TableFirestoreSettingsParams firestoreSettingsParams)
        {
            LobbyAction("table_firestore_settings", firestoreSettingsParams.ToDictionary());
        }

        public static void SendOpenHudStatsWindow(OpenHudStatsWindowParams hudParams)
        {
            // Sent with camelCase keys, so the usual snake_case conversion must not be applied.
            LobbyAction("open_hud_stats_window", hudParams.ToCamelCaseDict());
        }

        public static void SendOpenTableChatWindow(OpenTableChatWindowParams chatParams)
        {
            LobbyAction("open_table_chat_window", chatParams.ToDictionary());
        }

        /// <summary>
        /// The keys are written in camelCase by hand, in the same style as the HUD stats window
        /// message rather than the ToDictionary form.
        /// </summary>
        public static void SendHudAicUpdate(string userId, bool isThreeBetMember, bool isPowerUpActive)
        {
            LobbyAction("hud_aic_update", new Dictionary<string, object>
            {
                { "userId",           userId },
                { "isThreeBetMember", isThreeBetMember },
                { "isPowerUpActive",  isPowerUpActive }
            });
        }

        /// <summary>
        /// Actions without parameters send data as null, unlike the bridge requests, which send an
        /// empty string.
        /// </summary>
        private static void LobbyAction(string action, Dictionary<string, object> data = null)
        {
            var requestData = new Dictionary<string, object>
            {
                { "event_type", "action" },
                { "action", action },
                { "data", data }
            };

            UnityPipeManager.Instance.SendMessageToPipe("send_to_lobby", requestData);
        }
    }
}
