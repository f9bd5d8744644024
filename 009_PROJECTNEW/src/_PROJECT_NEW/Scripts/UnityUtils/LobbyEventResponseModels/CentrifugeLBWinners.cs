/*
 * Holds the winners payload. WinnersList maps string keys to WinnerDetails, each with the r and p
 * values, points, username and avatar data. AvatarDetails holds AvatarImg as an int plus the
 * active and external image strings. TotalPrizePool is a non-nullable decimal, so an absent key
 * gives 0.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels
{
    public class CentrifugeLBWinners : CentrifugeLBBase
    {
        [JsonProperty("event_name")] 
        public string EventName { get; set; }
        [JsonProperty("winners_list")] 
        public Dictionary<string, WinnerDetails> WinnersList { get; set; }
        [JsonProperty("total_prize_pool")]
        public decimal TotalPrizePool { get; set; }
    }

    public class WinnerDetails
    {
        [JsonProperty("r")]
        public int R { get; set; }
        [JsonProperty("p")]
        public string P { get; set; }
        [JsonProperty("points")] 
        public decimal? Points { get; set; }
        [JsonProperty("username")] 
        public string Username { get; set; }
        [JsonProperty("avatar_details")]
        public AvatarDetails AvatarDetails { get; set; }
    }

    public class AvatarDetails
    {
        [JsonProperty("avatar_img")]
        public int AvatarImg { get; set; }
        [JsonProperty("active_avatar")]
        public string ActiveAvatar { get; set; }
        [JsonProperty("avatar_external_image")]
        public string AvatarExternalImage { get; set; }
    }
}
