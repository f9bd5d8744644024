/*
 * Turns requests from the tournament lobby view into actions on the shared TourneyLobbyManager.
 * Most handlers read the request_params entry as a JSON string and convert it to a request class.
 * A missing entry gives null, and a non-string value makes the cast throw. Join and leave keep the
 * manager's open-lobby set in step, and a leave closes the lobby only once no tables remain under
 * it. Ticket and subscription requests ignore the incoming parameters and use the current user id
 * instead.
 */
using System.Collections.Generic;
using PBBridge.TourneyLobby.Models;
using NorneVel.Models;
using NorneVel.TableEvents.Enums;
using NorneVel.TourneyLobbyEvents.Model;
using NorneVel.Utils;
using PelleMex;
using PelleMex.EventService;
using Newtonsoft.Json;

namespace PBBridge.TourneyLobby
{
    public class TourneyLobbyRequestHandler
    {
        /// <summary>
        /// A request that does not convert is dropped before any state changes.
        /// </summary>
        public void HandleJoinRoomRequest(Dictionary<string, object> message)
        {
            message.TryGetValue("request_params", out var requestParams);
            var joinRoomRequest = BaseUtils.ConvertToClassType<JoinRoomRequest>((string)requestParams);
            if (joinRoomRequest == null)
                return;
            TourneyLobbyManager.Instance.AddToOpenTourneyLobbySet(joinRoomRequest.roomName);
            TourneyLobbyManager.Instance.JoinTourneyLobby(joinRoomRequest.username, joinRoomRequest.fbToken, joinRoomRequest.sessionId, joinRoomRequest.serverIp, joinRoomRequest.roomName);
        }
        
        /// <summary>
        /// The lobby stays connected while tables are open under it, so those tables keep receiving
        /// lobby data.
        /// </summary>
        public void HandleLeaveRoomRequest(string roomName)
        {
            TourneyLobbyManager.Instance.RemoveFromOpenTourneyLobbySet(roomName);
            if (!TourneyLobbyManager.Instance.IsLobbyRoomWithoutTables(roomName))
                return;
            TourneyLobbyManager.Instance.LeaveTournamentLobby(roomName);
        }

        /// <summary>
        /// Whatever the conversion returns is forwarded as the registration payload.
        /// </summary>
        public static void HandleRegisterRequest(string roomName,Dictionary<string, object> message)
        {
            message.TryGetValue("request_params", out var requestParams);
            var registerTourney = BaseUtils.ConvertToClassType<RegisterTourney>((string)requestParams);
            TourneyLobbyManager.Instance.SendExtensionMessageToConnector(roomName, "tournamentlobby.registration", registerTourney);
        }
        
        public static void HandleTourneyTicketRequest(string roomName, Dictionary<string, object> message)
        {
            message.TryGetValue("request_params", out var requestParams);
            // Nothing is sent without a known user id.
            if (WSConnectionManager.Instance.UserId == null)
                return;
            TourneyLobbyManager.Instance.SendExtensionMessageToConnector(roomName, "tournamentlobby.tournament_ticket",
                new TourneyTicketRequest(WSConnectionManager.Instance.UserId));
        }
        
        public static void HandleSubscriptionInfoRequest(string roomName, Dictionary<string, object> message)
        {
            message.TryGetValue("request_params", out var requestParams);
            if (WSConnectionManager.Instance.UserId == null)
                return;
            TourneyLobbyManager.Instance.SendExtensionMessageToConnector(roomName, "tournamentlobby.tournament_subscription_data",
                new TourneySubscriptionInfoRequest(WSConnectionManager.Instance.UserId));
        }
        
        public static void HandleObserverTableRequest(string roomName,Dictionary<string, object> message)
        {
            message.TryGetValue("request_params", out var requestParams);
            var tourneyObserveTableRequest = BaseUtils.ConvertToClassType<TourneyObserveTableRequest>((string)requestParams);
            TourneyLobbyManager.Instance.SendExtensionMessageToConnector(roomName, "tournamentlobby.observe_table", tourneyObserveTableRequest);
        }
        
        /// <summary>
        /// Reads the room properties variable held for the room and sends it to the lobby view and
        /// its tables. A missing variable, or a null parse result, sends nothing.
        /// </summary>
        public static void SendTourneyRoomPropertiesToLobby(string roomName)
        {
            var roomVariable = WSConnectionManager.Instance.GetRoomVariable(roomName, "TournamentLobbyRoomProperties");
            if (roomVariable == null)
                return;
            var tourRoomProperties =
                JsonConvert.DeserializeObject<TourneyRoomPropertiesBean>(roomVariable.GetStringValue());
            if (tourRoomProperties == null) 
                return;
            var tourRoomPropertiesCmd = ServerEventTransformer.CreateCmdBean("tournamentlobby.room_properties", roomName, tourRoomProperties);
            if (tourRoomPropertiesCmd != null)
                TourneyLobbyManager.Instance.SendCmdMessageToLobbyAndTable(roomName, tourRoomPropertiesCmd);
        }

        /// <summary>
        /// Falls back to a default message when the given one fails the not-null-or-empty check. A
        /// null loader bean sends nothing.
        /// </summary>
        public void SendLoaderMessageToLobby(ConnectionParams connectionParams, bool loadingStatus,  string errorMessage, bool showTryAgain, LoadingErrorCode code)
        {
            if (!BaseUtils.IsStringNotNullOrEmpty(errorMessage))
                errorMessage = "Oops! Something seems to be off. Please try again in sometime";

            var cmdBean = LoaderAndErrorHandler.CreateCmdBeanForLoaderEvent(connectionParams.RoomName, loadingStatus,
                errorMessage, showTryAgain, code);
            if (cmdBean != null)
                TourneyLobbyManager.Instance.SendCmdMessageToLobby(connectionParams.RoomName, cmdBean);
        }
    }
}
