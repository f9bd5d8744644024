/*
 * Holds string names in three parts: the Events names, two Params strings and the TableLayoutType
 * enum. Every Events value is its member name in snake_case, and none has the dotted prefixes used
 * by WSServerEvent.
 */
namespace NorneVel.Models
{
    public static class IPCBridgeEvents
    {
        public static class Events
        {
            /// <summary>
            /// Distinct from WSServerEvent.TableEvent.QUIT_TABLE, which is "game.quit_table".
            /// </summary>
            public const string QuitTable = "quit_table";
            public const string TableLayout = "table_layout";
            public const string GetTablePosition = "get_table_position";
            public const string SetTablePosition = "set_table_position";
            public const string UserThemeSettingsReceived = "user_theme_settings_received";
            public const string TablePipeServerStarted = "table_pipe_server_started";
            public const string TableActivityState = "table_activity_state";
            public const string SwitchTable = "switch_table";
            public const string CloseTable = "close_table";

            public const string TourneyPrizeList = "tourney_prize_list";
            public const string TourneyRankList = "tourney_rank_list";
            public const string TourneyDynamicLobbyData = "tourney_dynamic_lobby_data";
            public const string TableInitialized = "table_initialized";
            public const string FraudDetected = "fraud_detected";
            public const string RecheckingFraud = "rechecking_fraud";
            public const string UpdateChatSettings = "update_chat_settings";
            /// <summary>
            /// Differs from WSServerEvent.TableEvent.GAME_ROOM_PROPERTIES ("game.room_properties")
            /// by its underscore, so the two strings never compare equal.
            /// </summary>
            public const string GameRoomProperties = "game_room_properties";
        }
        
        public static class Params
        {
            public const string EventType = "event_type";
            public const string Data = "data";
        }
        
        /// <summary>
        /// The numbers are fixed at 0 to 2, and TableLayoutRequest sends this enum as
        /// "tableLayout", so renumbering changes what is sent.
        /// </summary>
        public enum TableLayoutType
        {
            Tile = 0,
            Cascade = 1,
            Original = 2
        }
    }
}
