/*
 * Collects the string names used on the lobby pipe as const fields in nested groups, with no logic
 * or state. Events holds the five top-level kinds. TrackEvents, CentrifugeEvents, Actions,
 * ApiRequest and RedirectionScreens list names within broader areas, and Params plus the *Params
 * groups hold payload key names. The value, not the C# name, is the actual text, and names and
 * values often differ, so search by value when tracing a string seen at runtime. Being const, each
 * value is copied into calling code at compile time, so an assembly built against an older value
 * keeps it until rebuilt.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public static class LobbyPipeEvents
    {
        /// <summary>
        /// Events.TrackEvents and Events.ApiRequest are strings that share their names with the
        /// nested classes LobbyPipeEvents.TrackEvents and LobbyPipeEvents.ApiRequest. Anywhere in
        /// LobbyPipeEvents outside Events, a bare TrackEvents or ApiRequest means the class, so the
        /// strings need the Events. prefix.
        /// </summary>
        public static class Events
        {
            /// <summary>
            /// "api_request" here and Params.Api's "api" are different texts and not
            /// interchangeable.
            /// </summary>
            public const string ApiRequest = "api_request";
            public const string Redirection = "redirection";
            public const string Action = "action";
            public const string TrackEvents = "track_events";
            /// <summary>
            /// A separate top-level kind from TrackEvents; nothing in this file assigns any tracked
            /// name to one kind or the other.
            /// </summary>
            public const string TrackCleverTapEvents = "track_clevertap_events";
        }

        /// <summary>
        /// Constant names don't always match their values: THEME_SETTINGS_CLICKED holds
        /// "GAME_MENU_THEME_SETTINGS_CLICKED" and STRADDLE_CLICKED holds "STRADDLE_Desktop". Values
        /// mix upper and lower case and a _Desktop or _desktop suffix, and C# string equality is
        /// case-sensitive, so copy values exactly.
        /// </summary>
        public static class TrackEvents
        {
            public const string GAME_BET_RAISE_ACTION_TYPE = "GAME_BET_RAISE_ACTION_TYPE_Desktop";
            public const string PRE_ACTION_BUTTONS_CLICKED = "PRE_ACTION_BUTTONS_CLICKED_Desktop";
            public const string TABLE_OPTION_MENU_CLICKED = "TABLE_OPTION_MENU_CLICKED_Desktop";
            public const string TOP_UP_ICON_CLICKED = "TOP_UP_ICON_CLICKED_Desktop";
            public const string WINNER_MODAL_CLOSE = "winner_modal_close_desktop";
            public const string CELEBRATION_MODAL_CLOSE = "celebration_modal_close_desktop";
            public const string PLAYER_NOTES = "PLAYER_NOTES_Desktop";
            /// <summary>
            /// No platform suffix on this value or on the chat template and emoji names nearby,
            /// unlike the seven values above it.
            /// </summary>
            public const string GAME_CHAT_MESSAGE_SENT = "GAME_CHAT_MESSAGE_SENT";
            public const string THEME_SETTINGS_CLICKED = "GAME_MENU_THEME_SETTINGS_CLICKED";
            public const string MENU_SETTINGS_CLICKED = "GAME_MENU_SETTINGS_CLICKED";
            public const string CHAT_TEMPLATE_MESSAGE_SENT = "GAME_CHAT_TEMPLATE_MESSAGE_SENT";
            public const string CHAT_US_CLICK = "chat_with_us_button_clicked";
            public const string GAME_CHAT_COLLAPSE = "game_chat_template_messages_collapse";
            public const string GAME_CHAT_ICON = "GAME_CHAT_TEMPLATE_ICON_CLICKED";
            public const string CASH_STAKE_SELECTED = "CASH_STAKE_SELECTED";
            /// <summary>
            /// The value mixes cases within one string, "cash_table_SELECTED", unlike the all-caps
            /// value just above; it must be kept verbatim to compare equal.
            /// </summary>
            public const string CASH_TABLE_SELECTED = "cash_table_SELECTED";
            public const string TABLE_AVATAR_CLICKED = "table_avatar_click";
            public const string SEAT_SELECTED = "seat_selected";
            public const string JOIN_CASH_TABLE = "join_cash_table_success";
            public const string QUICK_JOIN_TABLE = "quick_join_table";
            public const string EMOJI_CLICKED = "GAME_EMOJI_CLICKED";
            public const string THROWABLE_CLICK = "GAME_THROWABLE_CLICKED";
            public const string GAME_RESULTS = "game_results";
            public const string TABLE_TILE = "game_table_tiles_options";
            public const string WAITLIST_CLICK = "join_waitlist_clicked";
            public const string TABLE_SPLASH_CLICK = "game_table_splash_clicked";
            public const string TABLE_LEADERBOARD_CLICK = "game_table_leaderboard_clicked";
            public const string BUYIN_COUNTER = "buyin_popup_counter";
            public const string LEAVE_SEAT = "leave_seat_popup";
            public const string AUTO_TOPUP_CLICK = "auto_topup_button_click";
            public const string TABLE_SETTING_CLICK = "gametable_table_settings_click";
            public const string DEFAULT_BUYIN = "default_buyin_toggle";
            public const string DEFAULT_BUYIN_SLIDER = "default_buyin_slider_position";
            public const string AUTO_TOPUP_TOGGLE = "auto_topup_toggle";
            public const string AUTO_TOPUP_INFO = "auto_topup_info";
            public const string AUTO_TOPUP_SLIDER = "auto_topup_sliders_position";
            public const string BUYIN_MODAL = "buyin_modal_button_click";
            public const string TOURNAMENT_FILTER_APPLIED = "TOURNAMENT_FILTER_APPLIED";
            public const string CASH_FILTER_APPLIED = "CASH_FILTER_APPLIED";
            public const string PLAY_NEXT_GAME = "play_next_game";
            public const string JOIN_SIMILAR_CLICKED = "join_similar_clicked";
            public const string AUTO_REBUY_CLICKED = "auto_rebuy_clicked";
            public const string REBUY_CLICKED = "rebuy_clicked";
            public const string AUTO_REBUY_SUCCESSFUL = "auto_rebuy_succesful";
            public const string REBUY_SUCCESSFUL = "rebuy_successful";
            public const string CHIP_OFLOAD_SELECTED = "chip_offload_selected";
            public const string CHIP_OFLOAD_SUCCESSFUL = "chip_offload_successful";
            public const string RIT_CLICKED = "rit_clicked";
            public const string TOURNAMENT_WINNING_CREDITED = "tournament_winning_credit";
            public const string DEAL_BUTTON_CLICKED = "deal_button_clicked";
            public const string RABBIT_CLICKED = "rabbit_clicked";
            public const string SITOUT_NEXT_HAND_CLICKED = "sitout_next_hand_clicked";
            public const string STRADDLE_CLICKED = "STRADDLE_Desktop";
            public const string EVCHOP_ACTION_CLICKED = "ev_cashout_action_clicked";
            public const string SITOUT_ALL_TABLES_NEXT_HAND_CLICKED = "sitout_all_tables_next_hand_clicked";
            public const string SITOUT_ALL_TABLES_NEXT_BB_CLICKED = "sitout_all_tables_next_bb_clicked";
            public const string PLAYER_COLOUR_TAG_DESKTOP = "PLAYER_COLOUR_TAG_Desktop";
            public const string BREAK_STARTED = "break_started";
            public const string TOURNAMENT_DETAILS_TABLE_SHOWN = "tournament_details_table_shown";
            public const string AVATARID_DESKTOP = "AvatarID_Desktop";
            public const string GAME_THEME_APPLIED = "GAME_THEME_APPLIED";
            public const string TABLE_THEME_CHANGE_DESKTOP = "Table_Theme_change_Desktop";
            public const string GAME_RESULTS_CLICKED = "game_results_clicked";
            public const string GAME_TOPUP_SHORTCUT_CLICKED = "GAME_TOPUP_SHORTCUT_CLICKED";
            public const string GAME_MENU_TOPUP_CLICKED = "GAME_MENU_TOPUP_CLICKED";
            public const string BUY_IN_PREF_ENABLED = "BUY_IN_PREF_ENABLED_Desktop";
            /// <summary>
            /// Holds the same text as TABLE_SPLASH_CLICK, so the two constants produce one
            /// identical name and can't be told apart by value.
            /// </summary>
            public const string ON_CLICK_SPLASH_ICON = "game_table_splash_clicked";
            public const string TABLE_HUD_AIC_INFO_CLICKED = "table_hud_aic_info_clicked";
            public const string TABLE_HUD_POWERUP_INFO_CLICKED = "table_hud_powerup_info_clicked";
            public const string GAME_MENU_POWERUP_ACTIVATE_CLICKED = "game_menu_powerup_activate_clicked";
            public const string GAME_TABLE_POWERUP_MODAL_CLICKED = "game_table_powerup_modal_clicked";
            public const string GAME_TABLE_AIC_BENEFITS_MODAL_VIEWED = "game_table_aic_benefits_modal_viewed";
            public const string TABLE_STUCK_ON_LOADING = "table_stuck_on_loading";
            public const string TABLE_NOT_RECONNECTED = "table_not_reconnected";
            public const string TABLE_RECONNECTED = "table_reconnected";
            public const string PT_CLICKS = "pt_clicks";
            public const string PT_GAME_TABLE_NUDGE_APPEARED = "pt_game_table_nudge_appeared";
            public const string PT_GAME_TABLE_NUDGE_CLICKED = "pt_game_table_nudge_clicked";
            public const string THREE_BET_TABLE_POWER_UP_ACTIVATE_CLICKED = "3bc_table_power_up_activate_clicked";
            public const string THREE_BET_MEMBER_TAG_CLICKED_BY_NON_MEMBER = "3bc_member_tag_clicked_by_non_member";
            /// <summary>
            /// The CT_ prefix exists only in these C# names and the values have none. CT_BUYIN is
            /// just "buyin", and CT_JOIN_WAITLIST is "join_waitlist", not WAITLIST_CLICK's
            /// "join_waitlist_clicked".
            /// </summary>
            public const string CT_JOIN_WAITLIST = "join_waitlist";
            public const string CT_FIND_ME_A_SEAT_CLICKED = "find_me_a_seat_clicked";
            public const string CT_WINNER_POP_UP_TOURNAMENT = "winner_pop_up_tournament";
            public const string CT_WINNER_POP_UP_FREEROLL = "winner_pop_up_freeroll";
            public const string CT_BUYIN = "buyin";
            public const string CT_TOURNAMENT_JOINED = "tournament_joined";
            public const string SEAT_JOIN_ATTEMPT = "seat_join_attempt";
        }

        /// <summary>
        /// All values are snake_case, and none repeats a string used in another group here.
        /// </summary>
        public static class CentrifugeEvents
        {
            public const string LeaderboardWinners = "leaderboard_winners";
            public const string LeaderboardTopPlayers = "leaderboard_top_players";
            public const string LeaderboardStats = "leaderboard_stats";
            public const string LeaderboardRank = "leaderboard_rank";
            public const string MyMissionEarnedCoins = "my_mission_earned_coins";
            public const string AICDetails = "aic_details";
            public const string InAppNotifications = "in_app_notifications";
            public const string Get3BetActionMultiplier = "get_3bet_action_multiplier";
            public const string SpecialPlayerLiveStatus = "special_player_live_status";
        }

        /// <summary>
        /// Actions.TableLayout is the string "table_layout", separate from the nested class
        /// LobbyPipeEvents.TableLayout, which holds the position request and response names.
        /// </summary>
        public static class Actions
        {
            public const string FocusLobby = "focus_lobby";
            public const string TableLayout = "table_layout";
            public const string CloseTable = "close_table";
            public const string OpenTableRequest = "open_table_request";
            public const string RepositionTable = "reposition_table";
            public const string UpdateTableSettings = "update_table_settings";
            public const string TableInitialized = "table_initialized";
            /// <summary>
            /// The only Actions value that isn't its name in snake_case; the others convert
            /// directly, as FocusLobby becomes "focus_lobby".
            /// </summary>
            public const string UpdateTableFirestoreSetting = "table_firestore_settings";
            public const string OpenHudStatsWindow = "open_hud_stats_window";
            public const string OpenTableChatWindow = "open_table_chat_window";
            public const string HudAicUpdate = "hud_aic_update";
        }

        /// <summary>
        /// A struct used only to hold a const; it has no instance fields, and Message is read as
        /// ActionMultiplierParams.Message without creating one, as with the other struct groups.
        /// </summary>
        public struct ActionMultiplierParams
        {
            public const string Message = "msg";
        }

        /// <summary>
        /// Its camelCase value is a different string from ApiRequest.ActivateAICPowerUp's
        /// snake_case "activate_aic_power_up".
        /// </summary>
        public struct AICPowerUp
        {
            public const string activatePowerUpResponse = "activatePowerUpResponse";
        }

        /// <summary>
        /// Values are mostly snake_case, but skillScoreBoard is camelCase in both name and value.
        /// Names such as LastSplashPots ("splash_table_stats") or GetOpponentTrophies
        /// ("get_opponents_trophies") don't spell their values, so no single rule turns a name into
        /// its value.
        /// </summary>
        public static class ApiRequest
        {
            public const string HudStats = "hud_stats";
            public const string BadBeatCounter = "bad_beat_counter";
            public const string Leaderboards = "leaderboards";
            public const string PoyLeaderboards = "poy_leaderboards";
            public const string skillScoreBoard = "skillScoreBoard";
            /// <summary>
            /// Same text as RedirectionScreens.TableSettings, so the value alone doesn't show which
            /// group it came from.
            /// </summary>
            public const string TableSettings = "table_settings";
            public const string AppStaticConfig = "app_static_config";
            public const string ClaimPracticeChips = "claim_practice_chips";
            public const string GetPlayerNotes = "get_player_notes";
            public const string UpdatePlayerNotes = "update_player_notes";
            public const string LastSplashPots = "splash_table_stats";
            public const string UserSpecificTableData = "user_specific_table_data";
            public const string TableThemeData = "table_theme_data";
            public const string PersonalizedTargetDetails = "personalized_target_details";
            public const string GetOpponentTrophies = "get_opponents_trophies";
            public const string WinnerDetails = "winner_details";
            public const string WinnerDetailsBulk = "winner_details_bulk";
            public const string ThreeBetUserStats = "three_bet_user_stats";
            public const string ActivateAICPowerUp = "activate_aic_power_up";
            public const string FetchParentSattyData = "fetch_parent_satty_data";
            public const string CgwcStandings = "cgwc_standings";
            public const string LanguageConfig = "language_config";
            public const string DownloadThemeCache = "download_theme_cache";
            public const string DownloadImage = "download_image";
            public const string ActionMultiplierStatsData = "aic_action_multiplier";
            public const string ActionMultiplierCheck = "action_multiplier_check";
            public const string FetchAICDataConfig = "fetch_aic_data_config";
            public const string SpecialPlayerTags = "special_player_tags";
            public const string CgwcCurrentTable = "cgwc_currenttable";
            public const string CgwcRankings = "cgwc_rankings";
        }

        /// <summary>
        /// PositionX and PositionY hold the bare keys "x" and "y", and Action holds "action", the
        /// same text as Events.Action. Searching for the constant finds uses that a search for the
        /// short key text would bury.
        /// </summary>
        public static class Params
        {
            public const string EventType = "event_type";
            public const string Data = "data";
            public const string Screen = "screen";
            public const string Action = "action";
            public const string Centrifuge = "centrifuge";
            public const string EventName = "event_name";
            public const string Api = "api";
            /// <summary>
            /// Key text only; the TableLayout group below names position requests and responses,
            /// and Actions.TableLayout names the action.
            /// </summary>
            public const string LayoutRequestType = "layout_request_type";
            public const string PositionX = "x";
            public const string PositionY = "y";
            public const string Height = "height";
            public const string Width = "width";
        }

        public struct BadBeatCounterParams
        {
            /// <summary>
            /// Same "msg" key as ActionMultiplierParams, ClaimChips, LeaderboardParams,
            /// TableSettingsParams, HudStatsParams and TableInitDataParams; these seven groups
            /// differ only in the C# name a caller writes.
            /// </summary>
            public const string Message = "msg";
        }

        /// <summary>
        /// Mixes camelCase keys, claimChipsResponse and practiceChips, with a plain "error" and the
        /// shared "msg". ApiRequest.ClaimPracticeChips holds the snake_case request name.
        /// </summary>
        public struct ClaimChips
        {
            public const string claimChipsResponse = "claimChipsResponse";
            public const string practiceChips = "practiceChips";
            public const string error = "error";
            public const string Message = "msg";
        }

        /// <summary>
        /// Shares "remoteUrl" with ThemeCacheDownloadParams, but its location key is "cachePath"
        /// where that group uses "cacheUrl", so one key can't read the location from both payloads.
        /// </summary>
        public static class ImageDownloadParams
        {
            public const string RemoteUrl = "remoteUrl";
            public const string CachePath = "cachePath";
            /// <summary>
            /// Same "error" text as ClaimChips.error.
            /// </summary>
            public const string Error = "error";
        }
        public static class LeaderboardParams
        {
            public const string PromotionName = "promotionName";
            public const string Date = "date";
            public const string PrizePool = "prizePool";
            public const string Message = "msg";
        }

        /// <summary>
        /// UserNoteById holds "usersNoteByUserId", not a camelCased form of its name; the other
        /// three are their names in camelCase.
        /// </summary>
        public struct PlayerNotesParams
        {
            public const string UserNoteById = "usersNoteByUserId";
            public const string UserNote = "userNote";
            public const string UserId = "userId";
            public const string UserName = "userName";
        }

        /// <summary>
        /// Names and values often differ: MysterBounty holds "mystery_bounty_details",
        /// GoToLiveStream holds "go_to_my_stream" and MyTicketsDashboardRedirect holds
        /// "tickets_redirection". Trace a received screen name by its value.
        /// </summary>
        public static class RedirectionScreens
        {
            public const string Home = "home";
            public const string HandHistory = "hand_history";
            public const string DealerChat = "dealer_chat";
            public const string Leaderboard = "leaderboard";
            public const string TableSettings = "table_settings";
            public const string AddCash = "add_cash";
            public const string PokerShots = "poker_shots";
            public const string AllSplashScreen = "view_all_splash";
            public const string TournamentLobby = "tournament_lobby";
            public const string ResponsibleGaming = "responsible_gaming";
            public const string MyTicketsDashboardRedirect = "tickets_redirection";
            public const string TrophyAndCabinet = "trophy_and_cabinet";
            public const string PersonalisedTargets = "personalised_target";
            public const string AICDashboard = "aic_dashboard";
            public const string Casino = "casino";
            public const string SportsBook = "sportsbook";
            public const string LiveCasino = "live_casino";
            public const string POY = "poy";
            public const string BlindRollback = "blind_rollback";
            public const string GoToLiveStream = "go_to_my_stream";
            public const string MysterBounty = "mystery_bounty_details";
            public const string CgwcLeaderboardLobby = "cgwc_leaderboard_lobby";
        }

        /// <summary>
        /// A bare TableLayout inside LobbyPipeEvents resolves to this class; the action string is
        /// Actions.TableLayout.
        /// </summary>
        public static class TableLayout
        {
            public const string TablePositionRequest = "table_position_request";
            public const string TablePositionResponse = "table_position_response";
        }

        public static class TableSettingsParams
        {
            public const string Message = "msg";
        }

        public static class ThemeCacheDownloadParams
        {
            public const string RemoteUrl = "remoteUrl";
            public const string CacheUrl = "cacheUrl";
        }


        public struct HudStatsParams
        {
            public const string Message = "msg";
        }

        /// <summary>
        /// A non-static class among static classes and structs; for a const member this changes
        /// nothing, and TableInitDataParams.Message reads the same.
        /// </summary>
        public class TableInitDataParams
        {
            public const string Message = "msg";
        }
    }
}
