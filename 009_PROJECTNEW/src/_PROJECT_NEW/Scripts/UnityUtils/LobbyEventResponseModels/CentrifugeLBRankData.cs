/*
 * Holds a rank update on top of the shared leaderboard fields. Rank, UserId and the jump values
 * are nullable, so absent keys stay null. rank_jump is read as a string here but as an int in
 * CentrifugeLBStats, and prize as a string here but a decimal there.
 */
using Newtonsoft.Json;

namespace _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels
{
    public class CentrifugeLBRankData : CentrifugeLBBase
    {
        [JsonProperty("points")] public double Points { get;set;  }
        [JsonProperty("rank")] public int? Rank { get;set;  }
        [JsonProperty("user_id")] public int? UserId { get;set;  }
        [JsonProperty("created_at")] public long CreatedAt { get; set; }
        [JsonProperty("motivational_msg")] public string MotivationalMsg { get; set; }
        [JsonProperty("username")] public string Username { get; set; }
        [JsonProperty("rank_jump")] public string RankJump { get; set; }
        [JsonProperty("rank_jump_coins")] public double? RankJumpCoins { get; set; }
        [JsonProperty("pay_jump")] public int? PayJump { get; set; }
        [JsonProperty("prize")] public string Prize { get; set; }
        [JsonProperty("isFirstEvent")] public bool IsFirstEvent { get; set; }
    }
}
