namespace NorneVel.TableEvents.Enums
{
    /// <summary>
    /// Default is -1; 498 to 501 are connection states, while the lower codes come from login and
    /// room joins.
    /// </summary>
    public enum LoadingErrorCode
    {
        Default = -1,
        UserAlreadyLoggedIn = 2,
        LoginWrongPassword = 3,
        ServerMaintenance = 5,
        ServerFull = 7,
        RoomAlreadyJoined = 19,
        RoomIsFull = 20,
        LoginSessionExpired = 21, // used if the session is expired or token is invalid
        RoomDoesNotExist = 22,

        /// <summary>
        /// Circuit Break Activated
        /// </summary>
        CircuitBreak = 38,

        /// <summary>
        /// Ping received, ping drop, disconnection and connection failure use the 498 to 501 block,
        /// clear of the server codes.
        /// </summary>
        PingReceived = 498,

        //for PING time out case
        PingDropped = 499,

        // for disconnection or websocket issue case
        Disconnection = 500,

        // Websocket connection failed
        ConnectionFailed = 501,

        // Table allocation outcomes the table client handles; no file in the tree sends them, so
        // they continue the block above.
        CobraRetry = 502,
        CobraTimeOut = 503,
        CobraNoTables = 504


    }
}
