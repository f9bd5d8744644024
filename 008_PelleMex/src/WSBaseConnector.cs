/*
 * Wraps one SmartFox client for a single server address. It builds the client, connects it with a
 * config taken from that address, and turns SFS events into string notifications for per-room
 * callbacks keyed by room name. CreateSfsClientInstance must run before ConnectToSfsServer,
 * because GetSfsConfig needs the client to swap in a TLS socket. The event handlers update the
 * connection and progress flags held by the base class, then route notifications through
 * NotifyListeners. That method calls either one room's callback or every registered callback. The
 * user name, token and session id are static, so all connector instances share them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorneVel;
using NorneVel.Models;
using NorneVel.Utils;
using PelleMex.Utils;
using Sfs2X;
using Sfs2X.Bitswarm;
using Sfs2X.Core;
using Sfs2X.Core.Sockets;
using Sfs2X.Entities;
using Sfs2X.Logging;
using Sfs2X.Util;
using Sentry;

namespace PelleMex
{
    public class WSBaseConnector : CoreConnector<SmartFox, EventListenerDelegate, Sfs2X.Requests.IRequest, Room>, IConnectionListener<BaseEvent>
    {
        /// <summary>
        /// These three values are shared by all connectors, and SetCredentials overwrites them
        /// together.
        /// </summary>
        private static string _userName = "";
        private static string _firebaseToken = "";
        private static string _sessionId = "";
        /// <summary>
        /// Holds at most one callback per room name. Because TryAdd is used, a second registration
        /// for the same room is ignored and the first callback is kept.
        /// </summary>
        private readonly Dictionary<string, CallbackDelegate.ConnectorCallback> _connectorCallbackList = new();
        private readonly string _address;
        protected readonly ConnectionParams ConnParams;
        /// <summary>
        /// This is null until CreateSfsClientInstance runs, and each later call to it replaces the
        /// client.
        /// </summary>
        private SmartFox? _sfsClient;


        /// <summary>
        /// With this constructor, _address and ConnParams stay null and no callback is registered.
        /// </summary>
        protected WSBaseConnector()
        {
        }

        protected WSBaseConnector(ConnectionParams connectionParams, CallbackDelegate.ConnectorCallback? connectorCallback)
        {
            this._address = connectionParams.Address;
            this.ConnParams = connectionParams;
            if (connectorCallback != null)
            {
                // The callback is filed under the room named in the connection params.
                AddCallbackDelegate(connectionParams.RoomName, connectorCallback);
            }
        }

        public void AddCallbackDelegate(string roomName, CallbackDelegate.ConnectorCallback callback)
        {
            _connectorCallbackList.TryAdd(roomName, callback);
        }

        /// <summary>
        /// Removing a room that is not registered only writes a log line; nothing is thrown.
        /// </summary>
        public void RemoveCallbackDelegate(string roomName)
        {
            if (_connectorCallbackList.ContainsKey(roomName))
            {
                _connectorCallbackList.Remove(roomName);
                return;
            }
            SeldeFen.Instance.LogWithFunctionName("CallbackDelegate for room " + roomName + " not found in connector callback list.", nameof(RemoveCallbackDelegate));
        }

        public CallbackDelegate.ConnectorCallback? GetCallbackDelegate(string roomName)
        {
            _connectorCallbackList.TryGetValue(roomName, out var callback);
            return callback;
        }

        /// <summary>
        /// The reasons patch is applied first, so the client is built with the widened table. The
        /// new client is assigned before the old one is torn down.
        /// </summary>
        protected void CreateSfsClientInstance()
        {
            // Widen the reasons table before the client is built.
            SfsDisconnectionReasonPatch.Apply();

            SmartFox preSfsClient = _sfsClient;

            // With ThreadSafeMode off, SmartFox dispatches events directly instead of queuing them
            // for ProcessEvents.
            _sfsClient = new SmartFox
            {
                Logger =
                {
                    EnableConsoleTrace = false,
                    LoggingLevel = LogLevel.INFO
                },
                ThreadSafeMode = false
            };

            if (preSfsClient != null)
            {
                // Listeners are removed before the disconnect, so the old client's disconnect
                // events do not reach this connector's handlers.
                preSfsClient.RemoveAllEventListeners();
                if (preSfsClient.IsConnected)
                {
                    SfsThreadManagerGuard.StopBeforeDisconnect(preSfsClient);
                    preSfsClient.Disconnect();
                }
            }
        }

        /// <summary>
        /// If CreateSfsClientInstance has not run, _sfsClient is null and the Connect call is
        /// skipped without any error.
        /// </summary>
        protected void ConnectToSfsServer()
        {
            SeldeFen.Instance.Log("InitSfs, connection Started - " + ConnParams?.ToString());
            ConfigData configData = GetSfsConfig();
            _sfsClient?.Connect(configData);
        }

        protected void EnableLagMonitor()
        {
            // Pings every WSConfig.PingIntervalInSeconds seconds and averages the lag over a queue
            // of 2 samples.
            _sfsClient?.EnableLagMonitor(true, WSConfig.PingIntervalInSeconds, 2);
        }

        /// <summary>
        /// Runs on each connect. The stored address goes through the working-domain rewrite and is
        /// then parsed. A TLS endpoint also gets its socket swapped before the ConfigData is
        /// returned. The zone is fixed, and BlueBox is disabled.
        /// </summary>
        private ConfigData GetSfsConfig()
        {
            SentrySdk.AddBreadcrumb("Address -" + _address, "WSBaseConnector.GetSfsConfig", "array-bound");
            SfsEndpoint endpoint = SfsEndpoint.Parse(TransformWithWorkingDomain(_address));

            if (endpoint.UseTls)
            {
                // This throws instead of skipping, because the TLS socket can only be injected
                // into an existing client engine.
                SmartFox sfsClient = _sfsClient ?? throw new InvalidOperationException("SFS client must be created before building SFS config.");
                InjectDirectTlsSocket(sfsClient, endpoint.TlsServerName);
                SeldeFen.Instance.LogWithFunctionName(
                    $"Using direct TLS socket for SFS endpoint {endpoint.Host}:{endpoint.Port}, serverName: {endpoint.TlsServerName}",
                    nameof(GetSfsConfig));
            }

            return new ConfigData
            {
                Host = endpoint.Host,
                Port = endpoint.Port,
                BlueBox = { IsActive = false },
                Zone = "PokerGame",
                HttpPort = 9933,
                HttpsPort = 9933,
                Debug = false
            };
        }

        /// <summary>
        /// The new layer copies all five callbacks from the existing socket, so the engine keeps
        /// receiving connect, data and error events through it. The private "socket" field is set
        /// by reflection. If that field is missing, the MissingFieldException propagates out of
        /// GetSfsConfig and ConnectToSfsServer.
        /// </summary>
        private static void InjectDirectTlsSocket(SmartFox sfsClient, string tlsServerName)
        {
            // Replace the engine's socket with a direct TLS one, keeping the
            // callbacks of the existing socket.
            ISocketClient socketEngine = sfsClient.GetSocketEngine();
            ISocketLayer originalSocket = socketEngine.Socket;

            TlsSocketLayer tlsSocketLayer = new TlsSocketLayer(tlsServerName)
            {
                OnConnect = originalSocket.OnConnect,
                OnDisconnect = originalSocket.OnDisconnect,
                OnData = originalSocket.OnData,
                OnStringData = originalSocket.OnStringData,
                OnError = originalSocket.OnError
            };

            var socketField = socketEngine.GetType().GetField("socket",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

            if (socketField == null)
            {
                throw new MissingFieldException(socketEngine.GetType().FullName, "socket");
            }

            socketField.SetValue(socketEngine, tlsSocketLayer);
        }


        /// <summary>
        /// A connection only clears the connecting flag and resets the retry count. The connected
        /// state is set later, in OnLogin.
        /// </summary>
        public void OnConnection(string address, BaseEvent evt)
        {
            SetConnectionInProgress(false);
            ReconnectAttemptCount = 0;
        }

        public void OnConnectionLost(string address, BaseEvent evt)
        {
            SetIsConnectedParams(false);
            SeldeFen.Instance.LogWithFunctionName("address - " + _address, nameof(OnConnectionLost));
            // The retry count decides which notification is sent. With up to 30 attempts,
            // listeners get "disconnected"; at 31 or more they get "connection_failed".
            NotifyListeners(ReconnectAttemptCount <= 30 ? "disconnected" : "connection_failed", evt);
        }

        public void OnHandleExtensionResponse(string address, BaseEvent evt)
        {
            NotifyListeners("handle_extension_response", evt);
        }

        /// <summary>
        /// A successful login marks the connector connected and clears both in-progress flags. It
        /// also clears the reconnect flag, starts the lag monitor, and only then notifies the
        /// callbacks.
        /// </summary>
        public void OnLogin(string address, BaseEvent evt)
        {
            SetIsConnectedParams(true);
            SetWillReconnect(false);
            EnableLagMonitor();
            NotifyListeners("login_success", evt);
        }

        public void OnLoginError(string address, BaseEvent evt)
        {
            SetIsConnectedParams(false);
            NotifyListeners("login_error", evt);
        }

        public void OnLogout(string address, BaseEvent evt)
        {
            SeldeFen.Instance.LogWithFunctionName(GetAddress(), nameof(OnLogout));
            SetIsConnected(false);
        }

        public void OnReconnect(string address)
        {
            SeldeFen.Instance.LogWithFunctionName("", nameof(OnReconnect));
            // Nothing changes while a connect or login is in progress or the connector is already
            // connected. Only an idle, unconnected connector is marked disconnected.
            if (IsConnectionInProgress() || IsLoginInProgress() || IsConnectorConnected()) return;
            SetIsConnected(false);
        }

        public void OnSocketError(string address, BaseEvent evt)
        {
            SeldeFen.Instance.LogWithFunctionName("Waht", nameof(OnSocketError));
            string? errorMSg = evt.Params["errorMessage"]?.ToString();
            SeldeFen.Instance.LogWithFunctionName(errorMSg, nameof(OnSocketError));
        }

        public void OnRoomJoinSuccess(ConnectionParams connectionParams, string messageType)
        {
            NotifyRoomJoiningToListeners(connectionParams, messageType);
        }

        public void OnRoomJoinFailed(ConnectionParams connectionParams, string messageType, string? errorMessage, int? errorCode)
        {
            NotifyRoomJoiningToListeners(connectionParams, messageType, errorMessage, errorCode);
        }

        /// <summary>
        /// Updates the connected state and always clears both in-progress flags, whatever the
        /// outcome.
        /// </summary>
        protected void SetIsConnectedParams(bool isConnected)
        {
            SetIsConnected(isConnected);
            SetLoginInProgress(false);
            SetConnectionInProgress(false);
        }

        private static void _printEventData(string methodName, BaseEvent evt, bool iterateSfsObject = false)
        {
            SeldeFen.Instance.Log(methodName + " " + SfSUtils.IterateThroughSfsEvent(evt, iterateSfsObject));
        }

        public override SmartFox? GetConnectorClient()
        {
            return _sfsClient;
        }

        protected override void AddConnectorListener(string eventName, EventListenerDelegate listener)
        {
            _sfsClient?.AddEventListener(eventName, listener);
        }

        protected override bool IsClientNull()
        {
            return _sfsClient == null;
        }

        protected override void RemoveConnectorListener(string eventName, EventListenerDelegate listener)
        {
            _sfsClient?.RemoveEventListener(eventName, listener);
        }

        protected override void RemoveAllConnectorListener(string message)
        {
            // When no message is given, the log line shows the connector address instead.
            if (IsClientNull()) return;
            SeldeFen.Instance.LogWithFunctionName(message ?? GetAddress());
            _sfsClient?.RemoveAllEventListeners();
        }

        public override bool SendConnectorEvent(Sfs2X.Requests.IRequest request)
        {
            // Any exception thrown while sending is turned into a false return instead of reaching
            // the caller.
            try
            {
                _sfsClient?.Send(request);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override bool IsConnectorConnected()
        {
            // Both checks must pass: the library client must report a live socket, and the
            // base-class flag must be set.
            return _sfsClient is { IsConnected: true } && IsConnected();
        }

        public override void JoinRoom(ConnectionParams connectionParams, CallbackDelegate.RoomJoinCallback? roomJoinCallback = null)
        {
            // Does nothing unless the connector is connected. Each call uses a new WSRoomManager
            // with the current client.
            if (!IsConnectorConnected()) return;
            WSRoomManager roomManager = new WSRoomManager();
            roomManager.JoinSfsRoom(GetConnectorClient(), connectionParams, roomJoinCallback);
        }

        public override void LeaveRoom(string roomName)
        {
            if (!IsConnectorConnected()) return;
            WSRoomManager roomManager = new WSRoomManager();
            roomManager.LeaveRoomRequest(GetConnectorClient(), roomName);
        }

        public override Room? GetRoomByName(string roomName)
        {
            return _sfsClient?.GetRoomByName(roomName);
        }

        protected override Room? GetLastJoinedRoom()
        {
            return _sfsClient?.LastJoinedRoom;
        }

        public override void DisconnectConnector(bool willReconnect = false, string? errorMessage = null)
        {
            // Does nothing if there is no client, or if both the base-class flag and the library
            // client report not connected. Otherwise willReconnect is recorded before the
            // disconnect is issued.
            if (_sfsClient == null || (!IsConnected() && !_sfsClient.IsConnected)) return;
            SetWillReconnect(willReconnect);
            SfsThreadManagerGuard.StopBeforeDisconnect(_sfsClient);
            _sfsClient.Disconnect();
        }

        /// <summary>
        /// If the event names a room, only that room's callback runs. Otherwise, including when the
        /// room lookup throws, every registered callback is called. A failed lookup is logged only
        /// if the event carries a non-empty "cmd" value.
        /// </summary>
        protected void NotifyListeners(string notificationType, BaseEvent evt, string? message = null)
        {
            string? evtRoomName = null;
            try
            {
                evtRoomName = WSRoomManager.GetSfsRoomName(evt);
            } catch (Exception exp)
            {
                evt.Params.TryGetValue("cmd", out var messageType);
                if (BaseUtils.IsStringNotNullOrEmpty(messageType?.ToString()))
                {
                    SeldeFen.Instance.LogWithFunctionName("For Event " + messageType + " " + exp.Message);
                }
            }

            if (BaseUtils.IsStringNotNullOrEmpty(evtRoomName))
            {
                CallRoomCallbackMethod(evtRoomName, notificationType, evt);
            }
            else
            {
                CallAllRoomCallbacks(notificationType, evt);
            }

        }

        public void CallAllRoomCallbacks(string notificationType, BaseEvent? evt = null, int? errorCode = null)
        {
            // Iterating over a snapshot lets a callback add or remove rooms during the loop
            // without breaking the enumeration.
            foreach (var pair in _connectorCallbackList.ToList())
            {
                // Each callback gets new params made from this connector's address and its own
                // room key.
                ConnectionParams connectionParams = new ConnectionParams(_address, pair.Key);
                pair.Value(connectionParams, notificationType, evt, null, errorCode);
            }
        }

        private void CallRoomCallbackMethod(string roomName, string notificationType, BaseEvent? evt,
            string? errorMessage = null, int? errorCode = null)
        {
            _connectorCallbackList.TryGetValue(roomName, out var roomCallback);
            // An unregistered room name means no callback is made.
            if (roomCallback == null) return;
            ConnectionParams connectionParams = new ConnectionParams(_address, roomName);

            // When an event is present, the error message and code are passed as null. Without an
            // event, the error message and code are passed on.
            if (evt != null)
            {
                roomCallback(connectionParams, notificationType, evt, null, null);
            }
            else
            {
                roomCallback(connectionParams, notificationType, null, errorMessage, errorCode);
            }
        }

        private void NotifyRoomJoiningToListeners(ConnectionParams connectionParams, string messageType,
            string? errorMessage = null, int? errorCode = null)
        {
            // The event is always null here, so room-join results reach the callback with their
            // error message and code.
            CallRoomCallbackMethod(connectionParams.RoomName, messageType, null, errorMessage, errorCode);
        }

        public User? GetSfsUser(string userName)
        {
            return _sfsClient?.UserManager.GetUserByName(userName);
        }

        public Room? GetSfsRoom(string roomName)
        {
            return _sfsClient?.RoomManager.GetRoomByName(roomName);
        }

        /// <summary>
        /// These are static, so the latest call wins for every connector in the process.
        /// </summary>
        public static void SetCredentials(string user, string token, string sessionId)
        {
            _userName = user;
            _firebaseToken = token;
            _sessionId = sessionId;
        }

        public static string GetUserName()
        {
            return _userName;
        }

        public static string GetFirebaseToken()
        {
            return _firebaseToken;
        }

        public static string GetSessionId()
        {
            return _sessionId;
        }

        /// <summary>
        /// Returns the stored value, so the caller gets back the token it just set.
        /// </summary>
        public static string UpdateFirebaseToken(string newFirebaseToken)
        {
            _firebaseToken = newFirebaseToken;
            return _firebaseToken;
        }

        public string GetAddress()
        {
            return this._address;
        }

        public void KillConnection()
        {
            // The guard runs before KillConnection, as on the other disconnect paths. It is also
            // called when _sfsClient is null.
            SfsThreadManagerGuard.StopBeforeDisconnect(_sfsClient);
            _sfsClient?.KillConnection();
        }

        // Rewrites the server host for the selected working domain.
        private static string TransformWithWorkingDomain(string url)
        {
            string workingDomain = NorneVelApplication.Instance.WorkingDomain;
            IReadOnlyList<string> urlsToReplace = NorneVelApplication.Instance.UrlsToReplace;

            // The url is returned unchanged when either the working domain or the url is empty.
            // Otherwise DomainUtil rewrites it, and both the old and new values are logged.
            if (string.IsNullOrEmpty(workingDomain) || string.IsNullOrEmpty(url))
            {
                return url;
            }

            string updatedUrl = DomainUtil.TransformWithWorkingDomain(url, workingDomain, urlsToReplace);
            SeldeFen.Instance.LogWithFunctionName($"Updating app config, domain: {workingDomain}, url: {url}, urlsToReplace: [{string.Join(", ", urlsToReplace)}], newUrl: {updatedUrl}");
            return updatedUrl;
        }
    }
}
