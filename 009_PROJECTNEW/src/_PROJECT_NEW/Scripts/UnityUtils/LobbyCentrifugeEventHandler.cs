/*
 * Routes lobby push messages to the table's UI components by event name, after turning each
 * payload's "msg" value into a typed model. The four leaderboard events pass through
 * DeserializeAndValidateLeaderboard. It drops any payload whose game type ids and big blinds do
 * not include the current table's, so those components receive only payloads that match this
 * table. Other events are deserialized and forwarded directly, some gated by table settings read
 * from TableDataManager. The class is static and keeps no state between calls.
 */
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Overlays;
using _PROJECT_NEW.Prefabs.Components;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.SpecialPlayerTag;
using _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels;
using Assets._PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels;
using ElveFen.Localisation;
using Newtonsoft.Json;
using NorneVel.Utils;
using System.Collections.Generic;
using VGExtension;

namespace _PROJECT_NEW.Scripts.UnityUtils
{
    public static class LobbyCentrifugeEventHandler
    {
        #region LEADERBOARD CENTRIFUGE EVENTS
        /// <summary>
        /// Converts the message text to T and reports whether it is a leaderboard payload for this
        /// table. eventData is assigned even when false is returned, so callers read it only on
        /// true. A T that does not derive from CentrifugeLBBase gives false.
        /// </summary>
        private static bool DeserializeAndValidateLeaderboard<T>(object message, out T eventData)
        {
            // Interpolation calls ToString on the message, so the converter receives text whatever
            // object type the payload dictionary held.
            eventData = $"{message}".SafeConvertToClassType<T>();
            return eventData != null && eventData is CentrifugeLBBase lbBase && IsCurrentLeaderboard(lbBase);
        }

        /// <summary>
        /// Matches on both game type and stake. With GameId "12", MiniGameTypeIds [12, 15],
        /// BigBlinds [2, 5] and a table big blind of 5, the result is true. A big blind of 10 or a
        /// game id of 14 gives false. Leaderboards must also be enabled for the table.
        /// </summary>
        private static bool IsCurrentLeaderboard(CentrifugeLBBase lbBase)
        {
            // Guarding the empty id keeps int.Parse from receiving an empty string, and the &&
            // chain below also skips parsing when leaderboards are disabled.
            if (string.IsNullOrEmpty(TableDataManager.GameId))
                return false;
            return TableDataManager.IsLeaderboardEnabled() && lbBase.MiniGameTypeIds.Contains(int.Parse(TableDataManager.GameId)) && lbBase.BigBlinds.Contains(TableDataManager.GameBigBlind);
        }
        #endregion LEADERBOARD CENTRIFUGE EVENTS

        public static void Handle(string centrifugeEvent, Dictionary<string, object> data)
        {
            // A missing or null "msg" ends the call before the event name is looked at, so even an
            // unknown event is then not logged.
            if (!data.TryGetValue("msg", out var message) || message == null)
                return;
            switch (centrifugeEvent)
            {
                #region Leaderboard
                // Winners feed the prize pool display, while the rank, top-players and stats cases
                // all feed SetChipLeaderRanks, each with its own model type.
                case "leaderboard_winners":
                    if (DeserializeAndValidateLeaderboard<CentrifugeLBWinners>(message, out CentrifugeLBWinners winnerMessage))
                    {
                        UnityLogger.Instance.Log($"LeaderboardWinners - {winnerMessage.ConvertToString()}");
                        ScriptReferenceManager.Instance.LeaderBoardGamification.SetLeaderboardPrizePool(winnerMessage);
                    }

                    break;
                case "leaderboard_top_players":
                    if (DeserializeAndValidateLeaderboard<CentrifugeLBTopFivePlayers>(message,
                            out CentrifugeLBTopFivePlayers topFivePlayers))
                    {
                        UnityLogger.Instance.Log($"LeaderboardTopPlayers - {topFivePlayers.ConvertToString()}");
                        ScriptReferenceManager.Instance.playersComponent.SetChipLeaderRanks(topFivePlayers);
                    }
                    break;
                // Rank is the one leaderboard event that updates two components: the leaderboard
                // icon and the chip leader ranks.
                case "leaderboard_rank":
                    if (DeserializeAndValidateLeaderboard<CentrifugeLBRankData>(message,
                            out CentrifugeLBRankData rankData))
                    {
                        UnityLogger.Instance.Log($"LeaderboardRank - {rankData.ConvertToString()}");
                        ScriptReferenceManager.Instance.LeaderBoardGamification.UpdateRankOnLeaderboardIcon(rankData);
                        ScriptReferenceManager.Instance.playersComponent.SetChipLeaderRanks(rankData);
                    }
                    break;
                case "leaderboard_stats":
                    if (DeserializeAndValidateLeaderboard<CentrifugeLBStats>(message,
                            out CentrifugeLBStats statsData))
                    {
                        UnityLogger.Instance.Log($"LeaderboardStats - {statsData.ConvertToString()}");
                        ScriptReferenceManager.Instance.playersComponent.SetChipLeaderRanks(statsData);
                    }
                    break;
                #endregion
                
                #region Personalised Target
                // The mission coin list skips any table or feature check and is handed on as a
                // whole list.
                case "my_mission_earned_coins":
                    var earnedCoinsList = $"{message}".SafeConvertToClassType<List<CentrifugeMyMissionEarnedCoins>>();
                    UnityLogger.Instance.LogWithFunctionName(
                        $"MyMissionEarnedCoins - {earnedCoinsList.ConvertToString()}");
                    ScriptReferenceManager.Instance.personalisedTCompo.HandlePersonalisedTargetData(earnedCoinsList);
                    break;
                #endregion
                
                #region AIC
                // With AIC disabled the payload is not even deserialized; otherwise it goes to the
                // EventResponseHandler obtained from Scoped.
                case "aic_details":
                    if (!TableDataManager.IsAICEnabled())
                        break;
                    var aicDetails = $"{message}".SafeConvertToClassType<CentrifugeAICDetails>();
                    Scoped.Get<EventResponseHandler>().HandleAICDetails(aicDetails);
                    break;
                #endregion AIC
                
                case "in_app_notifications":
                    // The ticket payload is deserialized and logged before the feature check, so
                    // it is logged even when no notification follows.
                    var ticketDetails = $"{message}".SafeConvertToClassType<CentrifugeMyTicketsDetails>();
                    UnityLogger.Instance.Log("in app notifications " + JsonConvert.SerializeObject(ticketDetails));
                
                    // The ?. chain makes a missing AppStaticConfig or MyTicketsConfig read as
                    // disabled.
                    if (TableDataManager.AppStaticConfig?.MyTicketsConfig?.IsFeatureEnabled == true)
                    {
                        var myTicketsConfig = TableDataManager.AppStaticConfig.MyTicketsConfig;
                        // Picks one text in priority order. First comes the configured nudge
                        // message, formatted and translated. Next comes the backend's own message,
                        // when the config allows it and it is non-empty. Last comes the translated
                        // default for the nudge key. All three use the Tickets type and the same
                        // 3f value.
                        if (!string.IsNullOrEmpty(myTicketsConfig.TableNudgeMessage))
                        {
                            NotificationHandler.ShowNotification(
                                SyteNia.LanguageModule.GetTranslatedValue(myTicketsConfig.TableNudgeMessage
                                    .GetInAppStaticFormat(AppStringKey.AppStaticConfig_MyTicketsConfig_TableNudgeMessage))
                                , GenericNotificationComponent.NotificationType.Tickets, 3f);
                        }
                        else if(myTicketsConfig.ShowBackendMessage && !string.IsNullOrEmpty(ticketDetails?.Message))
                        {
                            NotificationHandler.ShowNotification(ticketDetails.Message
                                , GenericNotificationComponent.NotificationType.Tickets, 3f);
                        }
                        else
                        {
                            NotificationHandler.ShowNotification(SyteNia.LanguageModule.GetTranslatedValue(
                                    AppStringKey.AppStaticConfig_MyTicketsConfig_TableNudgeMessage)
                                , GenericNotificationComponent.NotificationType.Tickets, 3f);
                        }
                    }
                    break;
                
                // Decides whether the local player's action multiplier badge is shown. The return
                // statements here act like break, since nothing follows the switch.
                case "get_3bet_action_multiplier":
                    CentrifugeActionMultiplier actionMultiplier = $"{message}".SafeConvertToClassType<CentrifugeActionMultiplier>();
                    if (actionMultiplier == null)
                        return;
                    // The badge needs the user to be seated and is kept off tourney, practice and
                    // all-in-fold tables.
                    if (!TableEventHandler.GameState.CurrentPlayerSeated 
                        || TableDataManager.IsTourney 
                        || TableDataManager.IsPracticeGame()
                        || TableDataManager.IsAllInFold())
                        return;
                    // Only cash or short deck tables qualify, and a fixed bomb pot table is
                    // excluded even when it is one of those.
                    if ((!TableDataManager.IsCashGame() && !TableDataManager.IsShortDeck()) || TableDataManager.IsFixedBombPotTable())
                        return;
                    // Looks the local player up by the stored user name; without that player or
                    // its AIC component there is nowhere to show the badge.
                    PlayerComponent playerComponent = ScriptReferenceManager.Instance.playersComponent.GetPlayerByName(TableDataManager.UserName);
                    if (playerComponent.IsNull() || playerComponent.aicPlayerComponent.IsNull())
                        return;
                    // Missing member data counts as power not active.
                    bool isPowerActive = false;
                    if (TableDataManager.AicMemberData != null)
                        isPowerActive = TableDataManager.AicMemberData.isPowerActive;
                    // With power active the badge is off whatever the payload says; with power off
                    // it follows IsActionMultiplierApplicable.
                    playerComponent.aicPlayerComponent.IsActionMultiplierBadgeActive(!isPowerActive && actionMultiplier.IsActionMultiplierApplicable);
                    break;
                
                case "special_player_live_status":
                    var liveStatus = $"{message}".SafeConvertToClassType<SpecialPlayerLiveStatus>();
                    SpecialPlayerTagManager.OnLiveStatusReceived(liveStatus);
                    break;
                
                // Unknown event names are only logged.
                default:
                    UnityLogger.Instance.Log($"Centrifuge event - {centrifugeEvent} not handled");
                    break;
            }
        }
    }
}
