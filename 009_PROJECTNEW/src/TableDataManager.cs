/*
 * Holds the state of one poker table in static fields and answers questions about it for the rest
 * of the client. InitData fills most fields from the room, tournament-table, game-init, theme and
 * pot beans. It then sets the title bar, tells the lobby the table is ready and may load the table
 * theme. Reset clears part of this state between tables. Most query methods combine these fields
 * with AppStaticConfig, TableSettingsComponent.CurrentTableSettings and the tournament beans, so
 * they give meaningful answers only after InitData, config loading and SetTourneyRoomPropertyBean
 * have run. Other methods build request parameters for HUD stats, hand history, leaderboards and
 * dealer chat, and cache the HUD stats and player notes that come back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Scripts.LobbyUtils;
using static _PROJECT_NEW.Scripts.LobbyUtils.LobbyApiRequestManager;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.State;
using _PROJECT_NEW.Scripts.State.AppStaticConfig;
using _PROJECT_NEW.Scripts.UnityUtils;
using _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels;
using CustomTitlebar;
using JetBrains.Annotations;
using Newtonsoft.Json;
using NorneVel.TableEvents.Enums;
using NorneVel.TableEvents.Model;
using NorneVel.TableEvents.Utils;
using NorneVel.TourneyLobbyEvents.Model;
using NorneVel.Utils;
using UnityEngine;
using Utils;
using VGExtension;

/// <summary>
/// Every field and method here is static, so the whole process shares a single current table;
/// loading a second table overwrites the first table's values.
/// </summary>
public class TableDataManager
{
    /// <summary>
    /// Values are compared with roomProperties.coinType copied into CoinType; any other value,
    /// including the 0 that Reset writes, makes both IsCashGame and IsPracticeGame return false.
    /// </summary>
    private enum COIN_TYPE
    {
        CASH = 1,
        PRACTICE = 2
    }

    /// <summary>
    /// Evaluated once during type initialization, from the platform the player is running on, and
    /// never recomputed.
    /// </summary>
    public static readonly string AppType = GetAppType();

    /// <summary>
    /// HUD stats cache keyed by user id in msg; GetUserDataFromApi reads it to decide whether to
    /// fetch, UpdateUsersData and AppendUsersData write it, and Reset replaces it with an empty
    /// response.
    /// </summary>
    public static HudStatsResponse UsersData = new HudStatsResponse();
    /// <summary>
    /// Kept to at most one note per user id by UpdatePlayerNotes, which replaces an existing entry
    /// instead of adding a duplicate.
    /// </summary>
    public static List<UserNote> PlayerNotes = new List<UserNote>();

    public static string UserName;
    [CanBeNull]
    public static string RoomName { get; set; }
    public static string UserId;

    public static bool IsSuspectedFraud { get; set; }

    /// <summary>
    /// Raw roomProperties.gameType such as "Ring" or "Tournament"; GetAPIGameType maps it to the
    /// names sent to the API, and GetHudGameMode derives its mode from it.
    /// </summary>
    public static string ListType;
    /// <summary>
    /// For tournaments with a game-init bean this comes from that bean, otherwise from room
    /// properties; it is the divisor for the AOF offload threshold and the stake compared in the
    /// power and rake range checks.
    /// </summary>
    public static float GameBigBlind;
    /// <summary>
    /// Holds the numeric mini game type id as a string; GetHudStatsParams, IsPlo, GetWindowTitle
    /// and GetGameTypeTitle int.Parse it, so they need InitData to have run first, because
    /// int.Parse throws on the null that Reset stores.
    /// </summary>
    public static string GameId;
    public static int ConfigId;
    public static float GameSmallBlind;
    public static double Ante;
    public static string Id;
    /// <summary>
    /// Updated only when InitData receives a game-init bean; Reset does not touch it.
    /// </summary>
    public static string TableId = "";
    public static bool IsTourney;
    public static bool IsAnonymous;
    public static AppStaticConfig.AppStaticConfig AppStaticConfig { get; set; }
    public static ThemeData ThemeData { get; set; }
    /// <summary>
    /// Set from Cards.GetNumberOfCards for the mini game type and passed on in hand history
    /// requests.
    /// </summary>
    public static int NumberOfCards;
    public static int NumberOfPlayers;

    public static int TourneyEntryFee = 0;

    public static string RoomId;
    public static string UniquePlayerId;
    public static string WindowTitle;
    /// <summary>
    /// Copied from roomProperties.coinType and matched against COIN_TYPE; it is also sent as-is in
    /// HUD stats requests.
    /// </summary>
    public static int CoinType;

    public static string GameName;

    /// <summary>
    /// Null means no cash-game offload threshold; IsOffloadChipsEnabled then returns false for cash
    /// tables, because a lifted comparison of null with 0 is false.
    /// </summary>
    public static double? OffloadingChipsThresholdValueInBBCashGame;
        


    /// <summary>
    /// Single-element array with the current mini game type; InitData sets it from room properties
    /// and GetHudStatsParams rebuilds it from GameId on each call.
    /// </summary>
    public static int[] miniGameTypes;

    public static double MinBuyIn;
    public static double MaxBuyIn;

    public static double SplashSharedBonusPercentage;
    /// <summary>
    /// Parsed from the comma-separated iRitOptions string; entries are compared with the integer
    /// values of InteractiveRITOption to decide which run-it options the title and table type text
    /// mention.
    /// </summary>
    public static List<int> InteractiveRitOptions;
    /// <summary>
    /// When true, GetRitType returns the room's forced RitRunId instead of RunOnce.
    /// </summary>
    public static bool IsRIT;
    public static NorneVel.TableEvents.Enums.InteractiveRITOption RitRunId { get; set; }
    /// <summary>
    /// Non-null marks an interactive run-it table; IsInteractiveRIT, RitTableType and the title bar
    /// check it only when the RIT type is RunOnce.
    /// </summary>
    public static int? InteractiveRitTime { get; private set; }
    public static bool IsEVChopAllowed;

    /// <summary>
    /// These nullable pot thresholds come straight from room properties and are read through
    /// getters that turn a missing value into 0.
    /// </summary>
    static double? MinPotBBRit { get; set; }
    static float? MinEquityRitThreshold { get; set; }
    static double? UpperThresholdPotBBRit { get; set; }

    static double? MinPotBBEvchop { get; set; }

    public static bool isPracticeChipsClaimed = false;

    public static bool isCGWCEnabled;
    public static bool isArenaEnabled;

    public static List<string> cgwcAllowedUsersIds;

    /// <summary>
    /// Recomputed on each read from TourneyRoomProperties, so it is false until
    /// SetTourneyRoomPropertyBean supplies a bean.
    /// </summary>
    public static bool IsPslTournament => GetIsPslTournament();

    /// <summary>
    /// Cast from roomProperties.lobbyId; IsAllInFold, IsPrivateTable and IsFreeRollTourney compare
    /// against it, and HUD stats requests send it as an int.
    /// </summary>
    public static LobbyId LobbyId;
    public static string TourneyLobbyName;
    public static string TourneyLobbyServerAddress;

    static double? UpperThresholdPotBBEVchop { get; set; }

    public static bool IsDoubleBoardGameFromRoomProp;

    /// <summary>
    /// A hand counts as double board either because the room is configured that way or because the
    /// bomb pot flag for the hand says so.
    /// </summary>
    public static bool IsDoubleBoardHand => IsDoubleBoardGameFromRoomProp || IsBombPotInducesDoubleBoardHand;

    public static bool IsPasswordProtected;

    /// <summary>
    /// Per-hand flag, cleared by Reset; IsCardSqueezeEnabled returns false while it is true.
    /// </summary>
    public static bool isBombpotHand = false;
    public static bool IsBombPotTable;
    public static bool IsFixedHandBombPotTable;

    public static bool IsBombPotInducesDoubleBoardHand;
    /// <summary>
    /// Zero means no tournament stage theme; any other value makes GetTableUrl look up
    /// "custom-theme-N" and makes ThemeChangeAllowed return false.
    /// </summary>
    public static int CurrentTournamentStage;
    public static bool IsTournamentFinalTable;

    /// <summary>
    /// Invoked by SetTournamentLiveStage after TournamentLiveStage has been updated.
    /// </summary>
    public static Action<NorneVel.TableEvents.Enums.TournamentStages> OnTournamentStageChanged;

    /// <summary>
    /// Reset clears OnAppStaticConfigLoaded and OnTableInit, so listeners have to subscribe again
    /// for each new table; the other events here keep their subscribers.
    /// </summary>
    public static Action OnAppStaticConfigLoaded;
    public static Action OnTableInit;
    public static Action OnAicMemberDataLoaded;
    public static NorneVel.TableEvents.Enums.TournamentStages TournamentLiveStage { get; private set; }

    /// <summary>
    /// Gets or sets the offloading chips threshold value in Big Blinds for AOF (All-In-Or-Fold) games.
    /// This value determines when chips should be offloaded during All-In scenarios.
    /// </summary>
    public static double OffloadingChipsThresholdValueInBBAOF { get; set; }

    /// <summary>
    /// Gets or sets whether splash the pot or megasplash is enabled.
    /// </summary>
    public static bool IsSplashThePotEnabled { get; set; }

    /// <summary>
    /// Gets or Sets whether rebuy is currently active.
    /// </summary>
    public static bool IsRebuyAllowed { get; set; }
    /// <summary>
    /// Together with isGameIDParsed this caches the GetGameId result; Reset clears the flag so that
    /// the next table's GameId is parsed again.
    /// </summary>
    private static NorneVel.TableEvents.Enums.GameId currentGameIdHolder;
    private static bool isGameIDParsed = false;

    [CanBeNull]
    public static PersonalizedTargetDetailsResponse PersonalizedTargetDetails;


    /// <summary>
    /// Assigned by InitData; GetHandHistoryParams reads tournamentId from it without a null check,
    /// so it must be set before hand history is requested.
    /// </summary>
    public static TourneyRoomPropertiesBean TourneyRoomProperties;
    public static TourneyTablePropertiesBean TourneyTableProperties;

    public static TourneyDetailsBean.ParentTournamentData ParentTourneyDetails;

    public static TournamentThemeBean TourneyThemeProperties;

    public static TourneyPrizeListBean TourneyPrizeList;
    public static TourneyRankListBean TourneyRankList;

    /// <summary>
    /// Raised by SetTourneyRoomPropertyBean only after TourneyRoomProperties has been assigned, so
    /// handlers can read the new bean.
    /// </summary>
    public static Action OnTourneyRoomPropertiesLoaded;
    public static ResponsibleGamingData ResponsibleGamingData { get; set; }
    public static AicMemberData AicMemberData { get; set; }
    public static AicBenefitsData AicBenefitsData { get; set; }

    public static UserFireStoreSetting UserFireStoreSetting { get; set; }

    public static AppStringKey ReloadingSceneTextKey { get; set; }
    public static bool IsMegaSplash { get; set; }


    /// <summary>
    /// Gets or sets a value indicating whether the MegaSplash theme is loaded.
    /// This is required for the percentage animation.
    /// </summary>
    public static bool IsMegaSplashThemeLoaded { get; set; }

    /// <summary>
    /// Only SetServerAddress writes it; it stays null until that call is made.
    /// </summary>
    [CanBeNull]
    public static string ServerAddress { get; private set; }

    /// <summary>
    /// Evaluated on every read, so it follows the latest TourneyRoomProperties; it is false while
    /// that bean is null.
    /// </summary>
    public static bool IsMultiDayTournament => GetIsMultiDayTournament();

    /// <summary>
    /// When true, SetTitle appends " Must Show" to the title bar text.
    /// </summary>
    public static bool IsMustShowFeatureEnabled { get; private set; }

    /// <summary>
    /// Enables or Disables PK Check/Stop and Squeeze Checks
    /// </summary>
    public static bool IsNoLimp { get; private set; }

    public static bool IsKPoker { get; set; }

    /// <summary>
    /// Gets the dynamic rake configuration type.
    /// </summary>
    public static DynamicRakeConfigType DynamicRakeConfigType { get; private set; }

    /// <summary>
    /// Maps the running platform to a fixed code string; any platform not listed, and any exception
    /// thrown while reading the platform, yields the default code.
    /// </summary>
    static string GetAppType()
    {
        try
        {
            switch (Application.platform)
            {
                case RuntimePlatform.OSXPlayer:
                    return "22";
                case RuntimePlatform.WindowsPlayer:
                    return "23";
                default:
                    return "21";
            }
        }
        catch (Exception)
        {
            return "21";
        }
    }

    /// <summary>
    /// Clears table-specific state before another table loads; fields not written here, such as the
    /// blinds, ListType, TableId, buy-in limits and most tournament beans, keep their old values
    /// until InitData overwrites them.
    /// </summary>
    public static void Reset()
    {
        // Without clearing this flag, GetGameId would keep returning the previous table's cached
        // game type.
        isGameIDParsed = false;
        UsersData = new HudStatsResponse();
        PlayerNotes = new List<UserNote>();
        UserName = null;
        IsSuspectedFraud = false;
        GameId = null;
        Ante = 0;
        Id = null;
        IsTourney = false;
        IsAnonymous = false;
        NumberOfCards = 0;
        NumberOfPlayers = 0;
        RoomId = null;
        UniquePlayerId = null;
        WindowTitle = null;
        CoinType = 0;

        miniGameTypes = null;
        IsRIT = false;
        isPracticeChipsClaimed = false;
        // LobbyId.None makes IsAllInFold, IsPrivateTable and IsFreeRollTourney all return false
        // until InitData sets a real lobby.
        LobbyId = LobbyId.None;
        TourneyLobbyName = null;
        TourneyLobbyServerAddress = null;
        isBombpotHand = false;
        IsDoubleBoardGameFromRoomProp = false;
        IsBombPotInducesDoubleBoardHand = false;
        CurrentTournamentStage = 0;
        // Dropping these delegates detaches the previous table's listeners so that they are not
        // called for the next table.
        OnAppStaticConfigLoaded = null;
        OnTableInit = null;
        OffloadingChipsThresholdValueInBBCashGame = null;

        // RunOnce matches the fallback InitData uses when the room gives no runId.
        RitRunId = NorneVel.TableEvents.Enums.InteractiveRITOption.RunOnce;
        InteractiveRitTime = null;
        MinPotBBRit = null;
        MinPotBBEvchop = null;
        MinEquityRitThreshold = null;

        TourneyPrizeList = null;
        TourneyRankList = null;
    }

    public static bool CanOpenHudStatsForPracticeGame()
    {
        // Comparing with true treats a missing config, a missing HUD section or a null flag as
        // false.
        return AppStaticConfig?.HudStatsConfig?.CanOpenStatsForPracticeGame == true;
    }

    public static bool IsNewHudWindowEnabled()
    {
        return AppStaticConfig?.HudStatsConfig?.NewHudStatsWindowEnabled == true;
    }
    /// <summary>
    /// True only when CoinType equals 2; before InitData, or after Reset sets 0, this is false.
    /// </summary>
    public static bool IsPracticeGame()
    {
        return CoinType == (int)COIN_TYPE.PRACTICE;
    }

    public static bool IsAnonymousGame()
    {
        return IsAnonymous;
    }

    /// <summary>
    /// Fetches HUD stats for the given users unless all of them are already cached; it does nothing
    /// before InitData has set GameId.
    /// </summary>
    public static void GetUserDataFromApi(string[] pUserIds, bool forceFetch = false, bool periodChanged = false)
    {
        if (GameId == null) return;

        // A fetch is skipped only when every requested id is already cached. Use forceFetch to
        // fetch them anyway.
        var userDataExists = UsersData.msg != null && pUserIds.All(u => UsersData.msg.ContainsKey(u));

        // All requested ids are sent, not only the missing ones; for example, with "a" and "b"
        // cached, a request for ["a","c"] fetches both "a" and "c". The saved time period and the
        // game state's table size go with the request.
        if (!userDataExists || forceFetch)
            LobbyApiRequestManager.FetchHudStats(GetHudStatsParams(pUserIds, GetSavedHudStatsTimePeriod(),
                TableEventHandler.GameState.TableSize, periodChanged));
    }

    /// <summary>
    /// Reads a separate PlayerPrefs key for cash and for tournament tables; PlayerPrefs.GetInt
    /// returns 0 for a missing key, and tables that are neither cash nor tournament always get 0.
    /// </summary>
    public static int GetSavedHudStatsTimePeriod()
    {
        var timePeriod = 0; // Default value

        // IsCashGame is checked first, so a tournament whose CoinType is cash reads the cash key.
        if (IsCashGame())
        {
            timePeriod = PlayerPrefs.GetInt("cash_time_period");
        }
        else if (IsTourney)
        {
            timePeriod = PlayerPrefs.GetInt("tourney_time_period");
        }

        return timePeriod;
    }


    /// <summary>
    /// Uses the same branch order as GetSavedHudStatsTimePeriod, so saved and loaded values go
    /// through the same key; when neither branch matches, nothing is stored.
    /// </summary>
    public static void SaveHudStatsTimePeriod(int timePeriod)
    {
        if (IsCashGame())
        {
            PlayerPrefs.SetInt("cash_time_period", timePeriod);
        }
        else if (IsTourney)
        {
            PlayerPrefs.SetInt("tourney_time_period", timePeriod);
        }
    }

    public static void GetThreeBetUserStats(List<string> pUserIds)
    {
        // Wraps the ids and the tournament flag into request parameters; the response is handled
        // by LobbyApiRequestManager, not here.
        SkillScoreApiParams skillScoreApiParams = new SkillScoreApiParams(pUserIds.ToArray(), IsTourney, false);
        LobbyApiRequestManager.FetchThreeBetUserStats(skillScoreApiParams);
    }

    public static void GetPlayerNotes(List<string> pUserIds)
    {
        GetPlayerNotesParams getPlayerNotesParams = new GetPlayerNotesParams(pUserIds.ToArray());
        LobbyApiRequestManager.GetPlayerNotes(getPlayerNotesParams);
    }

    /// <summary>
    /// Merges the response into the cache: entries with the same id are overwritten and other
    /// cached ids are kept; an empty response leaves msg as it was, even when it is null.
    /// </summary>
    public static void UpdateUsersData(Dictionary<string, Type> hudStatsResponse)
    {
        foreach (KeyValuePair<string, Type> entry in hudStatsResponse)
        {
            UsersData.msg ??= new Dictionary<string, Type>();
            UsersData.msg[entry.Key] = entry.Value;
        }
    }

    /// <summary>
    /// Adds or replaces a single cached entry, creating the dictionary when needed.
    /// </summary>
    public static void AppendUsersData(string key, Type value)
    {
        UsersData.msg ??= new Dictionary<string, Type>();
        UsersData.msg[key] = value;
    }

    /// <summary>
    /// Keeps one note per user: any existing note for the same UserId is removed before the new
    /// note is added, so the updated note ends up last in the list; a null response is ignored.
    /// </summary>
    public static void UpdatePlayerNotes(UserNote playerNotesResponse)
    {
        if (playerNotesResponse == null)
            return;

        PlayerNotes ??= new List<UserNote>();
        if (PlayerNotes.Any(x => x.UserId == playerNotesResponse.UserId))
        {
            PlayerNotes.Remove(PlayerNotes.First(x => x.UserId == playerNotesResponse.UserId));
        }

        PlayerNotes.Add(playerNotesResponse);
    }

    public static TableSettingParams GetTableSettingParams(TableSettingsTabs tabId = TableSettingsTabs.GameSettings)
    {
        // Reads the current theme selection from the table settings, so CurrentTableSettings must
        // already be loaded.
        var themeInfo = new ThemeParams(TableSettingsComponent.CurrentTableSettings.theme.tableTheme,
            TableSettingsComponent.CurrentTableSettings.theme.cardDeck,
            TableSettingsComponent.CurrentTableSettings.theme.cardBack);

        return new TableSettingParams(tabId, ListType, ThemeChangeAllowed(), themeInfo);
    }

    public static HandHistoryParams GetHandHistoryParams()
    {
        // A single timestamp is passed three times, so all three timestamp values in the request
        // are identical.
        var timeStamp = StringUtility.GetCurrentTimeStamp();

        return new HandHistoryParams(timeStamp,
            timeStamp
            , TableId,
            GameId,
            ListType,
            IsTourney,
            TableSettingsComponent.CurrentTableSettings.theme.tableTheme,
            TableSettingsComponent.CurrentTableSettings.theme.cardDeck,
            TableSettingsComponent.CurrentTableSettings.theme.cardBack,
            GameBigBlind,
            GameSmallBlind,
            NumberOfCards,
            NumberOfPlayers,
            TableSettingsComponent.CurrentTableSettings.game.showStackInBBCashGames,
            TableSettingsComponent.CurrentTableSettings.game.showStackInBBTournaments,
            timeStamp,
            GetWindowTitle(),
            IsCashGame(),
            IsSng(),
            IsPrivateTable(),
            TourneyTableProperties.tournamentId,
                IsInteractiveRIT(),
                IsAllInFold(),
                IsPracticeGame());
    }

    public static DealerChatParams GetDealerChatParams()
    {
        // TitlebarHandler.CurrentTitle holds the text that SetTitle last wrote.
        return new DealerChatParams(GameBigBlind, RoomId, TitlebarHandler.CurrentTitle, IsTourney);
    }

    public static LeaderboardApiParams GetLeaderboardApiParams(string previousTournamentId = "")
    {
        // GameBigBlind.ToString() formats the float using the current culture.
        return new LeaderboardApiParams(GameId, GameBigBlind.ToString(), ListType, IsPracticeGame(), IsTourney,
            previousTournamentId);
    }

    /// <summary>
    /// Short deck and K poker tables show only the big blind; for example, blinds 1/2 give "1/2
    /// (type)" normally and "2 (type)" on those tables.
    /// </summary>
    public static string GetTableHeader()
    {
        if (IsShortDeck() || IsKPoker)
        {
            return $"{GameBigBlind} ({GetGameTypeTitle()})";
        }

        return $"{GameSmallBlind}/{GameBigBlind} ({GetGameTypeTitle()})";
    }

    public static HudStatsParams GetHudStatsParams(string[] userIds, int period, int tableSize,
        bool periodChanged = false)
    {
        // Rebuilt from GameId on every call, which overwrites the value InitData stored; a
        // non-numeric GameId makes int.Parse throw here.
        miniGameTypes = new[] { int.Parse(GameId) };
        // Fixed-hand bomb pot tables are reported as "bombpot" only when the new HUD window is
        // enabled; otherwise ListType is mapped, for example "Zoom" to "zoom".
        var listType = IsNewHudWindowEnabled() && IsFixedBombPotTable() ? "bombpot" : GetAPIGameType(ListType);
        return new HudStatsParams(
            listType,
            miniGameTypes.Select(x => x.ToString()).ToArray(),
            userIds.ToArray(),
            period,
            tableSize,
            CoinType,
            (int)LobbyId,
            periodChanged);
    }

    public static string GetGameIdNumber()
    {
        return GameId;
    }

    /// <summary>
    /// Converts numeric Game ID to GameId enum.
    /// </summary>
    /// <returns>Parsed GameId if success, else GameId.HoldEm</returns>
    public static GameId GetGameId()
    {
        // Only a successful parse is cached; a failed parse returns HoldEm without setting the
        // flag, so the next call tries again. Enum.TryParse also accepts a numeric string that
        // matches no named member, and caches that raw value.
        if (isGameIDParsed)
            return currentGameIdHolder;

        if(Enum.TryParse<GameId>(GameId, out var gameIdEnum))
        {
            isGameIDParsed = true;
            currentGameIdHolder = gameIdEnum;
            return gameIdEnum;
        }

        return NorneVel.TableEvents.Enums.GameId.HoldEm;
    }

    public static bool IsGameTypeSuperHoldem()
    {
        return GetGameId() == NorneVel.TableEvents.Enums.GameId.SuperHoldEm;
    }

    /// <summary>
    /// Exact, case-sensitive match; any other value, including null, falls through to "allin-fold".
    /// </summary>
    static string GetAPIGameType(string listType)
    {
        return listType switch
        {
            "Ring" => "cash",
            "Zoom" => "zoom",
            "Allinfold" => "allin-fold",
            "Tournament" => "tournament",
            _ => "allin-fold"
        };
    }


    /// <summary>
    /// The order of steps matters: IsTourney is set before the blinds because it chooses their
    /// source, GameBigBlind before the AOF threshold that divides by it, and every field before
    /// TableInitialized, the theme load and SetTitle, which read them.
    /// </summary>
    public static void InitData(RoomPropertiesBean roomProperties, TourneyTablePropertiesBean tourneyTableProperties,
        string userName, string userId, GameInitBean gameInitBean, TournamentThemeBean tournamentThemeBean,
        PotInfoBean potInfoBean)
    {
        //Game initialization
        UserId = userId;
        UserName = userName;

        // Exact string match; any other gameType, such as "Ring" or "Zoom", counts as a
        // non-tournament table.
        IsTourney = roomProperties.gameType == "Tournament";
        IsAnonymous = roomProperties.isAnonymous;

        NumberOfPlayers = roomProperties.maxSize;
        GameId = roomProperties.miniGameTypeId.ToString();
        ConfigId = roomProperties.configId;
        // For tournaments with a game-init bean, a null blind in that bean becomes 0 instead of
        // falling back to the room's blind.
        GameSmallBlind = IsTourney && gameInitBean != null
            ? gameInitBean.smallBlind ?? 0f
            : (float)roomProperties.smallBlind;
        GameBigBlind = IsTourney && gameInitBean != null ? gameInitBean.bigBlind ?? 0f : (float)roomProperties.bigBlind;
        // A non-null ante in the game-init bean wins even on cash tables; otherwise the room's
        // ante is used.
        Ante = gameInitBean?.ante ?? roomProperties.ante;
        ListType = roomProperties.gameType;
        NumberOfCards = Cards.GetNumberOfCards(roomProperties.miniGameTypeId);
        CoinType = roomProperties.coinType;
        // Cash tables take their title from the mini game type; tournament tables use the tourney
        // name, which is null when no tournament-table bean is given.
        GameName = !IsTourney ? TableUtils.GetGameTitle((GameId)roomProperties.miniGameTypeId) : tourneyTableProperties?.tourneyName;
        miniGameTypes = new[] { roomProperties.miniGameTypeId };
        MinBuyIn = roomProperties.minBuyIn;
        MaxBuyIn = roomProperties.maxBuyIn;

        IsRIT = roomProperties.isRit;
        RitRunId = roomProperties.runId ?? NorneVel.TableEvents.Enums.InteractiveRITOption.RunOnce;
        InteractiveRitTime = roomProperties.interactiveRitTime;
        MinPotBBRit = roomProperties.minPotBBRit;
        MinEquityRitThreshold = roomProperties.minEquityRitThreshold;
        UpperThresholdPotBBRit = roomProperties.upperThresholdPotBBRit;
        IsEVChopAllowed = roomProperties.evChopAllowed;
        MinPotBBEvchop = roomProperties.minPotBBEvchop;
        UpperThresholdPotBBEVchop = roomProperties.upperThresholdPotBBEvchop;
        LobbyId = (LobbyId)roomProperties.lobbyId;
        isCGWCEnabled = roomProperties.restrictedTableData?.isCgwc ?? false;
        isArenaEnabled = roomProperties.restrictedTableData?.isArena ?? false;
        IsDoubleBoardGameFromRoomProp = roomProperties.isDoubleBoard == true;
        IsBombPotTable = roomProperties.isBombpot ?? false;
        IsFixedHandBombPotTable = roomProperties.isFixedHandBombpot ?? false;
        IsPasswordProtected = roomProperties.isPasswordProtected ?? false;
        IsMegaSplash = potInfoBean?.isMegaSplash ?? false;
        IsAnonymous = roomProperties.isAnonymous;
        IsMustShowFeatureEnabled = roomProperties.isMustShowEnabled ?? false;
        IsNoLimp = roomProperties.isNoLimp ?? false;
        IsKPoker = roomProperties.isKPoker ?? false;
        // The list is replaced only when the room sends options; for example, "1,2" becomes [1,
        // 2]. A non-numeric entry makes int.Parse throw, which ends InitData at this point.
        if (!string.IsNullOrEmpty(roomProperties.iRitOptions))
        {
            InteractiveRitOptions = roomProperties.iRitOptions.Split(",").Select(int.Parse).ToList();
        }

        // Without a game-init bean, TableId keeps its current value.
        if (gameInitBean != null)
        {
            TableId = gameInitBean.tableId.ToString();
        }

        // Assigned only when the room sends a value, so a table without one keeps the current
        // value, which is null after Reset.
        if (roomProperties.thresholdBuyout.HasValue)
        {
            OffloadingChipsThresholdValueInBBCashGame = roomProperties.thresholdBuyout;
        }

        // The `is { }` pattern matches any non-null value; without one, the lobby name keeps its
        // current value.
        if (tourneyTableProperties.tourneyLobbyName is { })
        {
            TourneyLobbyName = tourneyTableProperties.tourneyLobbyName;
        }

        if (tourneyTableProperties.tourneyLobbyAddress is { })
        {
            TourneyLobbyServerAddress = tourneyTableProperties.tourneyLobbyAddress;
        }

        // Unlike the lobby fields above, this is always read from the bean, so
        // tourneyTableProperties must be non-null even on cash tables.
        CurrentTournamentStage = tourneyTableProperties.tournamentCurrentStage;
        if (roomProperties.splashSharedBonusPercentage.HasValue)
        {
            SplashSharedBonusPercentage = roomProperties.splashSharedBonusPercentage.Value;
        }

        // Expresses the maximum buy-in in big blinds; for example, a max buy-in of 100 with a big
        // blind of 2 gives 50.
        OffloadingChipsThresholdValueInBBAOF = roomProperties.maxBuyIn / GameBigBlind;

        DynamicRakeConfigType = roomProperties.dynamicRakeConfig ?? DynamicRakeConfigType.None;

        IsRebuyAllowed = tourneyTableProperties.isRebuyAllowed ?? false;
        // Table Properties
        TourneyTableProperties = tourneyTableProperties;
        TourneyThemeProperties = tournamentThemeBean;

        // Without a theme bean, TournamentLiveStage keeps its current value and no stage event is
        // raised.
        if (tournamentThemeBean != null)
        {
            SetTournamentLiveStage(tournamentThemeBean.CurrentStage);
        }

        UserPrefs.Init(userName);

        // Tells the lobby side which table was initialized, using the values computed above.
        LobbyActionManager.TableInitialized(new TableInitializedParams(GameId, GameBigBlind, GameSmallBlind, ListType,
            IsLeaderboardEnabled(), IsPracticeGame(), IsKPoker));

        // These special table types load their theme right away instead of waiting for the regular
        // theme flow.
        if (isCGWCEnabled || IsMegaSplash || isArenaEnabled  || IsKPoker)
        {
            ThemeComponent.LoadTableTheme();
        }

        // The allowed-user list is copied only for CGWC tables; on other tables it keeps its
        // current value.
        if (isCGWCEnabled)
        {
            cgwcAllowedUsersIds = roomProperties.restrictedTableData?.allowedUsers;
        }

        SetTitle();
    }

    /// <summary>
    /// Builds the title bar text from the game name, table id, blinds and ante, then adds the
    /// must-show and run-it labels; any exception is logged and the title bar is left unchanged.
    /// </summary>
    static void SetTitle()
    {
        try
        {
            // The boolean argument !IsTourney is the only one that differs between table types, so
            // blinds are formatted differently for tournaments and cash tables.
            var smallBlind = VGExtension.Extension.Taxonomy(GameSmallBlind, Conversions.CURRENCY.INTERNATIONAL_SHORT,
                false, false, "DEFAULT", !IsTourney, false);
            var bigBlind = VGExtension.Extension.Taxonomy(GameBigBlind, Conversions.CURRENCY.INTERNATIONAL_SHORT,
                false, false, "DEFAULT", !IsTourney, false);
            // The ante is added in parentheses only when it is positive; with an ante of 0 the
            // title ends at the big blind.
            var anteText = Ante > 0
                ? " (" + VGExtension.Extension.TaxonomyNoPrefix(Ante, Conversions.CURRENCY.INTERNATIONAL_SHORT,
                    false, false, "DEFAULT", false) + ")"
                : string.Empty;
            var titleBar = string.Empty;
            if (IsShortDeck() || IsKPoker)
            {
                titleBar =
                    $"{GameName} {TableId} - {bigBlind}{anteText}";
            }
            else
            {
                titleBar =
                    $"{GameName} {TableId} - {smallBlind}/{bigBlind}{anteText}";
            }

            if (IsMustShowFeatureEnabled)
            {
                titleBar += " Must Show";
            }
            titleBar += " " + GetInteractiveRITTypeForTitleBar();

            TitlebarHandler.SetTitle(titleBar);
        }
        catch (Exception ex)
        {
            SeldeFen.Instance.Error(ex);
        }
    }

    /// <summary>
    /// Same short-deck and K poker rule as GetTableHeader, but the game type text comes first.
    /// </summary>
    public static string GetWindowTitle()
    {
        if (IsShortDeck() || IsKPoker)
        {
            return $"{StringUtility.GetGameTypeText(int.Parse(GameId))} - {GameBigBlind}";
        }

        return $"{StringUtility.GetGameTypeText(int.Parse(GameId))} - {GameSmallBlind}/{GameBigBlind}";
    }

    public static string GetGameTypeTitle()
    {
        // Returns an empty string instead of null when no text exists for the game type id.
        return StringUtility.GetGameTypeText(int.Parse(GameId)) ?? "";
    }

    /// <summary>
    /// Returns table is Plo or not
    /// </summary>
    public static bool IsPlo()
    {
        // The id array is rebuilt on every call, and GameId must be numeric for int.Parse.
        int[] PLO_GAME_IDS = { (int)NorneVel.TableEvents.Enums.GameId.Plo4, (int)NorneVel.TableEvents.Enums.GameId.Plo5, (int)NorneVel.TableEvents.Enums.GameId.Plo6 };
        var gameId = int.Parse(GameId);
        return PLO_GAME_IDS.Contains(gameId);
    }


    public static bool ThemeChangeAllowed()
    {
        // Theme changes are blocked on AOF, Super Hold'em, K poker and CGWC tables, and whenever a
        // tournament stage theme is active.
        return !IsAllInFold() && !IsSuperHoldem() && !IsKPoker && !isCGWCEnabled && CurrentTournamentStage == 0;
    }

    public static bool ExtraTimerAllowed()
    {
        return !IsKPoker;
    }

    public static bool IsAllInFold()
    {
        // Depends only on the lobby id, not on ListType, so an "Allinfold" list type in another
        // lobby does not count.
        return LobbyId == LobbyId.AllInOrFold;
    }

    public static bool IsBombPot()
    {
        return IsBombPotTable;
    }

    public static bool IsFixedBombPotTable()
    {
        // True only when the table runs bomb pots and every bomb pot hand is fixed;
        // IsRandomBombPotTable covers the other bomb pot case.
        return IsBombPotTable && IsFixedHandBombPotTable;
    }

    public static string GetHudGameMode()
    {
        // Checks run in priority order: tournament, then fixed bomb pot, then the mapped list
        // type; "Ring" gives "cash", while "Zoom" gives "cash" too because only "allin-fold" maps
        // to "aof".
        if (IsTourney)
            return "tournament";
        if (IsFixedBombPotTable())
            return "bombpot";
        return GetAPIGameType(ListType) == "allin-fold" ? "aof" : "cash";
    }

    public static bool IsSuperHoldem()
    {
        return GetGameId() == NorneVel.TableEvents.Enums.GameId.SuperHoldEm;
    }

    public static bool IsPrivateTable()
    {
        return LobbyId == LobbyId.PrivateTable;
    }

    public static bool IsCashGame()
    {
        return CoinType == (int)COIN_TYPE.CASH;
    }

    public static bool IsRandomBombPotTable()
    {
        return IsBombPotTable && !IsFixedHandBombPotTable;
    }

    public static bool IsSng()
    {
        // Always false, so hand history requests always send false for this flag.
        return false;
    }

    /// <summary>
    /// Returns true if Leaderboard can be enabled for the table
    /// </summary>
    public static bool IsLeaderboardEnabled()
    {
        // The leaderboard needs the config ingress flag and a paid, non-private, non-CGWC cash
        // table.
        return IsLeaderboardIngressEnabled() && !(IsTourney || IsPracticeGame() || IsPrivateTable()) && !isCGWCEnabled;
    }

    public static bool IsFreeRollTourney()
    {
        return LobbyId == LobbyId.FreeRoll;
    }

    public static bool IsShowStackInBB()
    {
        // Reads the user's per-table-type setting, so CurrentTableSettings must be loaded.
        return IsTourney
            ? TableSettingsComponent.CurrentTableSettings.game.showStackInBBTournaments
            : TableSettingsComponent.CurrentTableSettings.game.showStackInBBCashGames;
    }

    public static (bool themeDynamicLoaded, string cachePath, string sourcePath) GetTableUrl()
    {
        // Returns whether the theme is loaded dynamically, the cached path and the remote source
        // path; the first branch that matches decides, in the order below.
        var themeDynamicLoaded = false;
        string cachePath;
        var sourcePath = string.Empty;

        // Without ThemeData, the path is empty and the dynamic flag stays false.
        if (ThemeData == null)
        {
            cachePath = string.Empty;
        }
        else if (CurrentTournamentStage != 0)
        {
            // For example, stage 2 looks up "custom-theme-2"; this branch sets only the cache path
            // and leaves the dynamic flag false.
            string theme = string.Format("custom-theme-{0}", CurrentTournamentStage);
            cachePath = ThemeData?.CustomThemes?.FirstOrDefault(t => t.Key == theme)?.Table ?? string.Empty;
        }
        else if (IsAllInFold())
        {
            themeDynamicLoaded = true;
            // The splash branches also set IsMegaSplashThemeLoaded to true as a side effect;
            // nothing in this method sets it back to false.
            if (IsMegaSplash)
            {
                // Cache paths are returned exactly as stored, so they can be null here, while
                // source paths are replaced with an empty string when null.
                cachePath = ThemeData.CacheAofSplashThemeUrl;
                sourcePath = ThemeData.AofSplashThemeUrl ?? string.Empty;
                IsMegaSplashThemeLoaded = true;
            }
            else
            {
                cachePath = ThemeData.CacheAofThemeUrl;
                sourcePath = ThemeData.AofThemeUrl ?? string.Empty;
            }
        }
        else if (IsSuperHoldem())
        {
            themeDynamicLoaded = true;
            cachePath = ThemeData.CacheSuperHoldemThemeUrl;
            sourcePath = ThemeData.SuperHoldemThemeUrl ?? string.Empty;
        }
        else if (IsKPoker)
        {
            themeDynamicLoaded = true;
            cachePath = ThemeData.CacheKpokerThemeUrl;
            sourcePath = ThemeData.KpokerThemeUrl ?? string.Empty;
        }
        else
        {
            var currentTheme = TableSettingsComponent.CurrentTableSettings.theme.tableTheme;
            themeDynamicLoaded = true;

            if (IsMegaSplash)
            {
                cachePath = ThemeData.CacheCashSplashThemeUrl;
                sourcePath = ThemeData.CashSplashThemeUrl ?? string.Empty;
                IsMegaSplashThemeLoaded = true;
            }
            else if (isCGWCEnabled && TryGetCgwcGameTypePaths(out cachePath, out sourcePath))
            {
                // CGWC game type paths already set - no additional processing needed
            }
            else
            {
                // Default/Theme-based handling
                (cachePath, sourcePath) = GetThemePaths(
                    ThemeData?.Themes?.FirstOrDefault(t => t.Key == currentTheme)
                );
            }
        }

        return (themeDynamicLoaded, cachePath, sourcePath);
    }

    /// <summary>
    /// Try to get CGWC-specific game type paths. Returns false if paths are not configured.
    /// </summary>
    private static bool TryGetCgwcGameTypePaths(out string cache, out string remote)
    {
        // Both paths must be present; if either is missing, both are cleared, so callers never get
        // half a pair.
        cache = ThemeData.CacheCgwcHoldemThemeUrl;
        remote = ThemeData.CgwcHoldemThemeUrl;
        
        if (string.IsNullOrEmpty(cache) || string.IsNullOrEmpty(remote))
        {
            cache = remote = string.Empty;
            return false;
        }
        
        return true;
    }

    public static (string Cache, string Remote) GetThemePaths(Theme theme)
    {
        if (theme == null)
        {
            return (string.Empty, string.Empty);
        }

        // Tables with more than six seats use the tournament-style table asset, whatever the game
        // type.
        var isTourneyTable = TableEventHandler.GameState.TableSize > 6;

        string cache;
        string remote;

        // Select theme paths based on game mode
        if (isCGWCEnabled)
        {
            cache = isTourneyTable ? theme.CacheCgwcTourneyTable : theme.CacheCgwcTable;
            remote = isTourneyTable ? theme.CgwcTourneyTable : theme.CgwcTable;
        }
        else if (isArenaEnabled)
        {
            cache = isTourneyTable ? theme.CacheArenaTourneyTable : theme.CacheArenaTable;
            remote = isTourneyTable ? theme.ArenaTourneyTable : theme.ArenaTable;
        }
        else
        {
            cache = isTourneyTable ? theme.CacheTourneyTable : theme.CachePath;
            remote = isTourneyTable ? theme.TourneyTable : theme.Table;
        }

        // Fallback to standard theme paths if game-mode paths not defined
        if ((isCGWCEnabled || isArenaEnabled) &&
            (string.IsNullOrEmpty(cache) || string.IsNullOrEmpty(remote)))
        {
            cache = isTourneyTable ? theme.CacheTourneyTable : theme.CachePath;
            remote = isTourneyTable ? theme.TourneyTable : theme.Table;
        }

        // Null theme entries become empty strings, so callers can check for an empty string only.
        return (cache ?? string.Empty, remote ?? string.Empty);
    }

    public static bool ShowPowerUpDetails()
    {
        // Power-up details are hidden on anonymous tables.
        return !IsAnonymous;
    }

    public static bool IsEnabledPowerActive()
    {
        // Without an excluded big blind range for the member, power is reported inactive.
        if (AicMemberData?.excludedBigBlindRanges == null) return false;
        return IsEnabledPowerActive(AicMemberData.excludedBigBlindRanges.min, AicMemberData.excludedBigBlindRanges.max);
    }

    public static bool IsEnabledPowerActive(double minStake, double maxStake)
    {
        if (IsFreeRollTourney() || IsPracticeGame()) return false;
        // The range includes min and excludes max: with min 1 and max 5, a big blind of 1 is
        // active and a big blind of 5 is not. Freeroll and practice tables are always inactive.
        return (IsTourney || IsCashGame()) && (minStake <= GameBigBlind && maxStake > GameBigBlind);
    }

    public static bool IsRakeAllow(double? minStake = null, double? maxStake = null)
    {
        var rakeAllow = false;
        // Explicit arguments take precedence over the member's range; when neither exists both
        // bounds are 0, and 0 <= BB && 0 > BB can never hold, so the result is false.
        var min = minStake ?? AicMemberData?.excludedBigBlindRanges?.min ?? 0;
        var max = maxStake ?? AicMemberData?.excludedBigBlindRanges?.max ?? 0;
        // Same half-open range as IsEnabledPowerActive, but without the table-type exclusions.
        if (min <= GameBigBlind && max > GameBigBlind)
        {
            rakeAllow = true;
        }

        return rakeAllow;
    }

    public static bool IsStateBanned()
    {
        if (ResponsibleGamingData == null)
            return false;

        return ResponsibleGamingData.IsStateBanned;
    }

    public static bool IsBlackHours()
    {
        // Black hours apply only to state-banned users; with no responsible gaming data, the
        // result is false.
        if (!IsStateBanned())
            return false;

        var rgBlackHours = ResponsibleGamingData.RgBlackHours;
        if (rgBlackHours == null)
            return false;

        int startHour = rgBlackHours.StartTime;
        int endHour = rgBlackHours.EndTime;
        int currentHour = DateTime.Now.Hour;

        // Uses the local hour with start included and end excluded; for example, 9 to 17 is active
        // at 16 but not at 17, and a window with start >= end, such as 22 to 6, never matches.
        return startHour < endHour && currentHour >= startHour && currentHour < endHour;
    }

    public static bool IsAICEnabled()
    {
        return AppStaticConfig?.ThreeBetConfigDetails?.IsEnabled == true;
    }

    public static bool IsThreeBetVisibleToNonMembers()
    {
        return AppStaticConfig?.ThreeBetConfigDetails?.VisibleToNonMembers == true;
    }

    public static bool IsMissionsEnabledForPrivateTable()
    {
        return AppStaticConfig?.MissionsConfigDetails?.IsEnabledForPrivateTable == true;
    }

    public static bool ShouldHidePersonalizedTargetOnTable()
    {
        return IsPrivateTable() && !IsMissionsEnabledForPrivateTable();
    }

    public static bool IsThreeBetEnabledForPrivateTable()
    {
        return AppStaticConfig?.ThreeBetConfigDetails?.IsEnabledForPrivateTable == true;
    }

    public static bool ShouldHideThreeBetOnTable()
    {
        return IsPrivateTable() && !IsThreeBetEnabledForPrivateTable();
    }

    public static bool IsShowJoinNowAIC()
    {
        // True only when the feature is enabled, shown to non-members, and the user is not an
        // active member; missing member data counts as not a member.
        if (!IsAICEnabled()) return false;

        bool visibleToNonMembers = IsThreeBetVisibleToNonMembers();
        bool applicableForNonMembers = false;

        if (visibleToNonMembers)
        {
            bool isActiveMember = AicMemberData?.aicActiveMember ?? false;
            if (!isActiveMember)
            {
                applicableForNonMembers = true;
            }
        }

        return applicableForNonMembers;
    }

    public static bool IsShowAssetToVisibleMember()
    {
        // Active members always see the asset, and non-members see it when the config makes it
        // visible to them.
        if (!IsAICEnabled()) return false;

        bool visibleToNonMembers = IsThreeBetVisibleToNonMembers();
        bool isActiveMember = AicMemberData?.aicActiveMember ?? false;
        bool visible = false;

        if (!isActiveMember && visibleToNonMembers)
        {
            visible = true;
        }
        else if (isActiveMember)
        {
            visible = true;
        }

        return visible;
    }

    public static bool IsLeaderboardIngressEnabled()
    {
        return AppStaticConfig?.LeaderboardConfig?.ShowIngressOnTable == true;
    }

    public static bool UseFestiveSplashTheme()
    {
        return AppStaticConfig?.SplashThePotConfig?.UseFestiveTheme == true;
    }

    /// <summary>
    /// Matches the stake text exactly; for example, "1/2" gives Nano, and both "500/1000" and
    /// "500/1k" give VIP; any other text gives an empty string.
    /// </summary>
    public static string GetStakeType(string stake)
    {
        switch (stake)
        {
            case "0.5/1":
            case "1/2":
                return STAKE_GROUPS.Nano.ToString();
            case "2/5":
            case "5/10":
                return STAKE_GROUPS.Micro.ToString();
            case "10/25":
            case "25/50":
                return STAKE_GROUPS.Low.ToString();
            case "50/100":
            case "100/200":
                return STAKE_GROUPS.Mid.ToString();
            case "250/500":
                return STAKE_GROUPS.High.ToString();
            case "500/1000":
            case "500/1k":
            case "1000/2000":
            case "1k/2k":
                return STAKE_GROUPS.VIP.ToString();
            default:
                return string.Empty;
        }
    }

    public static bool IsInteractiveRITGivenTypeAvailable(int value)
    {
        // A null option list means no interactive option is available.
        return InteractiveRitOptions != null && InteractiveRitOptions.Contains(value);
    }

    private static string GetInteractiveRITTypeForTitleBar()
    {
        // Forced modes get fixed labels; RunOnce gets a label only on interactive tables, through
        // GetRITTableTitle.
        switch (GetRitType())
        {
            case NorneVel.TableEvents.Enums.InteractiveRITOption.RunOnce:
                if (InteractiveRitTime != null)
                    return GetRITTableTitle();
                break;
            case NorneVel.TableEvents.Enums.InteractiveRITOption.RunItTwice:
                return "RIT";
            case NorneVel.TableEvents.Enums.InteractiveRITOption.RunItTwicePlusOne:
                return "RIT⁺¹";
        }

        return string.Empty;
    }

    private static string GetRITTableTitle()
    {
        var type = string.Empty;

        // When all three options are offered, no label is added to the title.
        if (InteractiveRitOptions != null && InteractiveRitOptions.Count == 3)
        {
            return type;
        }

        // For example, options {RunItTwice, RunItTwicePlusOne} give "RIT/RIT⁺¹", {RunItTwice}
        // alone gives "RIT", and {RunOnce, RunItTwice} gives an empty string because RunOnce is
        // also offered.
        if (IsInteractiveRITGivenTypeAvailable((int)NorneVel.TableEvents.Enums.InteractiveRITOption.RunItTwice) &&
            IsInteractiveRITGivenTypeAvailable((int)NorneVel.TableEvents.Enums.InteractiveRITOption.RunItTwicePlusOne))
        {
            type = "RIT";
            type += "/RIT⁺¹";
        }
        else if (!IsInteractiveRITGivenTypeAvailable((int)NorneVel.TableEvents.Enums.InteractiveRITOption.RunOnce) &&
                 IsInteractiveRITGivenTypeAvailable((int)NorneVel.TableEvents.Enums.InteractiveRITOption.RunItTwice))
        {
            type = "RIT";
        }
        else if (!IsInteractiveRITGivenTypeAvailable((int)NorneVel.TableEvents.Enums.InteractiveRITOption.RunOnce) &&
                 IsInteractiveRITGivenTypeAvailable((int)NorneVel.TableEvents.Enums.InteractiveRITOption.RunItTwicePlusOne))
        {
            type = "RIT⁺¹";
        }

        return type;
    }


    /// <summary>
    /// Normal RIT - 0
    /// Forced Twice RIT - 1
    /// Forced RIT+1 - 2
    /// </summary>
    public static NorneVel.TableEvents.Enums.InteractiveRITOption GetRitType()
    {
        // A forced run-it table returns the room's run id; every other table is treated as
        // RunOnce.
        if (IsRIT)
        {
            return RitRunId;
        }

        bool isNotInteractive = !(MinEquityRitThreshold != null && MinPotBBRit != null && InteractiveRitTime != null);
        VGExtension.Extension.ParseBool(isNotInteractive);

        return NorneVel.TableEvents.Enums.InteractiveRITOption.RunOnce;
    }

    static string GetInteractiveRITType()
    {
        var type = string.Empty;

        // With three options the table is described only as "Interactive"; otherwise the available
        // options are joined with commas, for example {RunOnce, RunItTwice} gives "Once, Twice".
        if (InteractiveRitOptions != null && InteractiveRitOptions.Count == 3)
        {
            type = "Interactive";
            return type;
        }

        if (IsInteractiveRITGivenTypeAvailable((int)NorneVel.TableEvents.Enums.InteractiveRITOption.RunOnce))
        {
            type += "Once";
        }

        if (IsInteractiveRITGivenTypeAvailable((int)NorneVel.TableEvents.Enums.InteractiveRITOption.RunItTwice))
        {
            if (!string.IsNullOrEmpty(type))
                type += ", ";
            type += "Twice";
        }

        if (IsInteractiveRITGivenTypeAvailable((int)NorneVel.TableEvents.Enums.InteractiveRITOption.RunItTwicePlusOne))
        {
            if (!string.IsNullOrEmpty(type))
                type += ", ";
            type += "Twice" + AppConstants.TwicePlusOneTextWithInlineTag;
        }

        return type;
    }

    public static string RitTableType()
    {
        // Any value other than the three named options falls to the default label.
        switch (GetRitType())
        {
            case NorneVel.TableEvents.Enums.InteractiveRITOption.RunOnce:
                if (InteractiveRitTime != null)
                    return GetInteractiveRITType();
                else
                    return string.Empty;
            case NorneVel.TableEvents.Enums.InteractiveRITOption.RunItTwice:
                return "Compulsory Twice";
            case NorneVel.TableEvents.Enums.InteractiveRITOption.RunItTwicePlusOne:
                return "Compulsory Twice" + AppConstants.TwicePlusOneTextWithInlineTag;
            default:
                return "Run it multiple";
        }
    }

    public static double GetMinPotRitBB()
    {
        // These getters turn a missing threshold into 0, which the applicability checks below
        // treat as not configured.
        return MinPotBBRit ?? 0;
    }

    public static double GetMinPotEvChopBB()
    {
        return MinPotBBEvchop ?? 0;
    }

    public static double GetUpperThresholdPotEVChopBB()
    {
        return UpperThresholdPotBBEVchop ?? 0;
    }

    public static bool IsUpperThresholdPotEVChopApplicable()
    {
        // Needs the new cash features flag, a non-zero upper threshold, and an upper threshold
        // above the minimum; for example, min 10 with upper 50 is applicable, while upper 0 or
        // upper 5 is not.
        return AppStaticConfig != null
               && AppStaticConfig.NewCashFeaturesConfig != null
               && AppStaticConfig.NewCashFeaturesConfig.NewCashFeatureFlag
               && !Mathf.Approximately((float)GetUpperThresholdPotEVChopBB(), 0) &&
               GetUpperThresholdPotEVChopBB() > GetMinPotEvChopBB();
    }

    public static double GetUpperThresholdPotRITBB()
    {
        return UpperThresholdPotBBRit ?? 0;
    }

    public static bool IsUpperThresholdPotRITApplicable()
    {
        // Same rule as the EV chop check, applied to the run-it thresholds.
        return AppStaticConfig != null
               && AppStaticConfig.NewCashFeaturesConfig != null
               && AppStaticConfig.NewCashFeaturesConfig.NewCashFeatureFlag
               && !Mathf.Approximately((float)GetUpperThresholdPotRITBB(), 0) &&
               GetUpperThresholdPotRITBB() > GetMinPotRitBB();
    }

    public static bool IsInteractiveRIT()
    {
        // Only a RunOnce table with a timer is interactive; forced RIT tables never are.
        if (TableDataManager.GetRitType() == NorneVel.TableEvents.Enums.InteractiveRITOption.RunOnce)
            return InteractiveRitTime != null;
        return false;
    }

    public static bool ShowNewTagOnEVChopIsApplicable()
    {
        // The new tag is shown only while the indicator flag is on and the EV chop upper threshold
        // applies.
        return AppStaticConfig != null
               && AppStaticConfig.NewCashFeaturesConfig != null
               && AppStaticConfig.NewCashFeaturesConfig.ShowNewFeatureIndicator
               && IsEVChopAllowed && IsUpperThresholdPotEVChopApplicable();
    }

    public static bool ShowNewTagOnRITIsApplicable()
    {
        return AppStaticConfig != null
               && AppStaticConfig.NewCashFeaturesConfig != null
               && AppStaticConfig.NewCashFeaturesConfig.ShowNewFeatureIndicator
               && IsInteractiveRIT()
               && IsUpperThresholdPotRITApplicable();
    }

    public static bool IsEVNewTagRevealed()
    {
        // Without loaded user settings, the tag counts as not yet revealed.
        return UserFireStoreSetting != null && UserFireStoreSetting.isEVChopNewFeatureDisplayed;
    }

    public static bool IsRITNewTagRevealed()
    {
        return UserFireStoreSetting != null && UserFireStoreSetting.isRITNewFeatureDisplayed;
    }

    public static void SetTourneyRoomPropertyBean(TourneyRoomPropertiesBean bean)
    {
        // The whole bean is serialized into the log before it is stored.
        UnityLogger.Instance.Log($"TourneyRoomPropertyBean {JsonConvert.SerializeObject(bean)}");
        TourneyRoomProperties = bean;

        OnTourneyRoomPropertiesLoaded?.Invoke();
    }

    private static bool GetIsPslTournament()
    {
        if (TourneyRoomProperties == null)
            return false;

        // Compares the tournament type with a fixed id; without a room bean, the result is false.
        return TourneyRoomProperties.tournamentTypeId == 19;
    }

    public static void SetServerAddress([CanBeNull] string serverAddress)
    {
        ServerAddress = serverAddress;
    }

    /// <summary>
    /// Gets cashier configuration from AppStaticConfig, returns a new default instance if not available
    /// </summary>
    public static CashierConfig GetCashierConfig()
    {
        // When the config is missing, a new default instance is created on each call, so changes
        // made to it are not kept.
        if (AppStaticConfig == null || AppStaticConfig.CashierConfig == null)
            return new CashierConfig();

        return AppStaticConfig.CashierConfig;
    }

    /// <summary>
    /// Gets redirection configuration from AppStaticConfig, returns a new default instance if not available
    /// </summary>
    public static RedirectionConfig GetRedirectionConfig()
    {
        // Same fallback as GetCashierConfig: a new default instance on each call when the config
        // is missing.
        if (AppStaticConfig == null || AppStaticConfig.RedirectionConfig == null)
            return new RedirectionConfig();

        return AppStaticConfig.RedirectionConfig;
    }
    
    /// <summary>
    /// Checks if Dealer Chat feature is enabled in current table
    /// </summary>
    public static bool IsDealerChatFeatureEnabled()
    {
        bool isDealerChatFeatAvailable = AppStaticConfig?.DealerChatConfig?.featureFlag == true;
        // Tournament tables also need showInTournamentTable; other tables need only the feature
        // flag.
        bool isCurrentTournament = IsTourney && isDealerChatFeatAvailable;

        return isCurrentTournament
            ? AppStaticConfig?.DealerChatConfig?.showInTournamentTable == true
            : isDealerChatFeatAvailable;
    }

    /// <summary>
    /// Checks if Card Squeeze feature is enabled in current table
    /// </summary>
    /// <remarks>
    /// CardSqueeze is NOT supported in:
    /// - AOF PLO (AOF lobby + PLO game types 2,17,20)
    /// - Bombpot (custom deck)
    /// </remarks>
    public static bool IsCardSqueezeEnabled()
    {
        bool isFeatureEnabled = AppStaticConfig?.CardSqueezeConfig?.IsFeatureEnabled == true;
        bool isCardSqueezeEnabled = TableSettingsComponent.CurrentTableSettings?.game?.holeCardSqueeze == true;
        bool isAofPlo = IsAllInFold() && IsPlo();        // CardSqueeze not supported in AOF PLO
        // isBombpotHand is the per-hand flag, so squeezing is blocked only during bomb pot hands,
        // not for the whole bomb pot table.
        bool isBombPot = isBombpotHand;                  // CardSqueeze not supported in Bombpot (custom deck)

        // Logs every evaluation, so frequent callers add a log line each time.
        UnityLogger.Instance.Log(
            $"[TableDataManager] IsCardSqueezeEnabled: isFeatureEnabled={isFeatureEnabled}, game.holeCardSqueeze={isCardSqueezeEnabled}, isAofPlo={isAofPlo}, isBombPot={isBombPot}");

        return isFeatureEnabled && isCardSqueezeEnabled && !isAofPlo && !isBombPot;
    }

    static bool GetIsMultiDayTournament()
    {
        // A null bean or a null flag counts as not multi-day.
        return TourneyRoomProperties?.isMultiDayTournament ?? false;
    }

    /// <summary>
    /// Checks whether the current table is a multi-day qualifier table.
    /// </summary>
    public static bool IsMultiDayQualifierTable()
    {
        if (TourneyRoomProperties == null)
            return false;

        // The explicit null check is needed because the final-tournament flag is read without a
        // null-conditional operator.
        return IsMultiDayTournament && !TourneyRoomProperties.isMultiDayFinalTournament;
    }

    /// <summary>
    /// Checks whether the current table is a multi-day final table.
    /// </summary>
    public static bool IsMultiDayFinalTable()
    {
        if (TourneyRoomProperties == null)
            return false;

        return IsMultiDayTournament && TourneyRoomProperties.isMultiDayFinalTournament;
    }
    
    /// <summary>
    /// Gets the level at which the multi-day table should finish
    /// Returns 0 if the table is not a multi-day table
    /// </summary>
    public static int GetMultiDayFinishLevel()
    {
        // Converts the absolute finish level into a level counted from the first level of the
        // blind structure; for example, finish level 12 with initial level 5 gives 12 - 4 = 8.
        if (TourneyRoomProperties == null)
            return 0;
        
        var levelId = TourneyRoomProperties?.multiDayFinishLevel ?? 0;
        
        // A missing initial level counts as 1, which leaves the finish level unchanged.
        var initialBlindStructureLevelId = TourneyRoomProperties?.initialBlindStructureLevelId ?? 1;
        
        return levelId - (initialBlindStructureLevelId - 1);
    }

    /// <summary>
    /// Helps to find if it's a finish by level table or player count table
    /// </summary>
    public static bool IsMultiDayFinishByPlayerCount()
    {
        // A qualifier table without a finish level finishes by player count instead.
        if (IsMultiDayQualifierTable()) //this condition is extra check to ensure, finish by player only applies to qualifier tables for finish by player count
        {
            return TourneyRoomProperties?.multiDayFinishLevel == null;
        }
        
        // Final tables are always finish-by-player
        return false;
    }

    public static bool CheckCurrentLevelLessEqualToFinishLevel(int currentLevel)
    {
        // Tables that do not finish by level always pass, so only qualifier tables with a finish
        // level compare levels; for example, with finish level 8, level 8 passes and level 9 does
        // not.
        if (IsMultiDayFinalTable())
            return true;
        
        if (!IsMultiDayQualifierTable())
            return true;

        if (IsMultiDayFinishByPlayerCount())
            return true;

        return currentLevel <= GetMultiDayFinishLevel();
    }

    public static bool CheckCurrentLevelGreaterEqualFinishLevel(int currentLevel)
    {
        // Mirror of the check above, except that tables which do not finish by level return false;
        // at the finish level both checks return true.
        if (IsMultiDayFinalTable())
            return false;
        
        if (!IsMultiDayQualifierTable())
            return false;

        if (IsMultiDayFinishByPlayerCount())
            return false;

        return currentLevel >= GetMultiDayFinishLevel();
    }

    /// <summary>
    /// Formats an amount using the taxonomy system with any additional data from  TableDataManager.
    /// Centralizes chip formatting so table logic doesn't need to care about game specific flags.
    ///
    /// </summary>
    /// <param name="amount">The amount in chips to format</param>
    /// <param name="currencyFormat">The currency format to use for formatting</param>
    /// <param name="shouldConvertInBB">Whether to show the chip value as Big Blinds(BB), if false shows chip value itself</param>
    /// <param name="showSpaceBeforeBB">If space should be included before the number when showing BB</param>
    /// <param name="bbDisplayScale">Scale factor for the BB display</param>
    /// <param name="showPrefix">Whether to show a taxonomy prefix like the wlcoin symbol</param>
    /// <param name="forceBB">If true, skip re-mapping and display the value in BB regardless of the current settings</param>
    /// <returns>Formatted string representation of the amount</returns>
    public static string GetInTaxonomy(
        double amount,
        Conversions.CURRENCY currencyFormat = Conversions.CURRENCY.INTERNATIONAL_SHORT,
        bool shouldConvertInBB = true,
        bool showSpaceBeforeBB = false,
        string bbDisplayScale = "DEFAULT",
        bool showPrefix = false,
        bool forceBB = false)
    {
        // The prefix is never shown on practice tables, even when showPrefix is set.
        var prefix = showPrefix && !IsPracticeGame() ? GetTaxonomyPrefix() : string.Empty;

        // Big blind display needs both the caller's request and the user's stack-in-BB setting for
        // the current table type.
        var showBBMode = shouldConvertInBB &&
                         (IsTourney
                             ? TableSettingsComponent.CurrentTableSettings.game.showStackInBBTournaments
                             : TableSettingsComponent.CurrentTableSettings.game.showStackInBBCashGames);
        
        bbDisplayScale = "60%";
        return Conversions.FormatWithTaxonomy(currencyFormat, amount, showBBMode, showSpaceBeforeBB,
            GameBigBlind, prefix, bbDisplayScale, forceBB);
    }

    static string GetTaxonomyPrefix()
    {
        // Only one app variant gets a currency symbol; the others get an empty prefix.
        return VGExtension.Extension.GetAppVarient() == AppVarient.CP ? "₮" : string.Empty;
    }

    public static bool IsQuckThemePanelAllowed()
    {
        // The quick theme panel is also hidden while the scene is reloading.
        return !IsAllInFold() && !IsMegaSplash && !isCGWCEnabled && !TableEventHandler.GameState.isSceneReloading;
    }

    public static bool IsBountyTournament()
    {
        // The table bean is checked first; the room bean is checked only when the table bean is
        // missing, has no value, or reports false.
        var isBountyTourney = false;
        if (TourneyTableProperties != null)
        {
            if (TourneyTableProperties?.isBountyTournament != null)
            {
                isBountyTourney = TourneyTableProperties.isBountyTournament.Value;
            }
        }

        if (!isBountyTourney)
        {
            if (TourneyRoomProperties != null)
            {
                isBountyTourney = TourneyRoomProperties.isBountyTournament;
            }
        }

        return isBountyTourney;
    }

    public static bool IsMysteryBountyTournament()
    {
        if (TourneyRoomProperties == null)
            return false;

        // A null flag counts as not a mystery bounty tournament.
        return TourneyRoomProperties.isMysteryBountyTournament ?? false;
    }
    
    public static bool IsMysteryBountyEnable()
    {
        if (TourneyRoomProperties == null)
            return false;

        // The mystery bounty checks below form a chain: each one requires the one before it,
        // starting with this one.
        return (TourneyRoomProperties.isMysteryBountyTournament ?? false) && GetMysteryBountyConfig().EnableFeature;
    }

    public static bool IsMysteryBountyMicroInteractionEnabled()
    {
        // MicroInteractionConfig may be null, which the default config from GetMysteryBountyConfig
        // also returns, so null counts as disabled.
        if(IsMysteryBountyEnable())
            return GetMysteryBountyConfig().MicroInteractionConfig?.Enabled ?? false;
        
        return false;
    }

    public static bool IsMysteryBountyGoldenBountyEnabled()
    {
        if(IsMysteryBountyMicroInteractionEnabled())
            return GetMysteryBountyConfig().MicroInteractionConfig?.GoldenBounty ?? false;
        
        return false;
    }

    public static bool IsMysteryBountyShowYouAreInITMEnabled()
    {
        if(IsMysteryBountyMicroInteractionEnabled())
            return GetMysteryBountyConfig().MicroInteractionConfig?.ShowYouAreInITM ?? false;
        
        return false;
    }

    public static bool IsShortDeck()
    {
        return GetGameId() == NorneVel.TableEvents.Enums.GameId.TexasSixPlus;
    }

    public static MemoryHandlerConfig.Config GetMemoryHandlerConfig()
    {
        // A missing AppStaticConfig or memory handler section throws inside the try block; the
        // exception is logged and a disabled default is returned.
        try
        {
            // The Mac configuration is returned whatever platform is running.
            return AppStaticConfig.MemoryHandlerConfig.MacConfig;
        }
        catch (Exception e)
        {
            UnityLogger.Instance.Log($"MemoryHandlerConfig: {e.Message}, {e.StackTrace}", true);
        }

        return new MemoryHandlerConfig.Config { FeatureFlag = false, ThresholdPercentage = 0f };
    }
    
    public static MysteryBountyConfig GetMysteryBountyConfig()
    {
        // A null AppStaticConfig ends up in the catch block, and a null section is logged; both
        // return a disabled default.
        try
        {
            if (AppStaticConfig.MysteryBountyConfig != null)
                return AppStaticConfig.MysteryBountyConfig;
            
            UnityLogger.Instance.Log($"MysteryBountyConfig: Config is null, not set");
        }
        catch (Exception e)
        {
            UnityLogger.Instance.Log($"MysteryBountyConfig: Exception: {e.Message}, {e.StackTrace}");
        }

        return new MysteryBountyConfig
        {
            EnableFeature = false, EnableDrawerButton = false, MicroInteractionConfig = null
        };
    }

    public static void SetTournamentLiveStage(NorneVel.TableEvents.Enums.TournamentStages stage)
    {
        // The stage is stored before the event fires, so handlers reading TournamentLiveStage see
        // the new value.
        TournamentLiveStage = stage;
        OnTournamentStageChanged?.Invoke(stage);
    }

    /// <summary>
    /// Determines if offload chips are enabled for the current table.
    /// </summary>
    internal static bool IsOffloadChipsEnabled()
    {
        // Offloading applies only to paid, non-private cash tables.
        if (IsTourney || IsPracticeGame() || IsPrivateTable())
        {
            return false;
        }

        if (IsAllInFold())
        {
            // AOF tables use the threshold InitData derived from the maximum buy-in; other cash
            // tables use the room's threshold.
            return OffloadingChipsThresholdValueInBBAOF > 0;
        }

        return OffloadingChipsThresholdValueInBBCashGame > 0;
    }

    /// <summary>
    /// Gets the threshold value in big blinds used for determining
    /// when to trigger an automatic chip offload.
    /// </summary>
    /// <returns>Threshold value in big blinds</returns>
    internal static double GetThresholdInBBForOffloadChips()
    {
        return IsAllInFold()
            ? OffloadingChipsThresholdValueInBBAOF
            : OffloadingChipsThresholdValueInBBCashGame ?? 0;
    }

    /// <summary>
    /// Checks if a big ante is present by comparing Ante to GameBigBlind ratio.
    /// </summary>
    internal static bool IsBigAnte()
    {
        // Bomb pot tables never report a big ante.
        if (IsBombPot())
        {
            return false;
        }

        if (AppStaticConfig == null ||
            AppStaticConfig.AnteConfig == null ||
            !AppStaticConfig.AnteConfig.IsBigAnteEnabled)
        {
            return false;
        }

        double ante = Ante;
        double bigBlind = GameBigBlind;
        if (ante <= 0 || bigBlind <= 0)
        {
            return false;
        }

        double threshold = AppStaticConfig.AnteConfig.BigAnteBbRatioThreshold;
        // For example, with a threshold of 0.5 and a big blind of 2, an ante of 1.5 is big because
        // 1.5 > 1, while an ante of 1 is not.
        return ante > threshold * bigBlind;
    }

    /// <summary>
    /// Updates the game room property with the received room properties.
    /// </summary>
    /// <param name="gameRoomProperty">The room properties bean.</param>
    public static void UpdateGameRoomProperty(RoomPropertiesBean gameRoomProperty)
    {
        // A null bean or a missing config resets the type to None before listeners are notified.
        DynamicRakeConfigType = gameRoomProperty?.dynamicRakeConfig ?? DynamicRakeConfigType.None;

        UnityLogger.Instance.Log(
            $"DynamicRake:: Received DynamicRakeConfigType: {DynamicRakeConfigType}");
        AppLevelEvents.OnReceivedDynamicRakeConfigType?.Invoke(DynamicRakeConfigType);
    }

    /// <summary>
    /// Determines if the "Dynamic Rake Battle Cap" UI elements should be displayed.
    /// UI elements should be displayed only if the table-specific setting and the global app configuration are enabled,
    /// and the rake configuration for the table is supported.
    /// </summary>
    /// <returns>Dynamic Rake UI Visibility status.</returns>
    public static bool IsDynamicRakeBattleCapEnabled()
    {
        // Both the app-level table-specs flag and a Dynamic rake type for this table are required.
        if (AppStaticConfig?.DynamicRakeConfig?.IsEnabledInTableSpecs == true &&
            DynamicRakeConfigType == DynamicRakeConfigType.Dynamic)
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Exact, case-sensitive comparison; it returns false before UserName is known, even when the
    /// argument is also null.
    /// </summary>
    public static bool IsLocalUser(string userName)
    {
        // userName is received from backend (Could be null)
        return UserName != null && userName == UserName;
    }
}
