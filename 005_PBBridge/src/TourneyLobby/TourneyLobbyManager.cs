/*
 * Keeps one shared manager that connects to tournament lobby rooms, tracks which game tables the
 * user has open under each lobby, and routes traffic both ways. Server responses arrive in
 * HandleExtensionResponse and go to the lobby view, to its open tables, or to the table-switching
 * logic. Requests from the lobby view arrive in ProcessExtensionRequestReceivedFromLobby and
 * become server messages. The lobby-to-tables map, guarded by its own lock, drives the 15-second
 * rank and prize refresh, forwarding to tables, and whether a lobby may be left. After login the
 * server is asked for the user's joined rooms so that eligible tables can be opened automatically.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using PBBridge.MainLobby.Models;
using PBBridge.TourneyLobby.Models;
using NorneVel.Models;
using NorneVel.TableEvents.Enums;
using NorneVel.TableEvents.Model;
using NorneVel.TourneyLobbyEvents.Model;
using NorneVel.Utils;
using PelleMex;
using PelleMex.EventService;
using Newtonsoft.Json;
using PBBridge.Diagnostics;

namespace PBBridge.TourneyLobby
{
    public class TourneyLobbyManager : BaseTableManager
    {
        #region InitFunctions
        /// <summary>
        /// Refresh period in milliseconds for the periodic rank and prize requests: 15 * 1000 =
        /// 15000.
        /// </summary>
        private const int TournamentDetailsRequestTimer = 15 * 1000; // 15 seconds
        private readonly Timer _sendDetailsTimer;
        /// <summary>
        /// Holds one entry per distinct server address, the first room connected on it. Theme
        /// updates are sent through these entries.
        /// </summary>
        private readonly List<ConnectionParams> _tourneyLobbyConnectionParams = new List<ConnectionParams>();
        /// <summary>
        /// Maps a lobby room name to the table room names opened under it. A key exists from
        /// joining the lobby until leaving it. An empty list means the lobby has no open tables and
        /// may be left.
        /// </summary>
        private readonly Dictionary<string, List<string>> _tourneyLobbyUserJoinedTableMap = new Dictionary<string, List<string>>();
        private readonly object _tourneyLobbyUserJoinedTableMapLock = new object();
        /// <summary>
        /// Lobby rooms the lobby view has asked to join and not yet asked to leave. Because it is a
        /// set, repeated adds keep one entry.
        /// </summary>
        private readonly HashSet<string> _openTourneyLobbySet = new HashSet<string>();
        private readonly object _tourneyLobbyConnectionParamsLock = new object();
        private readonly TourneyLobbyRequestHandler _tourneyLobbyRequestHandler;
        /// <summary>
        /// Single shared instance, built on first access. Lazy&lt;T&gt; in its default mode creates
        /// it at most once, even when the first calls are concurrent.
        /// </summary>
        public static TourneyLobbyManager Instance => SingleInstance.Value;
        private static readonly Lazy<TourneyLobbyManager> SingleInstance = new Lazy<TourneyLobbyManager>(() => new TourneyLobbyManager());

        private TourneyLobbyManager()
        {
            // The timer starts here, so the periodic refresh runs from the first use of Instance.
            // System.Timers raises Elapsed on thread-pool threads, which is why the shared
            // collections are locked.
            _sendDetailsTimer = new Timer(TournamentDetailsRequestTimer);
            _sendDetailsTimer.Elapsed += SendTourneyDetailsRequestForAllLobbies;
            _sendDetailsTimer.AutoReset = true;
            _sendDetailsTimer.Enabled = true;
            _tourneyLobbyRequestHandler = new TourneyLobbyRequestHandler();
        }

        /// <summary>
        /// Opens the connection through the base manager, then records the params unless params
        /// with the same address are already stored. Example: lobbies A and B on one address leave
        /// only A's params in the list.
        /// </summary>
        public void CreateConnector(string username, string fbToken, string sessionId, ConnectionParams connectionParams)
        {
            base.CreateConnector(username, fbToken, sessionId, connectionParams);
            lock (_tourneyLobbyConnectionParamsLock)
                if (_tourneyLobbyConnectionParams.All(cp => cp.Address != connectionParams.Address))
                    _tourneyLobbyConnectionParams.Add(connectionParams);
        }

        /// <summary>
        /// Timer callback, run every 15 seconds. Holding the map lock while iterating Keys stops a
        /// concurrent join or leave from changing the dictionary mid-enumeration, which would
        /// throw.
        /// </summary>
        private void SendTourneyDetailsRequestForAllLobbies(object sender, ElapsedEventArgs e)
        {
            lock (_tourneyLobbyUserJoinedTableMapLock)
            {
                foreach (var lobbyName in _tourneyLobbyUserJoinedTableMap.Keys)
                    SendTourneyDataRefreshRequests(lobbyName);
            }
        }

        /// <summary>
        /// The periodic refresh asks only for rank and prize lists. HandleExtensionResponse routes
        /// the replies to the lobby and its tables.
        /// </summary>
        private void SendTourneyDataRefreshRequests(string roomName)
        {
            SendExtensionMessageToConnector<object>(roomName, "tournamentlobby.rank_list", null);
            SendExtensionMessageToConnector<object>(roomName, "tournamentlobby.prize_list", null);
        }
        
        /// <summary>
        /// Full data load after the lobby room is joined: room properties from the local room
        /// variable first, then the server requests. The three user-specific requests go out only
        /// when a user id is known, and int.Parse throws if that id is not numeric.
        /// </summary>
        private void SingleTourneyDataRequests(string roomName)
        {
            TourneyLobbyRequestHandler.SendTourneyRoomPropertiesToLobby(roomName);
            SendExtensionMessageToConnector<object>(roomName, "tournamentlobby.rank_list", null);
            SendExtensionMessageToConnector<object>(roomName, "tournamentlobby.prize_list", null);
            SendExtensionMessageToConnector<object>(roomName, "tournamentlobby.dynamic_lobby_data", null);
            SendExtensionMessageToConnector<object>(roomName, "tournamentlobby.tournament_winner_info", null);
            SendExtensionMessageToConnector<object>(roomName, "tournamentlobby.winner_list", null);
            if (WSConnectionManager.Instance.UserId != null)
            {
                SendExtensionMessageToConnector<object>(roomName, "tournamentlobby.user_tournament_status", new UserTourneyStatusRequest(int.Parse(WSConnectionManager.Instance.UserId)));
                SendExtensionMessageToConnector(roomName, "tournamentlobby.tournament_subscription_data", new TourneySubscriptionInfoRequest(WSConnectionManager.Instance.UserId));
                SendExtensionMessageToConnector(roomName, "tournamentlobby.tournament_ticket", new TourneyTicketRequest(WSConnectionManager.Instance.UserId));
            }
        }

        /// <summary>
        /// Creates the table list for a lobby only if it is missing, so rejoining a lobby keeps the
        /// tables already recorded for it.
        /// </summary>
        private void InitTourneyLobbyUserJoinedTableMap(string lobbyName, string tableName = null)
        {
            lock (_tourneyLobbyUserJoinedTableMapLock)
            {
                if (_tourneyLobbyUserJoinedTableMap.ContainsKey(lobbyName))
                    return;
                _tourneyLobbyUserJoinedTableMap[lobbyName] = tableName == null ? new List<string>() : new List<string> {tableName};
            }
        }

        /// <summary>
        /// Entry point for joining a lobby room. The map entry is created before connecting, so the
        /// periodic refresh covers the lobby from then on.
        /// </summary>
        public void JoinTourneyLobby(string username, string fbToken, string sessionId, string serverAddress, string roomName)
        {
            // A null name is logged as an error and nothing else happens. It could not be used as
            // a dictionary key anyway.
            if (roomName == null)
            {
                SeldeFen.Instance.ErrorWithFunctionName(new ArgumentNullException(nameof(roomName), "roomName cannot be null"), true);
                return;
            }

            InitTourneyLobbyUserJoinedTableMap(roomName);
            StaleRoomMappingInjector.InjectIfEnabled(roomName);
            var connectionParams = new ConnectionParams(serverAddress, roomName);
            CreateConnector(username, fbToken, sessionId, connectionParams);
        }

        /// <summary>
        /// Leaves and removes the room through the connection manager, then drops the map entry.
        /// That ends periodic refresh and table forwarding for this lobby.
        /// </summary>
        public void LeaveTournamentLobby(string tourLobbyRoomName)
        {
            WSConnectionManager.Instance.LeaveRoom(tourLobbyRoomName);
            WSConnectionManager.Instance.RemoveRoom(tourLobbyRoomName, true, false);
            lock (_tourneyLobbyUserJoinedTableMapLock)
            {
                _tourneyLobbyUserJoinedTableMap.Remove(tourLobbyRoomName);
            }
        }

        #endregion

        /// <summary>
        /// Routes each server response by command name. The connection's room name is stamped into
        /// the event parameters before transforming, so the resulting bean carries the lobby it
        /// came from. Any exception is caught and logged, so one bad response does not escape the
        /// event callback.
        /// </summary>
        protected override void HandleExtensionResponse(ConnectionParams connectionParams, Sfs2X.Core.BaseEvent evt)
        {
            try
            {
                evt.Params["room_name"] = connectionParams.RoomName;
                SeldeFen.Instance.LogWithFunctionName(evt.Params["room_name"].ToString());
                var cmdBean = ServerEventTransformer.TransformToBean(evt);
                // A response that cannot be transformed is dropped.
                if (cmdBean == null)
                    return;
                switch (cmdBean.Cmd)
                {
                    // Both join commands share one path. It either swaps a replaced table or asks
                    // the lobby view to open a new one.
                    case "tournamentlobby.join_my_table":
                    case "tournamentlobby.join_table":
                        JoinTableHandler(connectionParams, cmdBean);
                        break;
                    case "tournamentlobby.tournament_details":
                        SendCmdMessageToLobby(connectionParams.RoomName, cmdBean);
                        break;
                    // These lists also go to every table opened under this lobby.
                    case "tournamentlobby.prize_list":
                    case "tournamentlobby.dynamic_lobby_data":
                    case "tournamentlobby.user_dynamic_lobby_data":
                        SendCmdMessageToLobbyAndTable(connectionParams.RoomName, cmdBean);
                        break;
                    case "tournamentlobby.rank_list":
                        SendCmdMessageToLobbyAndTable(connectionParams.RoomName, cmdBean);
                        break;
                    case "tournamentlobby.table_list":
                        SendCmdMessageToLobby(connectionParams.RoomName, cmdBean);
                        break;
                    case "tournamentlobby.tournament_ticket":
                    case "tournamentlobby.tournament_subscription_data":
                        SendCmdMessageToLobby(connectionParams.RoomName, cmdBean);
                        break;
                    // These status changes are forwarded and then followed by a balance update
                    // request to the lobby.
                    case "tournamentlobby.tournament_message":
                    case "tournamentlobby.tournament_status":
                    case "tournamentlobby.tournament_winner_info":
                    case "tournamentlobby.winner_list":
                    case "tournamentlobby.registration":
                        SendCmdMessageToLobby(connectionParams.RoomName, cmdBean);
                        SendMessageToLobby("update_lobby_balance", null);
                        break;
                    case "tournamentlobby.observe_table":
                        SendCmdMessageToLobby(connectionParams.RoomName, cmdBean);
                        break;
                    case "tournamentlobby.user_tournament_status":
                        SendCmdMessageToLobby(connectionParams.RoomName, cmdBean);
                        break;
                    // Reply to the request sent from OnLoginSuccess.
                    case "lobby.user_joined_rooms":
                        HandleAutoOpenTable(connectionParams, cmdBean.BeanData);
                        break;
                    default:
                        SeldeFen.Instance.LogWithFunctionName($"Lobby event - {cmdBean.Cmd} is not handled");
                        break;
                }
            }
            catch (Exception e)
            {
                SeldeFen.Instance.ErrorWithFunctionName(e);
            }
        }

        protected override void OnLoginError(ConnectionParams connectionParams, Sfs2X.Core.BaseEvent evt)
        {
        }

        /// <summary>
        /// After login, asks the server for the rooms the user has joined, addressed to the room
        /// named Lobby. The reply comes back as lobby.user_joined_rooms. A null event skips this
        /// step, and any exception, such as one from a missing connector, is logged.
        /// </summary>
        protected override void OnLoginSuccess(ConnectionParams connectionParams, Sfs2X.Core.BaseEvent evt)
        {
            if (evt == null)
                return;
            try
            {
                if(WSConnectionManager.Instance.GetConnector(connectionParams.Address).IsConnectorConnected())
                    WSConnectionManager.Instance.SendExtensionMessageWithAddressAndRoomName(connectionParams.Address, "Lobby", "lobby.user_joined_rooms", new {});
            }
            catch (Exception e)
            {
                SeldeFen.Instance.ErrorWithFunctionName(e);
            }
        }

        /// <summary>
        /// Joining the room triggers the full one-time data load.
        /// </summary>
        protected override void OnRoomJoin(ConnectionParams connectionParams, Sfs2X.Core.BaseEvent evt)
        {
            SingleTourneyDataRequests(connectionParams.RoomName);
        }

        protected override void OnDisconnection(ConnectionParams connectionParams, string messageType, Sfs2X.Core.BaseEvent evt)
        {
        }

        /// <summary>
        /// An already-joined room counts as joined and loads the same data. Other errors are
        /// ignored here.
        /// </summary>
        protected override void OnRoomJoinError(ConnectionParams connectionParams, string extraMessage, int? errorCode)
        {
            if (errorCode == (int)LoadingErrorCode.RoomAlreadyJoined)
                SingleTourneyDataRequests(connectionParams.RoomName);
        }

        /// <summary>
        /// Maps the numeric error code to the enum through its string form. A null code gives an
        /// empty string, which Enum.Parse rejects with an exception; a number that names no member
        /// still parses. The first flag passed on is false only for ServerMaintenance.
        /// </summary>
        protected override void OnServerPing(ConnectionParams connectionParams, int? errorCode)
        {
            var loadingErrorCode = (LoadingErrorCode)Enum.Parse(typeof(LoadingErrorCode), errorCode.ToString());
            var showTryAgain = loadingErrorCode != LoadingErrorCode.ServerMaintenance;
            _tourneyLobbyRequestHandler.SendLoaderMessageToLobby(connectionParams, showTryAgain, null, true, loadingErrorCode);
        }

        /// <summary>
        /// Uses the same conversion as OnServerPing, but the first flag is always true.
        /// </summary>
        protected override void OnCircuitBreak(ConnectionParams connectionParams, int? errorCode)
        {
            var loadingErrorCode = (LoadingErrorCode)Enum.Parse(typeof(LoadingErrorCode), errorCode.ToString());
            _tourneyLobbyRequestHandler.SendLoaderMessageToLobby(connectionParams, true, null, true, loadingErrorCode);
        }

        protected override void SendLagValue(ConnectionParams connectionParams, Sfs2X.Core.BaseEvent evt)
        {
        }

        /// <summary>
        /// Builds the list of tables to open automatically from the joined-rooms reply and sends it
        /// to the lobby view in one message.
        /// </summary>
        private void HandleAutoOpenTable(ConnectionParams connectionParams, string beanData)
        {
            var userJoinedRooms = JsonConvert.DeserializeObject<UserJoinedRoomsBean>(beanData);
            if (userJoinedRooms?.serverRoomSetMap == null)
                return;
            var tourneyTables = new List<TourneyTableInfo>();
            foreach (var joinedRoom in userJoinedRooms.serverRoomSetMap)
            {
                // Skips the lobby rooms themselves, rooms with lobby id 0, and rooms not marked
                // for auto-open. Example: a lobby room, a table with toAutoOpen false and one
                // eligible table give a one-item list.
                if (joinedRoom.roomName.Contains("Lobby_TOURNAMENT_") ||
                    joinedRoom.lobbyId == 0 ||
                    joinedRoom.toAutoOpen == false)
                    continue;
                
                // Skip if this tournament is excluded for the current partner
                if (ConnectionConfig.PartnerId.HasValue &&
                    joinedRoom.metaData != null)
                {
                    // The metadata is a JSON string inside the room entry and is parsed
                    // separately. A missing exclusion list does not skip the room.
                    var metaData = JsonConvert.DeserializeObject<TourneyMetaData>(joinedRoom.metaData);
                    if (metaData?.excludedPartners?.Contains(ConnectionConfig.PartnerId.Value) == true)
                    {
                        SeldeFen.Instance.LogWithFunctionName(
                            $"Skipping auto-open {joinedRoom.roomName} - excluded for partner {ConnectionConfig.PartnerId}");
                        continue;
                    }
                }
                
                SeldeFen.Instance.LogWithFunctionName($"Lobby event - {joinedRoom.roomName} {joinedRoom.tableSize} ");
                tourneyTables.Add(new TourneyTableInfo(joinedRoom.serverAddress, joinedRoom.roomName, joinedRoom.tableSize));
            }
            // Nothing is sent when no room passes the filters.
            if (tourneyTables.Count <= 0)
                return;
            var tableBean = new TourneyAutoOpenTablesBean {tableList = tourneyTables};
            var cmdBean = ServerEventTransformer.CreateCmdBean("tournamentlobby.auto_open_tables", connectionParams.RoomName, tableBean);
            if (cmdBean != null)
                SendCmdMessageToLobby(connectionParams.RoomName, cmdBean);
        }
        
        /// <summary>
        /// Records a table under its lobby, creating the entry if needed and ignoring a repeat,
        /// then joins the lobby with the stored user credentials. Because the entry now exists, the
        /// join's initialization keeps this table in the list.
        /// </summary>
        public void AddTable(string tourLobbyName, string tourLobbyAddress, ConnectionParams tableConnectionParams)
        {
            lock (_tourneyLobbyUserJoinedTableMapLock)
            {
                if (_tourneyLobbyUserJoinedTableMap.TryGetValue(tourLobbyName, out var tablesInTourney))
                {
                    if (!tablesInTourney.Contains(tableConnectionParams.RoomName))
                        tablesInTourney.Add(tableConnectionParams.RoomName);
                }
                else
                {
                    _tourneyLobbyUserJoinedTableMap[tourLobbyName] =
                        new List<string> {tableConnectionParams.RoomName};
                }
            }

            JoinTourneyLobby(WSConnectionManager.GetUserName(), WSConnectionManager.GetFirebaseToken(), WSConnectionManager.GetSessionId(), tourLobbyAddress, tourLobbyName);
        }

        /// <summary>
        /// Removes a table but keeps the lobby key, even when its list becomes empty.
        /// IsLobbyRoomWithoutTables then reports true, which lets a leave request close the lobby.
        /// An unknown lobby is ignored.
        /// </summary>
        public void RemoveTable(string tourLobbyName, string roomName)
        {
            lock (_tourneyLobbyUserJoinedTableMapLock)
            {
                if (!_tourneyLobbyUserJoinedTableMap.TryGetValue(tourLobbyName, out var tablesInTourney))
                    return;
                tablesInTourney.Remove(roomName);
            }
        }

        private bool IsTableOpened(string tourLobbyName, string roomName)
        {
            lock (_tourneyLobbyUserJoinedTableMapLock)
                return _tourneyLobbyUserJoinedTableMap.TryGetValue(tourLobbyName, out var tablesInTourney) &&
                       tablesInTourney.Contains(roomName);
        }

        /// <summary>
        /// True both for an unknown lobby and for a lobby whose table list is empty.
        /// </summary>
        public bool IsLobbyRoomWithoutTables(string roomName)
        {
            lock (_tourneyLobbyUserJoinedTableMapLock)
                return !_tourneyLobbyUserJoinedTableMap.TryGetValue(roomName, out var tablesInLobby) ||
                       tablesInLobby.Count == 0;
        }

        /// <summary>
        /// Sends the bean to each table under the lobby, iterating a copy of the list. Failures are
        /// logged, not thrown.
        /// </summary>
        private void SendTourneyLobbyDataToTable(string roomName, CmdBean cmdBean)
        {
            try
            {
                lock (_tourneyLobbyUserJoinedTableMapLock)
                {
                    if (_tourneyLobbyUserJoinedTableMap.TryGetValue(roomName, out var tablesInTourney))
                        foreach (var tableName in tablesInTourney.ToList())
                            TableManager.Instance.SendCmdMessageToTable(tableName, cmdBean);
                }
            }
            catch (Exception e)
            {
                SeldeFen.Instance.ErrorWithFunctionName(e);
            }
        }
        
        /// <summary>
        /// Handles a server request to put the user at a table, and checks partner exclusion first,
        /// which stops the join. If the previous table named in the bean is open under this lobby,
        /// it is replaced in place at the new table's address. Otherwise the bean goes to the lobby
        /// view to open a new table, including when the bean could not be converted.
        /// </summary>
        private void JoinTableHandler(ConnectionParams connectionParams, CmdBean cmdBean)
        {
            var joinMyTableBean = BaseUtils.ConvertToClassType<JoinMyTableBean>(cmdBean.BeanData);
            if (ConnectionConfig.PartnerId.HasValue && joinMyTableBean != null)
            {
                // Skip if this tournament is excluded for the current partner
                if (joinMyTableBean.roomProperties?.metaData != null)
                {
                    var metaData = JsonConvert.DeserializeObject<TourneyMetaData>(joinMyTableBean.roomProperties.metaData);
                    if (metaData?.excludedPartners?.Contains(ConnectionConfig.PartnerId.Value) == true)
                    {
                        SeldeFen.Instance.LogWithFunctionName(
                            $"Skipping join-table {joinMyTableBean?.tableName} - excluded for partner {ConnectionConfig.PartnerId}");
                        return;
                    }
                }
            }
            
            // The open-table check uses the bean's room name as the lobby key.
            if (joinMyTableBean != null && 
                joinMyTableBean.previousTableName != null && 
                IsTableOpened(cmdBean.RoomName, joinMyTableBean.previousTableName))
            {
                SeldeFen.Instance.LogWithFunctionName(
                    $"Replacing table - {joinMyTableBean?.previousTableName} with {joinMyTableBean?.tableName}");
                TableManager.Instance.ReplaceTable(
                    joinMyTableBean.previousTableName,
                    joinMyTableBean.tableName,
                    BaseUtils.GetTcpAddress(joinMyTableBean.serverAddress));
            }
            else
            {
                SeldeFen.Instance.LogWithFunctionName($"Opening new table - {joinMyTableBean?.tableName}");
                SendCmdMessageToLobby(connectionParams.RoomName, cmdBean);
            }
        }

        public void SendCmdMessageToLobby(string roomName, CmdBean cmdBean)
        {
            SendCmdMessageToLobby("receive_from_tournament_lobby", roomName, cmdBean);
        }

        /// <summary>
        /// Sends to the lobby view first, then to every table opened under this lobby.
        /// </summary>
        public void SendCmdMessageToLobbyAndTable(string roomName, CmdBean cmdBean)
        {
            SendCmdMessageToLobby("receive_from_tournament_lobby", roomName, cmdBean);
            SendTourneyLobbyDataToTable(roomName, cmdBean);
        }
        
        /// <summary>
        /// Forwards a theme update to each recorded lobby server whose connector exists and is
        /// connected. A failure on one address is logged and the loop continues. The request_params
        /// value must be a string, or the cast throws.
        /// </summary>
        private void HandleUpdateThemeEngineValues(Dictionary<string, object> message)
        {
            message.TryGetValue("request_params", out var requestParams);
            var updateThemeRequest = BaseUtils.ConvertToClassType<UpdateThemeRequest>((string)requestParams);
            
            foreach (var param in _tourneyLobbyConnectionParams)
            {
                try
                {
                    var connector = WSConnectionManager.Instance.GetConnector(param.Address);
                    if (connector == null)
                        continue;
                    
                    if (connector.IsConnectorConnected())
                        WSConnectionManager.Instance.SendExtensionMessageWithAddressAndRoomName(
                            param.Address,
                            param.RoomName,
                            "lobby.theme_engine", updateThemeRequest);
                }
                catch (Exception e)
                {
                    SeldeFen.Instance.ErrorWithFunctionName(e);
                }
            }
        }
        
        /// <summary>
        /// Dispatches requests coming from the lobby view.
        /// </summary>
        protected override void ProcessExtensionRequestReceivedFromLobby(string requestId, string roomName, Dictionary<string, object> message)
        {
            switch (requestId)
            {
                case "update_theme":
                    HandleUpdateThemeEngineValues(message);
                    break;
                case "tournamentlobby.join_room":
                    _tourneyLobbyRequestHandler.HandleJoinRoomRequest(message);
                    break;
                case "tournamentlobby.leave_room":
                    _tourneyLobbyRequestHandler.HandleLeaveRoomRequest(roomName);
                    break;
                case "tournamentlobby.registration":
                    TourneyLobbyRequestHandler.HandleRegisterRequest(roomName, message);
                    break;
                case "tournamentlobby.tournament_ticket":
                    TourneyLobbyRequestHandler.HandleTourneyTicketRequest(roomName, message);
                    break;
                case "tournamentlobby.tournament_subscription_data":
                    TourneyLobbyRequestHandler.HandleSubscriptionInfoRequest(roomName, message);
                    break;
                case "tournamentlobby.observe_table":
                    TourneyLobbyRequestHandler.HandleObserverTableRequest(roomName, message);
                    break;
                // Plain fetches pass through to the server under the same command name, with no
                // payload.
                case "tournamentlobby.rank_list":
                case "tournamentlobby.prize_list":
                case "tournamentlobby.table_list":
                case "tournamentlobby.join_my_table":
                case "tournamentlobby.tournament_details":
                case "tournamentlobby.tournament_winner_info":
                case "tournamentlobby.winner_list":
                    SendExtensionMessageToConnector<object>(roomName, requestId, null);
                    break;
                // Room properties come from the locally held room variable, not from a server
                // request.
                case "tournamentlobby.room_properties":
                    TourneyLobbyRequestHandler.SendTourneyRoomPropertiesToLobby(roomName);
                    break;
                default:
                    SeldeFen.Instance.LogWithFunctionName($"Request id - {requestId} not handled");
                    break;
            }
        }

        /// <summary>
        /// Reads and parses the tournamentLobbyDetails room variable. Returns null when the
        /// variable is absent.
        /// </summary>
        public static TourneyLobbyDetailsRoomPropertiesBean GetTournamentLobbyDetails(string roomName)
        {
            var roomVariable = WSConnectionManager.Instance.GetRoomVariable(roomName, "tournamentLobbyDetails");
            return roomVariable != null ? JsonConvert.DeserializeObject<TourneyLobbyDetailsRoomPropertiesBean>(roomVariable.GetStringValue()) : null;
        }
        
        public  void GetPrizeList(string roomName)
        {
            SendExtensionMessageToConnector<object>(roomName, "tournamentlobby.prize_list", null);
        }

        public void GetRankList(string roomName)
        {
            SendExtensionMessageToConnector<object>(roomName, "tournamentlobby.rank_list", null);
        }

        public void GetDynamicLobbyData(string roomName)
        {
            SendExtensionMessageToConnector<object>(roomName, "tournamentlobby.dynamic_lobby_data", null);
        }
        
        /// <summary>
        /// A set ignores a second add of the same name, and removing an absent name does nothing.
        /// </summary>
        public void AddToOpenTourneyLobbySet(string lobbyRoomName)
        {
            _openTourneyLobbySet.Add(lobbyRoomName);
        }

        public void RemoveFromOpenTourneyLobbySet(string lobbyRoomName)
        {
            _openTourneyLobbySet.Remove(lobbyRoomName);
        }
    }
}
