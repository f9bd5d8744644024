/*
 * Request body carrying the numeric user id for a tournament status query.
 */
namespace PBBridge.TourneyLobby.Models
{ 
    public class UserTourneyStatusRequest 
    {
        public int userId { get; set;}
        
        public UserTourneyStatusRequest(int  userId)
        {
            this.userId = userId;
        }
    }
}
