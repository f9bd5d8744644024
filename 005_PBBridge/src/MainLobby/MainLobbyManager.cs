using System;
using System.Collections.Generic;
using NorneVel.Utils;
using PBBridge.MainLobby.Models;
using NorneVel.Models;
using PelleMex;
using NorneVel.TableEvents.Model;
using Newtonsoft.Json;

namespace PBBridge.MainLobby
{
    // One manager per lobby instance. The bridge keeps two: Cash (the cash main
    // lobby) and Private (the club-owner "private" lobby). They are fully symmetric —
    // identical dispatch / login / config handling — differing only in which lobby
    // address they connect to and report to PBBridgeService.
    //
    // Both are rigid singletons: there is exactly one private and one cash lobby for
    // the whole bridge. Nobody can name/replace/host several instances of either, so
    // no registry is needed; callers route via MainLobbyRouter and hold a static
    // reference (see EventReceivedFromLobby).
    public class MainLobbyManager : BaseLobbyManager
    {
        /// <summary>
        /// Legacy callers of Instance always get the cash lobby, never the private one.
        /// </summary>
        public static MainLobbyManager Instance => Cash;

        // Fixed members — there is exactly one private and one cash lobby, so no
        // registry is needed; callers route via MainLobbyRouter and hold a static
        // reference (see EventReceivedFromLobby).
        public static MainLobbyManager Cash { get; } = new MainLobbyManager(LobbyKind.Cash);
        public static MainLobbyManager Private { get; } = new MainLobbyManager(LobbyKind.Private);

        public LobbyKind Kind { get; }

        /// <summary>
        /// The constructor is private, so Cash and Private are the only two instances.
        /// </summary>
        private MainLobbyManager(LobbyKind kind) { Kind = kind; }

        // Both private and cash lobbies connect through here (callbacks registered
        // asynchronously by the pipe handler, running independently on each lobby's IO
        // thread); routing and shape-restoration live in MainLobbyRouter so this is pure
        // orchestration.
        public static void ConnectLobby(string lobbyType, string username, string fbToken, string sessionId, string serverIp)
        {
            // The cash address is passed in so that a private connect to the same address falls
            // back instead of opening a second connector.
            switch (MainLobbyRouter.ResolveConnectTarget(lobbyType, serverIp, Cash.RegisteredAddress))
            {
                case LobbyTarget.Private:
                    // This only logs; the connect still goes ahead even when another connector
                    // already holds this address.
                    if (!string.Equals(Private.RegisteredAddress, serverIp, StringComparison.OrdinalIgnoreCase) &&
                        WSConnectionManager.Instance.GetConnector(serverIp) != null)
                    {
                        SeldeFen.Instance.Error("Private lobby connecting to '" + serverIp + "' but this address is already " +
                                                "served by another lobby connector - the private room callback " +
                                                "registration will be dropped by AddCallbackDelegate's TryAdd");
                    }

                    SeldeFen.Instance.Log("Connecting private main lobby at " + serverIp);
                    // The room name is fixed to "Lobby" for both kinds.
                    Private.Init(username, fbToken, sessionId, new ConnectionParams(serverIp, "Lobby"), false);
                    break;
                // Nothing connects here, so Private keeps whatever address it was registered with
                // before.
                case LobbyTarget.FallbackToCash:
                    SeldeFen.Instance.Log(
                        "Private lobby address missing or equal to cash address (requested '" + serverIp + "', cash '" +
                        Cash.RegisteredAddress + "') - private requests will use the cash lobby");
                    break;
                default:
                    // Cash connecting to the address the private lobby already holds would
                    // silently lose its room registration to TryAdd.
                    if (!string.IsNullOrEmpty(serverIp) &&
                        string.Equals(Private.RegisteredAddress, serverIp, StringComparison.OrdinalIgnoreCase))
                    {
                        SeldeFen.Instance.Error("Cash lobby connecting to '" + serverIp + "' but the private lobby already " +
                                                "holds this address - the cash callback registration will be dropped " +
                                                "by AddCallbackDelegate's TryAdd");
                    }

                    SeldeFen.Instance.Log("Connecting cash main lobby at " + serverIp);
                    Cash.Init(username, fbToken, sessionId, new ConnectionParams(serverIp, "Lobby"), false);
                    break;
            }
        }

        public static void RouteEventFromLobby(Dictionary<string, object> message)
        {
            // A missing request_id leaves requestId null, which routes to cash.
            message.TryGetValue("request_id", out var requestId);
            var target = MainLobbyRouter.ResolveSendTarget(
                requestId as string, Cash.RegisteredAddress, Private.RegisteredAddress);
            // FallbackToCash also selects Cash here, so private requests are sent over the cash
            // lobby.
            var lobby = target == LobbyTarget.Private ? Private : Cash;
            SeldeFen.Instance.Log($"Routing '{requestId}' to {lobby.Kind} lobby (decision: {target})");
            lobby.EventReceivedFromLobby(message);
        }

        // Disconnects by server address, and is also the teardown path for a connector
        // dying on its own thread (SendMessage failure, leaked box, OUE): non-primary
        // addresses are routed to their lobby by ClosePBBridgeRequest so THAT lobby's
        // Disconnect fires PBBridgeService's OnDisconnected; primaries and unrelated
        // addresses are ignored (both would otherwise close the wrong lobby).
        public static void DisconnectLobby(string serverIp)
        {
            // An empty serverIp disconnects cash; the cash address itself is ignored (see
            // DisconnectTarget.Ignore).
            switch (MainLobbyRouter.ResolveDisconnectTarget(serverIp, Cash.RegisteredAddress, Private.RegisteredAddress))
            {
                case DisconnectTarget.Cash:
                    SeldeFen.Instance.Log("Disconnecting cash main lobby");
                    Cash.Disconnect();
                    break;
                case DisconnectTarget.Private:
                    SeldeFen.Instance.Log("Disconnecting private main lobby at " + serverIp);
                    Private.Disconnect();
                    break;
                default:
                    SeldeFen.Instance.Log("Disconnect requested for '" + serverIp +
                                          "' which is not a disconnectable lobby - ignoring");
                    break;
            }
        }

        protected override void OnHandleExtensionResponse(ConnectionParams connectionParams, Sfs2X.Core.BaseEvent evt)
        {
            try
            {
                // Overwritten before transforming, so every lobby event is tagged with room
                // "Lobby" whatever the server sent.
                evt.Params["room_name"] = "Lobby";
                CmdBean response = PelleMex.EventService.ServerEventTransformer.TransformToBean(evt);
                // Events that do not transform into a bean are dropped without a log entry.
                if (response == null) return;
                SeldeFen.Instance.LogWithFunctionName(BaseUtils.ConvertToString(response));

                switch (response.Cmd)
                {
                    case "lobby.join_game":
                        var joinGameResponse = new Dictionary<string, object>()
                        {
                            { "request_id", response.Cmd },
                            { "data", response.BeanData },
                            { LobbyPipeConstants.ServerIp, connectionParams.Address }
                        };

                        var joinGameBean = BaseUtils.ConvertToClassType<JoinGameBean>(response.BeanData);
                        // Only a failed join with error code 5003 removes this lobby's connector,
                        // and that removal happens before the response is forwarded.
                        if (joinGameBean != null && !joinGameBean.isSuccess && joinGameBean.errorCode == 5003)
                        {
                            WSConnectionManager.Instance.RemoveConnector(connectionParams.Address, true);
                        }

                        // The response is forwarded in every case, including the 5003 failure.
                        SendMessageToLobby("receive_from_main_lobby", joinGameResponse);
                        
                        break;
                    // The table came up from any entry path — cash (join_game_table),
                    // private via creation code (join_private_table), or private via
                    // the seat browser (private_config_info). The client
                    // dispatches by request_id, and a private-room seat browser had no
                    // callback under the cash-only whitelist, silently dropping the
                    // attach signal and the table's first chat line.
                    case "lobby.join_game_table":
                    case "lobby.join_private_table":
                    case "lobby.private_config_info":
                        // Same shape as the join_game reply, so the client handles all three
                        // commands through one request_id dispatch.
                        var tableReady = new Dictionary<string, object>()
                        {
                            { "request_id", response.Cmd },
                            { "data", response.BeanData },
                            { LobbyPipeConstants.ServerIp, connectionParams.Address }
                        };

                        SendMessageToLobby("receive_from_main_lobby", tableReady);
                        // Walk-up tables seat locally late (reconnect + broadcast), so the
                        // balance packet sent at open snapshots the room before the buy-in
                        // is deducted and the client shows a stale figure until it happens
                        // to left-click the room.
                        SendMessageToLobby("update_lobby_balance", null);
                        break;
                    default:
                        SeldeFen.Instance.LogWithFunctionName($"Lobby event - {response.Cmd} is not handled");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so one bad event never stops the IO thread.
                SeldeFen.Instance.ErrorWithFunctionName(ex);
            }
        }

        protected override void OnLoginSuccess(Sfs2X.Core.BaseEvent evt)
        {
           
        }

    
        /// <summary>
        /// Both request_id and request_params must be present; any other message is ignored without
        /// logging.
        /// </summary>
        public void EventReceivedFromLobby(Dictionary<string, object> message)
        {
            message.TryGetValue("request_id", out var requestId);
            message.TryGetValue("request_params", out var requestParams);

            if (requestId == null || requestParams == null) return;
            switch (requestId as string)
            {
                case "join_game":
                    // A request_params value that is not a string throws an InvalidCastException
                    // here, and nothing in this method catches it.
                    string jsonDataReq = (string)requestParams;
                    JoinGameRequest joinGameReq = BaseUtils.ConvertToClassType<JoinGameRequest>(jsonDataReq);
                    this.SendExtensionMessageToConnector<JoinGameRequest>("lobby.join_game", joinGameReq);
                    break;
                case "join_private_table":
                    string jsonDataPvtTableReq = (string)requestParams;
                    JoinPrivateTableRequest joinPvtTableReq =
                        BaseUtils.ConvertToClassType<JoinPrivateTableRequest>(jsonDataPvtTableReq);
                    this.SendExtensionMessageToConnector<JoinPrivateTableRequest>("lobby.join_private_table", joinPvtTableReq);
                    break;
                // Private tables launched via creation code (JoinPrivateTable) skip the
                // seat browser that normally sends lobby.theme_engine, so seat/table
                // preference arrives here directly. The cash path sends the same value
                // in the game-connector var block instead — see GetGameVariables.
                case "update_theme":
                    var themeJson = (string)requestParams;
                    var themeReq = BaseUtils.ConvertToClassType<UpdateThemeRequest>(themeJson);
                    this.SendExtensionMessageToConnector<UpdateThemeRequest>("lobby.theme_engine", themeReq);
                    break;
                default:
                    SeldeFen.Instance.LogWithFunctionName($"Request id - {requestId} not handled");
                    break;
            }
        }
    }
}
