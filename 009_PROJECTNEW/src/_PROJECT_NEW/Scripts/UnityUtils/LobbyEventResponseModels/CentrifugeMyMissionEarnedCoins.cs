/*
 * Holds one entry of the mission earned-coins push. Coin totals arrive as strings and hands played
 * as an int. The consumed totals and status are nullable, so they stay null when omitted.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels
{
    public class CentrifugeMyMissionEarnedCoins
    {
        [JsonProperty("target_id")]
        public string TargetId { get; set; }
        [JsonProperty("total_coins_earned")]
        public string TotalCoinsEarned { get; set; }
        [JsonProperty("total_hands_played")]
        public int TotalHandsPlayed { get; set; }
        
        [JsonProperty("total_coins_consumed")]
        [CanBeNull] public string TotalCoinsConsumed { get; set; }
        [JsonProperty("total_hands_consumed")]
        public int? TotalHandsConsumed { get; set; }
        [JsonProperty("status")]
        public int? Status { get; set; }
    }
}
