/*
 * Has no properties, so its ToDictionary result is empty.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class LeaderboardParams : BaseParams
    {
        public LeaderboardParams()
        {
        }
    }
}
