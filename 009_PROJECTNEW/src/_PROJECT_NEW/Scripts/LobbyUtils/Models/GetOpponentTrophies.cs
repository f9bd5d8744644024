/*
 * Holds the single user id whose trophies are requested.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class GetOpponentTrophies : BaseParams
    {
        public string UserId { get; set; }

        public GetOpponentTrophies(string userId)
        {
            UserId = userId;
        }
    }
}
