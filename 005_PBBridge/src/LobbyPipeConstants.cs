/*
 * Names the keys read from and written to the Data dictionaries of lobby pipe messages, such as
 * credentials, room names and server addresses in LobbyPipeMessageHandler and request_id and data
 * in BaseTableManager. Only the first seven are const; the rest are static fields, so they can't
 * be used as switch case labels.
 */
namespace PBBridge
{
    public class LobbyPipeConstants
    {
        public const string RequestId = "request_id";
        public const string RequestParams = "request_params";
        public const string Data = "data";
        public const string PreviousRoom = "previousRoom";
        public const string NewRoom = "newRoom";
        public const string ServerAddress = "serverAddress";
        public const string LobbyType = "lobbyType";
        /// <summary>
        /// Read by the handler's GetFbToken; a message without this key falls back to the token
        /// already in use.
        /// </summary>
        public static string FBToken = "fbToken";
        public static string Username = "username";
        public static string ServerIp = "serverIp";
        public static string RoomName = "roomName";
        public static string IsSuspectedFraud = "isSuspectedFraud";
        public static string TableSize = "tableSize";
        public static string Theme = "theme";
        public static string LobbyId = "lobbyId";
        public static string IsStateBanned = "isStateBanned";
        public static string StartTime = "startTime";
        public static string EndTime = "endTime";
        public static string PipeName = "pipeName";
        public static string Mode = "mode";
        public static string TourneyServerIp = "tourneyServerIp";
        public static string UserId = "userId";
        public static string RoomJoinTimeout = "roomJoinTimeout";
        /// <summary>
        /// When absent from a message, the handler uses WSConnectionManager's current session id.
        /// </summary>
        public static string SessionId = "sessionId";
        // domain replacement for connectors
        public static string WorkingDomain = "workingDomain";
        public static string UrlsToReplace = "urlsToReplace";
        /// <summary>
        /// Its value may be a JSON array or a comma-separated string; the handler accepts both.
        /// </summary>
        public static string TlsDomains = "tlsDomains";
        public static string SkipMainLobbyConnectOnLaunch = "skipMainLobbyConnectOnLaunch";
        public static string PartnerId = "partnerId";
    }
}
