/*
 * Request payloads for the tournament lobby. They cover the join parameters read from the lobby
 * view, the registration and observe-table bodies forwarded to the server, and the user id
 * wrappers for ticket and subscription requests.
 */
namespace PBBridge.TourneyLobby
{
    public class JoinRoomRequest
    {
        public string username { get; set; }
        public string fbToken { get; set; }
        public string serverIp { get; set; }
        public string roomName { get; set; }
        public string sessionId { get; set; }
    }

    public class RegisterTourney
    {
        public string chipName { get; set; }
        public bool toRegister { get; set; }
        public bool isLateRegistration { get; set; }
        public bool isReEntry { get; set; }
        public long? ticketId { get; set; }
        public float? visibleBuyIn { get; set; }
        public string password { get; set; }
    }
    
    public class TourneyObserveTableRequest
    {
        public long userId { get; set; }
        public bool? isToOpenTable { get; set; }
    }

    public class TourneySubscriptionInfoRequest
    {
        public string userId { get; set; }
        
        public TourneySubscriptionInfoRequest(string _userId)
        {
            userId = _userId;
        }
    }

    /// <summary>
    /// Carries the id as user_id, while the subscription request names it userId.
    /// </summary>
    public class TourneyTicketRequest
    {
        public string user_id { get; set; }
        public TourneyTicketRequest(string userId)
        {
            user_id = userId;
        }
    }
}
