/*
 * Manages one SmartFoxServer (Sfs2X) client connection for a single address: connecting, logging
 * in, reconnecting with backoff, detecting dropped pings and joining queued rooms one at a time.
 * InitSfs starts a connect under a lock. The connection and crypto events lead to
 * HandleReadyToLogin, which sends the login request and arms a login-reply watchdog. OnLogin then
 * drains the room-join queue through JoinAllRoomsOfThatAddress and HandleRoomJoinCallback. Lost
 * connections, ping timeouts and login errors feed back into Reconnect, a circuit breaker or
 * teardown. The shared state is the room-join map, the in-progress flags of the base connector and
 * the attempt counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NorneVel.Exceptions;
using NorneVel.Models;
using NorneVel.TableEvents.Enums;
using NorneVel.Utils;
using PelleMex.Utils;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using Timer = System.Timers.Timer;

namespace PelleMex
{
    public class SfsBaseConnector : WSBaseConnector
    {
        /// <summary>
        /// Extension responses with these commands are dropped before dispatch; "lobby.dummy" is
        /// also the keep-alive request that OnPingPong sends, so its replies never reach listeners.
        /// </summary>
        private readonly string[] _ignoreEvents = {"lobby.dummy", "lobby.lobby_details", "lobby.lobby_menu"};

        private readonly ConnectionParams _connectionParams;
        private Timer _pingPongDropCheckTimer;
        private Timer _initNetworkMonitorAfterPingPongDropTimer;

        /// <summary>
        /// Guards _roomsToJoinMap and the in-progress flags of its entries. C# locks are reentrant,
        /// so JoinAllRoomsOfThatAddress can call SetRoomJoinInProcess while it still holds this
        /// lock.
        /// </summary>
        private readonly object _podLockForJoiningRoom = new object();
        /// <summary>
        /// Queue of pending room joins, keyed by room name only. Each entry carries its address,
        /// retry count and join start time.
        /// </summary>
        private readonly Dictionary<string, JoinRoomParam> _roomsToJoinMap = new Dictionary<string, JoinRoomParam>();

        /// <summary>
        /// Non-null only while a Reconnect delay may be pending. Cancelling it ends the wait at
        /// once and runs the catch branch in Reconnect.
        /// </summary>
        private CancellationTokenSource reconnectCancellationToken;

        /// <summary>
        /// Serialises the check-and-start section of InitSfs so that two callers cannot both create
        /// a client.
        /// </summary>
        private readonly object _podLock = new object();
        /// <summary>
        /// Set only by CancelReconnect and never cleared, so a cancelled connector refuses every
        /// later InitSfs and Reconnect retry.
        /// </summary>
        private bool _isDisposed = false;
        /// <summary>
        /// When active, InitSfs returns without connecting until WSConfig.CircuitBreakerActiveTime
        /// seconds have passed since the timestamp.
        /// </summary>
        private (bool isActive, DateTime timestamp) circuitBreaker;
        /// <summary>
        /// True after a ping drop has started the network monitor. HandleNetworkChange then
        /// reconnects when the network comes back, instead of cancelling a pending wait.
        /// </summary>
        private bool _initiatedNetworkMonitorFromPingPongDrop = false;
        private LoginReplyWatchdog _loginReplyWatchdog;

        private SfsBaseConnector()
        {
        }

        public SfsBaseConnector(ConnectionParams connectionParams,
            CallbackDelegate.ConnectorCallback connectorCallback) : base(connectionParams, connectorCallback)
        {
            // Queues the room named in the connection params so that it is joined after the first
            // successful login.
            this._connectionParams = connectionParams;
            AddToAddressAndRoomJoiningMaps(connectionParams);
            _loginReplyWatchdog = new LoginReplyWatchdog(
                WSConfig.LoginReplyTimeoutInMillis, WSConfig.MaxLoginReplyTimeoutRetries,
                OnLoginReplyTimeout, OnLoginReplyTimeoutGiveUp);
        }

        /// <summary>
        /// Checks the breaker lazily and expires it on read. For example, if
        /// CircuitBreakerActiveTime were 60 and the breaker was set at 10:00:00, a call at 10:01:01
        /// clears it and returns false.
        /// </summary>
        private bool IsCircuitBreakerActive() {
            if (circuitBreaker.isActive) {
                if ((DateTime.Now - circuitBreaker.timestamp).TotalSeconds > WSConfig.CircuitBreakerActiveTime) {
                    circuitBreaker.isActive = false; // Reset after 60 seconds
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Also refreshes the timestamp when clearing. Only activation notifies every room callback
        /// with the CircuitBreak code.
        /// </summary>
        private void SetCircuitBreaker(bool isActive) {
            circuitBreaker.isActive = isActive;
            circuitBreaker.timestamp = DateTime.Now;
            if (isActive) {
                CallAllRoomCallbacks("circuti_breaker_active", null, (int)LoadingErrorCode.CircuitBreak);
            }
        }
        
        
        /// <summary>
        /// Initiates SFS Connection
        /// </summary>
        /// <param name="username"></param>
        /// <param name="sessionId"></param>
        /// <param name="forceConnect"></param>
        /// <param name="firebaseToken"></param>
        public void InitSfs(string username = "", string firebaseToken ="", string sessionId = "", bool forceConnect = false)
        {
            // After CancelReconnect, connect requests are dropped, including those coming from
            // pending reconnect paths.
            if (_isDisposed)
            {
                SeldeFen.Instance.LogWithFunctionName($"InitSfs blocked - connector disposed for {GetAddress()}", "InitSfs");
                return;
            }

            if (IsCircuitBreakerActive()) {
                return;
            }

            LogConnectorStatus(_connectionParams, true);

            // Credentials are replaced only when all three values are non-empty. Reconnect calls
            // pass empty strings and so keep the stored ones.
            if (BaseUtils.IsStringNotNullOrEmpty(firebaseToken) &&
                BaseUtils.IsStringNotNullOrEmpty(username) &&
                BaseUtils.IsStringNotNullOrEmpty(sessionId))
            {
                // The same token arriving while a reconnect is planned (and not forced) is handled
                // by clearing the reconnect flag and disconnecting, with no new connect started.
                if (firebaseToken == GetFirebaseToken()
                    && GetWillReconnect()
                    && !forceConnect)
                {
                    SetWillReconnect(false);
                    DisconnectConnector();
                    return;
                }

                SetCredentials(username, firebaseToken, sessionId);
            }
            
            
            lock (_podLock)
            {
                // Setting connection-in-progress before the client is created makes any concurrent
                // or repeated call return here until the attempt ends.
                if (IsConnectorConnected() || IsLoginInProgress() || IsConnectionInProgress()) return;
                SetConnectionInProgress(true);
                // Listeners are removed before a fresh client instance is created, then attached
                // to the new client before the connect call.
                RemoveAllListeners();
                CreateSfsClientInstance();
                AddConnectionListeners();
                ConnectToSfsServer();
            }
        }
        

        /// <summary>
        /// Network-up has two meanings. After a ping drop it starts a reconnect. Otherwise it
        /// cancels a pending reconnect delay, which makes Reconnect retry at once, and resets the
        /// attempt counter to 0.
        /// </summary>
        public void HandleNetworkChange(bool connected)
        {
            if (connected && _initiatedNetworkMonitorFromPingPongDrop)
            {
                Reconnect();
            }
            if (connected && reconnectCancellationToken != null && !_initiatedNetworkMonitorFromPingPongDrop)
            {
                reconnectCancellationToken.Cancel();
                reconnectCancellationToken.Dispose();
                reconnectCancellationToken = null;
                ReconnectAttemptCount = 0;
            }
        }

        /// <summary>
        /// Waits a delay that grows with ReconnectAttemptCount, then calls InitSfs. Attempts 0–4
        /// wait 1000 ms and attempts 5–15 wait 3000 ms. From attempt 16 the wait is exponential
        /// with random jitter.
        /// </summary>
        private async Task Reconnect()
        {
            // More than 30 attempts stops the chain. The counter is reset by
            // HandleNetworkChange cancelling a pending wait and by a successful login.
            if (ReconnectAttemptCount > 30)
            {
                SeldeFen.Instance.Log("Maximum attempts reached. Giving up.");
                return;
            }
            
            SeldeFen.Instance.Log($"Attempt {ReconnectAttemptCount}: Trying to reconnect...{GetAddress()}");

            try
            {
                SetIsConnectedParams(false);
                reconnectCancellationToken = new CancellationTokenSource();
                // For example, if EbInitialDelay were 500 and MaxDelay 8000, attempt 17 gives a
                // backoff of 2, a base of min(500·4, 8000) = 2000, and jitter of 0–1999, so the
                // wait is 5000–6999 ms.
                double delay = ReconnectAttemptCount < 5 ? 1000 : 3000;
                if (ReconnectAttemptCount > 15) 
                {
                    int exponentialBackoff = ReconnectAttemptCount - 15;
                    delay = Math.Min(WSConfig.EbInitialDelay * Math.Pow(2, exponentialBackoff), WSConfig.MaxDelay);
                    int randomComponent = new Random().Next(0, (int)delay);
                    delay = 3000 + delay + randomComponent;
                }
                
                // The counter is incremented only after a full wait. A cancelled wait jumps to the
                // catch without counting an attempt.
                await Task.Delay((int)delay, reconnectCancellationToken.Token);
                ReconnectAttemptCount++;
                InitSfs("");
            }
            catch (TaskCanceledException)
            {
                // Cancellation comes from HandleNetworkChange (network back, so retry now) or from
                // CancelReconnect (disposed, so stop). _isDisposed tells the two apart.
                reconnectCancellationToken = null;
                if (_isDisposed)
                {
                    SeldeFen.Instance.LogWithFunctionName($"Reconnect cancelled (connector disposed) for {GetAddress()}", "Reconnect");
                    return;
                }
                InitSfs("");
            }
        }

        /// <summary>
        /// Does nothing without a client, so it must run after CreateSfsClientInstance. Retry and
        /// resume events are subscribed but handled by empty methods.
        /// </summary>
        private void AddConnectionListeners()
        {
            if (IsClientNull()) return;

            SeldeFen.Instance.LogWithFunctionName(GetAddress());
            AddConnectorListener(SFSEvent.CONNECTION, OnConnection);
            AddConnectorListener(SFSEvent.CRYPTO_INIT, OnCryptoInit);
            AddConnectorListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
            AddConnectorListener(SFSEvent.PING_PONG, OnPingPong);
            AddConnectorListener(SFSEvent.LOGIN, OnLogin);
            AddConnectorListener(SFSEvent.LOGIN_ERROR, OnLoginError);
            AddConnectorListener(SFSEvent.EXTENSION_RESPONSE, OnHandleExtensionResponse);
            AddConnectorListener(SFSEvent.LOGOUT, OnLogout);
            AddConnectorListener(SFSEvent.SOCKET_ERROR, OnSocketError);
            AddConnectorListener(SFSEvent.CONNECTION_RETRY, OnConnectionRetry);
            AddConnectorListener(SFSEvent.CONNECTION_RESUME, OnConnectionResume);
        }

        /// <summary>
        /// Sets login-in-progress, then sends a LoginRequest to the "PokerGame" zone. The username,
        /// Firebase token, app type and a fresh GUID request id travel as a JSON string under the
        /// "data" key.
        /// </summary>
        private void LoginOnSfs()
        {
            // Throws rather than returns. HandleReadyToLogin has already armed the watchdog, and
            // the exception propagates to the event dispatcher.
            if (IsClientNull())
            {
                SeldeFen.Instance.LogWithFunctionName("SFS Client is null");
                throw new NullReferenceException();
            }

            SetLoginInProgress(true);
            string requestId = Guid.NewGuid().ToString();
            string dataString = JsonConvert.SerializeObject(new
            {
                username = GetUserName(),
                type = 0,
                requestId = requestId,
                firToken = GetFirebaseToken(),
                appType = BaseUtils.GetAppType(),
            });
            SeldeFen.Instance.Log($"Login on SFS with {GetUserName()} {ConnParams}, requestId: {requestId}");
            ISFSObject sfsObject = new SFSObject();
            sfsObject.PutUtfString("data", dataString);
            SendConnectorEvent(new LoginRequest(GetUserName(), null, "PokerGame", sfsObject));
        }

        /// <summary>
        /// Removes all the callbacks related to SmartFox Client
        /// </summary>
        /// <param name="message"></param>
        public void RemoveAllListeners(string message = null)
        {
            RemoveAllConnectorListener(message);
        }

        /// <summary>
        /// Sends an extension command, to the zone when the room is the Lobby and otherwise with
        /// the room object. It throws ConnectorNotConnectedException when the manager has no
        /// connected connector for this address. Any other failure is logged and swallowed.
        /// </summary>
        public void SendExtensionRequest<T>(string requestId, T requestData, Room room) {
            try {
                WSBaseConnector connectorInstance = WSConnectionManager.Instance.GetConnector(_connectionParams.Address);
                if (connectorInstance == null || !connectorInstance.IsConnectorConnected()) {
                    SeldeFen.Instance.LogWithFunctionName(GetAddress());
                    throw new ConnectorNotConnectedException();
                }

                if (IsClientNull()) return;
                ISFSObject sfsObject = new SFSObject();
                if (requestData != null) {
                    string result;
                    // For any room except the Lobby, including a null room, a dictionary payload
                    // is unwrapped. Only its "request_data" value is serialised, and a missing key
                    // gives whatever ConvertToString makes of null.
                    if (room?.Name != "Lobby" &&
                        requestData is Dictionary<string, object> dictRequestData) {
                        dictRequestData.TryGetValue("request_data", out object value);
                        result = BaseUtils.ConvertToString(value);
                    }
                    else {
                        result = BaseUtils.ConvertToString(requestData);
                    }

                    sfsObject.PutUtfString("data", result);
                }
                else if (requestId != "lobby.dummy") {
                    SeldeFen.Instance.Log($"REQUEST with empty data , {requestId}, Room Name - {room?.Name}");
                }

                SendConnectorEvent((room?.Name == "Lobby")
                    ? new ExtensionRequest(requestId, sfsObject)
                    : new ExtensionRequest(requestId, sfsObject, room));
            }
            catch (Exception ex) {
                // This exception is rethrown so that callers such as OnPingPong can tell "not
                // connected" apart from other failures.
                if (ex is ConnectorNotConnectedException) {
                    throw;
                }

                SeldeFen.Instance.Error($"SendExtensionRequest Error - {requestId} - {ex.Message} - {ex.StackTrace}");
            }
        }

        public void LogoutFromSfs()
        {
            SendConnectorEvent(new LogoutRequest());
        }

        /// socket responses
        
        // Occurs when the client acquires a socket connection either to a raw socket-server or to a
        // BlueBox HTTP endpoint.
        public void OnConnection(BaseEvent evt)
        {
            // A successful socket connect goes straight to login. A failed one schedules a backoff
            // reconnect, which is not awaited.
            if ((bool) evt.Params["success"])
            {
                HandleReadyToLogin(evt);
                return;
            }
            
            Reconnect();
        }

        /// <summary>
        /// Fires when the encryption handshake finishes. On failure the client is disconnected
        /// first, so the following InitSfs does not return early on an existing connection.
        /// </summary>
        public async void OnCryptoInit(BaseEvent evt)
        {
            if ((bool)evt.Params["success"])
            {
                HandleReadyToLogin(evt);
            }
            else
            {
                var error = evt.Params["errorMessage"]?.ToString();
                SeldeFen.Instance.Error($"Crypto init failed for {GetAddress()} - {error}");
                DisconnectConnector(false);
                await Reconnect();
            }
        }
        
        // void method, called at the end of both OnConnection & OnCryptoInit
        private void HandleReadyToLogin(BaseEvent evt)
        {
            // Clears any ping-drop recovery state and stops the network monitor before logging in.
            // The watchdog is armed before the login request is sent.
            OnConnection(GetAddress(), evt);
            _initiatedNetworkMonitorFromPingPongDrop = false;
            DisposeTimerForNetworkMonitor();
            WSConnectionManager.Instance.DestroyNetworkMonitor();
            SeldeFen.Instance.LogWithFunctionName($"Login start {GetAddress()}");
            _loginReplyWatchdog?.Arm();
            LoginOnSfs();
            // The ping-drop timer is created only once per connector and is not started here.
            // OnPingPong starts it when pings arrive. Because AutoReset is false, it fires once if
            // no ping comes within PingTimeOutInMillis.
            if (_pingPongDropCheckTimer != null) return;
            _pingPongDropCheckTimer = new Timer(WSConfig.PingTimeOutInMillis);
            _pingPongDropCheckTimer.AutoReset = false;
            _pingPongDropCheckTimer.Elapsed += OnPingPongTimeOut;
        }

        // Occurs when the client looses the socket connection with the server.
        public void OnConnectionLost(BaseEvent evt)
        {
            // The watchdog is disarmed first so that a login timeout cannot also start a reconnect
            // for a connection that is already gone.
            _loginReplyWatchdog?.Disarm();
            OnConnectionLost(GetAddress(), evt);
            _initiatedNetworkMonitorFromPingPongDrop = false;
            DisposeTimerForNetworkMonitor();
            string reason = (string)evt.Params["reason"];
            // A manual disconnect leads to the else branch: it tears everything down unless a
            // reconnect is planned. Any other reason chooses between reconnecting, dropping the
            // connector, or a forced logout.
            if (reason != ClientDisconnectionReason.MANUAL) //wont initiate a reconnect
            {
                bool isErrorWithoutRetry = false;
                string message =
                    "A disconnection occurred due to an unknown reason. Please check the server log " + GetAddress();
                if (reason == ClientDisconnectionReason.IDLE)
                {
                    message = "A disconnection occurred due to inactivity";
                    // An idle disconnect reconnects only if the manager still has rooms open for
                    // this address. Otherwise the connector is removed from the manager.
                    if (WSConnectionManager.Instance.AreRoomsOpenForReconnection(GetAddress()))
                    {
                        ReconnectAttemptCount++;
                        WSConnectionManager.Instance.AddRoomsForReconnection(GetAddress());
                        InitSfs("");
                    }
                    else
                    {
                        WSConnectionManager.Instance.RemoveConnector(GetAddress());
                    }
                }
                else if (reason == ClientDisconnectionReason.KICK)
                {
                    isErrorWithoutRetry = false;
                    message = "A disconnection occurred due to KICK from SFS";
                    WSConnectionManager.Instance.RemoveConnector(GetAddress());
                }
                else if (reason == "MULTI_LOGIN" || reason == ClientDisconnectionReason.BAN)
                {
                    isErrorWithoutRetry = true;
                    message = "You have been kicked/banned by the moderator";

                    //disposing
                    DisposePingPongDropTimer();
                    DisposeTimerForNetworkMonitor();
                    WSConnectionManager.Instance.DestroyNetworkMonitor();
                }
                else
                {
                    // Unknown reasons reconnect immediately, with the network monitor running,
                    // after registering this address's rooms for rejoining.
                    SeldeFen.Instance.LogWithFunctionName("Reconnecting after an unhandled disconnection reason '" +
                                                          reason + "' on " + GetAddress());
                    ReconnectAttemptCount++;
                    WSConnectionManager.Instance.AddRoomsForReconnection(GetAddress());
                    WSConnectionManager.Instance.InitiateNetworkMonitor();
                    InitSfs("");
                }
                
                SeldeFen.Instance.Log(message);
                // Listeners get "reconnect" as the detail whenever a reconnect is planned, and the
                // human-readable reason otherwise.
                NotifyListeners("disconnected", evt, GetWillReconnect() ? "reconnect" : message);
                if (isErrorWithoutRetry)
                {
                    NotifyListeners("lobby-auto-logout", evt);
                }
            }
            else
            {
                // When a reconnect is planned, listeners and timers are kept so that the new
                // connection reuses them.
                if (GetWillReconnect()) return;
                DisposePingPongDropTimer();
                DisposeTimerForNetworkMonitor();
                WSConnectionManager.Instance.DestroyNetworkMonitor();
                RemoveAllListeners($"Disconnected from {GetAddress()}");
            }
        }

        /// <summary>
        /// Safe to call repeatedly. Nulling the field lets OnPingPongTimeOut create a fresh timer
        /// on the next drop.
        /// </summary>
        public void DisposeTimerForNetworkMonitor()
        {
            if (_initNetworkMonitorAfterPingPongDropTimer == null) return;
            _initNetworkMonitorAfterPingPongDropTimer.Stop();
            _initNetworkMonitorAfterPingPongDropTimer.Elapsed -= InitiateNetworkMonitorFromPingPong;
            _initNetworkMonitorAfterPingPongDropTimer.Dispose();
            _initNetworkMonitorAfterPingPongDropTimer = null;
        }

        /// <summary>
        /// Permanently disables this connector: sets the disposed flag, disposes the watchdog and
        /// ends any pending reconnect wait, whose catch branch then returns without reconnecting.
        /// </summary>
        public void CancelReconnect()
        {
            _isDisposed = true;
            _loginReplyWatchdog?.Dispose();
            if (reconnectCancellationToken == null) return;
            SeldeFen.Instance.LogWithFunctionName($"Cancelling reconnect for {GetAddress()}");
            reconnectCancellationToken.Cancel();
            reconnectCancellationToken.Dispose();
            reconnectCancellationToken = null;
        }

        /// <summary>
        /// Called by the watchdog when no login reply came. It reconnects only while a login is
        /// still pending and no connection is up or starting, so a late reply or a new attempt
        /// suppresses it.
        /// </summary>
        private void OnLoginReplyTimeout(int attempt)
        {
            try
            {
                if (_isDisposed || !IsLoginInProgress() || IsConnectorConnected() || IsConnectionInProgress())
                {
                    return;
                }
                SeldeFen.Instance.Log(
                    $"LoginReplyTimeout - {GetAddress()} - no login reply in 40000ms, " +
                    $"retry {attempt}/3", true);
                Reconnect();
            }
            catch (Exception ex)
            {
                SeldeFen.Instance.Error(
                    $"LoginReplyTimeout handler failed for {GetAddress()} - {ex.Message}");
            }
        }
        
        public void DisarmLoginReplyWatchdog()
        {
            _loginReplyWatchdog?.Disarm();
        }

        /// <summary>
        /// Called when the watchdog has used up its retries. It only logs and starts no further
        /// reconnect.
        /// </summary>
        private void OnLoginReplyTimeoutGiveUp()
        {
            SeldeFen.Instance.Log(
                $"LoginReplyTimeout - {GetAddress()} - retry budget (3) exhausted", true);
        }

        /// <summary>
        /// Same pattern as DisposeTimerForNetworkMonitor. After this, a new ping timer is created
        /// only on the next HandleReadyToLogin.
        /// </summary>
        public void DisposePingPongDropTimer()
        {
            if (_pingPongDropCheckTimer == null) return;
            _pingPongDropCheckTimer.Stop();
            _pingPongDropCheckTimer.Elapsed -= OnPingPongTimeOut;
            _pingPongDropCheckTimer.Dispose();
            _pingPongDropCheckTimer = null;
        }
        
        public void OnHandleExtensionResponse(BaseEvent evt)
        {
            try
            {
                // The command name decides filtering. Exceptions from downstream handlers are
                // written to the console and do not reach the SFS event loop.
                var cmd = (string)evt.Params["cmd"];
                if (_ignoreEvents.Contains(cmd)) return;

                OnHandleExtensionResponse(GetAddress(), evt);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// On success the watchdog and its retry budget are reset, the Lobby is queued unless it
        /// was the last room joined, and the room queue starts draining. The circuit breaker and
        /// both attempt counters are also cleared.
        /// </summary>
        public void OnLogin(BaseEvent evt)
        {
            _loginReplyWatchdog?.Disarm();
            _loginReplyWatchdog?.ResetBudget();
            var address = GetAddress();
            OnLogin(address, evt);
            WSConnectionManager.RemoveFromAddressesFailedAfterAuthRetry(address);
            Room lastJoinedRoom = GetLastJoinedRoom();
            if (lastJoinedRoom == null || lastJoinedRoom.Name != "Lobby") {
                AddToAddressAndRoomJoiningMaps(new ConnectionParams(address, "Lobby"));
            }
            
            JoinAllRoomsOfThatAddress(address);
            SetCircuitBreaker(false);
            LoginAttemptCount = 0;
            ReconnectAttemptCount = 0;
        }

        /// <summary>
        /// Login failures are handled in order. A circuit-break error or too many attempts trips
        /// the breaker. Error code 6 logs out. Everything else counts an attempt, disconnects, and
        /// re-fetches the auth token when the session expired.
        /// </summary>
        public void OnLoginError(BaseEvent evt)
        {
            _loginReplyWatchdog?.Disarm();
            OnLoginError(GetAddress(), evt);
            LoginError loginError = SfSUtils.GetErrorMessageFromBaseEvent(evt);
            // Example: if MaxReLoginAttempts were 3, the fifth failure (LoginAttemptCount already
            // 4) trips the breaker, disconnects, and blocks InitSfs for the active time.
            if (loginError.ErrorCode == (int)LoadingErrorCode.CircuitBreak || LoginAttemptCount > WSConfig.MaxReLoginAttempts)
            {
                SetCircuitBreaker(true);
                DisconnectConnector(false, loginError.ErrorMessage);
                return;
            }

            if (loginError.ErrorCode == 6) { // already logged in
                DisposePingPongDropTimer();
                DisposeTimerForNetworkMonitor();
                WSConnectionManager.Instance.DestroyNetworkMonitor();
                NotifyListeners("lobby-auto-logout", evt);
                return;
            }
            LoginAttemptCount++;
            DisconnectConnector(loginError.IsSessionExpired, loginError.ErrorMessage);
            if (!loginError.IsSessionExpired) return;
            WSConnectionManager.Instance.RefetchAuthToken(_connectionParams);
        }

        public void OnLogout(BaseEvent evt)
        {
            OnLogout(GetAddress(), evt);
        }

        /// <summary>
        /// Each server ping sends a keep-alive when connected, clears a previous drop state, and
        /// restarts the one-shot drop timer, so the timer only fires after a full silent period.
        /// </summary>
        private void OnPingPong(BaseEvent evt)
        {
            try
            {
                if (IsConnectorConnected())
                {
                    SendExtensionRequest<BaseEvent>("lobby.dummy", null, null);
                }

                // Only the first ping after a drop notifies rooms of recovery and cancels the
                // pending 10-second monitor timer.
                if (!IsPingReceived()) {
                    NotifyPingPongChange(true);
                    _initiatedNetworkMonitorFromPingPongDrop = false;
                    DisposeTimerForNetworkMonitor();
                }

                _pingPongDropCheckTimer?.Stop();
                _pingPongDropCheckTimer?.Start();
                ProcessLagValue(evt);
            }
            catch (Exception e)
            {
                SeldeFen.Instance.LogWithFunctionName(GetAddress());
                if (!(e is ConnectorNotConnectedException))
                {
                    SeldeFen.Instance.ErrorWithFunctionName(e);
                }
            }
        }

        /// <summary>
        /// Forwards the ping event to every room callback as "lag_value".
        /// </summary>
        private void ProcessLagValue(BaseEvent evt)
        {
            CallAllRoomCallbacks("lag_value", evt);
        }

        /// <summary>
        /// Runs 10 seconds after a ping drop if no ping returned. It is skipped while a connect or
        /// login is already underway. It marks the drop as the cause, starts the network monitor,
        /// queues this address's rooms, and reconnects at once if the network is up.
        /// </summary>
        private void InitiateNetworkMonitorFromPingPong(object sender, System.Timers.ElapsedEventArgs elapsedEventArgs) {
            if (IsConnectionInProgress() || IsLoginInProgress()) return;
            SeldeFen.Instance.LogWithFunctionName(GetAddress());
            _initiatedNetworkMonitorFromPingPongDrop = true;
            DisposeTimerForNetworkMonitor();
            WSConnectionManager.Instance.InitiateNetworkMonitor();
            WSConnectionManager.Instance.AddRoomsForReconnection(GetAddress());
            if (NetworkMonitor.Instance != null && NetworkMonitor.Instance.IsConnected) {
                Reconnect();
            }
        }

        /// <summary>
        /// First stage of drop handling: rooms are told the ping dropped and a one-shot 10-second
        /// timer is started. The null check stops repeated timeouts from stacking timers.
        /// </summary>
        private void OnPingPongTimeOut(object sender, System.Timers.ElapsedEventArgs elapsedEventArgs)
        {
            SeldeFen.Instance.LogWithFunctionName(GetAddress());
            NotifyPingPongChange(false);

            if (_initNetworkMonitorAfterPingPongDropTimer != null) return;
            _initNetworkMonitorAfterPingPongDropTimer = new Timer(10000);
            _initNetworkMonitorAfterPingPongDropTimer.AutoReset = false;
            _initNetworkMonitorAfterPingPongDropTimer.Elapsed += InitiateNetworkMonitorFromPingPong;
            _initNetworkMonitorAfterPingPongDropTimer.Start();
        }

        /// <summary>
        /// Sends rooms the PingReceived or PingDropped code as "server_ping" and records the state
        /// that OnPingPong checks.
        /// </summary>
        private void NotifyPingPongChange(bool pingReceived)
        {
            int pingStatusCode = (int)LoadingErrorCode.PingDropped;
            if (pingReceived)
            {
                pingStatusCode = (int)LoadingErrorCode.PingReceived;
            }
            
            CallAllRoomCallbacks("server_ping", null, pingStatusCode);
            SetPingReceived(pingReceived);
        }

        public void OnSocketError(BaseEvent evt)
        {
            OnSocketError(GetAddress(), evt);
        }

        /// <summary>
        /// Returns the shared map itself, so callers see later changes. Reads through it do not
        /// take _podLockForJoiningRoom.
        /// </summary>
        public Dictionary<string, JoinRoomParam> GetRoomsToJoin()
        {
            return _roomsToJoinMap;
        }

        private void OnConnectionRetry(BaseEvent evt)
        {
        }

        private void OnConnectionResume(BaseEvent evt)
        {
        }

        /// <summary>
        /// Logging failures are swallowed so that status logging can never interrupt construction
        /// or InitSfs.
        /// </summary>
        private void LogConnectorStatus(ConnectionParams connectionParams, bool isCalledFromInit)
        {
            try
            {
                var calledFrom = isCalledFromInit ? "Called from Init" : "Called from Add Address";
                SeldeFen.Instance.LogWithFunctionName($"{calledFrom}\n{connectionParams}\n" +
                                                      $"_roomsToJoinMap {BaseUtils.ConvertToString(_roomsToJoinMap.Keys.ToList())}\n" +
                                                      $"_isConnectionInProgress - {IsConnectionInProgress()}, " +
                                                      $"_isLoginInProgress - {IsLoginInProgress()}, " +
                                                      $"_isConnected - {IsConnectorConnected()}");
                WSConnectionManager.Instance.LogConnectionStatus();
            }
            catch (Exception)
            {
                //ignored
            }
        }

        /// <summary>
        /// Adds a join entry only if the room name is not yet queued. A second entry with the same
        /// room name keeps the first one, even when the address differs.
        /// </summary>
        public void AddToAddressAndRoomJoiningMaps(ConnectionParams connectionParams)
        {
            lock (_podLockForJoiningRoom)
            {
                _roomsToJoinMap.TryGetValue(connectionParams.RoomName, out var joinRoomParam);
                if (joinRoomParam == null)
                {
                    _roomsToJoinMap.TryAdd(connectionParams.RoomName, new JoinRoomParam(connectionParams));
                }
                LogConnectorStatus(connectionParams, false);
            }
        }

        /// <summary>
        /// The exit path for a join that succeeded or failed for good: the entry is removed and
        /// the next join is started.
        /// </summary>
        private void FinishRoomJoin(ConnectionParams connectionParams, bool hasFailed = false) {
            RemoveRoomFromRoomJoinMap(connectionParams);
            SetRoomJoinInProcess(false, null, connectionParams);
        }

        /// <summary>
        /// Removing the entry and then calling JoinAllRoomsOfThatAddress starts the next queued
        /// join for the address. The trailing SetRoomJoinInProcess call finds no entry, because
        /// this room was just removed.
        /// </summary>
        public void RemoveRoomFromRoomJoinMap(ConnectionParams connectionParams)
        {
            lock (_podLockForJoiningRoom)
            {
                _roomsToJoinMap.Remove(connectionParams.RoomName);
            }
            JoinAllRoomsOfThatAddress(connectionParams.Address);
            SetRoomJoinInProcess(false, null, connectionParams);
        }

        /// <summary>
        /// With no entry given, it looks one up by address and room name. It sets the start time
        /// while a join is in progress and clears it otherwise, which HasJoinTimedOut relies on.
        /// </summary>
        private void SetRoomJoinInProcess(bool value, JoinRoomParam joinRoomParam, ConnectionParams connectionParams = null) {
            lock (_podLockForJoiningRoom)
            {
                if (joinRoomParam == null)
                {
                    joinRoomParam = _roomsToJoinMap.Select(map => map.Value).FirstOrDefault(item =>
                        item.Address == connectionParams.Address && item.RoomName == connectionParams.RoomName);
                }
                if (joinRoomParam != null) {
                    joinRoomParam.IsRoomJoinInProgress = value;
                    joinRoomParam.RoomJoinStartTime = value ? DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() : (long?) null;
                }
            }
        }

        /// <summary>
        /// Starts at most one join per address at a time, Lobby first. It does nothing while
        /// disconnected or while a non-timed-out join for the address is in progress.
        /// </summary>
        public void JoinAllRoomsOfThatAddress(string address)
        {
            lock (_podLockForJoiningRoom)
            {
                var logMessage = $"{address}, _roomsToJoinMap -> {BaseUtils.ConvertToString(_roomsToJoinMap)}, Rooms -> {BaseUtils.ConvertToString(_roomsToJoinMap.Keys)}";
                SeldeFen.Instance.LogWithFunctionName(logMessage);
                
                var timedOutEntriesToRemove = new List<KeyValuePair<string, JoinRoomParam>>();
                foreach (var entry in _roomsToJoinMap.ToList())
                {
                    var joinParam = entry.Value;
                    // Entries stuck in progress past their timeout are reset, removed and added
                    // back with the same key and value, so they are eligible to be picked again
                    // below.
                    if (joinParam.Address == address && joinParam.IsRoomJoinInProgress && joinParam.HasJoinTimedOut())
                    {
                        joinParam.IsRoomJoinInProgress = false;
                        joinParam.RoomJoinStartTime = null;
                        timedOutEntriesToRemove.Add(entry);
                    }
                }
                foreach (var entry in timedOutEntriesToRemove)
                {
                    _roomsToJoinMap.Remove(entry.Key);
                    _roomsToJoinMap.Add(entry.Key, entry.Value);
                }
                
                bool hasRoomInJoinProgress = _roomsToJoinMap.Any(joinRoomItem =>
                {
                    var joinRoomParam = joinRoomItem.Value;
                    return joinRoomParam.Address == address && joinRoomParam.IsRoomJoinInProgress && !joinRoomParam.HasJoinTimedOut();
                });
                if (!IsConnectorConnected() || hasRoomInJoinProgress) return;

                _roomsToJoinMap.TryGetValue("Lobby", out var lobbyRoomParam);
                // The Lobby is joined before any other room of the same address. Otherwise the
                // first idle entry is taken, and the break keeps it to a single join.
                if(lobbyRoomParam != null && lobbyRoomParam.Address.Equals(address) && !lobbyRoomParam.IsRoomJoinInProgress) {
                    SetRoomJoinInProcess(true, lobbyRoomParam);
                    WSConnectionManager.Instance.JoinRoom(lobbyRoomParam, HandleRoomJoinCallback);
                }
                else {
                    foreach (var joinRoomParam in _roomsToJoinMap.Values.Where(joinRoomParam =>
                                 joinRoomParam.Address.Equals(address) && !joinRoomParam.IsRoomJoinInProgress))
                    {
                        SetRoomJoinInProcess(true, joinRoomParam);
                        WSConnectionManager.Instance.JoinRoom(joinRoomParam, HandleRoomJoinCallback);
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Result handler for JoinRoom. Callbacks for rooms no longer in the map are ignored.
        /// </summary>
        private void HandleRoomJoinCallback(ConnectionParams connectionParams, string messageType, string errorMessage, int? errorCode)
        {
            SeldeFen.Instance.LogWithFunctionName(
                $"{messageType} - {errorMessage} - {connectionParams}");
            _roomsToJoinMap.TryGetValue(connectionParams.RoomName, out var joinRoomParam);
            if (joinRoomParam == null) return;
            switch (messageType)
            {
                case "room_joined":
                    FinishRoomJoin(connectionParams);
                    OnRoomJoinSuccess(connectionParams, messageType);
                    break;
                case "room_join_error":
                    // "Already joined" is treated as success: the full game data is requested for
                    // the room, then the join is finished normally. If that request throws, the
                    // entry stays in progress until it times out.
                    if (errorCode.HasValue && errorCode.Value == (int)LoadingErrorCode.RoomAlreadyJoined)
                    {
                        Room localRoom = GetRoomByName(connectionParams.RoomName);
                        SeldeFen.Instance.LogWithFunctionName(
                            $"RoomAlreadyJoined(19) faking success for {connectionParams.RoomName}" +
                            $" | localRoom={localRoom?.Name ?? "NULL"}" +
                            $" | lastJoined={GetLastJoinedRoom()?.Name}");
                        try {
                            WSConnectionManager.Instance.SendExtensionMessageWithRoomName<object>(
                                connectionParams.RoomName, "game.game_alldata", null);
                            FinishRoomJoin(connectionParams);
                            OnRoomJoinSuccess(connectionParams, "room_joined");
                        }
                        catch (Exception e) {
                            SeldeFen.Instance.ErrorWithFunctionName(e, true);
                        }
                    }
                    else
                    {
                        OnRoomJoinFailed(connectionParams, messageType, errorMessage, errorCode);
                        // Failures are retried directly until MaxRetryCount, keeping the entry in
                        // progress with its original start time. A missing room, or running out of
                        // retries, ends the join and moves the queue on.
                        if (joinRoomParam.RetryCount < JoinRoomParam.MaxRetryCount &&
                            (!errorCode.HasValue || errorCode.Value != (int)LoadingErrorCode.RoomDoesNotExist)) {
                            ++joinRoomParam.RetryCount;
                            WSConnectionManager.Instance.JoinRoom(connectionParams, HandleRoomJoinCallback);
                        }
                        else {
                            FinishRoomJoin(connectionParams, true);
                        }
                    }
                    break;
            }
        }
    }
}
