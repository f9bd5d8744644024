/*
 * JSON models for an action multiplier response, mapped from snake_case keys to properties with
 * Newtonsoft.Json. Current and previous week data share the same shape: a list of game types plus
 * a static config object. Keys missing from the JSON leave the matching properties null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace _PROJECT_NEW.Scripts.State
{
    public class ActionMultiplierResponse
    {
        /// <summary>
        /// JsonProperty binds each snake_case JSON key to its PascalCase property during
        /// deserialization.
        /// </summary>
        [JsonProperty("current_week_data")]
        public CurrentWeekData CurrentWeekData { get; set; }

        [JsonProperty("previous_week_data")]
        public PreviousWeekData PreviousWeekData { get; set; }
    }

    public class CurrentWeekData
    {
        [JsonProperty("game_types")]
        public List<GameTypes> GameTypes { get; set; }

        [JsonProperty("action_multiplier_static_config")]
        public ActionMultiplierStaticConfig ActionMultiplierStaticConfig { get; set; }
    }

    public class PreviousWeekData
    {
        [JsonProperty("game_types")]
        public List<GameTypes> GameTypes { get; set; }

        [JsonProperty("action_multiplier_static_config")]
        public ActionMultiplierStaticConfig ActionMultiplierStaticConfig { get; set; }
    }
}
