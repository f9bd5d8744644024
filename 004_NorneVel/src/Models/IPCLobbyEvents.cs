/*
 * Names a set of messages as constant strings; each value is its member name in snake_case, except
 * UpdatedTlsServers. Because these are const, a changed value reaches other assemblies only when
 * they are rebuilt.
 */
namespace NorneVel.Models
{
    public static class IPCLobbyEvents
    {
        public const string OpenTable = "open_table";
        /// <summary>
        /// Same string as IPCTableEvents.FocusTable, so a handler keyed only on the string cannot
        /// tell the two apart.
        /// </summary>
        public const string FocusTable = "focus_table";
        public const string Stop = "stop";
        public const string GetConnectionStatus = "get_connection_status";

        public const string FirebaseTokenRequest = "firebase_token_request";

        public const string FirebaseTokenResponse = "firebase_token_response";

        /// <summary>
        /// "session_key" is a prefix of SessionKeyRequest's "session_key_request", so compare whole
        /// strings.
        /// </summary>
        public const string SessionKey = "session_key";

        public const string SessionKeyRequest = "session_key_request";

        public const string ConnectToMainLobby = "connect_to_main_lobby";

        public const string UpdateTournamentServer = "update_tournament_server";

        /// <summary>
        /// The one camelCase value here, "updatedTLSServers"; it does not follow the snake_case of
        /// its neighbours.
        /// </summary>
        public const string UpdatedTlsServers = "updatedTLSServers";
        
        public const string SendToTable = "send_to_table";

        public const string SendToAllTables = "send_to_all_tables";

        public const string ReceiveFromTable = "receive_from_table";

        /// <summary>
        /// "receive_from_bridge" differs by one letter from IPCTableEvents.ReceivedFromBridge,
        /// "received_from_bridge", so the two never match.
        /// </summary>
        public const string ReceiveFromBridge = "receive_from_bridge";

        public const string UpdateLobbyBalance = "update_lobby_balance";

        public const string SendToMainLobby = "send_to_main_lobby";

        public const string DisconnectConnector = "disconnect_connector";

        public const string DisconnectMainLobby = "disconnect_main_lobby";

        public const string SendToTournamentLobby = "send_to_tournament_lobby";

        public const string SendExtensionRequest = "send_extension_request";

        public const string SendExtensionResponse = "send_extension_response";

        public const string AutoLogout = "auto_logout";

        public const string ReceiveFromMainLobby = "receive_from_main_lobby";

        public const string ReceiveFromTournamentLobby = "receive_from_tournament_lobby";

        public const string ReceiveFromTournamentMainLobby = "receive_from_tournament_main_lobby";

        public const string OgeTablePositionsReceived = "oge_table_positions_received";

        public const string OgeTableLayoutRequestReceived = "oge_table_layout_request_received";

        public const string ReplaceTable = "replace_table";

        public const string FraudMessage = "fraud_message";

        public const string CheckFraudActivity = "check_fraud_activity";

        public const string DiagnosticNullRoom = "diagnostic_null_room";
    }
}
