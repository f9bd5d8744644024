/*
 * Announces a tournament blind level: level number, small and big blind, ante, time bank, a
 * timestamp string, and flags for multi-day final level, last rebuy level and blind rollback.
 */
using Newtonsoft.Json;

namespace NorneVel.TableEvents.Model
{
    public class UpdateBlindsBean : BaseBean
    {
        [JsonProperty("tournamentLevel")]
        public int tournamentLevel { get; set; } = 0;

        /// <summary>
        /// Blinds and ante are ints here, while RoomPropertiesBean holds blinds as decimal.
        /// Assigning these there converts implicitly; the reverse needs an explicit cast.
        /// </summary>
        [JsonProperty("smallBlind")]
        public int smallBlind { get; set; } = 0;

        [JsonProperty("bigBlind")]
        public int bigBlind { get; set; } = 0;

        [JsonProperty("ante")]
        public int ante { get; set; } = 0;

        [JsonProperty("timeBank")]
        public int timeBank { get; set; } = 0;

        [JsonProperty("initTimestamp")]
        public string? initTimestamp { get; set; } = null;

        [JsonProperty("multiDayFinalLevel")]
        public bool multiDayFinalLevel { get; set; }

        [JsonProperty("isRebuyLastlevel")]
        public bool isRebuyLastlevel { get; set; } = false;
        [JsonProperty("isBlindRollback")]
        public bool isBlindRollback { get; set; } = false;
    }
}
