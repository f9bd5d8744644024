/*
 * Holds a stats payload on top of the shared leaderboard fields. Points, rank-jump coins and prize
 * use decimal? and stay null when absent. UserId, CreatedAt and Timestamp are non-nullable and
 * fall back to 0. public_channel also appears in CentrifugeLBTopFivePlayers.
 */
using Newtonsoft.Json;

namespace _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels
{
    public class CentrifugeLBStats : CentrifugeLBBase
    {
        [JsonProperty("points")] public decimal? Points { get; set; }
        [JsonProperty("rank")] public int? Rank { get; set; }
        [JsonProperty("user_id")] public int UserId { get; set; }
        [JsonProperty("created_at")] public long CreatedAt { get; set; }
        [JsonProperty("timestamp")] public long Timestamp { get; set; }
        [JsonProperty("motivational_msg")] public string MotivationalMsg { get; set; }
        [JsonProperty("username")] public string Username { get; set; }
        [JsonProperty("rank_jump")] public int? RankJump { get; set; }
        [JsonProperty("pay_jump")] public int? PayJump { get; set; }
        [JsonProperty("rank_jump_coins")] public decimal? RankJumpCoins { get; set; }
        [JsonProperty("prize")] public decimal? Prize { get; set; }
        [JsonProperty("public_channel")] public string PublicChannel { get; set; }
    }
}
