/*
 * Tournament nudge settings read from JSON by Newtonsoft. Each property maps to the camelCase name
 * in its JsonProperty attribute. A property missing from the JSON keeps its default, so the bools
 * read false and the ints read 0.
 */
using Newtonsoft.Json;
namespace _PROJECT_NEW.Scripts.State.AppStaticConfig
{
    public class TournamentNudgeStageConfig
    {
        /// <summary>
        /// Stays null when "rankJumpConfig" is absent or null in the JSON, so callers must check it
        /// before reading its fields.
        /// </summary>
        [JsonProperty("rankJumpConfig")]
        public NudgeRankJumpConfig RankJumpConfig { get; set; }

        [JsonProperty("showChipLeaderChanged")]
        public bool ShowChipLeaderChanged { get; set; }

        [JsonProperty("showPayJump")]
        public bool ShowPayJump { get; set; }

        [JsonProperty("showPlacesLeftForITM")]
        public bool ShowPlacesLeftForITM { get; set; }

        [JsonProperty("showRankDown")]
        public bool ShowRankDown { get; set; }

        [JsonProperty("showRankUp")]
        public bool ShowRankUp { get; set; }

        [JsonProperty("showTopRankRank")]
        public bool ShowTopRankRank { get; set; }

        [JsonProperty("tableNudgeEnabled")]
        public bool TableNudgeEnabled { get; set; }

        /// <summary>
        /// Deserialised as an integer, so a fractional JSON value here would not fit.
        /// </summary>
        [JsonProperty("tableNudgeInterval")]
        public int TableNudgeInterval { get; set; }
    }
}
