/*
 * Binds the leaderboardInfo and leaderboardUserInfo keys of a leaderboard API reply to their two
 * model objects.
 */
using Newtonsoft.Json;

namespace _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels
{
    public class LeaderboardApiResponse
    {
        [JsonProperty("leaderboardInfo")]
        public LeaderboardInfo LeaderboardInfo { get; set; }
        
        [JsonProperty("leaderboardUserInfo")]
        public LeaderboardUserInfo LeaderboardUserInfo { get; set; }
    }
}
