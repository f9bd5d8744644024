using System;
using System.Collections.Generic;

namespace PBBridge.MainLobby
{
    // Pure routing decisions for the two lobbies, with no I/O or singleton state so
    // they're unit-tested directly (MainLobbyRouterTests) and reused by both the
    // connect and dispatch paths.
    public enum LobbyTarget
    {
        /// <summary>
        /// Also the result for any request or connect that is not private.
        /// </summary>
        Cash,
        Private,
        // A private request arrived while no usable private lobby exists (never
        // registered, or its address collides with the cash one). The caller logs and
        // ignores it; the client's own state recovers it (its table chat is inert and
        // redundant lobby.join_game traffic is idempotent), where routing a private
        // request over the cash socket would corrupt both lobbies' room wiring.
        FallbackToCash,
    }

    public enum DisconnectTarget
    {
        Cash,
        Private,
        // Not a disconnectable lobby address, and specifically not the primary of
        // either lobby. The primaries must never be disconnected by exact address —
        // ClosePBBridgeRequest's exact-admit path would close the lobby of the same
        // name — and unrelated addresses must never close anything.
        Ignore,
    }

    public static class MainLobbyRouter
    {
        // ConnectLobby's lobbyType arrives already lower-cased by the pipe protocol
        // ("cash"/"private"); any other value is a cash connect.
        public const string LobbyTypePrivate = "private";

        // lobby.join_private_table is the only request the client sends over the MAIN
        // lobby for a private table (WSConnectorPipeHandler.HandleJoinPrivateTable):
        // bare callback, no request_id / token / host, lobby table_name/table_id.
        // lobby.readmission_auth / lobby.request_auth are echoes of this lobby's own
        // server authToken (MainLobbyAuthInterceptors), so they stay on the lobby that
        // issued the token. Everything else the client sends is request_id-tagged, and
        // MainLobbyManager dispatches that whitelist by name — junk tags route to cash
        // and are no-ops in both lobbies, so no "not private" list is needed either.
        private static readonly HashSet<string> PrivateRequests = new HashSet<string> { "join_private_table" };

        public static bool IsPrivateRequest(string requestId)
        {
            return !string.IsNullOrEmpty(requestId) && PrivateRequests.Contains(requestId);
        }

        /// <summary>
        /// Any lobbyType other than "private" (ignoring case), including null, counts as a cash
        /// connect.
        /// </summary>
        public static LobbyTarget ResolveConnectTarget(string lobbyType, string serverIp, string cashAddress)
        {
            if (!string.Equals(lobbyType, LobbyTypePrivate, StringComparison.OrdinalIgnoreCase))
                return LobbyTarget.Cash;
            return IsDistinctPrivateAddress(serverIp, cashAddress) ? LobbyTarget.Private : LobbyTarget.FallbackToCash;
        }

        public static LobbyTarget ResolveSendTarget(string requestId, string cashAddress, string privateAddress)
        {
            // Only join_private_table can ever reach the private lobby.
            if (!IsPrivateRequest(requestId)) return LobbyTarget.Cash;
            return IsDistinctPrivateAddress(privateAddress, cashAddress) ? LobbyTarget.Private : LobbyTarget.FallbackToCash;
        }

        public static DisconnectTarget ResolveDisconnectTarget(string serverIp, string cashAddress, string privateAddress)
        {
            // An empty address targets cash, which is the only way DisconnectLobby closes the cash
            // lobby.
            if (string.IsNullOrEmpty(serverIp)) return DisconnectTarget.Cash;
            // The cash check runs before the private one, so an address matching both lobbies is
            // ignored.
            if (AddressesMatch(serverIp, cashAddress)) return DisconnectTarget.Ignore;
            if (AddressesMatch(serverIp, privateAddress)) return DisconnectTarget.Private;
            return DisconnectTarget.Ignore;
        }

        private static bool IsDistinctPrivateAddress(string privateAddress, string cashAddress)
        {
            // Empty addresses are never "a private lobby": string.Equals(empty, empty,
            // Ordinal) is true, so without the guard a dead registry collapses private
            // requests into the cash lobby forever.
            return !string.IsNullOrEmpty(privateAddress) && !AddressesMatch(privateAddress, cashAddress);
        }

        /// <summary>
        /// Either side being empty means no match, so two unset addresses never count as the same
        /// lobby.
        /// </summary>
        private static bool AddressesMatch(string left, string right)
        {
            return !string.IsNullOrEmpty(left) && !string.IsNullOrEmpty(right)
                   && string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
        }
    }
}
