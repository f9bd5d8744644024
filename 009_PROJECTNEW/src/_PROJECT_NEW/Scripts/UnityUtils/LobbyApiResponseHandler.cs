/*
 * Routes lobby API responses arriving through the pipe to table state and UI, picking the handler
 * by the api name. Most cases take the "msg" entry, turn its string form back into a typed model
 * with Newtonsoft.Json, then store it in TableDataManager, hand it to an EventResponseHandler from
 * Scoped, or raise a component or static callback. Some cases pass the whole data dictionary on
 * instead, and the CGWC leaderboard cases share one helper. Missing payloads usually end a case
 * quietly. Only some cases catch deserialization errors, and unknown api names are logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _PROJECT_NEW.ElveFen.Features.CGWC_Leaderboard.Scripts;
using _PROJECT_NEW.ElveFen.Utility.SkillScoreBoard;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.Components;
using _PROJECT_NEW.Scripts.Components.MiniLobbyTheme;
using _PROJECT_NEW.Scripts.SpecialPlayerTag;
using _PROJECT_NEW.Scripts.State;
using _PROJECT_NEW.Scripts.State.AppStaticConfig;
using _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels;
using _PROJECT_NEW.Components.CgwcStandings;
using _PROJECT_NEW.Components.Leaderboard;
using _PROJECT_NEW.AllInClub;
using Newtonsoft.Json;
using PBClient;
using NorneVel.Utils;
using SyteNia;
using NorneVel.TourneyLobbyEvents.Model;
using _PROJECT_NEW.Scripts.SkillScoreStats;

namespace _PROJECT_NEW.Scripts.UnityUtils
{
    public static class LobbyApiResponseHandler
    {
        /// <summary>
        /// Takes the api name and its decoded payload. Nothing follows the switch, so a return
        /// inside a case has the same effect as a break.
        /// </summary>
        public static void Handle(string api, Dictionary<string, object> data)
        {
            // Shared scratch outputs for TryGetValue, reused by many cases.
            object msg;
            object val;
            switch (api)
            {
                case "splash_table_stats":
                    // Sends the whole data dictionary on, serialized back to a JSON string, rather
                    // than a single entry.
                    AppLevelEvents.OnSplashHistoryDataResponseRecvAction?.Invoke(JsonConvert.SerializeObject(data));
                    break;

                case "leaderboards":
                    if (!data.TryGetValue("msg", out msg)) break;
                    
                    try
                    {
                        // $"{msg}" turns msg into its string form before it is deserialized, so
                        // msg must hold JSON text. A parse failure is caught and logged, and the
                        // panel is then left as it was.
                        var leaderboardApiResponse =
                            JsonConvert.DeserializeObject<LeaderboardApiResponse>(
                                $"{msg}");
                        TableScope.Require<LeaderboardPanelComponent>().SetLeaderboardInfo(leaderboardApiResponse);
                    }
                    catch (Exception e)
                    {
                        UnityLogger.Instance.Error(e);
                    }

                    break;
                case "poy_leaderboards":
                    if (!data.TryGetValue("msg", out msg)) break;
                    
                    var poyLeaderboardApiResponse = $"{msg}".SafeConvertToClassType<PoyLeaderboardUserInfo>();
                    Scoped.Get<EventResponseHandler>().UpdatePOYLeaderboard(poyLeaderboardApiResponse);
                    break;
                
                case "skillScoreBoard":
                    if (!data.TryGetValue("msg", out msg)) break;
                    
                    UnityLogger.Instance.LogWithFunctionName("Skillscore Data skillScoreBoard : " + JsonConvert.SerializeObject(msg,Formatting.Indented));
                    var specifiedSkillScoreResponse = $"{msg}".SafeConvertToClassType<SkillScoreDataVO>();
                    Scoped.Get<EventResponseHandler>().UpdateSkillScoreBoard(specifiedSkillScoreResponse);
                    break;

                case "hud_stats":

                    // Convert.ToBoolean accepts true or "true". With refresh set, the handler asks
                    // the API again for every user id currently held in UsersData.msg and skips
                    // the period and msg handling below.
                    if (data.TryGetValue("refresh", out object refreshVal) && Convert.ToBoolean(refreshVal))
                    {
                        var possibleUserIds = TableDataManager.UsersData?.msg != null
                            ? new List<string>(TableDataManager.UsersData.msg.Keys).ToArray()
                            : Array.Empty<string>();
                        // No known users means nothing is requested.
                        if (possibleUserIds.Length == 0)
                            break;

                        TableDataManager.GetUserDataFromApi(possibleUserIds, true);
                        break;
                    }

                    // The period is saved before msg is checked, so a response carrying only a
                    // period still updates it. A non-numeric period makes Convert.ToInt32 throw,
                    // and nothing here catches it.
                    if (data.TryGetValue("period", out var periodVal) && periodVal != null)
                    {
                        TableDataManager.SaveHudStatsTimePeriod(Convert.ToInt32(periodVal));
                    }

                    if (!data.TryGetValue("msg", out msg))
                    {
                        break;
                    }

                    SeldeFen.Instance.Log("HUD STATS " + msg.ConvertToString());
                    var gameStatsResponse = JsonConvert.DeserializeObject<Dictionary<string, Type>>(
                        $"{msg}");
                    Scoped.Get<EventResponseHandler>()
                        .UpdateGameStatsResponse(gameStatsResponse);
                    break;

                case "bad_beat_counter":  
                    if (!data.TryGetValue("msg", out msg))
                    {
                        break;
                    }
                    
                    // Keyed by string and passed whole to the bad beat UI; exceptions here are not
                    // caught.
                    var badBeatResponse = JsonConvert.DeserializeObject<Dictionary<string, BadBeatResponse>>($"{msg}");
                    Scoped.Get<EventResponseHandler>()
                        .UpdateBadBeatUI(badBeatResponse);                 
                    break;

                    case "table_settings":
                    // Table settings get the raw data dictionary, not only msg.
                    TableSettingsComponent.OnTableSettingsRecv(data);
                    break;

                case "claim_practice_chips":
                    if (!data.TryGetValue("msg", out msg))
                    {
                        break;
                    }

                    var claimChipsResponse =
                        JsonConvert.DeserializeObject<Msg>($"{msg}");

                    // Chips are forwarded only when PracticeChips has a value, and they are passed
                    // on as a string.
                    if (!claimChipsResponse.ClaimChipsResponse.PracticeChips.HasValue)
                        break;

                    Scoped.Get<EventResponseHandler>()
                        .UpdatePracticeChips(claimChipsResponse.ClaimChipsResponse.PracticeChips.ToString());

                    break;
                
                case "activate_aic_power_up":
                    // AIC power-up responses are ignored entirely while AIC is disabled.
                    if (!TableDataManager.IsAICEnabled())
                    {
                        return;
                    }
                    
                    // This case reads activatePowerUpResponse instead of msg.
                    if (!data.TryGetValue("activatePowerUpResponse", out val))
                    {
                        break;
                    }
                    
                    var powerUpResponse = JsonConvert.DeserializeObject<ActivatePowerUpResponse>(
                        $"{val}");
                    // The controller gets the response first. The cached member data then copies
                    // its nullable fields, with null flags becoming false and null counts becoming
                    // 0, while powerUpEndTime is copied as it is.
                    Scoped.Get<AICController>().ActivateAicPowerUp(powerUpResponse);
                    TableDataManager.AicMemberData.isPowerActive = powerUpResponse.isPowerActive ?? false;
                    TableDataManager.AicMemberData.totalPowerupCount = powerUpResponse.totalPowerupCount ?? 0;
                    TableDataManager.AicMemberData.powerUpUsedCount = powerUpResponse.powerUpUsedCount ?? 0;
                    TableDataManager.AicMemberData.powerUpEndTime = powerUpResponse.powerUpEndTime;

                    // The HUD refreshes its AIC data only if a HudStatsView exists in the table
                    // scope.
                    HudStatsView hudStatsView = TableScope.GetOrNull<HudStatsView>();
                    if (hudStatsView != null)
                    {
                        hudStatsView.SetHudStatsAICData();
                    }
                    
                    break;

                case "get_player_notes":
                    // The notes map arrives under usersNoteByUserId, keyed by user id as text.
                    data.TryGetValue("usersNoteByUserId", out var playerNotes);
                    if(playerNotes == null)
                        break;

                    var getPlayerNotesResponse = JsonConvert.DeserializeObject<Dictionary<string, UserNote>>($"{playerNotes}");
                    if (getPlayerNotesResponse == null)
                        break;

                    foreach (var userNote in getPlayerNotesResponse)
                    {
                        // A note with a null or 0 UserId becomes an empty placeholder note for the
                        // user in its key. For example, key "42" with UserId 0 sends UserId 42, an
                        // empty message and NoPlayerNoteColor. Keys that are not integers are
                        // skipped.
                        if (userNote.Value.UserId == null || userNote.Value.UserId == 0)
                        {
                            if (int.TryParse(userNote.Key, out var userId))
                            {
                                UserNote userNoteObj = new UserNote
                                {
                                    UserId = userId,
                                    Message = string.Empty,
                                    Color = ColorConstants.NoPlayerNoteColor
                                };
                                Scoped.Get<EventResponseHandler>().UpdatePlayerNotes(userNoteObj);
                            }
                        }
                        else
                        {
                            Scoped.Get<EventResponseHandler>().UpdatePlayerNotes(userNote.Value);
                        }
                    }

                    break;

                case "update_player_notes":
                    data.TryGetValue("userNote", out var playerNote);
                    data.TryGetValue("userId", out var noteUserId);
                    data.TryGetValue("userName", out var noteUserName);

                    var updatePlayerResponse = JsonConvert.DeserializeObject<UserNote>($"{playerNote}");

                    // Both userId and userName must be present, but only the deserialized userNote
                    // is forwarded.
                    if (noteUserId == null || noteUserName == null)
                        break;

                    Scoped.Get<EventResponseHandler>().UpdatePlayerNotes(updatePlayerResponse);
                    break;
                case "app_static_config":
                    try
                    {
                        // Only JsonException is caught here. The load event fires after the new
                        // config is assigned, so its listeners read the new values.
                        data.TryGetValue("msg", out msg);
                        TableDataManager.AppStaticConfig = $"{msg}".ConvertToClassType<AppStaticConfig.AppStaticConfig>();
                        TableDataManager.OnAppStaticConfigLoaded?.Invoke();
                    }
                    catch (JsonException e)
                    {
                        UnityLogger.Instance.Log($"Error deserializing AppStaticConfig: {e.Message}");
                    }
                    break;

                case "language_config":
                    try
                    {
                        data.TryGetValue("msg", out msg);
                        if (BuildConfigInitializer.CurrentBuildConfig?.isDebugLogEnabled == true)
                            UnityLogger.Instance.Log($"Language Config: {JsonConvert.SerializeObject(msg)}");

                        LanguageLocalizationConfig languageLocalizationConfig =
                            JsonConvert.DeserializeObject<LanguageLocalizationConfig>($"{msg}", 
                                new JsonSerializerSettings{DateParseHandling = DateParseHandling.None});

                        Language lang;
                        // The remote language table is applied only when the feature is enabled
                        // and the lower-cased languageId maps to a known Language. The dictionary
                        // is loaded before SetLanguage switches to that language. Any failure,
                        // such as a null languageId, is logged and leaves the language unchanged.
                        if (languageLocalizationConfig.featureEnabled &&
                            LocalisationLanguageMap.ServerToLanguage.TryGetValue(
                                languageLocalizationConfig.languageId.ToLower(), out lang))
                        {
                            LanguageModule.InitRemoteDict(JsonConvert.SerializeObject(languageLocalizationConfig.Table));
                            LanguageModule.SetLanguage(lang);
                        }


                    }
                    catch (Exception e)
                    {
                        UnityLogger.Instance.Log($"Language Config: {e.Message}");
                    }
                    break;
                    
                case "user_specific_table_data":
                {
                    data.TryGetValue("msg", out msg);
                    if (msg == null)
                        break;

                    UserSpecificTableData userSpecificTableData = JsonConvert.DeserializeObject<UserSpecificTableData>($"{msg}");
                    if (userSpecificTableData == null) return;

                    // Each of these fields replaces the stored value only when the response
                    // carries it.
                    if(userSpecificTableData.isPracticeChipsClaimed != null)
                        TableDataManager.isPracticeChipsClaimed = userSpecificTableData.isPracticeChipsClaimed.Value;
                    
                    if (userSpecificTableData.responsibleGamingData != null)
                        TableDataManager.ResponsibleGamingData = userSpecificTableData.responsibleGamingData;

                    if (userSpecificTableData.userFireStoreSetting != null)
                        TableDataManager.UserFireStoreSetting = userSpecificTableData.userFireStoreSetting;

                    // AIC data is dropped while AIC is disabled; the non-AIC fields above are
                    // already stored by this point.
                    if (!TableDataManager.IsAICEnabled())
                    {
                        UnityLogger.Instance.Log($"AIC is disabled from config returning - {msg}");
                        return;
                    }

                    // Member data is required, while benefits data is optional.
                    // OnAicMemberDataLoaded fires only after both have been stored.
                    if (userSpecificTableData.aicMemberData == null)
                        break;
                    
                    TableDataManager.AicMemberData = userSpecificTableData.aicMemberData;
                    if (userSpecificTableData.aicBenefitsData != null)
                    {
                        TableDataManager.AicBenefitsData = userSpecificTableData.aicBenefitsData;
                    }
                    TableDataManager.OnAicMemberDataLoaded?.Invoke();

                    var hudStats = TableScope.GetOrNull<HudStatsView>();
                    if (hudStats != null)
                    {
                        hudStats.SetHudStatsAICData();
                    }
                    
                    break;
                }
                
                case "table_theme_data":
                    data.TryGetValue("msg", out msg);
                    if (msg == null)
                        break;

                    // ThemeData is replaced before the updated-theme check and the mini lobby
                    // preload run.
                    TableDataManager.ThemeData = JsonConvert.DeserializeObject<ThemeData>($"{msg}");
                    LocalAssetDataHandler.CheckUpdatedTheme();
                    MiniLobbyThemeChanger.Preload();
                    break;
                
                case "personalized_target_details":
                    data.TryGetValue("msg", out msg);
                    if (msg == null)
                        break;
                    
                    TableDataManager.PersonalizedTargetDetails = $"{msg}".SafeConvertToClassType<PersonalizedTargetDetailsResponse>();
                    // The stored details are followed by a toggle of the PT icon on the table
                    // animation component.
                    GenericMonoSingleton<ScriptReferenceManager>.Instance.tableComponentAnim.TogglePTIcon();
                    
                    break;
                
                case "get_opponents_trophies":
                    {
                        data.TryGetValue("msg", out msg);

                        if (msg == null)
                        {
                            break;
                        }

                        OpponentTrophiesResponse trophiesResponse = $"{msg}".SafeConvertToClassType<OpponentTrophiesResponse>();

                        // A payload that does not convert to OpponentTrophiesResponse is skipped.
                        if (trophiesResponse == null)
                        {
                            break;
                        }
                        
                        Scoped.Get<EventResponseHandler>().UpdateTrophyCabinet(trophiesResponse);
                    }
                    
                    break;
                
                case "winner_details":
                    {
                        data.TryGetValue("msg", out msg);
                        if (msg == null)
                            break;
                    
                        UnityLogger.Instance.LogWithFunctionName("Skillscore Data WinnerDetails : " + JsonConvert.SerializeObject(msg,Formatting.Indented));
                        SkillScoreDataPojo.Root skillScoreResponse = JsonConvert.DeserializeObject<SkillScoreDataPojo.Root>($"{msg}");
                        // Both winner_details and three_bet_user_stats deserialize
                        // SkillScoreDataPojo.Root. Only the handler method differs, with
                        // UpdateSkillScoreStat here and UpdateAICData below.
                        Scoped.Get<EventResponseHandler>().UpdateSkillScoreStat(skillScoreResponse);
                    }
                    break;

                case "three_bet_user_stats":
                    {
                        data.TryGetValue("msg", out msg);
                        if (msg == null)
                            break;
                    
                        SkillScoreDataPojo.Root skillScoreResponse = JsonConvert.DeserializeObject<SkillScoreDataPojo.Root>($"{msg}");
                        Scoped.Get<EventResponseHandler>().UpdateAICData(skillScoreResponse);
                    }
                    break;
                
                case "winner_details_bulk":

                    {
                        data.TryGetValue("msg", out msg);
                        if (msg == null)
                            break;

                        UnityLogger.Instance.LogWithFunctionName("Skillscore Data WinnerDetails WinnerDetailsBulk : " + JsonConvert.SerializeObject(msg, Formatting.Indented));
                        // The bulk variant uses its own Root model and handler.
                        SkillScoreBulkDataPojo.Root skillScoreResponse =
                            JsonConvert.DeserializeObject<SkillScoreBulkDataPojo.Root>($"{msg}");
                        Scoped.Get<EventResponseHandler>()
                            .UpdateSkillScoreStatBulk(skillScoreResponse);
                    }
                    break;
                
                case "fetch_parent_satty_data":
                    {
                        data.TryGetValue("msg", out msg);
                        if (msg == null) break;
                        
                        // The response is converted first, but ParentTourneyDetails is filled only
                        // when it is still null, so the first response wins. The tournament name
                        // falls back to tourneyShortName when tourneyName is null.
                        var sattyResponse = $"{msg}".SafeConvertToClassType<ParentSattyResponse>();
                        if (TableDataManager.ParentTourneyDetails != null) break;
                        TableDataManager.ParentTourneyDetails = new NorneVel.TourneyLobbyEvents.Model.TourneyDetailsBean.ParentTournamentData
                        {
                            tournamentName = sattyResponse.tourneyName ?? sattyResponse.tourneyShortName,
                            startTime = sattyResponse.startTime
                        };
                    }
                    break;
                
                case "download_theme_cache":
                    if (!data.TryGetValue("cacheUrl", out val))
                        break;

                    // Only a string cacheUrl forces a theme reload; a value of any other type is
                    // ignored.
                    string cacheUrl = val as string;
                    if(cacheUrl == null) break;
                    
                    ThemeComponent.ForceReloadTableTheme(cacheUrl);
                    break;
                
                case "download_image":
                    data.TryGetValue("remoteUrl", out object remoteUrlObj);
                    data.TryGetValue("cachePath", out object cachePathObj);
                    data.TryGetValue("error", out object errorObj);

                    // All three values are forwarded even when missing, with absent or non-string
                    // entries arriving as null.
                    ElectronImageDownloader.OnResponse(
                        remoteUrlObj as string,
                        cachePathObj as string,
                        errorObj as string
                    );
                    break;
                case "cgwc_standings":
                    if (!data.TryGetValue("msg", out msg)) break;
                    try
                    {
                        var standingsResponse = JsonConvert.DeserializeObject<CgwcStandingsApiResponse>($"{msg}");
                        // If any level of the response is null, the panel receives null data.
                        var standingsData = standingsResponse?.Response?.Data;
                        CgwcStandingsPanel.OnApiResponse(standingsData);
                    }
                    catch (Exception e)
                    {
                        UnityLogger.Instance.Error(e);
                    }

                    break;
                case "aic_action_multiplier":
                {
                    // Requires msg to be present and non-null. Deserialization or UI errors are
                    // logged through Error with its second argument set to true.
                    if (!data.TryGetValue("msg", out msg) || msg == null)
                        break;
                    try
                    {
                        var multiplierResponse = JsonConvert.DeserializeObject<ActionMultiplierResponse>($"{msg}");
                        Scoped.Get<EventResponseHandler>().UpdateActionMultiplierUI(multiplierResponse);
                    }
                    catch (Exception e)
                    {
                        UnityLogger.Instance.Error(e, true);
                    }

                    break;
                }
                case "special_player_tags":
                    data.TryGetValue("msg", out msg);
                    if (msg == null)
                        break;

                    try
                    {
                        // The tags arrive as a dictionary keyed by string and go straight to the
                        // tag manager.
                        var tags = $"{msg}".SafeConvertToClassType<Dictionary<string, SpecialPlayerTagUser>>();
                        SpecialPlayerTagManager.OnTagsDataReceived(tags);
                    }
                    catch (Exception e)
                    {
                        UnityLogger.Instance.Error(e, true);
                    }

                    break;

                case "cgwc_currenttable":
                    // Both CGWC leaderboard cases pass the whole data dictionary to the shared
                    // helper, which differs only by tab.
                    HandleCgwcLeaderboardResponse(data, CgwcLeaderboardTab.CurrentTable);
                    break;

                case "cgwc_rankings":
                    HandleCgwcLeaderboardResponse(data, CgwcLeaderboardTab.Rankings);
                    break;

                default:
                    UnityLogger.Instance.Log($"Api response - {api} not handled");
                    break;
            }
        }

        /// <summary>
        /// Serializes the entire data dictionary, not its msg entry, and deserializes it as
        /// CgwcLeaderboardData. A null data gives a null payload. The data source receives
        /// OnApiResponse for the tab on success and on failure, with null after an exception.
        /// </summary>
        private static void HandleCgwcLeaderboardResponse(Dictionary<string, object> data, CgwcLeaderboardTab tab)
        {
            // Declared outside the try so the catch can log whatever JSON was produced before the
            // failure.
            string rawMsg = null;
            try
            {
                rawMsg = data == null ? null : JsonConvert.SerializeObject(data);
                var payload = rawMsg == null ? null : JsonConvert.DeserializeObject<CgwcLeaderboardData>(rawMsg);
                CgwcLeaderboardApiDataSource.OnApiResponse(tab, payload);
            }
            catch (Exception e)
            {
                UnityLogger.Instance.Log($"Exception in Deserialize to Cgwc {tab} data: {rawMsg} ExceptionMessage : {e.Message}");
                UnityLogger.Instance.Error($"Handled Exception: in Cgwc {tab} data");
                CgwcLeaderboardApiDataSource.OnApiResponse(tab, null);
            }
        }
    }
}
