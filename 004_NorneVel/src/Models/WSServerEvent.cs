/*
 * Groups string names by prefix into six nested static classes: LobbyEvent values start with
 * "lobby.", TournamentGameEvent with "tournamentgame.", TourneyLobbyEvent with "tournamentlobby.",
 * ZoomGameEvent with "zoomgame.", ZoomLobbyEvent with "zoomlobby." and TableEvent mostly with
 * "game.". Every member is const, so other assemblies that use one carry its value copied in at
 * compile time and must be rebuilt if it changes. Several values are a prefix of another value in
 * the same class, so lookups must compare whole strings. Exact case also matters, since some
 * values keep capital letters mid-string.
 */
namespace NorneVel.Models
{
    public static class WSServerEvent
    {
        /// <summary>
        /// Some values here do not echo the member name, so search by value when tracing one:
        /// QUIT_TABLE_RESPONSE_ACK is "lobby.response_ack", LOBBY_PRIVATE_TABLE_CREATED is
        /// "lobby.private_config_info" and RESTORE_ZOOM_LOBBY is "lobby.join_zoom_lobby".
        /// </summary>
        public static class LobbyEvent
        {
            public const string DUMMY = "lobby.dummy";
            public const string DETAILS = "lobby.lobby_details";
            public const string THEME_ENGINE = "lobby.theme_engine";
            public const string QUIT_TABLE_RESPONSE_ACK = "lobby.response_ack";
            /// <summary>
            /// This value is a prefix of JOIN_GAME_TABLE's "lobby.join_game_table", and it differs
            /// from TableEvent.JOIN_GAME ("game.join") and from ZoomLobbyEvent.JOIN_GAME.
            /// </summary>
            public const string JOIN_GAME = "lobby.join_game";
            public const string LOBBY_PRIVATE_TABLE_CREATED = "lobby.private_config_info";
            public const string JOIN_GAME_TABLE = "lobby.join_game_table";
            public const string BALANCE_REFRESH = "lobby.balance_refresh";
            public const string LOBBY_MENU = "lobby.lobby_menu";
            public const string RESTORE_ZOOM_LOBBY = "lobby.join_zoom_lobby";
            public const string LOBBY_JOIN_PRIVATE_TABLE = "lobby.join_private_table";
            public const string LOBBY_USER_JOINED_ROOMS = "lobby.user_joined_rooms";
        }

        /// <summary>
        /// All values start with "game." except AOF_REMOVE_CHIPS and AOF_REMOVE_CHIPS_NEW, which
        /// start with "afgame.", and SERVER_LAG_VALUE, which has no prefix, so a check for "game."
        /// alone misses those three.
        /// </summary>
        public static class TableEvent
        {
            /// <summary>
            /// The three seat values end in a capital "Seat", as in "game.reserve_Seat", so an
            /// ordinal or == comparison with "game.reserve_seat" fails.
            /// </summary>
            public const string RESERVE_SEAT = "game.reserve_Seat";
            public const string TAKE_SEAT = "game.take_Seat";
            public const string LEAVE_SEAT = "game.leave_Seat";
            public const string TOP_UP_LOAD = "game.topup_load";
            /// <summary>
            /// This "game.topup" is a prefix of TOP_UP_LOAD's "game.topup_load", so a StartsWith
            /// test for it also matches that value.
            /// </summary>
            public const string TOP_UP = "game.topup";
            public const string CHATING = "game.chating";
            /// <summary>
            /// The value is "game.smily", not a form of the member name.
            /// </summary>
            public const string EMOJI = "game.smily";
            public const string USERS_PROFIT_LOSS = "game.users_profit_loss";
            public const string USER_STATISTICS = "game.user_statistics";
            public const string SIT_OUT = "game.sitout";
            public const string WAITING_LIST = "game.waiting_list";
            public const string SHOW_CARDS = "game.show_cards";
            public const string AUTO_POST_BB = "game.auto_post_bb";
            public const string RABBIT = "game.rabbit_run_new";
            public const string USER_ACTION = "game.user_action";
            /// <summary>
            /// "game.rit" is a prefix of RIT_INFO's "game.rit_info".
            /// </summary>
            public const string RIT = "game.rit";
            public const string PLAYER_NOTES = "game.player_notes";
            public const string STRADDLE = "game.straddle";
            public const string ADVANCE_PLAYER_ACTION = "game.advance_player_action";
            /// <summary>
            /// This "game.join" is a prefix of JOIN_SIMILAR_TABLE's "game.join_similar_table".
            /// </summary>
            public const string JOIN_GAME = "game.join";
            public const string HAND_HISTORY = "game.hand_history";
            public const string THROW_OBJECT = "game.throw_object";
            /// <summary>
            /// POKER_ODDS is a prefix of POKER_ODDS_DOUBLE_BOARD ("game.poker_odds_doubleBoard"),
            /// just as DEALER_CHAT is of DEALER_CHAT_ACTION.
            /// </summary>
            public const string POKER_ODDS = "game.poker_odds";
            public const string DEALER_CHAT = "game.dealer_chat";
            public const string USER_BALANCE = "game.user_balance_info";
            /// <summary>
            /// GAME_INIT ("game.game_init") and TABLE_INIT ("game.game_alldata") are distinct
            /// values, and the TABLE_INIT name does not appear in its string.
            /// </summary>
            public const string GAME_INIT = "game.game_init";
            /// <summary>
            /// SEAT_INFO and POT_INFO use camel case after the prefix, and SEAT's "game.seat" is a
            /// prefix of "game.seatInfo".
            /// </summary>
            public const string SEAT_INFO = "game.seatInfo";
            public const string POT_INFO = "game.potInfo";
            public const string SEAT = "game.seat";
            public const string GAME_START = "game.game_start";
            public const string HOLE_CARDS = "game.hole_cards";
            public const string USER_TURN = "game.user_turn";
            public const string EXTRA_TIME_PREFLOP = "game.extra_time_preflop";
            public const string DEALER_CARDS = "game.dealer_cards";
            /// <summary>
            /// WINNER_INFO and CUMULATIVE_WINNER_INFO are camel case too, and neither is a prefix
            /// of the other.
            /// </summary>
            public const string WINNER_INFO = "game.winnerInfo";
            public const string CUMULATIVE_WINNER_INFO = "game.cumulativeWinnerInfo";
            public const string GAME_READY = "game.game_ready";
            public const string HAND_STRENGTH = "game.hand_strength";
            public const string WAIT_LIST_STATUS = "game.wait_list_status";
            public const string PLAYER_INFO = "game.player_info";
            public const string REQUEST_STATUS = "game.request_status";
            public const string SHOW_HOLE_CARDS = "game.show_hole_cards";
            public const string TABLE_INIT = "game.game_alldata";
            public const string QUIT_TABLE = "game.quit_table";
            public const string RESET_TABLE = "game.reset_data";
            public const string JOIN_SIMILAR_TABLE = "game.join_similar_table";
            public const string MESSAGE = "game.message";
            /// <summary>
            /// The "afgame." values spell "hand_end_buyout" as one word, while OFFLOAD_CHIPS uses
            /// "hand_end_buy_out", so the two families never match each other's strings.
            /// </summary>
            public const string AOF_REMOVE_CHIPS = "afgame.hand_end_buyout";
            public const string EV_CHOP_ACTION = "game.ev_chop_action";
            public const string REVEAL_CARDS = "game.reveal_cards";
            public const string SHOW_LOADER_ERROR = "game.show_loader_error";
            public const string TRANSACTION_WINNINGS = "game.transaction_winnings";
            /// <summary>
            /// This "game.hand_end_buy_out" is a prefix of OFFLOAD_CHIPS_NEW's value, which only
            /// adds "_new"; the same holds for AOF_REMOVE_CHIPS and its _NEW member.
            /// </summary>
            public const string OFFLOAD_CHIPS = "game.hand_end_buy_out";
            public const string SPLASH_THE_POT = "game.splash_the_pot";
            public const string SPLASH_INFO_SHARED_BONUS = "game.splash_shared_bonus";
            public const string MEGA_SPLASH = "game.mega_splash";
            public const string GAME_DYNAMIC_PROPERTIES = "game.game_dynamic_properties";
            public const string BOMB_THE_POT = "game.bombpot_info";
            public const string POKER_ODDS_DOUBLE_BOARD = "game.poker_odds_doubleBoard";
            public const string OFFLOAD_CHIPS_NEW = "game.hand_end_buy_out_new";
            public const string AOF_REMOVE_CHIPS_NEW = "afgame.hand_end_buyout_new";
            /// <summary>
            /// Holds "game.chips_offload_diff", worded differently from the other offload values.
            /// </summary>
            public const string OFFLOAD_CHIPS_ELIGIBILITY_MESSAGE = "game.chips_offload_diff";
            public const string INTERACTIVE_RIT_OPTIONS = "game.interactive_rit_options";
            public const string RIT_INFO = "game.rit_info";
            public const string RETURN_CHIPS = "game.return_chips";
            public const string PRE_HAND_START = "game.pre_hand_start_info";
            public const string EV_CHOP_OPTED_ACTION = "game.ev_chop_opted_action";
            public const string DEALER_CHAT_ACTION = "game.dealer_chat_action";
            public const string SPECTATOR_LIST_DATA = "game.spectator_list_data";
            public const string TABLE_CHAT_HISTORY = "game.table_chat_history";
            public const string TABLE_CHAT_MESSAGE_ENTRY = "game.table_chat_message";
            public const string TABLE_CHAT_SPECTATORS = "game.table_chat_spectators";
            public const string TABLE_CHAT_SEAT_STATE = "game.table_chat_seat_state";
            public const string TABLE_CHAT_VIEWING = "game.table_chat_viewing";
            public const string BOUNTY_WINNINGS = "game.bounty_winnings_data";
            /// <summary>
            /// The only member here with no dotted prefix at all.
            /// </summary>
            public const string SERVER_LAG_VALUE = "server_lag_value";
            /// <summary>
            /// Differs from IPCBridgeEvents.Events.GameRoomProperties ("game_room_properties") and
            /// from TourneyLobbyEvent.ROOM_PROPERTIES, so the three cannot stand in for each other.
            /// </summary>
            public const string GAME_ROOM_PROPERTIES = "game.room_properties";
            public const string SQUEEZE_OFFER = "game.squeeze_offer";
            public const string SQUEEZE_OPEN = "game.squeeze_open";
            public const string SQUEEZE_REVEAL = "game.squeeze_reveal";
        }

        /// <summary>
        /// All values start with "tournamentgame."; ADDON_STATUS keeps a capital O in
        /// "addOnStatus", while ADDON_INFO uses lowercase "player_addon_info".
        /// </summary>
        public static class TournamentGameEvent
        {
            public const string UPDATE_BLINDS = "tournamentgame.update_blinds";
            public const string BREAK = "tournamentgame.break_data";
            public const string HAND_FOR_HAND = "tournamentgame.hand_for_hand";
            public const string MESSAGE = "tournamentgame.message";
            public const string REBUY_TIMER = "tournamentgame.rebuy_timer";
            public const string ADDON_STATUS = "tournamentgame.addOnStatus";
            public const string REBUY = "tournamentgame.rebuy";
            public const string ADDON_INFO = "tournamentgame.player_addon_info";
            public const string DEAL_DETAILS = "tournamentgame.deal_making_details";
            public const string MAKE_DEAL = "tournamentgame.make_deal";
            public const string LOBBY_INFO = "tournamentgame.tour_lobby_info";
            public const string MYSTERY_BOUNTY_DISTRIBUTION = "tournamentgame.mystery_bounty_distribution";
        }

        /// <summary>
        /// Every value here starts with NullRoomTournamentAlert.TournamentLobbyPrefix, so
        /// ShouldAlert(JOIN_TABLE, false) returns true, while the same call with hasRoom true
        /// returns false.
        /// </summary>
        public static class TourneyLobbyEvent
        {
            public const string REGISTER = "tournamentlobby.registration";
            public const string JOIN_TABLE = "tournamentlobby.join_table";
            public const string LOBBY_STATUS = "tournamentlobby.tournament_status";
            public const string USER_TOURNEY_STATUS = "tournamentlobby.user_tournament_status";
            public const string PRIZE_LIST = "tournamentlobby.prize_list";
            public const string STATIC_LOBBY_DATA = "tournamentlobby.static_lobby_data";
            public const string DYNAMIC_LOBBY_DATA = "tournamentlobby.dynamic_lobby_data";
            public const string USER_DYNAMIC_LOBBY_DATA = "tournamentlobby.user_dynamic_lobby_data";
            public const string RANK_LIST = "tournamentlobby.rank_list";
            public const string TABLE_LIST = "tournamentlobby.table_list";
            /// <summary>
            /// WINNER_LIST and WINNERS_LIST differ by one letter in the name but hold unrelated
            /// strings after the prefix: "tournament_winner_info" and "winner_list".
            /// </summary>
            public const string WINNER_LIST = "tournamentlobby.tournament_winner_info";
            public const string WINNERS_LIST = "tournamentlobby.winner_list";
            /// <summary>
            /// JOIN_MY_TABLE and GO_TO_MY_TABLE are separate values, and neither is a prefix of the
            /// other.
            /// </summary>
            public const string JOIN_MY_TABLE = "tournamentlobby.join_my_table";
            public const string GO_TO_MY_TABLE = "tournamentlobby.go_to_my_table";
            public const string MESSAGE = "tournamentlobby.tournament_message";
            public const string TOURNEY_DETAILS = "tournamentlobby.tournament_details";
            public const string OBSERVE_TABLE = "tournamentlobby.observe_table";
            /// <summary>
            /// ROOM_PROPERTIES's "tournamentlobby.room_properties" is a prefix of this value, so a
            /// StartsWith test for ROOM_PROPERTIES also matches this prize-list value.
            /// </summary>
            public const string ROOM_PROPERTIES_PRIZE_LIST = "tournamentlobby.room_properties_prize_list";
            public const string TICKETS = "tournamentlobby.tournament_ticket";
            public const string SUBSCRIPTION_INFO = "tournamentlobby.tournament_subscription_data";
            public const string ROOM_PROPERTIES = "tournamentlobby.room_properties";
            public const string LEAVE_ROOM = "tournamentlobby.leave_room";
            public const string JOIN_ROOM = "tournamentlobby.join_room";
            public const string AUTO_OPEN_TABLES = "tournamentlobby.auto_open_tables";
        }

        public static class ZoomGameEvent
        {
            /// <summary>
            /// "zoomgame.leave_game" is distinct from ZoomLobbyEvent.LEAVE_GAME
            /// ("zoomlobby.leave_game").
            /// </summary>
            public const string LEAVE_GAME = "zoomgame.leave_game";
            public const string PLAYER_ACTION = "zoomgame.player_action";
            /// <summary>
            /// The word order differs from TableEvent.ADVANCE_PLAYER_ACTION:
            /// "player_advance_action" here against "advance_player_action" there.
            /// </summary>
            public const string ADVANCE_PLAYER_ACTION = "zoomgame.player_advance_action";
        }

        /// <summary>
        /// All values start with "zoomlobby."; several end the same way as TableEvent ones, such as
        /// "sitout" and "hand_history", so only the prefix tells them apart.
        /// </summary>
        public static class ZoomLobbyEvent
        {
            /// <summary>
            /// The only member named in Pascal case, referenced as ZoomLobbyEvent.TopUpLoad;
            /// TOP_UP's "zoomlobby.topup" is a prefix of its value.
            /// </summary>
            public const string TopUpLoad = "zoomlobby.topup_load";
            public const string TOP_UP = "zoomlobby.topup";
            public const string USERS_PROFIT_LOSS = "zoomlobby.users_profit_loss";
            public const string USER_STATISTICS = "zoomlobby.user_statistics";
            public const string SIT_OUT = "zoomlobby.sitout";
            public const string JOIN_GAME = "zoomlobby.join_game";
            public const string JOIN_TABLE = "zoomlobby.join_table";
            public const string HAND_HISTORY = "zoomlobby.hand_history";
            public const string USER_BALANCE_INFO = "zoomlobby.user_balance_info";
            public const string JOIN_SIMILAR_TABLE = "zoomlobby.join_similar_table";
            public const string PLAYER_STATUS = "zoomlobby.player_status";
            public const string USER_INFO = "zoomlobby.user_info";
            /// <summary>
            /// QUIT_GAME and LEAVE_GAME are separate strings in this class.
            /// </summary>
            public const string QUIT_GAME = "zoomlobby.quit_game";
            public const string LEAVE_GAME = "zoomlobby.leave_game";
        }
    }
}
