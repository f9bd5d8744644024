/*
 * Keeps one SFS connector per server address and routes room-level operations to the right
 * connector by finding the address a room belongs to. CreateConnector creates or reuses a
 * connector and queues the room for joining. Once a join is confirmed, AddRoom records the room in
 * the address-to-rooms map. Sends, lookups and leaves then resolve the address from that map, or
 * from each connector's join queue if the room is not there yet. RemoveRoom drops a room and, when
 * nothing keeps the connection alive, schedules a delayed disconnect that a new CreateConnector
 * for the same address cancels. Reconnects move confirmed rooms back into the join queue, network
 * changes are passed to every connector, and only the first address that fails auth triggers a
 * token refetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NorneVel.Models;
using NorneVel.TableEvents.Model;
using NorneVel.Utils;
using PelleMex.Model;
using PelleMex.Utils;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;

namespace PelleMex
{
    public class WSConnectionManager
    {
        /// <summary>
        /// Guards networkMonitor so that subscribing, unsubscribing and disposing happen under a
        /// single lock.
        /// </summary>
        private readonly object _networkMonitorLock = new object();
        private NetworkMonitor networkMonitor;
        /// <summary>
        /// One connector per address, keyed by the address string. Reads and writes go through
        /// _connectorMapLock.
        /// </summary>
        private readonly Dictionary<string, WSBaseConnector> _connectorMap = new Dictionary<string, WSBaseConnector>();

        /// <summary>
        /// Track the rooms to join and its corresponding address.
        /// This is used to joining the rooms on network restore.
        /// This map will be modified when the room is joined or left.
        /// When room created, it should be added into this map.
        /// When room is left, it should be cleared from this map.
        /// </summary>
        private readonly Dictionary<string, List<string>> _connectedAddressRoomMap = new Dictionary<string, List<string>>();
        /// <summary>
        /// Seat lists keyed by room name. Only the first list stored for a room is kept (see
        /// SetUserList). Guarded by _podLockForUserList.
        /// </summary>
        private readonly Dictionary<string, List<UserSeatBean>> _userList = new Dictionary<string, List<UserSeatBean>>();
        public string UserId { get; set; }
        /// <summary>
        /// Serialises connector creation with the pending-disconnect bookkeeping, so a scheduled
        /// disconnect and a new CreateConnector for the same address cannot interleave.
        /// </summary>
        private readonly object _createConnectorLock = new object();
        /// <summary>
        /// Delayed disconnects waiting to run, keyed by address. Cancelling the token source stops
        /// the disconnect, which lets a new table reuse a connector that is about to be torn down.
        /// </summary>
        private readonly Dictionary<string, CancellationTokenSource> _pendingDisconnects = new Dictionary<string, CancellationTokenSource>();
        /// <summary>
        /// Lazy with the default thread-safety mode builds the single instance once, even if
        /// several threads read Instance at the same time.
        /// </summary>
        private static readonly Lazy<WSConnectionManager> SingleInstance = new Lazy<WSConnectionManager>(() => new WSConnectionManager());
        private static readonly object _connectorMapLock = new object();
        private static readonly object _podLockForConnectedAddressRoomMap = new object();
        private static readonly object _podLockForRefetchToken = new object();
        /// <summary>
        /// Used as a set of addresses whose login failed after an auth retry. The bool value is
        /// always stored as false and is never read.
        /// </summary>
        private static readonly Dictionary<string, bool> AddressesFailedAfterAuthRetry = new Dictionary<string, bool>();
        private static readonly object _failedAddressesLock = new object();
        private static readonly object _podLockForUserList = new object();

        /// <summary>
        /// Static hook called with the new token from UpdateFirebaseToken before the token is
        /// passed on to WSBaseConnector.
        /// </summary>
        public static Action<string> OnFirebaseTokenChange;

        public WSConnectionManager()
        {
        }

        ~WSConnectionManager()
        {
            // Clears the static token hook and detaches from the network monitor, so the monitor
            // stops calling OnNetworkChange on this instance.
            OnFirebaseTokenChange = null;
            lock (_networkMonitorLock)
            {
                if (networkMonitor != null)
                {
                    SeldeFen.Instance.LogWithFunctionName("DestroyNetworkMonitor");
                    networkMonitor.NetworkStatusChanged -= OnNetworkChange;
                    networkMonitor.Dispose();
                }
            }
        }

        public static WSConnectionManager Instance => SingleInstance.Value;

        /// <summary>
        /// This function is used to create a connection with the server using the given connection parameters.
        /// If there is no existing connection map for the address,
        /// attempt to create a new connection to join the rooms.
        /// </summary>
        /// <param name="user">User Session</param>
        /// <param name="firebaseToken">Token Fetched from Firebase</param>
        /// <param name="sessionId">UUID</param>
        /// <param name="connectionParams"> Binding address and Room model object </param>
        /// <param name="connectorCallback"> Callback for the SFS connection status </param>
        public void CreateConnector(string user, string firebaseToken, string sessionId,
            ConnectionParams connectionParams, CallbackDelegate.ConnectorCallback connectorCallback = null)
        {
            // The whole reuse-or-create decision runs under _createConnectorLock. A pending
            // disconnect for the address is cancelled and the connector map is read without
            // another caller changing either in between.
            lock (_createConnectorLock)
            {
                // Cancel any pending reconnect disconnect for this address
                // This handles seamless transitions between tables (new table creates connection to same address)
                CancelPendingDisconnect(connectionParams.Address);

                var connector = GetConnector(connectionParams.Address);
                // An existing connector is reused; the callback is registered only when one is
                // given.
                if (connector != null)
                {
                    if (connectorCallback != null)
                    {
                        connector.AddCallbackDelegate(connectionParams.RoomName, connectorCallback);
                    }

                    // The reuse path casts directly, so it assumes every connector in the map is
                    // an SfsBaseConnector.
                    var sfsConnector = (SfsBaseConnector)connector;
                    // The room is queued on the existing connector before the connected check. A
                    // live connection can then join it straight away, and a dead one picks it up
                    // when InitSfs logs in again.
                    sfsConnector.AddToAddressAndRoomJoiningMaps(connectionParams);
                    if (connector.IsConnectorConnected())
                    {
                        sfsConnector.JoinAllRoomsOfThatAddress(connectionParams.Address);
                    }
                    else
                    {
                        sfsConnector.InitSfs();
                    }
                }
                else
                {
                    // Credentials are set only when a new connector is built. Reusing a connector
                    // keeps the credentials it already has.
                    WSBaseConnector.SetCredentials(user, firebaseToken, sessionId);
                    InitConnector(connectionParams, connectorCallback);
                }
            }
        }

        /**
         * This function will retry the connection on the existing connector of the address, or create a new connector.
         */
        public void RetryConnection(ConnectionParams connectionParams,
            CallbackDelegate.ConnectorCallback connectorCallback = null)
        {
            SeldeFen.Instance.LogWithFunctionName($"{connectionParams}");
            var sfsConnector = GetConnector(connectionParams.Address);

            // The exact type check means only a plain SfsBaseConnector is restarted in place. A
            // missing connector, or one of any other type, goes to InitConnector.
            if (sfsConnector != null && sfsConnector.GetType() == typeof(SfsBaseConnector))
            {
                ((SfsBaseConnector)sfsConnector).InitSfs();
                return;
            }

            // InitConnector adds the connector with TryAdd, so if the address already has an entry
            // the map keeps that entry.
            InitConnector(connectionParams, connectorCallback);
        }

        /// <summary>
        /// Retry connection using just the room name. 
        /// It identifies the address using the given room name and then retries the connection.
        /// </summary>
        public void RetryConnectionWithRoomName(string roomName, CallbackDelegate.ConnectorCallback connectorCallback = null)
        {
            // Returns null only when the room is neither in the confirmed map nor in any
            // connector's join queue. In that case the retry is skipped and an error is logged.
            var address = Instance.GetAddressUsingRoomName(roomName);
            if (address != null)
            {
                RetryConnection(new ConnectionParams(address, roomName), connectorCallback);
            }
            else
            {
                SeldeFen.Instance.Error("GetAddressUsingRoomName: Address not found");
            }
        }

        private void InitConnector(ConnectionParams connectionParams,
            CallbackDelegate.ConnectorCallback connectorCallback = null)
        {
            var baseSfsConnector = new SfsBaseConnector(connectionParams, connectorCallback);
            // The connector is in the map before InitSfs starts, so a fast login can find it by address.
            AddConnector(connectionParams.Address, baseSfsConnector);
            baseSfsConnector.InitSfs();
        }

        public WSBaseConnector GetConnector(string address)
        {
            lock (_connectorMapLock)
            {
                _connectorMap.TryGetValue(address, out var value);
                return value;
            }
        }

        public bool SendMessageWithAddress(string address, IRequest request)
        {
            // Returns false when the address has no connector. Otherwise it returns whatever
            // SendConnectorEvent reports.
            return GetConnector(address) != null && GetConnector(address).SendConnectorEvent(request);
        }

        /// <summary>
        /// Send extension message with roomIdAddress
        /// </summary>
        /// <param name="address">Address to which the message should be sent</param>
        /// <param name="requestId">Request Id to tell what the server what kind request has come from client</param>
        /// <param name="requestData">Request data (sfsObject)</param>
        private bool SendExtensionMessageWithAddress<T>(string address, string requestId, T requestData, Room room)
        {
            // Only an exact SfsBaseConnector can send extension requests. Anything else returns
            // false without sending.
            if (GetConnector(address) == null || GetConnector(address).GetType() != typeof(SfsBaseConnector))
            {
                return false;
            }

            var baseSfsConnector = GetConnector(address) as SfsBaseConnector;
            // Returns true as soon as the request is handed to the connector. The result does not
            // reflect delivery, and room may be null here.
            baseSfsConnector?.SendExtensionRequest(requestId, requestData, room);
            return true;
        }

        /// <summary>
        /// Get connector address using Room name
        /// </summary>
        /// <param name="roomName"></param>
        public string GetAddressUsingRoomName(string roomName)
        {
            lock (_podLockForConnectedAddressRoomMap)
            {
                // Fast path: check confirmed (fully joined) rooms first
                var address = _connectedAddressRoomMap.FirstOrDefault(kv => kv.Value != null && kv.Value.Contains(roomName)).Key;
                if (BaseUtils.IsStringNotNullOrEmpty(address))
                {
                    return address;
                }
            }

            // Recovery path: room has been sent a join request but AddRoom(connectedAddressRoomMap) hasn't been
            // called yet. Check the per-connector _roomsToJoin map so extension requests during this window are not lost.
            lock (_connectorMapLock)
            {
                foreach (var kv in _connectorMap)
                {
                    if (kv.Value is SfsBaseConnector sfs && sfs.GetRoomsToJoin().ContainsKey(roomName))
                    {
                        return kv.Key;
                    }
                }
            }
            return null;
        }

        public void LogoutFromSfsUsingRoomName(string roomName)
        {
            var address = GetAddressUsingRoomName(roomName);
            // An unknown room is ignored rather than treated as an error.
            if (!BaseUtils.IsStringNotNullOrEmpty(address))
            {
                return;
            }

            LogoutFromSfsUsingAddress(address);
        }

        public void LogoutFromSfsUsingAddress(string address)
        {
            var baseSfsConnector = GetConnector(address);
            // Logout only applies to an exact SfsBaseConnector. Any other connector type, or no
            // connector, makes this a no-op.
            if (baseSfsConnector == null || baseSfsConnector.GetType() != typeof(SfsBaseConnector))
            {
                return;
            }

            var sfsConnector = baseSfsConnector as SfsBaseConnector;
            sfsConnector?.LogoutFromSfs();
        }

        /// <summary>
        /// Send extension procedure request to the server using address (format - IP:PORT) & roomName.
        /// </summary>
        /// <param name="address">Connection Address</param>
        /// <param name="roomName">Room Name (used while joining the room)</param>
        /// <param name="requestId">Request ID (Procedure name which will be invoked in ELDALIA server)</param>
        /// <param name="requestData">Request Data (Data in Sfs format which has to be passed as parameter)</param>
        public bool SendExtensionMessageWithAddressAndRoomName<T>(string address, string roomName, string requestId, T requestData)
        {
            // The room object may be null if the connector has not resolved it yet. The request is
            // still sent with a null room.
            var room = GetRoomByAddressAndRoomName(address, roomName);
            return SendExtensionMessageWithAddress(address, requestId, requestData, room);
        }

        /// <summary>
        /// Send Extension Request
        /// Note : Address will be found using the room name
        /// Room name is used to identify the connector.
        /// The connector is unique for the address. The rooms are added to the map using the given ip address.
        /// Each address has its own connector object. To send a message from client to server, address is needed.
        /// Using RoomName, the address can be identified and send the message to the server
        /// </summary>
        public bool SendExtensionMessageWithRoomName<T>(string roomName, string requestId, T requestData)
        {
            // Room and address are looked up separately. A room that is queued but not yet joined
            // has an address but no Room object.
            var room = GetRoomByName(roomName);
            var address = GetAddressUsingRoomName(roomName);

            if (!BaseUtils.IsStringNotNullOrEmpty(address))
            {
                SeldeFen.Instance.LogWithFunctionName($"ServerAddress is null for room - {roomName}");
            }

            // This logs the case where a request goes out before the room object exists, noting
            // whether the room is still in the join queue.
            if (room == null && BaseUtils.IsStringNotNullOrEmpty(address))
            {
                var sfsForJoinQueue = GetConnector(address) as SfsBaseConnector;
                var stillInJoinQueue = sfsForJoinQueue != null && sfsForJoinQueue.GetRoomsToJoin().ContainsKey(roomName);
                SeldeFen.Instance.LogWithFunctionName($"NULL-ROOM SEND requestId={requestId}, roomName={roomName}, address={address}, queuedForJoin={stillInJoinQueue}");
            }

            // A null address returns false without trying to send. An empty address would get past
            // this check, but GetAddressUsingRoomName never returns one.
            return address != null && SendExtensionMessageWithAddress(address, requestId, requestData, room);
        }

        public bool SendMessageToConnectorWithRoomName(string roomName, IRequest request)
        {
            var address = GetAddressUsingRoomName(roomName);
            // Unlike SendExtensionMessageWithRoomName, this uses the generic request path and
            // needs no Room object.
            return address != null && SendMessageWithAddress(address, request);
        }

        private void AddConnector(string address, WSBaseConnector connector)
        {
            lock (_connectorMapLock)
            {
                // TryAdd keeps the first connector registered for an address. A second add for the
                // same address is silently ignored.
                _connectorMap.TryAdd(address, connector);
            }
        }

        public void RemoveConnector(string address, bool reconnect = false)
        {
            // The cast assumes every stored connector is an SfsBaseConnector.
            var connector = (SfsBaseConnector)GetConnector(address);
            if (connector == null)
            {
                return;
            }

            // On reconnect the connector is torn down at once but stays in the map. Its confirmed
            // rooms are moved back into its join queue, so the next login rejoins them.
            if (reconnect)
            {
                connector.RemoveAllListeners();
                connector.DisposePingPongDropTimer();
                connector.DisposeTimerForNetworkMonitor();
                connector.DisarmLoginReplyWatchdog();
                connector.DisconnectConnector(reconnect);
                
                AddRoomsForReconnection(address);
                return;
            }

            // A normal removal is delayed. If CreateConnector runs for this address before the
            // delay ends, the teardown is cancelled and the connector survives with its rooms.
            SchedulePendingDisconnect(address, () =>
            {
                // Unlike the reconnect path, this cancels any reconnect in progress. It then
                // clears the confirmed rooms and the map entry, so a later CreateConnector builds
                // a fresh connector.
                connector.CancelReconnect();
                connector.RemoveAllListeners();
                connector.DisposePingPongDropTimer();
                connector.DisposeTimerForNetworkMonitor();
                connector.DisconnectConnector(false);
                
                RemoveAddressFromConnectedAddressMap(address);
                RemoveConnectionFromConnectorMap(address);
            });
        }

        private void SchedulePendingDisconnect(string address, Action scheduledDisconnect)
        {
            CancellationTokenSource cts;
            lock (_createConnectorLock)
            {
                // A second schedule for the same address is dropped. The first timer still runs,
                // so the delay counts from the first removal.
                if (_pendingDisconnects.ContainsKey(address))
                {
                    SeldeFen.Instance.LogWithFunctionName($"Disconnect already pending for {address}, skipping duplicate schedule");
                    return;
                }
                cts = new CancellationTokenSource();
                _pendingDisconnects[address] = cts;
            }

            SeldeFen.Instance.LogWithFunctionName($"Scheduling disconnect in {WSConfig.DisconnectDelayMs}ms for {address}");
            // If the token is cancelled, Task.Delay ends as cancelled, and OnlyOnRanToCompletion
            // stops the continuation from running.
            Task.Delay(WSConfig.DisconnectDelayMs, cts.Token)
                .ContinueWith(_ =>
                {
                    lock (_createConnectorLock)
                    {
                        // The identity check makes sure a continuation acts only for its own token
                        // source. Otherwise a timer that was cancelled and then rescheduled for
                        // the same address could run the new disconnect early.
                        if (!_pendingDisconnects.TryGetValue(address, out var current) || current != cts)
                        {
                            return;
                        }
                        _pendingDisconnects.Remove(address);
                        cts.Dispose();
                        // The disconnect runs inside _createConnectorLock, so CreateConnector for
                        // this address waits until teardown finishes and then builds a new
                        // connector.
                        scheduledDisconnect();
                    }
                }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
        }

        private void CancelPendingDisconnect(string address)
        {
            lock (_createConnectorLock)
            {
                // Remove returns the token source and deletes the entry in one step. If nothing is
                // pending, nothing is cancelled.
                if (!_pendingDisconnects.Remove(address, out var cts))
                {
                    return;
                }
                SeldeFen.Instance.LogWithFunctionName($"Cancelling pending disconnect for {address}");
                // Cancel makes the waiting Task.Delay end as cancelled, so the scheduled teardown
                // never runs.
                cts.Cancel();
                cts.Dispose();
            }
        }

        private void RemoveConnectionFromConnectorMap(string address)
        {
            lock (_connectorMapLock)
            {
                _connectorMap.Remove(address);
            }
        }

        public void AddRoom(string roomName, string address)
        {
            lock (_podLockForConnectedAddressRoomMap)
            {
                // A room can joins exactly one SFS connection at a time.
                // If it was previously joined through a different address,
                // that mapping is stale.
                DropRoomFromOtherAddresses(roomName, address);

                // Adding the same room twice does not create a duplicate entry. Example:
                // AddRoom("T1","A") then AddRoom("T1","B") leaves A's list without T1 and B's list
                // as ["T1"].
                if (_connectedAddressRoomMap.TryGetValue(address, out var roomList))
                {
                    if (!roomList.Contains(roomName))
                    {
                        roomList.Add(roomName);
                    }
                }
                else
                {
                    // TryAdd cannot fail here, because TryGetValue just showed the key is absent
                    // while the lock is held.
                    _connectedAddressRoomMap.TryAdd(address, new List<string> { roomName });
                }
            }
        }

        private void DropRoomFromOtherAddresses(string roomName, string address)
        {
            // Lobby is skipped on purpose. Example: AddRoom("Lobby","B") leaves "Lobby" in A's
            // list too.
            if (roomName == "Lobby")
            {
                // Lobby must be allowed to exist simultaneously on multiple addresses (used by the server).
                return;
            }
            // Callers must hold _podLockForConnectedAddressRoomMap, because this loop changes the
            // lists in the map.
            foreach (var (otherAddress, roomList) in _connectedAddressRoomMap)
            {
                if (otherAddress == address)
                    continue;
                if (roomList != null && roomList.Remove(roomName))
                {
                    SeldeFen.Instance.LogWithFunctionName($"Room {roomName} joined on {address}, dropping stale mapping to {otherAddress}", nameof(DropRoomFromOtherAddresses), true);
                }
            }
        }

        public void RemoveRoom(string roomName, bool isTourneyRoom = false, bool isSwitchTable = false)
        {
            // The address is looked up before anything is removed. Once the room leaves both maps
            // it can no longer be resolved.
            var address = GetAddressUsingRoomName(roomName);

            if (address == null)
            {
                return;
            }

            // The room is removed from both the confirmed map and the connector's join queue
            // before the remaining rooms are counted, so the room being removed never counts as
            // keeping the connector alive.
            RemoveRoomFromConnectedAddressMap(address, roomName);
            ((SfsBaseConnector)GetConnector(address))?.RemoveRoomFromRoomJoinMap(new ConnectionParams(address, roomName));

            if (AreMoreRoomsPresentWithSameAddress(new ConnectionParams(address, roomName), isTourneyRoom))
            {
                return;
            }

            // Switching tables keeps the connector even when no rooms remain, so the next table
            // can join on the same connection.
            if (isSwitchTable)
            {
                return;
            }

            // With no rooms holding it, the connector goes to the delayed disconnect in
            // RemoveConnector.
            RemoveConnector(address);
        }

        private void RemoveRoomFromConnectedAddressMap(string roomAddress, string roomName)
        {
            lock (_podLockForConnectedAddressRoomMap)
            {
                if (_connectedAddressRoomMap.TryGetValue(roomAddress, out var roomList))
                {
                    roomList.Remove(roomName);
                }
            }
        }

        private Room GetRoomByAddressAndRoomName(string address, string roomName)
        {
            // Looks only at the given address, unlike GetRoomByName, which first resolves the
            // address from the room.
            var connector = GetConnectorByAddress(address);
            return connector?.GetRoomByName(roomName);
        }

        private Room GetRoomByName(string roomName)
        {
            var connector = GetConnectorByRoomName(roomName);
            return connector?.GetRoomByName(roomName);
        }

        public bool HasSfsRoom(string roomName)
        {
            // True only when the room's connector can resolve a Room object. A room that is still
            // queued for joining gives false.
            var room = GetRoomByName(roomName);
            return room != null;
        }

        private WSBaseConnector GetConnectorByAddress(string address)
        {
            // Has the same result as GetConnector(address). A null connector gives null either
            // way.
            return GetConnector(address) == null ? null : GetConnector(address);
        }

        private WSBaseConnector GetConnectorByRoomName(string roomName)
        {
            var address = GetAddressUsingRoomName(roomName);
            // Null or empty addresses return null without touching the connector map.
            return BaseUtils.IsStringNotNullOrEmpty(address) ? GetConnector(address) : null;
        }

        /// <summary>
        /// While removing the room, the number of rooms for the address is checked. It is used to
        /// determine whether to remove the connector or not. When there are rooms remaining for the
        /// address, connector shouldn't be removed.
        /// </summary>
        private bool AreMoreRoomsPresentWithSameAddress(ConnectionParams connectionParams, bool isTourney = false)
        {
            lock (_podLockForConnectedAddressRoomMap)
            {
                if (_connectedAddressRoomMap.TryGetValue(connectionParams.Address, out var roomList))
                {
                    // An address whose list exists but is empty holds nothing, so the connector
                    // can be removed.
                    if (roomList.Count < 1)
                    {
                        return false;
                    }

                    if (roomList.Count == 1)
                    {
                        /*If only tournament room present in the list*/
                        if (isTourney)
                        {
                            return roomList[0] == "Lobby";
                        }

                        /*If only lobby room present in the list*/
                        return roomList[0] != "Lobby";
                    }

                    return true;
                }
            }

            return false;
        }

        public void JoinRoom(ConnectionParams connectionParams,
            CallbackDelegate.RoomJoinCallback roomJoinCallback = null)
        {
            var connector = GetConnector(connectionParams.Address);

            // If the address has no connector, the join is skipped silently. Callers are expected
            // to have run CreateConnector for the address first.
            connector?.JoinRoom(connectionParams, roomJoinCallback);
        }

        public void LeaveRoom(string roomName)
        {
            // Does nothing when the room cannot be resolved to a connector.
            GetConnectorByRoomName(roomName)?.LeaveRoom(roomName);
        }

        public User GetSfsUser(string roomName, string userName)
        {
            return GetConnectorByRoomName(roomName)?.GetSfsUser(userName);
        }

        public Room GetSfsRoom(string roomName)
        {
            return GetConnectorByRoomName(roomName)?.GetSfsRoom(roomName);
        }

        public RoomVariable GetRoomVariable(string roomName, string variableName)
        {
            var room = GetSfsRoom(roomName);
            return room?.GetVariable(variableName);
        }

        public UserVariable GetUserVariable(User user, string variableName)
        {
            // user must not be null. GetUserVariableUsingRoomNameAndUsername checks for null
            // before calling this.
            return user.GetVariable(variableName);
        }

        public UserVariable GetUserVariableUsingRoomNameAndUsername(string roomName, string userName,
            string variableName)
        {
            var user = GetSfsUser(roomName, userName);
            return user == null ? null : GetUserVariable(user, variableName);
        }

        public static void UpdateFirebaseToken(string firebaseToken)
        {
            SeldeFen.Instance.Log("UpdateFirebaseToken called from WSConnector");
            // Subscribers are notified first, then the token is handed to WSBaseConnector for
            // later connections.
            OnFirebaseTokenChange?.Invoke(firebaseToken);
            WSBaseConnector.UpdateFirebaseToken(firebaseToken);
        }

        public static string GetFirebaseToken()
        {
            return WSBaseConnector.GetFirebaseToken();
        }

        public static string GetSessionId()
        {
            return WSBaseConnector.GetSessionId();
        }

        public static string GetUserName()
        {
            return WSBaseConnector.GetUserName();
        }

        public static bool AddToAddressesFailedAfterAuthRetry(string address)
        {
            lock (_failedAddressesLock)
            {
                // TryAdd returns true only the first time an address is added, which
                // RefetchAuthToken uses to trigger the refetch at most once per batch.
                return AddressesFailedAfterAuthRetry.TryAdd(address, false);
            }
        }

        public void RefetchAuthToken(ConnectionParams connectionParams)
        {
            lock (_podLockForRefetchToken)
            {
                // A refetch runs only for the first address added since the last clear. Example: A
                // is added and the count becomes 1, so a refetch runs. Then B is added and the
                // count becomes 2, so no refetch. A second call for A fails TryAdd, so nothing
                // happens.
                if (AddToAddressesFailedAfterAuthRetry(connectionParams.Address) && GetAddressesFailedAfterAuthRetry() == 1)
                {
                    // _podLockForRefetchToken makes the add and the count check one step, so two
                    // addresses failing at the same time cannot both see a count of 1.
                    PelleMexApplication.Instance.RefetchFirebaseTokenAction();
                }
            }
        }

        public static int GetAddressesFailedAfterAuthRetry()
        {
            lock (_failedAddressesLock)
            {
                return AddressesFailedAfterAuthRetry.Count;
            }
        }

        public static void RemoveFromAddressesFailedAfterAuthRetry(string address)
        {
            lock (_failedAddressesLock)
            {
                AddressesFailedAfterAuthRetry.Remove(address);
            }
        }

        public void LogConnectionStatus()
        {
            try
            {
                // Only writes to the log. Any exception while building the strings is caught and
                // ignored, so callers never see it.
                SeldeFen.Instance.Log("Address and Connected Rooms -> " +
                                      BaseUtils.ConvertToString(_connectedAddressRoomMap));
                var connectorMapStr = new Dictionary<string, bool?>();
                // Reads each key back with TryGetValue. A connector with no value is logged with a
                // null status.
                foreach (var key in _connectorMap.Keys)
                {
                    _connectorMap.TryGetValue(key, out var sfsBaseConnector);
                    var isConnected = sfsBaseConnector?.IsConnectorConnected();
                    connectorMapStr.Add(key, isConnected);
                }

                SeldeFen.Instance.Log("Address Connection Status->" + BaseUtils.ConvertToString(connectorMapStr));
            }
            catch (Exception)
            {
            }
        }

        public void JoinAllFailedAddresses()
        {
            // The set is copied to a list, so iterating over it is unaffected by any change made
            // during the loop.
            lock (_failedAddressesLock)
            {
                // Iterate over a copy of the addresses that need to be re-joined
                foreach (var serverAddressPair in AddressesFailedAfterAuthRetry.ToList())
                {
                    var connector = GetConnector(serverAddressPair.Key);
                    if (connector == null)
                    {
                        // Addresses with no connector are skipped; the Clear below still runs.
                        continue;
                    }

                    if (connector.GetType() != typeof(SfsBaseConnector))
                    {
                        continue;
                    }

                    // Only the first queued room whose address matches triggers a retry. For an
                    // existing SfsBaseConnector, RetryConnection just calls InitSfs, which covers
                    // every room queued on that connector.
                    foreach (var roomToJoin in ((SfsBaseConnector)connector)
                                 .GetRoomsToJoin().Where(roomToJoin =>
                                     roomToJoin.Value.Address == serverAddressPair.Key))
                    {
                        RetryConnection(new ConnectionParams(serverAddressPair.Key, roomToJoin.Key));
                        break;
                    }
                }
            }

            lock (_failedAddressesLock)
            {
                // The set is cleared after the loop whether or not each address was retried. The
                // next auth failure then counts as the first again and can trigger a new token
                // refetch.
                AddressesFailedAfterAuthRetry.Clear();
            }
        }

        /// <summary>
        /// This function is to handle the case where set of difference rooms are in same address
        /// When fallback server is connected, we need to check whether other rooms are also
        /// in the same address. If yes, we don't need to join them separately, because fallback
        /// server resides in same address as other rooms
        /// </summary>
        public bool AreRoomsOpenForReconnection(string address)
        {
            lock (_podLockForConnectedAddressRoomMap)
            {
                // The result is true if the address has any room other than a lone Lobby. Example:
                // ["Lobby"] gives false and ["Lobby","T1"] gives true. An address that is missing
                // or has an empty list gives false.
                if (_connectedAddressRoomMap.TryGetValue(address, out var roomList))
                {
                    if (roomList.Count < 1)
                    {
                        return false;
                    }

                    if (roomList.Count == 1)
                    {
                        if (roomList[0] == "Lobby")
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        public void AddRoomsForReconnection(string address)
        {
            var sfsBaseConnector = GetConnector(address);
            if (sfsBaseConnector == null)
            {
                return;
            }

            // The list is copied under the lock, so the rooms can be queued after the lock is
            // released without the map entry changing underneath.
            List<string> rooms = null;
            lock (_podLockForConnectedAddressRoomMap)
            {
                _connectedAddressRoomMap.TryGetValue(address, out rooms);
                rooms = rooms != null ? new List<string>(rooms) : null;
            }

            // Every confirmed room goes back into the connector's join queue, so the next
            // successful login rejoins them.
            rooms?.ForEach(roomName => ((SfsBaseConnector)sfsBaseConnector).AddToAddressAndRoomJoiningMaps(new ConnectionParams(address, roomName)));
            // The address entry is dropped only after the rooms are copied. Rooms reappear in the
            // confirmed map when AddRoom runs after each rejoin.
            RemoveAddressFromConnectedAddressMap(address);
        }

        private void RemoveAddressFromConnectedAddressMap(string address)
        {
            lock (_podLockForConnectedAddressRoomMap)
            {
                _connectedAddressRoomMap.Remove(address);
            }
        }

        public void SetUserList(string roomName, List<UserSeatBean> users)
        {
            lock (_podLockForUserList)
            {
                _userList.TryGetValue(roomName, out var userList);
                // Only the first list per room is kept. Later calls for a room that already has a
                // list do nothing.
                if (userList == null)
                {
                    _userList.TryAdd(roomName, users);
                }
            }
        }

        public UserSeatBean GetLocalUser(string roomName, string username)
        {
            lock (_podLockForUserList)
            {
                _userList.TryGetValue(roomName, out var userList);
                // Returns the first seat whose userName matches exactly. An unknown room or user
                // gives null.
                return userList?.FirstOrDefault(user => user.userName == username);
            }
        }

        public void InitiateNetworkMonitor()
        {
            lock (_networkMonitorLock)
            {
                // Calling this again is harmless. It subscribes only once while a monitor is held.
                if (networkMonitor != null)
                {
                    return;
                }
                SeldeFen.Instance.LogWithFunctionName("InitiateNetworkMonitor");
                networkMonitor = NetworkMonitor.Instance;
                // If NetworkMonitor.Instance is null, the field stays null, so a later call will
                // try again.
                if (networkMonitor != null)
                {
                    networkMonitor.NetworkStatusChanged += OnNetworkChange;
                }
            }
        }
        
        public void DestroyNetworkMonitor()
        {
            lock (_networkMonitorLock)
            {
                if (networkMonitor == null)
                {
                    return;
                }
                networkMonitor.NetworkStatusChanged -= OnNetworkChange;
                networkMonitor.Dispose();
                // Setting the field to null lets a later InitiateNetworkMonitor take a monitor and
                // subscribe again.
                networkMonitor = null;
            }
        }

        private void OnNetworkChange(object sender, NetworkStatusEventArgs e)
        {
            SeldeFen.Instance.LogWithFunctionName("Connected - " + e.IsConnected);
            // The connector-map lock is held while each connector handles the change, so
            // connectors cannot be added or removed mid-loop.
            lock (_connectorMapLock)
            {
                foreach (var (key, value) in _connectorMap)
                {
                    ((SfsBaseConnector)value).HandleNetworkChange(e.IsConnected);
                }
            }
        }

        public List<AddressConnectionStatus> GetCurrentNetworkStats()
        {
            var networkStatusList = new List<AddressConnectionStatus>();
            try
            {
                // Each address produces one entry. Rooms confirmed for the address are listed as
                // "Connected", followed by rooms in the connector's join queue.
                foreach (var (serverAddress, connector) in _connectorMap)
                {
                    if (serverAddress == null)
                        continue;

                    var addressConnectionStatus = new AddressConnectionStatus(connector)
                    {
                        IsConnected = connector.IsConnectorConnected(),
                        IsConnectionInProgress = connector.IsConnectionInProgress(),
                        IsLoginInProgress = connector.IsLoginInProgress()
                    };

                    _connectedAddressRoomMap.TryGetValue(serverAddress, out var connectedRooms);
                    if (connectedRooms != null && connectedRooms.Count > 0)
                    {
                        foreach (var roomName in connectedRooms)
                        {
                            var roomConnectionStatus = new RoomConnectionStatus(roomName, "Connected");
                            addressConnectionStatus.RoomConnectionStatusList.Add(roomConnectionStatus);
                        }
                    }

                    // Queued rooms are reported as "InProgress" when a join request is active and
                    // "InQueue" while they are still waiting.
                    var roomsToJoin = ((SfsBaseConnector)connector).GetRoomsToJoin();
                    if (roomsToJoin != null && roomsToJoin.Count > 0)
                    {
                        foreach (var (roomName, joinRoomParam) in roomsToJoin)
                        {
                            var joinState = joinRoomParam.IsRoomJoinInProgress ? "InProgress" : "InQueue";

                            var roomConnectionStatus = new RoomConnectionStatus(roomName, joinState);
                            addressConnectionStatus.RoomConnectionStatusList.Add(roomConnectionStatus);
                        }
                    }

                    networkStatusList.Add(addressConnectionStatus);
                }

                return networkStatusList;
            }
            catch (Exception e)
            {
                // On an exception the error is logged, and the entries already built are returned
                // instead of an empty list.
                SeldeFen.Instance.Error(e);
                return networkStatusList;
            }
        }
    }
}
