/*
 * Passes each connector callback from WSConnectionManager to an abstract hook that a per-table
 * subclass implements, and moves requests between the lobby pipe and the table rooms.
 * CreateConnector registers HandleConnectorCallback with the connector, so every status message
 * for that table's connection arrives there and is sent on by message type. Extension requests go
 * out through WSConnectionManager by room name. If the connector is not connected, a reconnect for
 * that room is started with the same callback, but the request itself is not kept or resent.
 * Messages for the lobby go through the LobbyPipeManager singleton.
 */
using NorneVel.Exceptions;
using NorneVel.Models;
using NorneVel.Utils;
using PelleMex;
using Sfs2X.Core;
using System.Collections.Generic;


namespace PBBridge
{
    public abstract class BaseTableManager
    {
        protected BaseTableManager()
        {
        }

        /// <summary>
        /// The connector reports to HandleConnectorCallback, the same callback the retry in
        /// SendExtensionMessageToConnector passes, so the subclass sees one stream of events for
        /// the table whichever path made the connector.
        /// </summary>
        public void CreateConnector(string username, string fbToken, string sessionId, ConnectionParams connectionParams)
        {
            WSConnectionManager.Instance.CreateConnector(username, fbToken, sessionId, connectionParams, HandleConnectorCallback);
        }

        protected abstract void HandleExtensionResponse(ConnectionParams connectionParams, BaseEvent evt);
        protected abstract void OnServerPing(ConnectionParams connectionParams, int? errorCode);
        protected abstract void OnCircuitBreak(ConnectionParams connectionParams, int? errorCode);
        protected abstract void SendLagValue(ConnectionParams connectionParams, BaseEvent evt);
        protected abstract void OnDisconnection(ConnectionParams connectionParams, string messageType, BaseEvent evt);
        protected abstract void OnRoomJoinError(ConnectionParams connectionParams, string extraMessage, int? errorCode);
        protected abstract void OnLoginError(ConnectionParams connectionParams, BaseEvent evt);
        protected abstract void OnLoginSuccess(ConnectionParams connectionParams, BaseEvent evt);
        protected abstract void OnRoomJoin(ConnectionParams connectionParams, BaseEvent evt);

        /// <summary>
        /// Message types not listed in the switch are dropped without any log beyond the line
        /// below. extraMessage and errorCode reach only the room-join-error, ping and
        /// circuit-breaker hooks.
        /// </summary>
        private void HandleConnectorCallback(ConnectionParams connectionParams, string messageType, BaseEvent evt, string extraMessage = null, int? errorCode = null)
        {
            // "lag_value" is only left out of the log; it is still dispatched to SendLagValue
            // below.
            if (messageType != "lag_value")
            {
                SeldeFen.Instance.LogWithFunctionName($"BaseTableManager - {connectionParams} - {messageType}");
            }
            switch (messageType)
            {
                case "room_joined":
                    OnRoomJoin(connectionParams, evt);
                    break;
                case "room_join_error":
                    OnRoomJoinError(connectionParams, extraMessage, errorCode);
                    break;
                case "login_error":
                    OnLoginError(connectionParams, evt);
                    break;
                case "login_success":
                    OnLoginSuccess(connectionParams, evt);
                    break;
                case "handle_extension_response":
                    HandleExtensionResponse(connectionParams, evt);
                    break;
                case "disconnected":
                    OnDisconnection(connectionParams, messageType, evt);
                    break;
                // An auto-logout goes straight to the lobby as "auto_logout" and never reaches a
                // subclass hook.
                case "lobby-auto-logout":
                    SendMessageToLobby("auto_logout");
                    break;
                case "server_ping":
                    OnServerPing(connectionParams, errorCode);
                    break;
                case "lag_value":
                    SendLagValue(connectionParams, evt);
                    break;
                case "circuti_breaker_active":
                    OnCircuitBreak(connectionParams, errorCode);
                    break;

            }
        }

        /// <summary>
        /// roomName picks the connector. When it is not connected, a reconnect is started but this
        /// request is not resent, so the caller has to send it again once the room is joined.
        /// </summary>
        public void SendExtensionMessageToConnector<T>(string roomName, string requestId, T requestData)
        {
            try
            {
                SeldeFen.Instance.LogWithFunctionName($"RoomName {roomName} RequestId -  {requestId}");
                // Runs before the send, so it sees the request even when the send then throws.
                Diagnostics.TourneyNullRoomAlert.CheckAndEmit(roomName, requestId);
                WSConnectionManager.Instance.SendExtensionMessageWithRoomName(roomName, requestId, requestData);
            }
            catch (System.Exception e)
            {
                if (e is ConnectorNotConnectedException)
                {
                    WSConnectionManager.Instance.RetryConnectionWithRoomName(roomName, HandleConnectorCallback);
                }
                else
                {
                    // Any other failure is logged and swallowed; the caller gets no result or
                    // exception.
                    SeldeFen.Instance.ErrorWithFunctionName(e);
                }
            }
        }

        /// <summary>
        /// Both room_name and the request id must be present as strings; otherwise the message is
        /// dropped with no log. The whole message goes on so the subclass can read its other keys.
        /// </summary>
        public void OnExtensionRequestReceivedFromLobby(Dictionary<string, object> message)
        {
            message.TryGetValue("room_name", out var roomName);
            message.TryGetValue(LobbyPipeConstants.RequestId, out var requestId);
            if (requestId is not string requestIdString || roomName is not string roomNameString) { return; }
            ProcessExtensionRequestReceivedFromLobby(requestIdString, roomNameString, message);
        }

        protected abstract void ProcessExtensionRequestReceivedFromLobby(string requestId, string roomName, Dictionary<string, object> message);

        /// <summary>
        /// Builds the same shape OnExtensionRequestReceivedFromLobby reads: room_name, request_id
        /// holding the command name, and data holding the bean data.
        /// </summary>
        protected void SendCmdMessageToLobby(string eventName, string roomName, CmdBean cmdBean)
        {
            var data = new Dictionary<string, object>()
            {
                { "room_name", roomName },
                { LobbyPipeConstants.RequestId, cmdBean.Cmd },
                { LobbyPipeConstants.Data, cmdBean.BeanData }
            };
            SendMessageToLobby(eventName, data);
        }

        protected void SendMessageToLobby(string eventName, Dictionary<string, object> data = null)
        {
            LobbyPipeManager.Instance.SendMessageToPipe(eventName, data);
        }
    }
}
