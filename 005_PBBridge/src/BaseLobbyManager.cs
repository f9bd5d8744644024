using NorneVel.Models;
using NorneVel.Utils;
using PelleMex;
using Sfs2X.Core;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PBBridge
{
    /// <summary>
    /// Base for the main-lobby side: keeps one main-lobby connection, queues extension requests
    /// that could not be sent, and replays them once the lobby room is joined.
    /// </summary>
    public abstract class BaseLobbyManager
    {
        private ConnectionParams _mainLobbyConnectionParams;
        /// <summary>
        /// Keyed by request id, so a second request with the same id while disconnected replaces
        /// the first; only the latest payload of each id is replayed.
        /// </summary>
        private readonly Dictionary<string, object> _eventQueue = new Dictionary<string, object>();
        private string _username;
        private string _fbToken;
        private string _sessionId;
        /// <summary>
        /// Shared by every ConnectAsync caller until the lobby room is joined or the attempt fails; a
        /// fresh source is made only after the previous one has completed.
        /// </summary>
        private TaskCompletionSource<bool> _connectTcs;

        protected BaseLobbyManager()
        {
        }


        protected abstract void OnHandleExtensionResponse(ConnectionParams connectionParams, BaseEvent evt);
        protected abstract void OnLoginSuccess(BaseEvent evt);

        public string RegisteredAddress => _mainLobbyConnectionParams?.Address;

        /// <summary>
        /// When params were registered before, a null connectionParams keeps them, so a second call
        /// can refresh the credentials alone.
        /// </summary>
        public void Init(string username, string fbToken, string sessionId, ConnectionParams connectionParams = null, bool skipConnectOnLaunch = false)
        {
            if (connectionParams == null && _mainLobbyConnectionParams == null)
            {
                SeldeFen.Instance.Error("Main lobby connection params can not be null", true);
                return;
            }
            // Credentials are kept so later reconnects and ConnectAsync reuse them.
            _mainLobbyConnectionParams = connectionParams ?? _mainLobbyConnectionParams;
            _username = username;
            _fbToken = fbToken;
            _sessionId = sessionId;
            // Callers can register the params without connecting and decide later when to connect.
            if (skipConnectOnLaunch)
            {
                return;
            }

            var connector = WSConnectionManager.Instance.GetConnector(_mainLobbyConnectionParams.Address);
            // A connector that exists and is connected is left as it is, so a repeated Init does
            // not open a second connection to the same address.
            if (connector == null || !connector.IsConnectorConnected())
            {
                WSConnectionManager.Instance.CreateConnector(username, fbToken, sessionId, _mainLobbyConnectionParams, HandleConnectorCallback);
            }
        }

        /// <summary>
        /// Connects to the main lobby on demand. Completes when the main lobby reports <c>room_joined</c>,
        /// or immediately if already connected; fails when the attempt ends in a login error, room
        /// join error or disconnect.
        /// </summary>
        public Task ConnectAsync()
        {
            // Throws if neither Init call supplied connection params, since the address is read
            // without a null check.
            var connector = WSConnectionManager.Instance.GetConnector(_mainLobbyConnectionParams.Address);
            if (connector != null && connector.IsConnectorConnected())
            {
                return Task.CompletedTask;
            }

            // A connect already in progress is joined instead of starting another connector.
            if (_connectTcs != null && !_connectTcs.Task.IsCompleted)
            {
                return _connectTcs.Task;
            }

            // Continuations run asynchronously, so awaiting code does not run inside the connector
            // callback that completes the task.
            _connectTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            WSConnectionManager.Instance.CreateConnector(_username, _fbToken, _sessionId, _mainLobbyConnectionParams, HandleConnectorCallback);
            return _connectTcs.Task;
        }

        /// <summary>
        /// Tears down the main-lobby connector. No-op if the main lobby was never registered.
        /// </summary>
        public void Disconnect()
        {
            if (_mainLobbyConnectionParams == null)
            {
                SeldeFen.Instance.LogWithFunctionName("Main lobby disconnect requested but never connected - no-op");
                return;
            }

            WSConnectionManager.Instance.RemoveConnector(_mainLobbyConnectionParams.Address);
        }

        protected void SendMessageToLobby(string eventName, Dictionary<string, object> data = null)
        {
            LobbyPipeManager.Instance.SendMessageToPipe(eventName, data);
        }

        /// <summary>
        /// A failed send, or a not-connected exception, starts a reconnect and queues the request
        /// for replay after room_joined; other exceptions are only logged.
        /// </summary>
        protected void SendExtensionMessageToConnector<T>(string requestId, T requestData)
        {
            try
            {
                SeldeFen.Instance.LogWithFunctionName($"{requestId} - {BaseUtils.ConvertToString(requestData)}");
                if (!WSConnectionManager.Instance.SendExtensionMessageWithAddressAndRoomName(_mainLobbyConnectionParams.Address, _mainLobbyConnectionParams.RoomName, requestId, requestData))
                {
                    ReconnectAndAddToQueue(requestId, requestData);
                }
            }
            catch (System.Exception e)
            {
                if (e is NorneVel.Exceptions.ConnectorNotConnectedException)
                {
                    ReconnectAndAddToQueue(requestId, requestData);
                }
                else
                {
                    SeldeFen.Instance.ErrorWithFunctionName(e);
                }
            }
        }

        /// <summary>
        /// The reconnect starts before the request is queued; both happen in this same call, ahead
        /// of the room_joined that triggers the replay.
        /// </summary>
        private void ReconnectAndAddToQueue<T>(string requestId, T requestData)
        {
            WSConnectionManager.Instance.CreateConnector(_username, _fbToken, _sessionId, _mainLobbyConnectionParams, HandleConnectorCallback);
            AddEventToQueue(requestId, requestData);
        }

        private void AddEventToQueue<T>(string requestId, T requestData)
        {
            // Null events are not queued
            if (requestData == null)
            {
                return;
            }
            _eventQueue[requestId] = requestData;
            SeldeFen.Instance.Log($"Event added to queue: {requestId}");
        }

        /// <summary>
        /// Each queued request is tried once; a failure is logged and not queued again, because the
        /// queue is cleared after the loop.
        /// </summary>
        private void ExecuteEventsFromQueue()
        {
            foreach (var (requestId, requestData) in _eventQueue)
            {
                try
                {
                    SeldeFen.Instance.LogWithFunctionName($"Processing event: {requestId}");
                    WSConnectionManager.Instance.SendExtensionMessageWithAddressAndRoomName(_mainLobbyConnectionParams.Address, _mainLobbyConnectionParams.RoomName, requestId, requestData);
                }
                catch (System.Exception e)
                {
                    SeldeFen.Instance.ErrorWithFunctionName(e, true);
                }
            }

            _eventQueue.Clear();
        }

        /// <summary>
        /// lag_value is left out of the log, which keeps that callback from flooding it.
        /// </summary>
        protected void HandleConnectorCallback(ConnectionParams connectionParams, string messageType, BaseEvent evt, string extraMessage = null, int? errorCode = null)
        {
            if (messageType != "lag_value")
            {
                SeldeFen.Instance.LogWithFunctionName($"BaseLobbyManager - {connectionParams} - {messageType}");
            }
            switch (messageType)
            {
                case "login_success":
                    OnLoginSuccess(evt);
                    break;
                case "lobby-auto-logout":
                    SendMessageToLobby("auto_logout");
                    break;
                case "handle_extension_response":
                    OnHandleExtensionResponse(connectionParams, evt);
                    break;
                case "room_joined":
                    // we might be sending request before we join the room, we should try to resend them once we are connected to the server.
                    // Unblock any pending ConnectAsync() now that the main-lobby connection is up.
                    _connectTcs?.TrySetResult(true);
                    ExecuteEventsFromQueue();
                    break;
                case "login_error":
                case "room_join_error":
                case "disconnected":
                    // The connect attempt ended without room_joined: pending ConnectAsync callers
                    // fail, and the next call starts a new attempt.
                    _connectTcs?.TrySetException(new InvalidOperationException($"Main lobby connect ended with {messageType}"));
                    break;
            }
        }
    }
}
