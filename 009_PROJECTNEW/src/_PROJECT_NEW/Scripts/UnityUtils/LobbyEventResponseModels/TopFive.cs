/*
 * Holds one top-five entry: rank is an int, while user id and points arrive as strings.
 */
using Newtonsoft.Json;

namespace _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels
{
    public class TopFive
    {
        [JsonProperty("rank")] public int Rank { get; set; }
        [JsonProperty("user_id")] public string UserId { get; set; }
        [JsonProperty("points")] public string Points { get; set; }
    }
}
