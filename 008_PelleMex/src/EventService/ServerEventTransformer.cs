/*
 * Turns SmartFoxServer extension events, or data handed in directly, into a CmdBean that holds the
 * command name, a string payload and the room name. For an event, its parameter dictionary gets
 * the room's name and the command is looked up in BeanAndServerEventMap to pick a bean type. The
 * "data" string is then read from the SFSObject and, for some commands, reshaped from keyed maps
 * into arrays. It is parsed and copied onto the bean by reflection, then enriched from room and
 * user variables held by WSConnectionManager. Failures are logged and turn into a null result; the
 * tournament-status helpers are public and also used during enrichment.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NorneVel.IO;
using NorneVel.Models;
using NorneVel.TableEvents.Enums;
using NorneVel.TableEvents.Model;
using NorneVel.TourneyLobbyEvents.Model;
using NorneVel.Utils;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Linq;
using Sentry;

namespace PelleMex.EventService{
    /// <summary>
    /// Handles <c>Anomaly_Server_Event</c> events from SmartFoxServer,
    /// transforming raw response objects into Unity-ready models.
    /// </summary>
    public abstract class ServerEventTransformer{
        /// <summary>
        /// Fallback avatar number for spectators whose own avatar number is not positive or whose
        /// theme settings give none.
        /// </summary>
        private const int DefaultAvatarId = 1;
        /// <summary>
        /// Creates a CmdBean from the provided parameters.
        /// </summary>
        /// <param name="cmd">Command string</param>
        /// <param name="roomName">Room name</param>
        /// <param name="data">Data object to be wrapped in CmdBean</param>
        /// <returns>CmdBean instance</returns>
        public static CmdBean CreateCmdBean(string cmd, string roomName, object data){
            // The keys match what TransformToBean reads. "data" holds the already-built object
            // rather than an SFSObject under "params".
            var eventParams = new Dictionary<string, object>{
                { "cmd", cmd },
                { "room_name", roomName },
                { "data", data }
            };
            // Passing false makes TransformToBean take "data" as it is, skipping the SFS decoding.
            // The command must still be in BeanAndServerEventMap and the room name non-empty, or
            // null comes back. MapExtraProperties casts data to the mapped bean type, so a data
            // object of another type throws; that exception is caught and logged, and null is
            // returned.
            return TransformToBean(eventParams,false);
        }
        /// <summary>
        /// Extracts the event parameters from a BaseEvent and adds the room name when a room is present.
        /// </summary>
        /// <param name="evt">The base event from SmartFoxServer.</param>
        /// <returns>The event parameters, or null if they are not in the expected form.</returns>
        private static Dictionary<string, object> TransformBaseEventForBean(BaseEvent evt){
            // Any other params shape gives null, and TransformToBean(BaseEvent) passes that null
            // straight back.
            var eventParams = evt.Params as Dictionary<string, object>;
            if (eventParams == null){
                SeldeFen.Instance.LogWithFunctionName("BaseEvent is not correct", nameof(TransformBaseEventForBean));
                return null;
            }
            // This writes into the event's own params dictionary rather than a copy. When no Room
            // is present, "room_name" is not added and TransformToBean later returns null at its
            // key check.
            if (eventParams.TryGetValue("room", out var roomObj) && roomObj is Room room)
                eventParams["room_name"] = room.Name;
            return eventParams;
        }
        /// <summary>
        /// Converts a BaseEvent from SmartFoxServer into a CmdBean model.
        /// </summary>
        /// <param name="evt">The base event from SmartFoxServer.</param>
        /// <returns>A CmdBean containing the parsed command data, or null if parsing fails.</returns>
        public static CmdBean TransformToBean(BaseEvent evt){
            // Two steps: first normalise the event params, then run the shared conversion with
            // isSfsObject left at true, so data is decoded from the "params" SFSObject.
            var eventParams = TransformBaseEventForBean(evt);
            if (eventParams != null){
                return TransformToBean(eventParams);
            }
            return null;
        }
        /// <summary>
        /// Core transformation method that converts event parameters into a CmdBean model.
        /// Handles string and JSON command types, performs event transformation, and maps properties to the appropriate model type.
        /// </summary>
        /// <param name="eventParams">Dictionary containing event parameters (cmd, room_name, params, data).</param>
        /// <param name="isSfsObject">Whether the data is an SFSObject (true) or plain data (false).</param>
        /// <returns>A CmdBean containing the parsed command data, or null if parsing fails.</returns>
        private static CmdBean TransformToBean(Dictionary<string, object> eventParams, bool isSfsObject = true){
            try{
                // Both keys are required. An event without a Room never gets "room_name" and stops
                // here.
                if (!eventParams.TryGetValue("cmd", out var cmd) || !eventParams.TryGetValue("room_name", out var roomName)){
                    return null;
                }
                // Direct casts: a non-string value throws InvalidCastException, which the catch
                // below logs before returning null.
                var cmdString = (string)cmd;
                var roomNameString = (string)roomName;
                SeldeFen.Instance.LogWithFunctionName("RoomName - " + roomNameString+ " cmd - "+ cmdString, nameof(TransformToBean));

                // An empty command or room name yields null even when the keys exist.
                if (!BaseUtils.IsStringNotNullOrEmpty(cmdString) || !BaseUtils.IsStringNotNullOrEmpty(roomNameString))
                    return null;
                // Commands with no bean type in the map are dropped silently, with no log entry.
                if (!BeanAndServerEventMap.Map.TryGetValue(cmdString, out Type beanType))
                    return null;
                
                // The breadcrumb is recorded before any decoding, so it comes ahead of whatever
                // error the decoding might report later.
                SentrySdk.AddBreadcrumb("Cmd -"+ cmdString+", RoomName - "+ roomNameString, "ServerEventTransformer.TransformToBean", "json-decode");
                object data;
                if (isSfsObject){
                    // The generic helper is found by its name string, so renaming
                    // _getDataFromEvent makes method null. The null-conditional calls then leave
                    // data null and the result is null, without any exception.
                    var method = typeof(ServerEventTransformer).GetMethod("_getDataFromEvent", 
                        BindingFlags.NonPublic | BindingFlags.Static);
                    var genericMethod = method?.MakeGenericMethod(beanType);
                    // Invoke wraps an exception thrown inside the helper, such as the
                    // FormatException for missing data, in a TargetInvocationException, which the
                    // catch below handles.
                    data = genericMethod?.Invoke(null, new object[] { eventParams, cmdString });
                }else{
                    // When "data" is missing, data stays null and the method falls through to
                    // return null.
                    eventParams.TryGetValue("data", out data);
                }
                
                // Enrichment runs on the bean before serialisation, so the values it adds are part
                // of the payload.
                if (data != null){
                    MapExtraProperties(roomNameString, data, beanType);
                    // The payload is the bean turned into a string by BaseUtils.ConvertToString,
                    // not the raw server string.
                    string payload = BaseUtils.ConvertToString(data);
                    return new CmdBean(cmdString, payload,roomNameString);
                }
            }catch (Exception ex){
                // Every exception in parsing, mapping or enrichment ends here. Callers only ever
                // see null, never an exception.
                SeldeFen.Instance.Error(ex);
            }
            return null;
        }
        /// <summary>
        /// Maps additional properties specific to different bean types.
        /// Handles special cases like user data enrichment, room properties mapping, and type-specific transformations.
        /// </summary>
        /// <param name="roomName">The room name for property lookups.</param>
        /// <param name="bean">The bean object to enrich with additional properties.</param>
        /// <param name="beanType">The type of the bean object.</param>
        private static void MapExtraProperties(string roomName, object bean, Type beanType){
            // Each branch casts bean to its own type. Only the branch for beanType runs, and types
            // with no branch pass through unchanged.
            if (beanType == typeof(InitBean)){
                var initBean = (InitBean)bean;
                // The seats are enriched before being stored, so the list kept by
                // WSConnectionManager already has avatars, levels and session times.
                ProcessUsers(initBean.seatInfoRsponseData.seatResponseDataList,roomName);
                WSConnectionManager.Instance.SetUserList(roomName, initBean.seatInfoRsponseData.seatResponseDataList);
                initBean.userName = WSConnectionManager.GetUserName();
                initBean.userId = WSConnectionManager.Instance.UserId;
                initBean.serverAddress = WSConnectionManager.Instance.GetAddressUsingRoomName(roomName);
                
                // The table properties come from the room variable, not from the event payload. If
                // the variable is absent, roomProperties stays unset while the steps after this
                // block still run.
                var roomPropertiesVariable = WSConnectionManager.Instance.GetRoomVariable(roomName, "GameRoomProperties");
                if (roomPropertiesVariable != null){
                    var roomProperties = JsonConvert.DeserializeObject<RoomPropertiesBean>(roomPropertiesVariable.GetStringValue());
                    // A null result ends the whole method here, so the deal button, tournament
                    // fields and tourneyTableProperties are never assigned for this bean.
                    if (roomProperties == null) return;

                    // Copied up from restrictedTableData. It becomes null when that object is
                    // missing.
                    roomProperties.isPasswordProtected = roomProperties.restrictedTableData?.isPasswordProtected;
                    
                    initBean.userName = WSConnectionManager.GetUserName();
                    initBean.roomProperties = roomProperties;
                    initBean.userId = WSConnectionManager.Instance.UserId;
                }
                
                var dealButtonVariable = WSConnectionManager.Instance.GetRoomVariable(roomName, "DealButton");
                if (dealButtonVariable != null){
                    initBean.dealButton = (bool) dealButtonVariable.Value;
                }

                // A fresh object is built on every InitBean and assigned near the end, so nothing
                // carries over from an earlier table.
                TourneyTablePropertiesBean tourneyTableProperties = new TourneyTablePropertiesBean();
                var tournamentLobbyRoomPropertiesVariable = WSConnectionManager.Instance.GetRoomVariable(roomName, "TournamentLobbyRoomProperties");
                if (tournamentLobbyRoomPropertiesVariable != null){
                    var roomProperties = JsonConvert.DeserializeObject<TourneyRoomPropertiesBean>(tournamentLobbyRoomPropertiesVariable.GetStringValue());
                    // As above, a null result here returns before tourneyTableProperties is
                    // assigned to initBean.
                    if (roomProperties == null) return;

                    // The table size comes from the init payload and overwrites whatever the room
                    // variable held.
                    roomProperties.tableSize = initBean.tableSize;
                    tourneyTableProperties.tableSize = initBean.tableSize;
                    initBean.tournamentLobbyRoomProperties = roomProperties;
                    tourneyTableProperties.tourneyName = roomProperties.tournamentName;
                    tourneyTableProperties.tournamentDesc = roomProperties.tournamentDesc;
                    // The prize pool is set only for a positive guarantee; with 0 or less the
                    // property keeps its default.
                    if (roomProperties.guaranteeAmountInDollar > 0) {
                        tourneyTableProperties.tournamentPrizePool = roomProperties.guaranteeAmountInDollar.ToString();
                    }
                    tourneyTableProperties.isRebuyAllowed = roomProperties.isRebuyAllowed;
                    tourneyTableProperties.isDoubleRebuyAllowed = roomProperties.isDoubleRebuyAllowed;
                    tourneyTableProperties.isAddonAllowed = roomProperties.isAddonAllowed;
                    tourneyTableProperties.tournamentId = roomProperties.tournamentId;
                    tourneyTableProperties.isBountyTournament = roomProperties.isBountyTournament;

                    // Extract ticket event properties
                    tourneyTableProperties.isTicketEventOn = roomProperties.isTicketEventOn;
                    tourneyTableProperties.allowLateRegistration = roomProperties.allowLateRegistration;
                    tourneyTableProperties.isFreeRollTournament = roomProperties.isFreeRollTournament;
                    tourneyTableProperties.isMultiDayTournament = roomProperties.isMultiDayTournament;
                }
                
                // This variable adds only the lobby name and address. A null deserialisation again
                // returns before the final assignment.
                var tournamentLobbyDetailsVariable = WSConnectionManager.Instance.GetRoomVariable(roomName, "tournamentLobbyDetails");
                if (tournamentLobbyDetailsVariable != null){
                    // has most of the fields which are already processed above
                    var roomProperties = JsonConvert.DeserializeObject<TourneyLobbyDetailsRoomPropertiesBean>(tournamentLobbyDetailsVariable.GetStringValue());
                    if (roomProperties == null) return;

                    tourneyTableProperties.tourneyLobbyName = roomProperties.tourLobbyName;
                    tourneyTableProperties.tourneyLobbyAddress = roomProperties.tourLobbyAddress;
                }
                
                var tournamentThemeVariable = WSConnectionManager.Instance.GetRoomVariable(roomName, "TournamentTheme");
                if (tournamentThemeVariable != null){
                    var tournamentThemeBean = JsonConvert.DeserializeObject<TournamentThemeBean>(tournamentThemeVariable.GetStringValue());
                    initBean.tournamentThemeBean = tournamentThemeBean;
                    if (tournamentThemeVariable != null && tournamentThemeBean != null) {
                        // Stage maps the CurrentStage key to a number. Example: CurrentStage "B"
                        // with Stage {"B": 2} gives tournamentCurrentStage 2, while a key missing
                        // from Stage leaves the default.
                        if (tournamentThemeBean.Stage.TryGetValue(tournamentThemeBean.CurrentStage, out int currentStateInt)) {
                            tourneyTableProperties.tournamentCurrentStage = currentStateInt;
                        }
                    }
                }
                
                // Reached only when none of the early returns above fired.
                initBean.tourneyTableProperties = tourneyTableProperties;

            }else if (beanType == typeof(SeatInfoBean)){
                var seatInfoBean = (SeatInfoBean)bean;
                // Same enrichment and caching as the InitBean seat list, so later seat updates
                // replace the stored user list for the room.
                ProcessUsers(seatInfoBean.seatResponseDataList,roomName);
                WSConnectionManager.Instance.SetUserList(roomName, seatInfoBean.seatResponseDataList);
            }else if(beanType == typeof(GameStartBean)){
                // Refresh the current tournament stage from the tournament theme.
                var gameStartBean = (GameStartBean)bean;
                // No early return in this branch, so a missing or null theme still lets the deal
                // button be applied below.
                var tournamentThemeVariableGS = WSConnectionManager.Instance.GetRoomVariable(roomName, "TournamentTheme");
                if (tournamentThemeVariableGS != null) {
                    var tournamentThemeBean = JsonConvert.DeserializeObject<TournamentThemeBean>(tournamentThemeVariableGS.GetStringValue());
                    if (tournamentThemeBean != null) {
                        if (tournamentThemeBean.Stage.TryGetValue(tournamentThemeBean.CurrentStage, out int currentStateInt)) {
                            gameStartBean.tournamentCurrentStage = currentStateInt;
                        }
                    }
                }

                // The cast assumes the room variable holds a boolean; any other value throws and
                // is logged by TransformToBean.
                var dealButtonVariable = WSConnectionManager.Instance.GetRoomVariable(roomName, "DealButton");
                if (dealButtonVariable != null){
                    gameStartBean.dealButton = (bool) dealButtonVariable.Value;
                }
            }else if(beanType == typeof(PreHandStartInfoBean)){
                // Enrich with the deal button and the current tournament stage from room variables.
                var preHand = (PreHandStartInfoBean)bean;
                var tournamentThemeVariable = WSConnectionManager.Instance.GetRoomVariable(roomName, "TournamentTheme");
                var dealButtonVariable = WSConnectionManager.Instance.GetRoomVariable(roomName, "DealButton");
                // The deal button is applied before the theme is read, so the early return for a
                // null theme still keeps it.
                if (dealButtonVariable != null){
                    preHand.dealButton = (bool)dealButtonVariable.Value;
                }
                if (tournamentThemeVariable != null){
                    var tournamentThemeBean = JsonConvert.DeserializeObject<TournamentThemeBean>(tournamentThemeVariable.GetStringValue());
                    if (tournamentThemeBean == null) return;
                    // Here CurrentStage itself is assigned, without the Stage lookup used in the
                    // InitBean and GameStartBean branches.
                    preHand.tournamentCurrentStage = tournamentThemeBean.CurrentStage;
                }
            }else if (beanType == typeof(TourneyUserStatusBean)) {
                var tourneyUserStatusBean = (TourneyUserStatusBean)bean;
                var tournamentLobbyRoomPropertiesVariable = WSConnectionManager.Instance.GetRoomVariable(roomName, "TournamentLobbyRoomProperties");
                // Without the lobby properties the bean keeps its server values, and tourneyStatus
                // and showAICStatus stay at their defaults.
                if (tournamentLobbyRoomPropertiesVariable == null){
                    SeldeFen.Instance.LogWithFunctionName("TournamentLobbyRoomPropertiesVariable is null", "ServerEventTransformer.TransformToBean");
                    return;
                }
                var roomProperties = JsonConvert.DeserializeObject<TourneyRoomPropertiesBean>(tournamentLobbyRoomPropertiesVariable.GetStringValue());
                if (roomProperties == null){
                    SeldeFen.Instance.LogWithFunctionName("roomProperties is null", "ServerEventTransformer.TransformToBean");
                    return;
                }
                // Both status helpers below get the same list of chip ids, built from the lobby's
                // register chip map.
                var registerCoinTypes = CalculateRegisterCoinTypes(roomProperties.registerChipMap);
                // The server's status string becomes a PlayerTournamentStatus number. The
                // registration and bust-out flags from the same bean refine the result.
                var convertedTourneyStatus = TransformUserTournamentStatus(tourneyUserStatusBean.status, tourneyUserStatusBean.isRegistered, tourneyUserStatusBean.isBurstOut, registerCoinTypes);
                tourneyUserStatusBean.tourneyStatus = convertedTourneyStatus;
                var showAICStatus = calculateAICStatus(tourneyUserStatusBean.status, tourneyUserStatusBean.isBurstOut, registerCoinTypes);
                tourneyUserStatusBean.showAICStatus = showAICStatus;

            }else if (beanType == typeof(DynamicLobbyDataBean)) {
                var dynamicLobbyDataBean = (DynamicLobbyDataBean)bean;
                var tournamentLobbyRoomPropertiesVariable = WSConnectionManager.Instance.GetRoomVariable(roomName, "TournamentLobbyRoomProperties");
                if (tournamentLobbyRoomPropertiesVariable == null){
                    SeldeFen.Instance.LogWithFunctionName("TournamentLobbyRoomPropertiesVariable is null", "ServerEventTransformer.TransformToBean");
                    return;
                }
                var roomProperties = JsonConvert.DeserializeObject<TourneyRoomPropertiesBean>(tournamentLobbyRoomPropertiesVariable.GetStringValue());
                if (roomProperties == null){
                    SeldeFen.Instance.LogWithFunctionName("roomProperties is null", "ServerEventTransformer.TransformToBean");
                    return;
                }
                
                // The blind levels are renumbered so that the tournament's first configured level
                // shows as level 1.
                var currentBlindLevel = dynamicLobbyDataBean.currentBlindLevel;
                var nextBlindLevel = dynamicLobbyDataBean.nextBlindLevel;
                var startBlindLevelId = roomProperties.initialBlindStructureLevelId;
                // Example: initialBlindStructureLevelId 3 and a current tournamentLevel of 5 give
                // 5 - (3 - 1) = 3. A start id of 1 or less leaves the levels unchanged.
                if (startBlindLevelId > 1) {
                    if (currentBlindLevel != null) {
                        currentBlindLevel.tournamentLevel = currentBlindLevel.tournamentLevel - (startBlindLevelId - 1);
                    }
                    if (nextBlindLevel != null) {
                        nextBlindLevel.tournamentLevel = nextBlindLevel.tournamentLevel - (startBlindLevelId - 1);
                    }
                }
                // These assignments write back the same objects that were changed in place above.
                dynamicLobbyDataBean.currentBlindLevel = currentBlindLevel;
                dynamicLobbyDataBean.nextBlindLevel = nextBlindLevel;

            }else if (beanType == typeof(TourneyRoomPropertiesBean)){
                var tourneyRoomPropertiesBean = (TourneyRoomPropertiesBean)bean;
                // Same flattening as for the InitBean room properties; the result is null when
                // restrictedTableData is missing.
                tourneyRoomPropertiesBean.isPasswordProtected = tourneyRoomPropertiesBean.restrictedTableData?.isPasswordProtected;
                
            }else if(beanType == typeof(ObserveTableBean)){
                var observeTableBean = (ObserveTableBean)bean;
                var tournamentLobbyRoomPropertiesVariable = WSConnectionManager.Instance.GetRoomVariable(roomName, "TournamentLobbyRoomProperties");
                // Missing or undeserialisable lobby properties leave tableSize as the server sent
                // it, with no log entry.
                if (tournamentLobbyRoomPropertiesVariable == null) return;
                var roomProperties = JsonConvert.DeserializeObject<TourneyRoomPropertiesBean>(tournamentLobbyRoomPropertiesVariable.GetStringValue());
                if (roomProperties == null) return;
                observeTableBean.tableSize = roomProperties.tableSize;
            }else if(beanType == typeof(SpectatorListBean)){
                var spectatorListBean = (SpectatorListBean)bean;
                // The list is always replaced, so any spectatorDataList in the payload is
                // discarded.
                spectatorListBean.spectatorDataList = new List<SpectatorData>();

                // Use spectator entries that already carry an avatar number
                if (spectatorListBean.spectators != null) {
                    // spectators takes priority whenever it is non-null. An empty spectators list
                    // gives an empty result, and spectatorList is never consulted.
                    foreach (var spectator in spectatorListBean.spectators) {
                        // Null entries and entries without a user name are skipped, so the result
                        // can be shorter than the input.
                        if (string.IsNullOrEmpty(spectator?.userName)) continue;
                        spectatorListBean.spectatorDataList.Add(new SpectatorData(){
                            playerName = spectator.userName,
                            avatarId = spectator.avatarNumber > 0 ? spectator.avatarNumber : DefaultAvatarId
                        });
                    }
                }
                // Fallback: raw SFS spectatorList with avatar lookup
                else if (spectatorListBean.spectatorList != null) {
                    foreach (var spectatorName in spectatorListBean.spectatorList) {
                        var avatarId = DefaultAvatarId;
                        // The avatar is looked up per name from that user's "userThemeSettings"
                        // variable in this room; a missing variable keeps the default.
                        var userThemeVar = WSConnectionManager.Instance.GetUserVariableUsingRoomNameAndUsername(roomName, spectatorName, "userThemeSettings");
                        if (userThemeVar != null) {
                            var themeBean = JsonConvert.DeserializeObject<UserThemeSettingsBean>(userThemeVar.GetStringValue());
                            // Only a positive avatarImage replaces the default.
                            if (themeBean != null && themeBean.avatarImage > 0){
                                avatarId = themeBean.avatarImage;
                            }
                        }
                        spectatorListBean.spectatorDataList.Add(new SpectatorData(){
                            playerName = spectatorName,
                            avatarId = avatarId
                        });
                    }
                }
            }
        }
        
        /// <summary>
        /// Processes a list of users by enriching them with additional data from SmartFoxServer.
        /// Copies user variables and session data to the user objects.
        /// </summary>
        /// <param name="users">The list of users to process.</param>
        /// <param name="roomName">The room name for context.</param>
        private static void ProcessUsers(IEnumerable<UserSeatBean> users, string roomName){
            // Each seat object is changed in place; the method returns nothing.
            foreach (var user in users){
                var sfsUser = WSConnectionManager.Instance.GetSfsUser(roomName, user.userName);
                if (sfsUser == null){
                    // Users not found as SFS users get only an avatar, taken from the local user,
                    // and no level, device or session data.
                    var localUser = WSConnectionManager.Instance.GetLocalUser(roomName, user.userName);
                    if (localUser != null){
                        user.avatarId = localUser.avatarId;
                    }
                    continue;
                }
                
                var userThemeSettings = WSConnectionManager.Instance.GetUserVariable(sfsUser, "userThemeSettings");
                if (userThemeSettings != null){
                    var userThemeSettingsBean = JsonConvert.DeserializeObject<UserThemeSettingsBean>(userThemeSettings.GetStringValue());
                    // The avatar is copied as it is, with no positive-value check, unlike the
                    // spectator handling.
                    user.avatarId = userThemeSettingsBean.avatarImage;
                }
                
                // Level, device, location, KYC state and seat time all come from the
                // "sfsUserSpecificData" JSON user variable.
                var sfsSpecificVariable = WSConnectionManager.Instance.GetUserVariable(sfsUser, "sfsUserSpecificData");
                if (sfsSpecificVariable != null){
                    var sfsSpecificBean = JsonConvert.DeserializeObject<SfsUserSpecificBean>(sfsSpecificVariable.GetStringValue());
                    user.level = sfsSpecificBean.level;
                    user.device = sfsSpecificBean.device;
                    user.location = sfsSpecificBean.location;
                    // Only the value 1 counts as complete; any other number gives false.
                    user.isKycComplete = sfsSpecificBean.isKycComplete == 1;

                    // The take-seat time is keyed by room name, so the user's time for this room
                    // is used, and it is left unset when the room is absent.
                    if (sfsSpecificBean.takeSeatData?.roomNameTakeSeatTimeMap != null &&
                        sfsSpecificBean.takeSeatData.roomNameTakeSeatTimeMap.TryGetValue(roomName, out var sessionTimestamp))
                    {
                        user.sessionTimestamp = sessionTimestamp;
                    }
                }
            }
        }

        /// <summary>
        /// Transforms the revealCards JSON object.
        /// Converts the object format {"4": ["DRAW", "PASSES"]} to an indexed array format:
        /// [{"seatId": 4, "cards": ["DRAW", "PASSES"]}]
        /// </summary>
        /// <param name="revealCards">The JSON object containing reveal cards data.</param>
        /// <returns>A JSON array with the transformed format.</returns>
        private static JArray TransformRevealCards(JObject revealCards) {
            // An empty map gives an empty array without reading any keys.
            if (revealCards["userCardListMap"] is JObject cardListMap && !cardListMap.HasValues)
            {
                return new JArray();
            }
            
            // A userCardListMap that is not an object makes this cast throw.
            var userCardListMap = (JObject)revealCards["userCardListMap"];
            var values = new JArray();

            // Each key must be an integer seat number; int.Parse throws on any other key. Example:
            // {"2": [..], "7": [..]} becomes two entries with seatId 2 and 7.
            foreach (var property in userCardListMap.Properties()){
                var cardObj = new JObject{
                    ["seatId"] = int.Parse(property.Name),
                    ["cards"] = property.Value
                };
                values.Add(cardObj);
            }
            
            return values;
        }

        /// <summary>
        /// Transforms the interactiveRitOptions JSON object.
        /// Converts the map format {"ritOptions": {"ACCEPT": true, "DECLINE": false}} to an array format:
        /// ["ACCEPT", "DECLINE"]
        /// </summary>
        /// <param name="interactiveRitOptionsMap">The JSON object containing interactive rit options data.</param>
        /// <returns>A JSON array with the transformed format.</returns>
        private static JArray TransformInteractiveRitOptions(JObject interactiveRitOptionsMap) {
            // Only the option names are used, and their true or false values are ignored. A
            // missing "ritOptions" makes Properties() throw on null.
            var ritOptions = (JObject)interactiveRitOptionsMap["ritOptions"];
            var ritArray = new JArray();

            foreach (var property in ritOptions.Properties())
            {
                var optionKey = property.Name;
                // Each key is parsed into InteractiveRITOption, so a name with no matching enum
                // member throws, and that fails the whole event.
                ritArray.Add(Enum.Parse<InteractiveRITOption>(optionKey));
            }
            
            return ritArray;
        }

        /// <summary>
        /// Transforms event data.
        /// Currently handles poker odds event transformation, reveal cards event transformation, and interactive rit options event transformation.
        /// </summary>
        /// <param name="cmd">The event command type.</param>
        /// <param name="data">The original event data.</param>
        /// <returns>The transformed event data with value array format instead of map format.</returns>
        private static string TransformEvent(string cmd, string data){
            // Each case re-serialises only when it actually changed something. Otherwise control
            // falls out of the switch and the original string comes back unchanged.
            switch(cmd){
                case "tournamentlobby.join_my_table":
                case "tournamentlobby.join_table":
                    // The join payload gets a "metaData" copy of a lowercase "metadata" value when
                    // no "metaData" exists. The lowercase key itself stays.
                    JObject jsonDataForTransformingProperty = JObject.Parse(data);
                    
                    var roomProperties = jsonDataForTransformingProperty["roomProperties"] as JObject;
                    if (roomProperties != null){
                        if (roomProperties["metaData"] == null){
                            var metaDataValue = roomProperties["metadata"];
                            if (metaDataValue != null && metaDataValue.Type != JTokenType.Null){
                                // String values are copied as text; objects or arrays are stored
                                // as their compact JSON text, so metaData is always a string.
                                roomProperties["metaData"] = metaDataValue.Type == JTokenType.String ? 
                                    (metaDataValue as JValue)?.Value<string>() : metaDataValue.ToString(Formatting.None);
                                
                                return JsonConvert.SerializeObject(jsonDataForTransformingProperty);
                            }
                        }
                    }
                    // No roomProperties, an existing metaData, or a null or missing metadata all
                    // leave the data untouched.
                    break;
                case "game.poker_odds":
                case "game.poker_odds_doubleBoard":
                    JObject jsonDataReceivedForPokerOdds = JObject.Parse(data);

                    if (jsonDataReceivedForPokerOdds.ContainsKey("hands") && jsonDataReceivedForPokerOdds["hands"] != null){
                        // The "hands" object keyed by name becomes a list of its values; the keys
                        // are dropped.
                        var handsObj = jsonDataReceivedForPokerOdds["hands"].ToObject<Dictionary<string, JObject>>();
                        var hands = new List<JObject>(handsObj.Values);

                        // The output holds only "hands", so any other top-level fields of the odds
                        // payload are not passed on.
                        JObject outputJson = new JObject {
                            ["hands"] = JArray.FromObject(hands)
                        };

                        return JsonConvert.SerializeObject(outputJson);
                    }
                    break;
                
                case "game.show_cards":
                    JObject showCards = JObject.Parse(data);
                    // Each entry keyed by card index becomes an object with that index and a card
                    // holding only suit and value. Example: {"3": {"suit": S, "value": V}} gives
                    // [{"index": 3, "card": {"suit": S, "value": V}}].
                    if (showCards.ContainsKey("showCardIndexMap") && showCards["showCardIndexMap"] != null){
                        var showCardsMap = (JObject)showCards["showCardIndexMap"];
                        JArray array = new JArray();
                        foreach (var property in showCardsMap.Properties()){
                            var cardObj = new JObject{
                                ["index"] = int.Parse(property.Name),
                                ["card"] = new JObject{
                                    ["suit"] = property.Value["suit"],
                                    ["value"] = property.Value["value"]
                                }
                            };
                            array.Add(cardObj);
                        }
                        // The map is replaced in place, so the other fields of the show-cards
                        // payload remain.
                        showCards["showCardIndexMap"] = array;
                        
                        return JsonConvert.SerializeObject(showCards);
                    }
                    break;
                case "game.game_alldata":
                    JObject gameAllData = JObject.Parse(data);
                    // This flag records whether either nested block was rewritten, so an untouched
                    // payload is returned as the original string.
                    bool isTransformed = false;

                    // Transform showHoleCardResponseData.userCardListMap
                    var showHoleCardResponseData = gameAllData["showHoleCardResponseData"] as JObject;
                    // The same seat-keyed reveal-card reshaping as for game.reveal_cards, applied
                    // inside the nested response.
                    if (showHoleCardResponseData != null && showHoleCardResponseData.ContainsKey("userCardListMap") && showHoleCardResponseData["userCardListMap"] != null){
                        isTransformed = true;
                        showHoleCardResponseData["userCardListMap"] = TransformRevealCards(showHoleCardResponseData);
                    }
                    
                    // Transform interactiveRitOptionsResponseData.ritOptions
                    var interactiveRitOptionsResponseData = gameAllData["interactiveRitOptionsResponseData"] as JObject;
                    // Unlike the reveal cards above, a present but null ritOptions is not excluded
                    // here and reaches TransformInteractiveRitOptions.
                    if (interactiveRitOptionsResponseData != null && interactiveRitOptionsResponseData.ContainsKey("ritOptions")){
                        isTransformed = true;
                        interactiveRitOptionsResponseData["ritOptions"] = TransformInteractiveRitOptions(interactiveRitOptionsResponseData);
                    }
                    
                    // Both rewrites changed the same parsed object, so one serialisation carries
                    // them both.
                    if (isTransformed){
                        return JsonConvert.SerializeObject(gameAllData);
                    }
                    break;
                case "game.reveal_cards":
                    JObject revealCards = JObject.Parse(data);
                    
                    // The whole reveal payload is kept; only userCardListMap becomes the seat
                    // array.
                    if (revealCards != null && revealCards.ContainsKey("userCardListMap") && revealCards["userCardListMap"] != null){
                        revealCards["userCardListMap"] = TransformRevealCards(revealCards);
                        return JsonConvert.SerializeObject(revealCards);
                    }
                    break;
                case "game.interactive_rit_options":
                    JObject interactiveRitOptions = JObject.Parse(data);
                    
                    // Only the key's presence is checked before reshaping the options into a name
                    // array.
                    if (interactiveRitOptions.ContainsKey("ritOptions")){
                        interactiveRitOptions["ritOptions"] = TransformInteractiveRitOptions(interactiveRitOptions);
                        return JsonConvert.SerializeObject(interactiveRitOptions);
                    }
                    break;
                case "lobby.user_joined_rooms":
                    JObject userJoinedRooms = JObject.Parse(data);
                    
                    // The map from server key to room arrays becomes one flat array of rooms, each
                    // stamped with its server's address.
                    if (userJoinedRooms.ContainsKey("serverRoomSetMap"))
                    {
                        var serverRoomSetMap = (JObject)userJoinedRooms["serverRoomSetMap"];
                        JArray transformedRooms = new JArray();
                        
                        foreach (var property in serverRoomSetMap.Properties())
                        {
                            // The address is derived from the map key by BaseUtils.GetTcpAddress
                            // and is shared by every room under that key.
                            var serverAddress = BaseUtils.GetTcpAddress(property.Name);
                            var roomsArray = property.Value as JArray;

                            // Values that are not arrays, and items that are not objects, are
                            // skipped instead of failing the event.
                            if (roomsArray == null) continue;
                            
                            foreach (var roomToken in roomsArray)
                            {
                                var roomObj = roomToken as JObject;
                                if (roomObj == null) continue;
                                
                                JObject transformedRoom = new JObject
                                {
                                    ["serverAddress"] = serverAddress,
                                    ["roomName"] = roomObj["roomName"],
                                    ["lobbyId"] = roomObj["lobbyId"],
                                    ["toAutoOpen"] = roomObj["toAutoOpen"]
                                };
                                
                                JObject roomPropertiesObj = roomObj["roomProperties"] as JObject;
                                // Only tableSize is lifted out of roomProperties; the rest of
                                // roomProperties is not carried into the new room object.
                                if (roomPropertiesObj != null && roomPropertiesObj["tableSize"] != null) {
                                    transformedRoom["tableSize"] = roomPropertiesObj["tableSize"];
                                }
                                // Lowercase "metadata" wins when both spellings exist. Either one
                                // is stored under "metaData" as a string.
                                var metaDataValue = roomObj["metadata"] ?? roomObj["metaData"];
                                if (metaDataValue != null)
                                {
                                    transformedRoom["metaData"] = metaDataValue.Type == JTokenType.String ? 
                                        (metaDataValue as JValue)?.Value<string>() : metaDataValue.ToString(Formatting.None);
                                }

                                transformedRooms.Add(transformedRoom);
                            }
                        }
                        
                        // Replace the serverRoomSetMap with the transformed array
                        userJoinedRooms["serverRoomSetMap"] = transformedRooms;
                        return JsonConvert.SerializeObject(userJoinedRooms);
                    }
                    break;
            }
            // Commands with no case, and cases whose check failed, return the input string
            // unchanged.
            return data;
        }

        /// <summary>
        /// Extracts data from SFSObject by searching for the "data" key.
        /// </summary>
        /// <typeparam name="T">The type to cast the data to.</typeparam>
        /// <param name="eventParams">The event parameters.</param>
        /// <returns>The extracted data.</returns>
        private static T _getDataFromEvent<T>(Dictionary<string, object> eventParams, string cmd) where T : new() {
            // A missing "params" key throws here; the exception surfaces through Invoke in
            // TransformToBean and is logged there.
            var sfsParams = (SFSObject)eventParams["params"];  // The raw params object
            string data;
            // For commands listed in CmdWithDataAsByteArray, the payload comes as bytes and is
            // decoded as UTF-8; for all others it is read as a UTF string.
            if (AnomalyServerEvent.CmdWithDataAsByteArray.ContainsKey(cmd)){
                ByteArray byteArray = sfsParams.GetByteArray("data");
                data = Encoding.UTF8.GetString(byteArray.Bytes);
            }
            else{
                data = sfsParams.GetUtfString("data");
            }
            // A missing payload is acceptable only for commands in CmdWithNoData, which get a
            // default-constructed bean that still passes through MapExtraProperties.
            if (data == null){
                if(AnomalyServerEvent.CmdWithNoData.ContainsKey(cmd)){
                    return new T();
                }
                // For any other command, missing data is an error, so TransformToBean logs it and
                // returns null.
                throw new FormatException();
            }
            
            // The reshaping runs on the raw string before parsing, and only for commands listed in
            // CmdWithTransformEvent.
            if (AnomalyServerEvent.CmdTransformEvent.ContainsKey(cmd)){
                data = TransformEvent(cmd, data);
            }
            
            // The data must be a JSON object; a top-level array or invalid JSON throws.
            JObject jsonObject = JObject.Parse(data);
            
            // A hand id sent next to the payload is merged into the JSON, so a bean property named
            // gameHandId is filled like any other field.
            var gameHandId = sfsParams.GetUtfString("gameHandId");
            if (gameHandId != null)
            {
                jsonObject["gameHandId"] = gameHandId;
            }
            
            return _mapProperties<T>(jsonObject);
        }

        /// <summary>
        /// Maps JSON object properties to a typed instance using reflection.
        /// Handles nested objects, lists, and type conversion automatically.
        /// </summary>
        /// <typeparam name="T">The target type to create and populate.</typeparam>
        /// <param name="jsonObject">The JSON object containing the data.</param>
        /// <returns>An instance of T with properties populated from the JSON data.</returns>
        private static T _mapProperties<T>(JObject jsonObject) where T : new()
        {
            // Only public properties are set, and names must match JSON keys exactly including
            // case; public fields and unmatched properties keep their defaults.
            T instance = new T();
            PropertyInfo[] properties = typeof(T).GetProperties();

            foreach (var property in properties)
            {
                string propertyName = property.Name;
                try{
                    // Properties with no matching key keep the value the constructor gave them.
                    if (jsonObject.TryGetValue(propertyName, out var jsonValue))
                    {
                        // Handle nested objects and lists here
                        if (jsonValue.Type == JTokenType.Null){
                            // Null values leave the property unset
                        }else if (property.PropertyType.IsGenericType && property.PropertyType.GetGenericTypeDefinition() == typeof(List<>)){
                            // It's a List<>, handle it accordingly
                            Type listItemType = property.PropertyType.GetGenericArguments().First();
                            // The list's item type decides how each element is mapped. A value
                            // that is not a JSON array yields null, because the as-cast feeds
                            // MapList a null.
                            var listValue = MapList(jsonValue as JArray, listItemType);
                            property.SetValue(instance, listValue);
                        }else if (property.PropertyType.IsClass && property.PropertyType != typeof(string)){
                            // Handle nested object mapping (but not for string since it's also a class)
                            if (property.Name == "userTurnOptions")
                            {
                                // These three properties are deserialised by Json.NET instead of
                                // by reflection, since the dictionaries among them would not map
                                // through MapNestedObject. At nested levels only userTurnOptions
                                // gets this handling.
                                UserTurnOptions nestedValue = JsonConvert.DeserializeObject<UserTurnOptions>(jsonValue.ToString());
                                property.SetValue(instance, nestedValue);
                            }else if (property.Name == "tableInfoMap")
                            {
                                Dictionary<string,TableInfo> nestedValue = JsonConvert.DeserializeObject<Dictionary<string,TableInfo>>(jsonValue.ToString());
                                property.SetValue(instance, nestedValue);
                            }else if (property.Name == "mysteryBountyWinnerData")
                            {
                                Dictionary<string,MysteryBountyWinnerData> nestedValue = JsonConvert.DeserializeObject<Dictionary<string,MysteryBountyWinnerData>>(jsonValue.ToString());
                                property.SetValue(instance, nestedValue);
                            }else{
                                // Other reference types recurse. A non-object JSON value makes the
                                // as-cast null, and the property is set to null.
                                var nestedValue = MapNestedObject(jsonValue as JObject, property.PropertyType);
                                property.SetValue(instance, nestedValue);
                            }
                        }
                        else{
                            // Perform type conversion before assigning
                            var convertedValue = ConvertValue(jsonValue, property.PropertyType);
                            // Everything else, such as numbers, strings and booleans, goes through
                            // Convert.ChangeType on the JSON token.
                            property.SetValue(instance, convertedValue);
                        }
                    }
                }catch (Exception e){
                    // The breadcrumb names the property that failed, and the rethrow lets the
                    // whole conversion fail instead of returning a partly filled bean.
                    SentrySdk.AddBreadcrumb($"Error mapping property, name: {property.Name}, Exception: {e.Message}, Trace: {e.StackTrace}", "ServerEventTransformer._mapProperties", "json-decode");
                    throw;
                }
                
            }
            return instance;
        }

        /// <summary>
        /// Converts a JSON value to the specified target type.
        /// </summary>
        /// <param name="jsonValue">The JSON value to convert.</param>
        /// <param name="targetType">The target .NET type.</param>
        /// <returns>The converted value cast to the target type.</returns>
        private static object ConvertValue(object jsonValue, Type targetType)
        {
            // A JValue converts through its IConvertible implementation; objects and arrays
            // reaching here throw.
            return Convert.ChangeType(jsonValue, targetType);
        }

        /// <summary>
        /// Maps a JSON object to a nested .NET object using reflection.
        /// </summary>
        /// <param name="jsonObject">The JSON object to map.</param>
        /// <param name="nestedType">The target .NET type.</param>
        /// <returns>The mapped object instance.</returns>
        private static object MapNestedObject(JObject jsonObject, Type nestedType)
        {
            // A null input means the JSON value was missing or was not an object, and it maps to a
            // null property.
            if (jsonObject == null) return null;

            // The nested type needs a public parameterless constructor, or CreateInstance throws.
            var nestedInstance = Activator.CreateInstance(nestedType);
            PropertyInfo[] properties = nestedType.GetProperties();

            foreach (var property in properties)
            {
                string propertyName = property.Name;
                // Unlike _mapProperties, JSON nulls are not skipped here: a null token for a list
                // or class gives null, and for a primitive it is handed to ConvertValue.
                if (jsonObject.TryGetValue(propertyName, out var jsonValue))
                {
                    // Handle nested objects and lists here
                    if (property.PropertyType.IsGenericType && property.PropertyType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        // It's a List<>, handle it accordingly
                        Type listItemType = property.PropertyType.GetGenericArguments().First();
                        // Same list handling as the top level, so lists nest to any depth through
                        // MapList and MapNestedObject.
                        var listValue = MapList(jsonValue as JArray, listItemType);
                        property.SetValue(nestedInstance, listValue);
                    }
                    else if (property.PropertyType.IsClass && property.PropertyType != typeof(string))
                    {
                        // Handle nested object mapping (but not for string since it's also a class)
                        if (property.Name == "userTurnOptions")
                        {
                            UserTurnOptions nestedValue = JsonConvert.DeserializeObject<UserTurnOptions>(jsonValue.ToString());
                            property.SetValue(nestedInstance, nestedValue);
                        }
                        else{
                            // Recursion keeps going down as long as the JSON holds objects.
                            // Example: a.b.c needs one nested call per level.
                            var nestedValue = MapNestedObject(jsonValue as JObject, property.PropertyType);
                            property.SetValue(nestedInstance, nestedValue);
                        }
                    }
                    else
                    {
                        // Perform type conversion before assigning
                        var convertedValue = ConvertValue(jsonValue, property.PropertyType);
                        // A failure here has no breadcrumb of its own and propagates up to the
                        // top-level property that holds this object.
                        property.SetValue(nestedInstance, convertedValue);
                    }
                }
            }

            return nestedInstance;
        }

        /// <summary>
        /// Maps a JSON array to a List<T>.
        /// </summary>
        private static IList MapList(JArray jsonArray, Type listItemType)
        {
            // A null array, meaning the JSON value was missing or not an array, leaves the
            // property null rather than an empty list.
            if (jsonArray == null) return null;

            // Instantiate a List<T> with the correct type dynamically
            var listType = typeof(List<>).MakeGenericType(listItemType);
            // A List of the runtime item type is created, so the result can be assigned straight
            // to the property through reflection.
            var listInstance = (IList)Activator.CreateInstance(listType); // Create the list instance

            foreach (var item in jsonArray)
            {
                // If the list item is a complex type (e.g., another nested object)
                if (item is JObject)
                {
                    // A JSON object where a string or value type is expected is logged with its
                    // keys and dropped, so the list can come out shorter than the array.
                    if (listItemType == typeof(string) || listItemType.IsValueType)
                    {
                        // We got a JSON object where a primitive list was expected — skip it
                        SeldeFen.Instance.Log($"MapList: object item in List<{listItemType.Name}>, keys=[{string.Join(",", ((JObject)item).Properties().Select(prop => prop.Name))}] - skipped");
                    }
                    else
                    {
                        // Object items for reference item types are mapped by the same reflection
                        // rules as nested properties.
                        var nestedInstance = MapNestedObject((JObject)item, listItemType);
                        listInstance.Add(nestedInstance);
                    }
                }
                else
                {
                    // Primitive items are converted one by one; an item that cannot be converted
                    // throws and fails the whole event.
                    var convertedItem = ConvertValue(item, listItemType);
                    listInstance.Add(convertedItem);
                }
            }

            return listInstance; // Return the populated list
        }

        /// <summary>
        /// Extracts register coin types from the register chip map.
        /// </summary>
        /// <param name="registerChipMap">Dictionary of register chips.</param>
        /// <returns>List of register coin types.</returns>
        private static List<int> CalculateRegisterCoinTypes(Dictionary<string, RegisterChip> registerChipMap) {
            // A null map gives an empty list rather than null, so callers can always call Contains
            // on the result.
            var registerCoinTypes = new List<int>();
            if (registerChipMap == null) {
                return registerCoinTypes;
            }
            // Only each chip's id is kept. Example: chips with ids 1 and 3 give a list containing
            // 1 and 3.
            registerCoinTypes.AddRange(registerChipMap.Select((entry) => entry.Value).Select((chipInfo) => chipInfo.id));
            return registerCoinTypes;
        }
        
        /// <summary>
        /// The status strings as the server sends them. The switches below compare them exactly and
        /// case-sensitively, so any other spelling falls to the default case.
        /// </summary>
        public static class UserTournamentStatus{
            public const string REGISTER = "Register";
            public const string UNREGISTER = "Un-Register";
            public const string LATE_REGISTER = "Late-Register";
            public const string REENTRY = "Re-Entry";
            public const string BUYIN_UNAVAILABLE = "BuyIn Unavailable";
            public const string FINISHED = "finished";
            public const string CANCELLED = "cancelled";
            public const string ANNOUNCED = "announced";
            public const string STARTED = "started";
            public const string SEATING = "seating";
            public const string PAUSED = "paused";
            public const string QUALIFIED = "qualified";
        }
        /// <summary>
        /// Converts Java server response to C# enum values.
        /// </summary>
        /// <param name="userTournamentStatus">Raw Java server status string.</param>
        /// <param name="isUserRegistered">Whether the user is registered.</param>
        /// <param name="isUserBustOut">To check whether a user is eliminated.</param>
        /// <param name="registerCoinTypes">Available register coin types.</param>
        /// <returns>PlayerTournamentStatus value as integer for Unity</returns>
        public static int TransformUserTournamentStatus(string userTournamentStatus, bool isUserRegistered, bool isUserBustOut, List<int> registerCoinTypes) {
            // Example: "started" with isUserRegistered true and isUserBustOut false gives
            // JOIN_TOURNEY_TABLE; with either flag the other way it gives MID_TOURNEY_MISS_OUT.
            switch (userTournamentStatus) {
                // The un-register status maps to REGISTERED.
                case UserTournamentStatus.UNREGISTER: return (int)PlayerTournamentStatus.REGISTERED;
                case UserTournamentStatus.LATE_REGISTER:
                case UserTournamentStatus.REENTRY: return (int)PlayerTournamentStatus.AVAILABLE_FOR_LATE_REGISTRATION;
                case UserTournamentStatus.BUYIN_UNAVAILABLE: 
                    // Chip id 1 in the tournament's register chip map decides between the two
                    // buy-in results.
                    if (registerCoinTypes.Contains(1)){
                        return (int)PlayerTournamentStatus.BUYIN_UNAVAILABLE_ENROLLED_WITH_TICKETS;
                    }
                    return (int)PlayerTournamentStatus.AVAILABLE_FOR_MIXED_RE_ENTRY;
                case UserTournamentStatus.FINISHED: return (int)PlayerTournamentStatus.TOURNEY_FINISHED;
                case UserTournamentStatus.CANCELLED: return (int)PlayerTournamentStatus.TOURNEY_CANCELLED;
                case UserTournamentStatus.ANNOUNCED: return (int)PlayerTournamentStatus.TOURNEY_NOT_NEAR_ITS_START_TIME;
                case UserTournamentStatus.STARTED:
                    // The registration and bust-out flags only matter for "started"; every other
                    // status ignores them.
                    if (!isUserRegistered || isUserBustOut) {
                        return (int)PlayerTournamentStatus.MID_TOURNEY_MISS_OUT;
                    }
                    return (int)PlayerTournamentStatus.JOIN_TOURNEY_TABLE;
                case UserTournamentStatus.SEATING: return (int)PlayerTournamentStatus.WAITING_FOR_TOURNEY_TO_START;
                case UserTournamentStatus.REGISTER: return (int)PlayerTournamentStatus.AVAILABLE_FOR_REGISTRATION;
                case UserTournamentStatus.PAUSED: return (int)PlayerTournamentStatus.MID_TOURNEY_MISS_OUT;
                case UserTournamentStatus.QUALIFIED: return (int)PlayerTournamentStatus.JOIN_TOURNEY_TABLE;
                // Unknown strings, including null, get the same result as "announced".
                default: return (int)PlayerTournamentStatus.TOURNEY_NOT_NEAR_ITS_START_TIME;
            }
        }

        /// <summary>
        /// Calculates whether the AIC status is shown, based on the user's tournament status.
        /// </summary>
        /// <param name="userTournamentStatus">The user's current tournament status.</param>
        /// <param name="isUserBustOut">To check whether a user is eliminated.</param>
        /// <param name="registerCoinTypes">Available register coin types.</param>
        /// <returns>True/False</returns>
        public static bool calculateAICStatus(string userTournamentStatus, bool isUserBustOut, List<int> registerCoinTypes) {
            // The result is true for the four registration and announcement statuses. For "BuyIn
            // Unavailable" it also needs chip id 1 and a player who is not bust out, and every
            // other status gives false.
            switch (userTournamentStatus) {
                case UserTournamentStatus.UNREGISTER:
                case UserTournamentStatus.LATE_REGISTER:
                case UserTournamentStatus.REGISTER:
                case UserTournamentStatus.ANNOUNCED:
                    return true;
                case UserTournamentStatus.BUYIN_UNAVAILABLE:
                    // Example: with register chip ids [1, 2], a player who is not bust out gets
                    // true; the same player bust out, or ids [2] alone, gets false.
                    return registerCoinTypes.Contains(1) && !isUserBustOut;
                default: return false;
            }
        }

        /// <summary>
        /// Whether the table is a regular MTT table or a multi-day qualifier.
        /// </summary>
        /// <param name="bean">Tournament room properties bean, or null.</param>
        private static bool IsNormalOrMultiDayQualifierTable(TourneyRoomPropertiesBean bean) {
            // The result is false only when the bean is non-null and both isMultiDayTournament and
            // isMultiDayFinalTournament are true; a null bean counts as a normal table.
            return bean == null || !bean.isMultiDayTournament || !bean.isMultiDayFinalTournament;
        }
    }
}
