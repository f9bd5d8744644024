/*
 * Rank-jump thresholds deserialised by Newtonsoft from camelCase JSON property names.
 */
using Newtonsoft.Json;
namespace _PROJECT_NEW.Scripts.State.AppStaticConfig
{
    public class NudgeRankJumpConfig
    {
        [JsonProperty("minRankJump")]
        public int MinRankJump { get; set; }

        [JsonProperty("remainingPlayersOdds")]
        public float RemainingPlayersOdds { get; set; }
    }
}
