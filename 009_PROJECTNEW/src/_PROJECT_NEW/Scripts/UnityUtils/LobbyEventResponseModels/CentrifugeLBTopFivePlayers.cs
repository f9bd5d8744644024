/*
 * Holds the top players payload. created_at is a string here, unlike the long in the rank and
 * stats models, and a missing prize pool reads as 0.
 */
using Newtonsoft.Json;

namespace _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels
{
    public class CentrifugeLBTopFivePlayers : CentrifugeLBBase
    {
        [JsonProperty("created_at")] public string CreatedAt { get; set; }
        [JsonProperty("total_prize_pool")] public decimal TotalPrizePool { get; set; }
        [JsonProperty("public_channel")] public string PublicChannel { get; set; }
    }
}
