/*
 * Holds the fields shared by every leaderboard push. IsCurrentLeaderboard in the event handler
 * matches the table against MiniGameTypeIds and BigBlinds. The other fields carry the promotion
 * name, paid places, leaderboard and group ids, start and end dates as unparsed strings, and the
 * top five entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels
{
    public class CentrifugeLBBase
    {
        [JsonProperty("big_blinds")] 
        public List<float> BigBlinds { get; set; }
        [JsonProperty("mini_game_type_ids")] 
        public List<int> MiniGameTypeIds { get; set; }
        [JsonProperty("tournament_type_ids")] 
        public List<int> TournamentTypeIds { get; set; }
        [JsonProperty("promotion_name")] 
        public string PromotionName { get; set; }
        [JsonProperty("paid_places")] 
        public int PaidPlaces { get; set; }
        [JsonProperty("leaderboard_id")] 
        public int LeaderboardId { get; set; }
        [JsonProperty("leaderboard_group_id")] 
        public int LeaderboardGroupId { get; set; }
        [JsonProperty("start_date")] 
        public string StartDate { get; set; }
        [JsonProperty("end_date")] 
        public string EndDate { get; set; }
        [JsonProperty("top_five")] 
        public List<TopFive> TopFive { get; set; }
    }
}
