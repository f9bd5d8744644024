/*
 * Runs one named-pipe server per open table and relays messages between each table's pipe client,
 * the game-server connector inherited from the base class, and the lobby pipe. Pipe servers live
 * in a room-name-keyed dictionary guarded by one lock. Pipe events enter through
 * HandlePipeConnectionCallback, and server extension responses enter through
 * HandleExtensionResponse, which routes each command to the table pipe, the lobby or both. Lobby
 * requests arrive through ProcessExtensionRequestReceivedFromLobby, which drives dealer-chat and
 * table-chat attachment. Table chat also shares a timer that polls spectators. The credentials
 * stored by OpenTable must be in place before a table reports table_initialized, because that
 * event builds its connector from them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PBBridge.Diagnostics;
using Newtonsoft.Json;
using NorneVel.Models;
using NorneVel.TourneyLobbyEvents.Model;
using NorneVel.TableEvents.Enums;
using NorneVel.TableEvents.Model;
using NorneVel.Utils;
using PelleMex;
using PelleMex.Utils;
using PBNamedPipe;
using PBNamedPipe.H.Pipes;
using PBNamedPipe.H.Pipes.Args;
using PBNamedPipe.Model;
using Sentry;
using Sfs2X.Core;
using NorneVel;
using PBNamedPipe.H.Pipes.Messaging;
using PelleMex.EventService;
using Sfs2X;
using Sfs2X.Entities.Variables;
using PBBridge.TableLayout;
using PBBridge.MainLobby;
using PBBridge.TourneyLobby;
using PBBridge.TableChat;
using PBBridge.TableChat.Models;
using Sfs2X.Util;

namespace PBBridge
{
    /// <summary>
    /// Process-wide singleton that owns every table pipe; callers reach it through Instance,
    /// because the constructor is private.
    /// </summary>
    public class TableManager : BaseTableManager
    {
        /// <summary>
        /// With its default mode, Lazy runs the factory once even when several threads read
        /// Instance before it exists.
        /// </summary>
        private static readonly Lazy<TableManager> SingleInstance = new(() => new TableManager());

        // ReSharper disable once IdentifierTypo
        private static string _userName = "";
        /// <summary>
        /// Together with _userName above, these hold the credentials from the most recent OpenTable
        /// call. They are static and shared by all tables, so a later OpenTable with other values
        /// replaces what every table uses on its next table_initialized event.
        /// </summary>
        private static string _firebaseToken = "";
        private static string _sessionId = "";

        /// <summary>
        /// Keyed by room name, never by pipe name; a retried pipe such as "123456_T1" is still
        /// stored under "T1". Every read and write holds _roomPipeManagerMapLock, and code that
        /// iterates copies the keys or values under the lock first.
        /// </summary>
        private readonly Dictionary<string, BasePipeManager> _roomPipeManagerMap;
        private readonly object _roomPipeManagerMapLock;

        /// <summary>
        /// Only one room at a time can be the dealer-chat room; an empty string means none is
        /// attached. Several handlers compare a room name against it to decide whether a command
        /// also goes to the lobby.
        /// </summary>
        private static string _dealerChatRoomName = "";
        /// <summary>
        /// Null whenever no polling is running; created and disposed only while SpectatorPollLock
        /// is held.
        /// </summary>
        private static Timer _spectatorPollTimer;
        private static readonly object SpectatorPollLock = new();
        /// <summary>
        /// Used both as the first due time and as the period, so the first tick comes 20 seconds
        /// after polling starts.
        /// </summary>
        private static readonly TimeSpan SpectatorPollInterval = TimeSpan.FromSeconds(20);
        /// <summary>
        /// Delay before the user theme settings are read after game.game_alldata arrives.
        /// </summary>
        private const int SettingsInitializationDelayMs = 200;
        /// <summary>
        /// How long a table whose pipe client disconnected is kept before it is quit as orphaned:
        /// 10 seconds.
        /// </summary>
        private const int OrphanedTableGraceMs = 10000;

        private TableManager()
        {
            _roomPipeManagerMap = [];
            _roomPipeManagerMapLock = new object();
        }

        public static TableManager Instance => SingleInstance.Value;

        /// <summary>
        /// Stores the credentials first and then starts the pipe server without awaiting it. The
        /// method therefore returns before the server is up, and the later "started" callback
        /// reports the pipe to the lobby. The room name doubles as the initial pipe name.
        /// </summary>
        public void OpenTable(string username, string fbToken, string sessionId, string serverAddress, string roomName, bool isSuspectedFraud, int tableSize, string theme, int lobbyId, bool isStateBanned, int startTime, int endTime)
        {
            var connectionParams = new ConnectionParams(serverAddress, roomName);
            var tableOpenParams = new TableOpenParams(serverAddress, roomName, isSuspectedFraud, tableSize, theme, lobbyId, isStateBanned, startTime, endTime);
            _userName = username;
            _firebaseToken = fbToken;
            _sessionId = sessionId;
            _ = CreatePipeServerForTable(connectionParams, connectionParams.RoomName, tableOpenParams);
        }

        /// <summary>
        /// Creates one tourney lobby connector, on room "Lobby", for each tourney address. It then
        /// opens the table with fixed defaults: not flagged for fraud, table size 6, theme
        /// "default", lobby id 0, not state banned, and start and end times 0.
        /// </summary>
        public void OpenTableFromUnity(string username, string fbToken, string sessionId, string serverAddress, string roomName, string mainLobbyServerIp, string[] tourneyServerIps)
        {
            foreach (var tourneyServerIp in tourneyServerIps)
            {
                TourneyLobbyManager.Instance.CreateConnector(username, fbToken, sessionId, new ConnectionParams(tourneyServerIp, "Lobby"));
            }

            OpenTable(username, fbToken, sessionId, serverAddress, roomName, false, 6, "default", 0, false, 0, 0);
        }
        
        /// <summary>
        /// Has three outcomes, shown here for previous "A" and new "B". If the names are empty or
        /// equal, it only logs. If B already has a pipe, A's table is told to close and nothing
        /// moves. Otherwise A's pipe manager is moved to key B and both the lobby and the table are
        /// told to switch. Because the method is async void, callers cannot await it.
        /// </summary>
        public async void ReplaceTable(string previousRoomName, string newRoomName, string serverAddress)
        {
            if (!previousRoomName.IsStringNotNullOrEmpty() || !newRoomName.IsStringNotNullOrEmpty() || previousRoomName == newRoomName)
            {
                SeldeFen.Instance.LogWithFunctionName($"Switch to same table, previousRoomName:{previousRoomName}, newRoomName:{newRoomName}");
                return;
            }
            
            // B already has its own table, so the existing A table is closed instead of being
            // re-keyed onto B.
            if (GetPipeManager(newRoomName) != null && previousRoomName != newRoomName)
            {
                var data = new Dictionary<string, object>
                {
                    { "event_type", "close_table" }
                };

                SendMessageToPipe("received_from_bridge", previousRoomName, data);
                return;
            }

            // When the previous room has no pipe manager, the method ends without sending
            // anything.
            var pipeManager = GetPipeManager(previousRoomName);
            if (pipeManager != null)
            {
                // Renaming the tracker entry keeps the room's activity state attached to the same
                // table under its new name.
                TableActivityTracker.Rename(previousRoomName, newRoomName);
                var connectionParams = new ConnectionParams(serverAddress, newRoomName);
                // The new key is added, the connection params are updated and the old key is
                // removed under a single lock. GetPipeManager therefore never sees both keys or
                // neither key.
                lock (_roomPipeManagerMapLock)
                {
                    _roomPipeManagerMap[newRoomName] = pipeManager;
                    pipeManager.SetConnectionParams(connectionParams);
                    _roomPipeManagerMap.Remove(previousRoomName);
                }
                // The third argument is true, the same position QuitTable fills with its
                // isSwitchTable flag.
                WSConnectionManager.Instance.RemoveRoom(previousRoomName, false, true);
                
                var data = new Dictionary<string, object>
                {
                    { "event_type", "switch_table" },
                    { "data", new Dictionary<string, object>{ {"room_name", newRoomName}, {"server_address", serverAddress}, {"previous_room_name", previousRoomName} } }
                };
            
                // The same switch payload goes to the lobby as "receive_from_bridge" and to the
                // table, now keyed by the new room, as "received_from_bridge".
                LobbyPipeManager.Instance.SendMessageToPipe("receive_from_bridge", data);
                SendMessageToPipe("received_from_bridge", newRoomName, data);
            }
        }

        /// <summary>
        /// Any existing manager for the room is stopped and removed first, and that step is
        /// awaited. The new manager is then put into the map before InitServer runs, so that the
        /// "started" callback can find it through GetPipeManager. The pipe name may differ from the
        /// room name when a busy pipe is retried, but the map key is always the room name.
        /// </summary>
        private async Task<BasePipeManager> CreatePipeServerForTable(ConnectionParams connectionParams, string pipeName, TableOpenParams tableOpenParams)
        {
            await RemovePipeMangerAndStopServer(connectionParams.RoomName);
            var pipeManager = new BasePipeManager();
            lock (_roomPipeManagerMapLock)
            {
                _roomPipeManagerMap[connectionParams.RoomName] = pipeManager;
            }
            pipeManager.SetTableOpenParams(tableOpenParams);
            pipeManager.InitServer(connectionParams, HandlePipeConnectionCallback, pipeName);
            return pipeManager;
        }

        /// <summary>
        /// Errors are handled first and stop all further processing. Only the "All pipe instances
        /// are busy" error triggers recovery; any other error only leaves a Sentry breadcrumb.
        /// Without an error, the callback is dispatched by messageType, and unlisted types are
        /// ignored.
        /// </summary>
        private void HandlePipeConnectionCallback(ConnectionParams connectionParams, string messageType, ConnectionEventArgs<PipeMessage> args, ConnectionMessageEventArgs<PipeMessage> messageArg, string errorMessage)
        {
            var error = BasePipeManager.GetError(messageType, errorMessage);

            if (error.IsStringNotNullOrEmpty())
            {
                SentrySdk.AddBreadcrumb(
                    message: "Pipe error occurred - " + error,
                    category: "TableManager.HandlePipeConnectionCallback",
                    type: "pipe-error",
                    data: new Dictionary<string, string>
                    {
                        { "connectionParams", connectionParams.ToString() },
                        { "errorMessage", errorMessage ?? "No error message provided" }
                    });
                
                // Recovery retries the same room under a fresh pipe name. For example, room "T1"
                // at a millisecond timestamp ending in 123456 gets pipe "123456_T1".
                // CreatePipeServerForTable then stops the old manager and replaces it, reusing the
                // old manager's TableOpenParams object.
                if (error.Contains("All pipe instances are busy"))
                {
                    var newPipeName = $"{GenerateSixDigitCodeFromTimestamp()}_{connectionParams.RoomName}";
                    SeldeFen.Instance.LogWithFunctionName($"Pipe instance is busy, creating new pipe: {newPipeName}");
                    SentrySdk.AddBreadcrumb(
                        message: "Creating new pipe due to busy instance - " + newPipeName,
                        category: "TableManager.HandlePipeConnectionCallback",
                        type: "pipe-creation",
                        data: new Dictionary<string, string>
                        {
                            { "newPipeName", newPipeName },
                            { "connectionParams", connectionParams.ToString() }
                        });
                    var oldPipeManager = GetPipeManager(connectionParams.RoomName);
                    if (oldPipeManager != null)
                    {
                        var tableOpenParams = oldPipeManager.GetTableOpenParams();
                        _ = CreatePipeServerForTable(connectionParams, newPipeName, tableOpenParams);
                    }
                    else
                    {
                        // Without an old manager there are no TableOpenParams to reuse, so no
                        // retry is made and the error is reported instead.
                        SeldeFen.Instance.ErrorWithFunctionName(new Exception($"Pipe manager is null for: {connectionParams}"), true);
                    }
                }
                
                return;
            }

            switch (messageType)
            {
                case "started":
                    OnServerStarted(connectionParams);
                    break;
                case "message_received":
                    // When messageArg is null, a null message is passed on; OnPipeMessageReceived
                    // only logs it and returns.
                    OnPipeMessageReceived(connectionParams, messageArg?.Message);
                    break;
                case "exception_occurred_on_message":
                    PipeLogger.Instance.LogWithFunctionName($"{messageType} - {connectionParams} - {errorMessage}");
                    break;
                case "connected":
                    OnClientConnected(connectionParams);
                    break;
                case "disconnected":
                    OnClientDisconnected(connectionParams);
                    break;
            }
        }

        /// <summary>
        /// Returns null when the room has no pipe, because TryGetValue leaves the out value at its
        /// default.
        /// </summary>
        private BasePipeManager GetPipeManager(string roomName)
        {
            lock (_roomPipeManagerMapLock)
            {
                _roomPipeManagerMap.TryGetValue(roomName, out var pipeManager);
                return pipeManager;
            }
        }

        /// <summary>
        /// The server is stopped before the key is removed. If StopServer throws, the catch logs
        /// the exception and the entry stays in the map, because the removal is skipped. A missing
        /// room ends the method without doing anything.
        /// </summary>
        private async Task RemovePipeMangerAndStopServer(string roomName)
        {
            try
            {
                var pipeManager = GetPipeManager(roomName);
                if (pipeManager == null)
                {
                    return;
                }
                PipeLogger.Instance.LogWithFunctionName($"Pipe Server For Table - {roomName}");
                await pipeManager.StopServer();
                lock (_roomPipeManagerMapLock)
                {
                    _roomPipeManagerMap.Remove(roomName);
                }
            }
            catch (Exception e)
            {
                PipeLogger.Instance.ErrorWithFunctionName(e);
            }
        }

        private void OnPipeMessageReceived(ConnectionParams connectionParams, PipeMessage message)
        {
            PipeLogger.Instance.Log(message?.ToString());
            if (message == null)
            {
                return;
            }
            // Message.Data is cast directly to Dictionary<string, object> in the branches below. A
            // null Data stays null through the cast, while a payload of another type throws
            // InvalidCastException out of this handler.
            switch (message.EventName)
            {
                case "send_extension_event_to_connector":
                    var requestId = message.RequestId;
                    // These three seat requests mark the room as having a request in flight. The
                    // tracker's returned state is forwarded to the lobby only when it is non-null.
                    // The request itself is still forwarded to the connector further down.
                    if (requestId == "game.waiting_list" || requestId == "game.reserve_Seat" || requestId == "game.take_Seat")
                    {
                        var seatingState = TableActivityTracker.MarkRequestInFlight(connectionParams.RoomName);
                        if (seatingState != null)
                        {
                            SendTableActivityStateToLobby(connectionParams.RoomName, seatingState);
                        }
                    }
                    // A join_similar_table request waits until the main lobby connection completes
                    // before it goes to the connector. Every other request id is forwarded
                    // immediately.
                    if (message.RequestId == "game.join_similar_table")
                    {
                        _ = SendEventAfterMainLobbyConnect(connectionParams.RoomName, message.RequestId, (Dictionary<string, object>)message.Data);
                        break;
                    }
                    SendExtensionMessageToConnector(connectionParams.RoomName, message.RequestId, (Dictionary<string, object>)message.Data);
                    break;
                case "send_to_lobby":
                    SendMessageToLobby("receive_from_table", (Dictionary<string, object>)message.Data);
                    break;
                case "send_to_bridge":
                    // Both the "event_type" and the "data" entries must be present. "data" is cast
                    // to string, so the table has to send it as text, for example serialized JSON,
                    // rather than as a nested object.
                    if ((Dictionary<string, object>)message.Data == null)
                    {
                        break;
                    }
                    ((Dictionary<string, object>)message.Data).TryGetValue("event_type", out var eventType);
                    ((Dictionary<string, object>)message.Data).TryGetValue("data", out var pipeData);
                    if (eventType == null || pipeData == null)
                    {
                        break;
                    }
                    HandleEventsReceivedForBridge(connectionParams, (string)eventType, (string)pipeData);
                    break;
                default:
                    PipeLogger.Instance.Log("Unknown event received");
                    break;
            }
        }

        /// <summary>
        /// When ConnectAsync throws, the exception is logged and the request is dropped without
        /// being forwarded.
        /// </summary>
        private async Task SendEventAfterMainLobbyConnect(string roomName, string requestId, Dictionary<string, object> data)
        {
            try
            {
                await MainLobbyManager.Instance.ConnectAsync();
                SendExtensionMessageToConnector(roomName, requestId, data);
            }
            catch (Exception e)
            {
                SeldeFen.Instance.ErrorWithFunctionName(e);
            }
        }

        /// <summary>
        /// Commands that a table sends to the bridge itself, each carrying its data as a string.
        /// </summary>
        private void HandleEventsReceivedForBridge(ConnectionParams connectionParams, string eventType, string data)
        {
            switch (eventType)
            {
                case "table_initialized":
                    // Builds the game-server connector for this table from the shared static
                    // credentials, so OpenTable must already have run.
                    CreateConnector(_userName, _firebaseToken, _sessionId, connectionParams);
                    break;

                case "quit_table":
                    _ = QuitTable(connectionParams.RoomName);
                    break;

                case "table_layout":
                    // A null data string becomes empty before conversion. A null result means no
                    // layout request is made.
                    var requestData = BaseUtils.ConvertToClassType<TableLayoutRequest>(data ?? "");
                    if (requestData == null)
                    {
                        break;
                    }
                    TableLayoutManager.LayoutTable(requestData);
                    break;

                case "get_table_position":
                    var tablePosition = BaseUtils.ConvertToClassType<TablePosition>(data ?? "");
                    if (tablePosition == null)
                    {
                        break;
                    }
                    TableLayoutManager.TablePositionReceived(tablePosition);
                    break;

                case "tourney_prize_list":
                    SendTourneyPrizeList(connectionParams.RoomName);
                    break;
                
                case "tourney_rank_list":
                    SendTourneyRankList(connectionParams.RoomName);
                    break;
                
                case "tourney_dynamic_lobby_data":
                    SendTourneyDynamicLobbyData(connectionParams.RoomName);
                    break;

                case "game_room_properties":
                    SendGameRoomPropertiesToTable(connectionParams.RoomName);
                    break;

                case "rechecking_fraud":
                    PBBridgeApplication.CheckFraudActivity("processInfo");
                    break;

                case "update_chat_settings":
                    var chatSettings = new Dictionary<string, object>
                    {
                        { "event_type", "update_chat_settings" }
                    };
                    // A settings change reported by one table is rebroadcast to every table pipe,
                    // the sender included, with no data attached.
                    SendMessageToAllTablePipes("received_from_bridge", chatSettings);
                    break;

                default:
                    PipeLogger.Instance.Log("Unknown event received");
                    PipeLogger.Instance.LogWithFunctionName($"Unknown event received: {eventType}");
                    break;
            }
        }

        /// <summary>
        /// Writes the actual pipe name into the TableOpenParams object held by the manager, then
        /// sends those params to the lobby as a serialized string. An empty pipe name is reported
        /// as an error, but the params are still sent.
        /// </summary>
        private void OnServerStarted(ConnectionParams connectionParams)
        {
            var pipeManager = GetPipeManager(connectionParams.RoomName);
            if (pipeManager != null)
            {
                var pipeName = pipeManager.GetPipeName();
                var tableOpenParams = pipeManager.GetTableOpenParams();
                tableOpenParams.PipeName = pipeName;
                if (string.IsNullOrEmpty(pipeName))
                {
                    SeldeFen.Instance.ErrorWithFunctionName(new Exception($"Pipe name is null or empty for: {connectionParams}"), true);
                }
                var data = new Dictionary<string, object>
                {
                    { "event_type", "table_pipe_server_started" },
                    { "data", BaseUtils.ConvertToString(tableOpenParams) }
                };

                SendMessageToLobby("receive_from_bridge", data);
            }
            else
            {
                SeldeFen.Instance.ErrorWithFunctionName(new Exception($"Pipe manager is null for: {connectionParams}"));
            }
        }

        private void OnClientConnected(ConnectionParams connectionParams)
        {
            var pipeManager = GetPipeManager(connectionParams.RoomName);
            if (pipeManager != null)
            {
                // This flag is what GetOpenTableCount counts and what the orphan check reads.
                pipeManager.SetClientConnected(true);
            }
            else
            {
                PipeLogger.Instance.Error($"OnClientConnected - Pipe manager is null for: {connectionParams}");
            }
        }

        /// <summary>
        /// Unknown rooms are ignored. Otherwise the client is marked as gone and the grace check
        /// starts without being awaited.
        /// </summary>
        private void OnClientDisconnected(ConnectionParams connectionParams)
        {
            var pipeManager = GetPipeManager(connectionParams.RoomName);
            if (pipeManager == null)
            {
                return;
            }

            pipeManager.SetClientConnected(false);
            _ = QuitOrphanedTableAfterGrace(connectionParams.RoomName, pipeManager);
        }

        /// <summary>
        /// After the 10-second grace period, the table is quit only if this exact manager is still
        /// mapped to the room and its client has not come back. A client that drops at 0 s and
        /// reconnects at 4 s leaves nothing to do. The same holds if the room was quit, reopened,
        /// retried on a new pipe or renamed by ReplaceTable in the meantime, because any of these
        /// changes what GetPipeManager returns.
        /// </summary>
        private async Task QuitOrphanedTableAfterGrace(string roomName, BasePipeManager pipeManager)
        {
            try
            {
                await Task.Delay(OrphanedTableGraceMs);
                if (!ReferenceEquals(GetPipeManager(roomName), pipeManager) || pipeManager.IsClientConnected())
                {
                    return;
                }
                SeldeFen.Instance.LogWithFunctionName($"Table client gone without quit_table, cleaning up - {roomName}", nameof(QuitOrphanedTableAfterGrace), true);
                // Cleanup without logging out, and not treated as a table switch.
                await QuitTable(roomName, false, false);
            }
            catch (Exception e)
            {
                SeldeFen.Instance.ErrorWithFunctionName(e);
            }
        }

        /// <summary>
        /// When no pipe exists for the room, the message is dropped without any error.
        /// </summary>
        public void SendMessageToPipe(string eventName, string roomName, Dictionary<string, object> data)
        {
            var pipeManager = GetPipeManager(roomName);
            pipeManager?.SendMessageToPipe(eventName, data);
        }

        /// <summary>
        /// The managers are copied under the lock and the sends happen outside it, so a slow pipe
        /// does not hold the map lock. The data defaults to null.
        /// </summary>
        public void SendMessageToAllTablePipes(string eventName, Dictionary<string, object> data = null)
        {
            List<BasePipeManager> pipeManagers;
            lock (_roomPipeManagerMapLock)
            {
                pipeManagers = _roomPipeManagerMap.Values.ToList();
            }
            foreach (var pipeManager in pipeManagers)
            {
                pipeManager.SendMessageToPipe(eventName, data);
            }
        }

        protected override void OnLoginSuccess(ConnectionParams connectionParams, BaseEvent evt)
        {
            //Ignore no need to process
        }

        /// <summary>
        /// If the room is not yet known as a tourney table, the server is asked for
        /// tournamentgame.tour_lobby_info. That response is handled in HandleExtensionResponse,
        /// which registers the table when a configId is present. Known tourney tables are
        /// registered directly, using a TCP address derived from the lobby address.
        /// </summary>
        protected override void OnRoomJoin(ConnectionParams connectionParams, BaseEvent evt)
        {
            var tourneyDetails = TourneyLobbyManager.GetTournamentLobbyDetails(connectionParams.RoomName);
            if (tourneyDetails == null)
            {
                SendExtensionMessageToConnector<object>(connectionParams.RoomName, "tournamentgame.tour_lobby_info", null);
                return;
            }
            var tourneyTcpAddress = BaseUtils.GetTcpAddress(tourneyDetails.tourLobbyAddress);
            SentrySdk.AddBreadcrumb(message:"Tournament lobby address full -" + tourneyDetails.tourLobbyAddress + "tourneyTcpAddress - " + tourneyTcpAddress, category:"TableManager.OnRoomJoin", type:"json-decode");
            TourneyLobbyManager.Instance.AddTable(tourneyDetails.tourLobbyName, tourneyTcpAddress, connectionParams);
        }

        /// <summary>
        /// For a non-tourney room nothing happens. Otherwise the request goes to the tourney lobby
        /// manager by lobby name, and nothing is sent to the table from here. The two methods below
        /// follow the same pattern.
        /// </summary>
        private void SendTourneyPrizeList(string roomName)
        {
            var tourneyDetails = TourneyLobbyManager.GetTournamentLobbyDetails(roomName);
            if (tourneyDetails == null)
            {
                return;
            }
            TourneyLobbyManager.Instance.GetPrizeList(tourneyDetails.tourLobbyName);
        }

        private void SendTourneyRankList(string roomName)
        {
            var tourneyDetails = TourneyLobbyManager.GetTournamentLobbyDetails(roomName);
            if (tourneyDetails == null)
            {
                return;
            }
            TourneyLobbyManager.Instance.GetRankList(tourneyDetails.tourLobbyName);
        }

        private void SendTourneyDynamicLobbyData(string roomName)
        {
            var tourneyDetails = TourneyLobbyManager.GetTournamentLobbyDetails(roomName);
            if (tourneyDetails == null)
            {
                return;
            }
            TourneyLobbyManager.Instance.GetDynamicLobbyData(tourneyDetails.tourLobbyName);
        }

        /// <summary>
        /// Reads the GameRoomProperties room variable and deserializes it with Json.NET. A missing
        /// variable, a parse failure or a null result is logged and ends the method.
        /// </summary>
        private void SendGameRoomPropertiesToTable(string roomName)
        {
            var roomVariable = WSConnectionManager.Instance.GetRoomVariable(roomName, "GameRoomProperties");
            if (roomVariable == null)
            {
                SeldeFen.Instance.LogWithFunctionName($"GameRoomProperties room variable missing for {roomName}");
                return;
            }

            RoomPropertiesBean roomProperties;
            try
            {
                roomProperties = JsonConvert.DeserializeObject<RoomPropertiesBean>(roomVariable.GetStringValue());
            }
            catch (Exception e)
            {
                SeldeFen.Instance.Log($"GameRoomProperties parse failed for {roomName}: {e.Message}");
                SeldeFen.Instance.Error("GameRoomProperties parse failed");
                return;
            }

            if (roomProperties == null)
            {
                SeldeFen.Instance.LogWithFunctionName($"GameRoomProperties deserialized to null for {roomName}");
                return;
            }

            // Copies the flag up from the nested restrictedTableData; when that object is absent,
            // the flag becomes null through the null-conditional access.
            roomProperties.isPasswordProtected = roomProperties.restrictedTableData?.isPasswordProtected;
            var cmdBean = ServerEventTransformer.CreateCmdBean("game.room_properties", roomName, roomProperties);
            if (cmdBean == null)
            {
                return;
            }
            SendCmdMessageToTable(roomName, cmdBean);
        }

        /// <summary>
        /// The sessionExpired flag is passed as the loading status. An expired session sends
        /// loading status true with no retry button; any other login error sends false with a retry
        /// button. The raw error code is cast directly to LoadingErrorCode.
        /// </summary>
        protected override void OnLoginError(ConnectionParams connectionParams, BaseEvent evt)
        {
            var error = SfSUtils.GetErrorMessageFromBaseEvent(evt);
            var code = error.ErrorCode;
            var sessionExpired = false;
            var quitTable = true;

            if (error.IsSessionExpired)
            {
                sessionExpired = true;
                quitTable = false;
            }

            SendLoaderMessageToTable(connectionParams, sessionExpired, error.ErrorMessage, quitTable, (LoadingErrorCode)code);
        }

        /// <summary>
        /// A null code means nothing is sent. Enum.Parse also accepts numeric strings that match no
        /// defined member, so "42" becomes (LoadingErrorCode)42.
        /// </summary>
        protected override void OnRoomJoinError(ConnectionParams connectionParams, string extraMessage, int? errorCode)
        {
            if (errorCode == null)
            {
                return;
            }
            var code = (LoadingErrorCode)Enum.Parse(typeof(LoadingErrorCode), errorCode.ToString() ?? "");
            SendLoaderMessageToTable(connectionParams, true, extraMessage, false, code);
        }

        /// <summary>
        /// Only a disconnection whose reason equals ClientDisconnectionReason.UNKNOWN is reported
        /// to the table, and messageType serves as the error text.
        /// </summary>
        protected override void OnDisconnection(ConnectionParams connectionParams, string messageType, BaseEvent evt)
        {
            if((string)evt.Params["reason"] == ClientDisconnectionReason.UNKNOWN)
            {
                SendLoaderMessageToTable(connectionParams, true, messageType, true, LoadingErrorCode.Disconnection);
            }
        }

        /// <summary>
        /// Does nothing when the event or its lagValue is missing. Convert.ToInt32 rounds
        /// fractional values to the nearest integer, so 125.6 becomes 126.
        /// </summary>
        protected override void SendLagValue(ConnectionParams connectionParams, BaseEvent evt)
        {
            if (evt == null)
            {
                return;
            }
            evt.Params.TryGetValue("lagValue", out var lagValue);
            if (lagValue == null)
            {
                return;
            }
            var bean = new LagValueBean { lagValue = Convert.ToInt32(lagValue) };
            var cmdBean = ServerEventTransformer.CreateCmdBean("server_lag_value", connectionParams.RoomName, bean);

            if (cmdBean != null)
            {
                SendCmdMessageToTable(connectionParams.RoomName, cmdBean);
            }
        }

        protected override void OnServerPing(ConnectionParams connectionParams, int? errorCode)
        {
            // A null errorCode turns into an empty string, which Enum.Parse rejects with an
            // ArgumentException. OnCircuitBreak below parses the same way.
            var code = (LoadingErrorCode)Enum.Parse(typeof(LoadingErrorCode), errorCode.ToString() ?? "");
            SendLoaderMessageToTable(connectionParams, true, null, true, code);
        }

        protected override void OnCircuitBreak(ConnectionParams connectionParams, int? errorCode)
        {
            var code = (LoadingErrorCode)Enum.Parse(typeof(LoadingErrorCode), errorCode.ToString() ?? "");
            SendLoaderMessageToTable(connectionParams, true, null, true, code);
        }

        /// <summary>
        /// An empty error message is replaced with a generic text. The loader command goes to the
        /// table when it is not null, and it also goes to the lobby when this room is the current
        /// dealer-chat room.
        /// </summary>
        private void SendLoaderMessageToTable(ConnectionParams connectionParams, bool loadingStatus, string errorMessage, bool showTryAgain, LoadingErrorCode code)
        {
            if (!errorMessage.IsStringNotNullOrEmpty())
            {
                errorMessage = "Oops! Something seems to be off. Please try again in sometime";
            }
            var cmdBean = LoaderAndErrorHandler.CreateCmdBeanForLoaderEvent(connectionParams.RoomName, loadingStatus, errorMessage, showTryAgain, code);

            if (cmdBean != null)
            {
                SendCmdMessageToTable(connectionParams.RoomName, cmdBean);
            }
            if (_dealerChatRoomName == connectionParams.RoomName)
            {
                SendCmdMessageToLobby(connectionParams.RoomName, cmdBean);
            }
        }

        /// <summary>
        /// Central router for server responses. Every command reaches the table pipe except
        /// game.hand_history, which goes only to the lobby, and game.dealer_chat_action, which goes
        /// to the lobby only for the dealer-chat room. Some commands also feed the chat store.
        /// After the switch, every command is checked for a balance update and passed to the
        /// activity tracker. Any exception is logged and ends processing.
        /// </summary>
        protected override void HandleExtensionResponse(ConnectionParams connectionParams, BaseEvent evt)
        {
            try
            {
                var cmdBean = ServerEventTransformer.TransformToBean(evt);
                
                // A null bean also skips the balance and activity checks below.
                if (cmdBean == null)
                {
                    return;
                }

                // Log all received events for debugging
                SeldeFen.Instance.LogWithFunctionName($"[HandleExtensionResponse] Received extension response - Cmd: {cmdBean.Cmd}, RoomName: {connectionParams.RoomName}");

                switch (cmdBean.Cmd)
                {
                    case "game.hand_history":
                        SendCmdMessageToLobby(connectionParams.RoomName, cmdBean);
                        break;

                    case "game.dealer_chat_action":
                        if (_dealerChatRoomName != connectionParams.RoomName)
                        {
                            break;
                        }
                        SendCmdMessageToLobby(connectionParams.RoomName, cmdBean);
                        break;

                    // The order is: table first, then the lobby when this is the dealer-chat room,
                    // then seeding the chat store, then the delayed theme-settings push.
                    case "game.game_alldata":
                        SendCmdMessageToTable(connectionParams.RoomName, cmdBean);
                        if (_dealerChatRoomName == connectionParams.RoomName)
                        {
                            SendCmdMessageToLobby(connectionParams.RoomName, cmdBean);
                        }
                        SeedChatStoreFromInit(connectionParams.RoomName, cmdBean);
                        SendTableSettingsToLobby(connectionParams.RoomName);
                        break;

                    case "tournamentgame.tour_lobby_info":
                        // A table is registered with its tourney lobby only when configId is
                        // present. The response is forwarded to the table either way.
                        var tourneyData = BaseUtils.ConvertToClassType<TourneyLobbyInfoBean>(cmdBean.BeanData);
                        if (tourneyData != null)
                        {
                            if (tourneyData.configId.HasValue)
                            {
                                TourneyLobbyManager.Instance.AddTable(tourneyData.tournamentLobbyRoomName, BaseUtils.GetTcpAddress(tourneyData.serverAddress), connectionParams);
                                SeldeFen.Instance.Log($"Added tourney table: {connectionParams.RoomName} -> {tourneyData.tournamentLobbyRoomName}");
                            }
                        }
                        SendCmdMessageToTable(connectionParams.RoomName, cmdBean);
                        break;

                    case "game.dealer_cards":
                    case "game.squeeze_offer":
                    case "game.squeeze_reveal":
                        SendCmdMessageToTable(connectionParams.RoomName, cmdBean);
                        //Always check dealer properties
                        SeldeFen.Instance.LogWithFunctionName($"[HandleExtensionResponse] {cmdBean.Cmd} event - RoomName: {connectionParams.RoomName}, DealerChatRoomName: {_dealerChatRoomName}");
                        if (_dealerChatRoomName != connectionParams.RoomName)
                        {
                            break;
                        }
                        SeldeFen.Instance.LogWithFunctionName($"[HandleExtensionResponse] Forwarding {cmdBean.Cmd} to Unity lobby for room: {connectionParams.RoomName}");
                        SendCmdMessageToLobby(connectionParams.RoomName, cmdBean);
                        break;

                    case "game.take_Seat":
                        SendCmdMessageToTable(connectionParams.RoomName, cmdBean);
                        break;

                    // The chat message goes to the table first. It is then stored, and the live
                    // entry is pushed to the lobby if table chat is attached. The emoji and
                    // throwable cases below follow the same pattern.
                    case "game.chating":
                        SendCmdMessageToTable(connectionParams.RoomName, cmdBean);
                        var chat = BaseUtils.SafeConvertToClassType<ChatBean>(cmdBean.BeanData);
                        if (chat == null)
                        {
                            break;
                        }
                        PushChatEntry(connectionParams.RoomName, TableChatStore.AppendChat(connectionParams.RoomName, chat));
                        break;

                    case "game.smily":
                        SendCmdMessageToTable(connectionParams.RoomName, cmdBean);
                        var emoji = BaseUtils.SafeConvertToClassType<EmojiBean>(cmdBean.BeanData);
                        if (emoji == null)
                        {
                            break;
                        }
                        PushChatEntry(connectionParams.RoomName, TableChatStore.AppendEmoji(connectionParams.RoomName, emoji));
                        break;

                    case "game.throw_object":
                        SendCmdMessageToTable(connectionParams.RoomName, cmdBean);
                        var throwable = BaseUtils.SafeConvertToClassType<ThrowableBean>(cmdBean.BeanData);
                        if (throwable == null)
                        {
                            break;
                        }
                        PushChatEntry(connectionParams.RoomName, TableChatStore.AppendThrowable(connectionParams.RoomName, throwable));
                        break;

                    case "game.spectator_list_data":
                        SeldeFen.Instance.LogWithFunctionName($"[TableChat] spectator list received for {connectionParams.RoomName}");
                        SendCmdMessageToTable(connectionParams.RoomName, cmdBean);
                        // The list is rebuilt for the lobby only while table chat is attached to
                        // this room. Entries matching the user's own name, compared without regard
                        // to case, are removed, and the total drops by one. For example, a total
                        // of 5 that includes the user becomes 4. Math.Max keeps the total at 0 or
                        // above, and several self entries still subtract only 1.
                        if (TableChatStore.IsAttached(connectionParams.RoomName))
                        {
                            var spectatorResult = BaseUtils.SafeConvertToClassType<SpectatorListBean>(cmdBean.BeanData);
                            var spectators = spectatorResult?.spectatorDataList?
                                .Select(s => new TableChatSpectatorBean { userName = s.playerName, avatarId = s.avatarId })
                                .ToList() ?? [];
                            var selfUserName = TableChatStore.GetSelfUserName(connectionParams.RoomName);
                            var total = spectatorResult?.totalSpectatorCount ?? 0;
                            if (!string.IsNullOrEmpty(selfUserName) &&
                                spectators.RemoveAll(e => string.Equals(e.userName, selfUserName, StringComparison.OrdinalIgnoreCase)) > 0)
                            {
                                total = Math.Max(0, total - 1);
                            }
                            var spectatorsBean = new TableChatSpectatorsBean
                            {
                                roomName = connectionParams.RoomName,
                                total = total,
                                entries = spectators,
                            };
                            SendCmdMessageToLobby("send_extension_response", connectionParams.RoomName, new CmdBean("game.table_chat_spectators", BaseUtils.ConvertToString(spectatorsBean), connectionParams.RoomName));
                        }
                        break;

                    case "game.seatInfo":
                        SendCmdMessageToTable(connectionParams.RoomName, cmdBean);
                        var seatInfo = BaseUtils.SafeConvertToClassType<SeatInfoBean>(cmdBean.BeanData);
                        // A null seatInfo passes a null list to the store. After the seats update,
                        // the rules are refreshed and the seat state is pushed. Spectators are
                        // requested again only when this room is the one being polled.
                        TableChatStore.UpdateSeats(connectionParams.RoomName, seatInfo?.seatResponseDataList);
                        SeldeFen.Instance.LogWithFunctionName($"[TableChat] seats known for {connectionParams.RoomName}: {TableChatStore.GetSeatCount(connectionParams.RoomName)}");
                        RefreshRoomRules(connectionParams.RoomName);
                        PushSeatState(connectionParams.RoomName);
                        if (TableChatStore.GetPollableActiveRoom() == connectionParams.RoomName)
                        {
                            RequestSpectatorList(connectionParams.RoomName);
                        }
                        break;

                    case "game.leave_Seat":
                        SendCmdMessageToTable(connectionParams.RoomName, cmdBean);
                        var leaveSeat = BaseUtils.SafeConvertToClassType<LeaveSeatBean>(cmdBean.BeanData);
                        if (leaveSeat == null)
                        {
                            break;
                        }
                        // Removes the seat by its seatId, then pushes the updated seat state to
                        // the lobby.
                        TableChatStore.RemoveSeat(connectionParams.RoomName, leaveSeat.seatId);
                        PushSeatState(connectionParams.RoomName);
                        break;

                    default:
                        SendCmdMessageToTable(connectionParams.RoomName, cmdBean);
                        break;
                }
                
                if (LobbyBalanceUpdater.IsBalanceUpdateRequired(evt))
                {
                    SendMessageToLobby("update_lobby_balance", null);
                }
                // Every routed command goes through the activity tracker, and the lobby is told
                // only when it returns a non-null state.
                var activityState = TableActivityTracker.Evaluate(connectionParams.RoomName, cmdBean.Cmd, cmdBean.BeanData);
                if (activityState != null)
                {
                    SendTableActivityStateToLobby(connectionParams.RoomName, activityState);
                }
            }
            catch (Exception e)
            {
                SeldeFen.Instance.ErrorWithFunctionName(e, true);
            }
        }

        /// <summary>
        /// The room name and state are serialized into a string nested under "data". Serialization
        /// or send errors are logged rather than thrown.
        /// </summary>
        private void SendTableActivityStateToLobby(string roomName, string state)
        {
            try
            {
                var data = new Dictionary<string, object>
                {
                    { "roomName", roomName },
                    { "state", state }
                };
                var bridgeData = new Dictionary<string, object>
                {
                    { "event_type", "table_activity_state" },
                    { "data", BaseUtils.ConvertToString(data) }
                };
                SendMessageToLobby("receive_from_bridge", bridgeData);
            }
            catch (Exception e)
            {
                SeldeFen.Instance.Error($"Error while sending table activity state to lobby, Error: {e.Message}");
            }
        }

        /// <summary>
        /// Returns at once and runs on the thread pool. After 200 ms it reads the theme settings,
        /// which are sent only when the user variable exists and converts to a non-null bean.
        /// </summary>
        private void SendTableSettingsToLobby(string roomName)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    await Task.Delay(SettingsInitializationDelayMs);

                    var userThemeSetting = GetUserThemeSettings(roomName);

                    if (userThemeSetting != null)
                    {
                        var data = new Dictionary<string, object>
                        {
                            { "event_type", "user_theme_settings_received" },
                            { "data", BaseUtils.ConvertToString(userThemeSetting) }
                        };

                        SendMessageToLobby("receive_from_bridge", data);
                    }
                }
                catch (Exception e)
                {
                    SeldeFen.Instance.Error($"Error while sending table settings to lobby, Error: {e.Message}, Trace: {e.StackTrace}");
                }
            });
        }

        /// <summary>
        /// Looks up the current user's "userThemeSettings" variable in the room; returns null when
        /// that variable is absent.
        /// </summary>
        private static UserThemeSettingsBean GetUserThemeSettings(string roomName)
        {
            var userVariable = WSConnectionManager.Instance.GetUserVariableUsingRoomNameAndUsername(roomName,
                WSConnectionManager.GetUserName(), "userThemeSettings");
            if (userVariable != null)
            {
                return BaseUtils.SafeConvertToClassType<UserThemeSettingsBean>(userVariable.GetStringValue());
            }
            return null;
        }
        
        /// <summary>
        /// Shorthand for the "send_extension_response" event name used for all command forwarding
        /// to the lobby.
        /// </summary>
        private void SendCmdMessageToLobby(string roomName, CmdBean cmdBean)
        {
            SendCmdMessageToLobby("send_extension_response", roomName, cmdBean);
        }

        /// <summary>
        /// When the room has no pipe, the command is dropped without any error.
        /// </summary>
        public void SendCmdMessageToTable(string roomName, CmdBean cmdBean)
        {
            GetPipeManager(roomName)?.SendExtensionMessageToTableViaPipe(cmdBean);
        }

        /// <summary>
        /// Requests sent by the lobby for a specific room. Unhandled ids are only logged.
        /// </summary>
        protected override void ProcessExtensionRequestReceivedFromLobby(string requestId, string roomName, Dictionary<string, object> message)
        {
            switch (requestId)
            {
                case "hand_history":
                    SendExtensionMessageToConnector<object>(roomName, "game.hand_history", null);
                    break;
                // The room is set before game.game_alldata is requested, because the response
                // handler compares against _dealerChatRoomName. Setting it first ensures the full
                // state also reaches the lobby.
                case "attach_dealer_chat_action":
                    SetDealerChatRoomName(roomName);
                    SendExtensionMessageToConnector<object>(roomName, "game.game_alldata", null);
                    break;
                case "deattach_dealer_chat_action":
                    SetDealerChatRoomName("");
                    break;
                // Attach options are applied first, because the spectator count they set is read
                // by RequestSpectatorList. Then the room is attached, its rules are refreshed,
                // spectators are requested and polling starts. Finally a history snapshot with
                // table info, seat flag and rules goes to the lobby.
                case "attach_table_chat":
                    ApplyAttachOptions(message);
                    TableChatStore.Attach(roomName);
                    RefreshRoomRules(roomName);
                    RequestSpectatorList(roomName);
                    StartSpectatorPolling();
                    SendCmdMessageToLobby("send_extension_response", roomName, new CmdBean("game.table_chat_history", BaseUtils.ConvertToString(new TableChatHistoryBean
                    {
                        roomName = roomName,
                        miniGameTypeId = TableChatStore.GetTableInfo(roomName).Item1,
                        bigBlind = TableChatStore.GetTableInfo(roomName).Item2,
                        tableId = TableChatStore.GetTableInfo(roomName).Item3,
                        entries = TableChatStore.GetHistory(roomName),
                        isSelfSeated = TableChatStore.IsSelfSeated(roomName),
                        rules = TableChatStore.GetRules(roomName),
                    }), roomName));
                    break;
                // The table is told it is no longer being viewed. The shared poll timer stops only
                // when no room remains attached.
                case "deattach_table_chat":
                    TableChatStore.Detach(roomName);
                    PushChatViewing(roomName, false);
                    StopSpectatorPollingIfIdle();
                    break;
                case "send_table_chat":
                    SendTableChatToServer(roomName, message);
                    break;
                // The previous active room is told it is no longer viewed, unless it is the same
                // room. PushChatViewing ignores a null or empty previous room. The new room is
                // then told it is viewed, and its spectators are requested.
                case "set_active_chat_room":
                {
                    var previousActiveRoom = TableChatStore.SetActiveRoom(roomName);
                    if (previousActiveRoom != roomName)
                    {
                        PushChatViewing(previousActiveRoom, false);
                    }
                    PushChatViewing(roomName, true);
                    RequestSpectatorList(roomName);
                    break;
                }
                case "update_chat_settings":
                    BroadcastChatSettings(message);
                    break;
                default:
                    SeldeFen.Instance.LogWithFunctionName("Request id - " + requestId + " not handled");
                    break;
            }
        }

        /// <summary>
        /// The room names are copied under the lock. Each table is then quit with logout, and the
        /// quits are not awaited, so they run concurrently.
        /// </summary>
        public void QuitAllTables()
        {
            List<string> rooms;
            lock (_roomPipeManagerMapLock)
            {
                rooms = _roomPipeManagerMap.Keys.ToList();
            }

            foreach (var roomName in rooms)
            {
                _ = QuitTable(roomName, true);
            }
        }

        /// <summary>
        /// The order is: forget the activity state, drop the chat data, stop and unmap the pipe,
        /// detach from any tourney lobby, log out if asked, ask the lobby to refresh its balance,
        /// then remove the room from the connection manager.
        /// </summary>
        private async Task QuitTable(string roomName, bool logout = false, bool isSwitchTable = false)
        {
            SeldeFen.Instance.LogWithFunctionName($"Quit table - {roomName}");
            TableActivityTracker.Forget(roomName);
            TableChatStore.DropRoom(roomName);
            await RemovePipeMangerAndStopServer(roomName);
            var tourneyDetails = TourneyLobbyManager.GetTournamentLobbyDetails(roomName);
            if (tourneyDetails != null)
            {
                TourneyLobbyManager.Instance.RemoveTable(tourneyDetails.tourLobbyName, roomName);
            }

            if (logout)
            {
                WSConnectionManager.Instance.LogoutFromSfsUsingRoomName(roomName);
            }
            SendMessageToLobby("update_lobby_balance",null);
            WSConnectionManager.Instance.RemoveRoom(roomName, false, isSwitchTable);
        }

        /// <summary>
        /// Counts only managers whose pipe client is connected, so a table waiting out its orphan
        /// grace period is not counted.
        /// </summary>
        public int GetOpenTableCount()
        {
            lock (_roomPipeManagerMapLock)
            {
                return _roomPipeManagerMap.Values.Count(pipeManager => pipeManager.IsClientConnected());
            }
        }

        private void SetDealerChatRoomName(string roomName)
        {
            _dealerChatRoomName = roomName;
        }

        /// <summary>
        /// The entry is round-tripped through JSON to turn a TableChatEntryBean into a
        /// TableChatLiveEntryBean, then stamped with its room name. Nothing is sent when chat is
        /// not attached or the conversion yields null.
        /// </summary>
        private void PushChatEntry(string roomName, TableChatEntryBean entry)
        {
            if (!TableChatStore.IsAttached(roomName))
            {
                return;
            }
            if (BaseUtils.SafeConvertToClassType<TableChatLiveEntryBean>(BaseUtils.ConvertToString<TableChatEntryBean>(entry)) is not { } liveEntry)
            {
                return;
            }
            liveEntry.roomName = roomName;
            SendCmdMessageToLobby("send_extension_response", roomName, new CmdBean("game.table_chat_message", BaseUtils.ConvertToString(liveEntry), roomName));
        }

        /// <summary>
        /// An empty room name is ignored. The number of spectators requested comes from the store,
        /// as set through attach options.
        /// </summary>
        private void RequestSpectatorList(string roomName)
        {
            if (string.IsNullOrEmpty(roomName))
            {
                return;
            }
            SendExtensionMessageToConnector(roomName, "game.spectator_list_data",
                new SpectatorListRequest(TableChatStore.GetSpectatorRequestCount()));
        }

        /// <summary>
        /// Calling this again while the timer exists does nothing. Each tick requests spectators
        /// for the pollable active room and refreshes its rules. The seat state is pushed only when
        /// RefreshRoomRules returns true. Exceptions are caught inside the tick so the timer keeps
        /// firing.
        /// </summary>
        private void StartSpectatorPolling()
        {
            lock (SpectatorPollLock)
            {
                if (_spectatorPollTimer != null)
                {
                    return;
                }
                _spectatorPollTimer = new Timer(_ =>
                {
                    try
                    {
                        var roomName = TableChatStore.GetPollableActiveRoom();
                        if (string.IsNullOrEmpty(roomName))
                        {
                            return;
                        }
                        RequestSpectatorList(roomName);
                        if (RefreshRoomRules(roomName))
                        {
                            PushSeatState(roomName);
                        }
                    }
                    catch (Exception e)
                    {
                        SeldeFen.Instance.ErrorWithFunctionName(e);
                    }
                }, null, SpectatorPollInterval, SpectatorPollInterval);
            }
        }

        /// <summary>
        /// Keeps the timer running while any room is still attached.
        /// </summary>
        private void StopSpectatorPollingIfIdle()
        {
            lock (SpectatorPollLock)
            {
                if (_spectatorPollTimer == null || TableChatStore.GetAttachedRooms().Count > 0)
                {
                    return;
                }
                _spectatorPollTimer.Dispose();
                _spectatorPollTimer = null;
            }
        }

        /// <summary>
        /// Sent to the table pipe, not to the lobby. An empty room name is ignored.
        /// </summary>
        private void PushChatViewing(string roomName, bool isViewing)
        {
            if (string.IsNullOrEmpty(roomName))
            {
                return;
            }
            SendCmdMessageToTable(roomName, new CmdBean("game.table_chat_viewing", BaseUtils.ConvertToString(new TableChatViewingBean
            {
                roomName = roomName,
                isViewing = isViewing,
            }), roomName));
        }

        /// <summary>
        /// Only sent while table chat is attached to the room; otherwise the lobby gets nothing.
        /// </summary>
        private void PushSeatState(string roomName)
        {
            if (!TableChatStore.IsAttached(roomName))
            {
                return;
            }
            SendCmdMessageToLobby("send_extension_response", roomName, new CmdBean("game.table_chat_seat_state", BaseUtils.ConvertToString(new TableChatSeatStateBean
            {
                roomName = roomName,
                miniGameTypeId = TableChatStore.GetTableInfo(roomName).Item1,
                bigBlind = TableChatStore.GetTableInfo(roomName).Item2,
                tableId = TableChatStore.GetTableInfo(roomName).Item3,
                isSelfSeated = TableChatStore.IsSelfSeated(roomName),
                rules = TableChatStore.GetRules(roomName),
            }), roomName));
        }

        /// <summary>
        /// Fills the chat store from the game.game_alldata payload. The table id comes from the
        /// room name when possible; otherwise a positive tableId from the payload is used. With no
        /// id in the name, a payload id of 0 leaves it null, while 57 gives 57. A missing mini game
        /// type or big blind becomes 0, and rules are set only when room properties exist.
        /// </summary>
        private static void SeedChatStoreFromInit(string roomName, CmdBean cmdBean)
        {
            if (BaseUtils.SafeConvertToClassType<InitBean>(cmdBean.BeanData) is not { } initData)
            {
                return;
            }
            TableChatStore.SetSelfUserName(roomName, initData.userName);
            var tableId = TableChatStore.TableIdFromRoomName(roomName);
            if (tableId == null && initData.gameInitResponseData?.tableId is > 0)
            {
                tableId = (long)initData.gameInitResponseData.tableId;
            }
            TableChatStore.SetTableInfo(roomName, initData.roomProperties?.miniGameTypeId ?? 0, initData.roomProperties?.bigBlind ?? 0, tableId);
            TableChatStore.UpdateSeats(roomName, initData.seatInfoRsponseData?.seatResponseDataList);
            if (initData.roomProperties != null)
            {
                TableChatStore.SetRules(roomName, ToRules(initData.roomProperties));
            }
        }

        /// <summary>
        /// Returns false when the room variable is missing, does not convert or throws. Otherwise
        /// it returns the result of TableChatStore.SetRules, which the poll timer uses to decide
        /// whether to push the seat state.
        /// </summary>
        private static bool RefreshRoomRules(string roomName)
        {
            try
            {
                var roomVariable = WSConnectionManager.Instance.GetRoomVariable(roomName, "GameRoomProperties");
                if (roomVariable == null)
                {
                    return false;
                }
                if (BaseUtils.SafeConvertToClassType<RoomPropertiesBean>(roomVariable.GetStringValue()) is not { } properties)
                {
                    return false;
                }
                return TableChatStore.SetRules(roomName, ToRules(properties));
            }
            catch (Exception e)
            {
                SeldeFen.Instance.ErrorWithFunctionName(e);
                return false;
            }
        }

        /// <summary>
        /// Nullable flags count only when exactly true. Spectator chat is also off for anonymous
        /// tables: isAnonymous true with spectatorChatAllowed true yields false.
        /// </summary>
        private static TableChatRulesBean ToRules(RoomPropertiesBean properties)
        {
            return new TableChatRulesBean
            {
                spectatorChatAllowed = !properties.isAnonymous && properties.spectatorChatAllowed == true,
                allinChatAllowed = properties.allinChatAllowed == true,
                isAnonymous = properties.isAnonymous,
            };
        }

        /// <summary>
        /// Reads the request from "request_params" by serializing it and converting it back. A
        /// positive emojiId takes precedence, so emojiId 3 with message "hi" sends only the emoji,
        /// along with a local play event to the table pipe. Otherwise a blank message is dropped,
        /// and a blank reply id is sent as null.
        /// </summary>
        private void SendTableChatToServer(string roomName, Dictionary<string, object> message)
        {
            if (!message.TryGetValue("request_params", out var payload) ||
                BaseUtils.SafeConvertToClassType<TableChatSendRequest>(BaseUtils.ConvertToString(payload)) is not { } request)
            {
                return;
            }

            if (request.emojiId is > 0)
            {
                SendExtensionMessageToConnector(roomName, "game.smily", new EmojiRequestPayloadBean((int)request.emojiId));
                SendMessageToPipe("received_from_bridge", roomName, new Dictionary<string, object>
                {
                    { "event_type", "play_local_emoji" },
                    { "data", BaseUtils.ConvertToString(new EmojiRequestPayloadBean((int)request.emojiId)) },
                });
                return;
            }
            if (string.IsNullOrWhiteSpace(request.message))
            {
                return;
            }
            SendExtensionMessageToConnector(roomName, "game.chating",
                new ChatRequestPayloadBean(request.message, "TEXT", string.IsNullOrWhiteSpace(request.replyToChatMessageId) ? null : request.replyToChatMessageId));
        }

        /// <summary>
        /// Does nothing without "request_params". Otherwise the payload is re-serialized to a
        /// string and broadcast to every table pipe.
        /// </summary>
        private void BroadcastChatSettings(Dictionary<string, object> message)
        {
            if (!message.TryGetValue("request_params", out var payload))
            {
                return;
            }
            SendMessageToAllTablePipes("received_from_bridge", new Dictionary<string, object>
            {
                { "event_type", "update_chat_settings" },
                { "data", BaseUtils.ConvertToString(payload) },
            });
        }

        /// <summary>
        /// A missing or zero spectatorCount leaves the stored count unchanged; any other value,
        /// including a negative one, is stored.
        /// </summary>
        private static void ApplyAttachOptions(Dictionary<string, object> message)
        {
            if (!message.TryGetValue("request_params", out var payload) ||
                BaseUtils.SafeConvertToClassType<TableChatAttachRequest>(BaseUtils.ConvertToString(payload)) is not { } request)
            {
                return;
            }
            if (request.spectatorCount is not null and not 0)
            {
                TableChatStore.SetSpectatorRequestCount((int)request.spectatorCount);
            }
        }

        /// <summary>
        /// Shape that the "request_params" of a send_table_chat request is converted into.
        /// </summary>
        private class TableChatSendRequest
        {
            public string message { get; set; }
            public int? emojiId { get; set; }
            public string replyToChatMessageId { get; set; }
        }

        /// <summary>
        /// Shape that the "request_params" of an attach_table_chat request is converted into.
        /// </summary>
        private class TableChatAttachRequest
        {
            public int? spectatorCount { get; set; }
        }

        /// <summary>
        /// Keeps the last six digits of the current Unix time in milliseconds, padded with zeros.
        /// For example, 1234567890123 gives "890123" and a remainder of 42 gives "000042". Two
        /// calls within the same millisecond return the same code.
        /// </summary>
        public static string GenerateSixDigitCodeFromTimestamp()
        {
            var timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var sixDigitCode = timestamp % 1000000;
            return sixDigitCode.ToString("D6");
        }
    }
}
