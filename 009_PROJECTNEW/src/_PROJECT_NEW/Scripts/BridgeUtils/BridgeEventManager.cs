/*
 * Routes table events in both directions over the Unity pipe. Outgoing requests are wrapped as an
 * event_type/data dictionary and sent on the "send_to_bridge" channel. Incoming messages are
 * dispatched on their event_type string, and their payload arrives under "data". A JObject payload
 * becomes a dictionary for handlers that read keys directly, while other handlers deserialize the
 * raw payload text into a model. Handlers act on shared singletons and static state, and
 * get_table_position is answered by sending a request straight back.
 */
using System;
using System.Collections.Generic;
using _PROJECT_NEW.Managers;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts.BridgeUtils.Models;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.Models;
using _PROJECT_NEW.Scripts.UnityUtils;
using FraudComp;
using Newtonsoft.Json.Linq;
using PBClient;
using NorneVel.Models;
using NorneVel.Utils;
using UnityEngine;

namespace _PROJECT_NEW.Scripts.BridgeUtils
{
    public class BridgeEventManager
    {
        public static void QuitTable()
        {
            SendRequestToBridge("quit_table");
        }

        /// <summary>
        /// Reply to an incoming get_table_position event; the window rect is serialized with
        /// ConvertToString and sent as the data field.
        /// </summary>
        private static void SendTablePosition(TablePosition tablePosition)
        {
            SendRequestToBridge("get_table_position", tablePosition.ConvertToString());
        }

        public static void SendTableLayoutRequest(TableLayoutRequest tableLayoutRequest)
        {
            SendRequestToBridge("table_layout", tableLayoutRequest.ConvertToString());
        }

        public static void SendPrizeListRequest()
        {
            SendRequestToBridge("tourney_prize_list");
        }

        public static void SendRankListRequest()
        {
            SendRequestToBridge("tourney_rank_list");
        }

        public static void SendDynamicLobbyDataRequest()
        {
            SendRequestToBridge("tourney_dynamic_lobby_data");
        }

        public static void SendTableInitializedEvent()
        {
            SendRequestToBridge("table_initialized");
        }

        public static void SendFraudReCheckEvent()
        {
            SendRequestToBridge("rechecking_fraud");
        }

        public static void SendChatSettingsToAllTables()
        {
            SendRequestToBridge("update_chat_settings");
        }

        public static void SendGameRoomPropertiesRequest()
        {
            SendRequestToBridge("game_room_properties");
        }

        /// <summary>
        /// Every outgoing request has this shape. With no payload, data is an empty string rather
        /// than null, so the data key is present in every request.
        /// </summary>
        private static void SendRequestToBridge(string eventType, string data = "")
        {
            var request = new Dictionary<string, object>
            {
                { "event_type", eventType },
                { "data", data }
            };

            UnityPipeManager.Instance.SendMessageToPipe("send_to_bridge", request);
        }

        /// <summary>
        /// Entry point for messages from the bridge. Each recognised event_type runs one case, and
        /// unknown types are only logged.
        /// </summary>
        public static void OnEventReceivedFromBridge(Dictionary<string, object> data)
        {
            // Ensure event type exists and is a string
            if (!data.TryGetValue("event_type", out var eventTypeObj) || eventTypeObj is not string eventType)
            {
                UnityLogger.Instance.LogWithFunctionName("Invalid or missing event type");
                return;
            }

            // A missing data key leaves dataObj null, and the interpolated $"{dataObj}" used by
            // later cases then becomes an empty string.
            data.TryGetValue("data", out var dataObj);

            Dictionary<string, object> nestedData = null;
            // Only a JObject payload becomes nestedData; a string, array or missing payload leaves
            // it null, which makes switch_table return early.
            if (dataObj is JObject jObj)
            {
                nestedData = jObj.ToObject<Dictionary<string, object>>();
            }

            switch (eventType)
            {
                case "switch_table":
                    if (nestedData == null) return;

                    nestedData.TryGetValue("server_address", out var serverAddressData);
                    nestedData.TryGetValue("room_name", out var roomNameData);

                    // Both fields must be strings; a missing or non-string value ends the switch
                    // silently, with nothing logged or reloaded.
                    if (serverAddressData is not string serverAddress) return;
                    if (roomNameData is not string roomName) return;

                    UnityLogger.Instance.Log($"SWITCHING TABLE WITH = {roomName} - {serverAddress}");

                    // The new connection parameters and the reload label are stored first, so they
                    // are already in place when ReloadCurrentScene starts.
                    GameState.RoomConnectionParams = new ConnectionParams(serverAddress, roomName);
                    TableDataManager.ReloadingSceneTextKey = AppStringKey.Common_ShiftNewTableLabel;
                    Scoped.Get<EventResponseHandler>().ReloadCurrentScene();
                    break;
                case "get_table_position":
                    SendTablePosition(WindowController.Instance.GetTablePosition());
                    break;
                case "set_table_position":
                    var monitorResolution = new Vector2();
                    var monitorPosition = new Vector2();
                    // Reads the origin of the monitor the window is on now, because the incoming X
                    // and Y are offsets relative to that monitor.
                    WindowController.Instance.GetMonitorRect(WindowController.Instance.GetCurrentDisplayNumber(),
                        out monitorResolution, out monitorPosition);
                    TablePosition tablePosition = BaseUtils.ConvertToClassType<TablePosition>($"{dataObj}");
                    var height = Convert.ToSingle(tablePosition.Height);
                    var width = Convert.ToSingle(tablePosition.Width);
                    float xPosition = tablePosition.PositionX + monitorPosition.x;
                    // On the Windows editor and player the Y value is used as sent; other
                    // platforms add the monitor's Y origin. Example: PositionY 100 on a monitor
                    // whose origin is at y 1080 gives 100 on Windows and 1180 elsewhere.
                    float yPosition = Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer
                        ? tablePosition.PositionY
                        : tablePosition.PositionY + monitorPosition.y;
                    Vector2 position = new Vector2(xPosition, yPosition);
                    Vector2 size = new Vector2(width, height);

                    WindowController.Instance.SetSizeAndPosition(size, position);
                    WindowController.Instance.Focus();
                    break;
                case "close_table":
                    UnityLogger.Instance.Log("Close Table request due to table replacement", true);
                    QuitManager.Quit(false, true, true);
                    break;
                case "fraud_detected":
                    // Header and message are read with null-conditional access, so a payload
                    // without action_details passes nulls to the popup instead of throwing.
                    var fraudMessage = BaseUtils.ConvertToClassType<FraudMessage>($"{dataObj}");
                    var fraudHandlingComp = FraudHandlingComp.fraudHandlingComp;
                    NorneVel.Utils.SeldeFen.Instance.LogWithFunctionName(
                        $"Fraud detected, message: {fraudMessage.ConvertToString()}");
                    fraudHandlingComp.ShowFraudActivityPopup(fraudMessage.action_details?.header,
                        fraudMessage.action_details?.message);
                    break;
                case "rechecking_fraud":
                    // Hides the popup opened by fraud_detected; SendFraudReCheckEvent sends the
                    // same event name outward.
                    FraudHandlingComp.fraudHandlingComp.HideFraudActivityPopup();
                    break;
                case "play_local_emoji":
                    // A null result, or an id of zero or less, is skipped by the pattern check
                    // below.
                    var emojiData = BaseUtils.SafeConvertToClassType<PlayLocalEmojiData>($"{dataObj}");
                    if (emojiData is not { smilyId: > 0 }) break;
                    Scoped.Get<Emoji>().ShowLocalEmoji(emojiData.smilyId);
                    break;
                case "update_chat_settings":
                    var payload = $"{dataObj}";
                    // Full settings arrive as a JSON blob from the lobby; commands (e.g. hide_spectator_chat) drop the
                    // blob and fall back to reloading authoritative state from disk.
                    if (!string.IsNullOrWhiteSpace(payload) && payload.TrimStart().StartsWith("{"))
                    {
                        var chatSettings = payload.SafeConvertToClassType<ChatSettings>();
                        // Hiding spectator chat implies muting it: a true hideSpectatorChat forces
                        // muteSpectator to true, while false leaves muteSpectator as sent.
                        chatSettings.muteSpectator = chatSettings.muteSpectator || chatSettings.hideSpectatorChat;
                        UserPrefs.UpdateChatSettings(TableDataManager.UserName, chatSettings);
                    }
                    else
                    {
                        _ = UserPrefs.GetUserPrefData(TableDataManager.UserName);
                    }

                    // Listeners are notified on both branches, after the prefs have been updated
                    // or reloaded.
                    UserPrefs.OnUserPrefDataChanged?.Invoke();
                    break;
                default:
                    UnityLogger.Instance.Log($"Event type - {eventType} not handled");
                    break;
            }
        }

        /// <summary>
        /// Only smilyId is read from the play_local_emoji payload.
        /// </summary>
        private class PlayLocalEmojiData
        {
            public int smilyId { get; set; }
        }
    }
}
