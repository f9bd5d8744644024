/*
 * Describes one leaderboard entry as Newtonsoft.Json deserializes it, mapping camelCase keys to
 * properties through JsonProperty.
 */
using Newtonsoft.Json;

namespace _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels
{
    public class LeaderboardInfo
    {
        [JsonProperty("leaderboardId")]
        public int LeaderboardId { get; set; }

        [JsonProperty("groupId")]
        public int GroupId { get; set; }

        [JsonProperty("promotionName")]
        public string PromotionName { get; set; }

        [JsonProperty("stakesGroup")]
        public string StakesGroup { get; set; }

        [JsonProperty("paidPlaces")]
        public int PaidPlaces { get; set; }

        [JsonProperty("prizePool")]
        public int PrizePool { get; set; }

        /// <summary>
        /// Dates and times stay raw strings; nothing here parses them, so their format is whatever
        /// the response carries.
        /// </summary>
        [JsonProperty("startDate")]
        public string StartDate { get; set; }

        [JsonProperty("endDate")]
        public string EndDate { get; set; }

        [JsonProperty("startTime")]
        public string StartTime { get; set; }

        [JsonProperty("endTime")]
        public string EndTime { get; set; }

        [JsonProperty("intervals")]
        public string Intervals { get; set; }

        /// <summary>
        /// Nullable, so a JSON null is accepted; a null for the non-nullable ints above would make
        /// Newtonsoft throw, while a missing key leaves 0.
        /// </summary>
        [JsonProperty("intervalInMins")]
        public int? IntervalInMins { get; set; }

        [JsonProperty("leaderboardDate")]
        public string LeaderboardDate { get; set; }

        [JsonProperty("userRank")]
        public int UserRank { get; set; }

        [JsonProperty("userCoins")]
        public double UserCoins { get; set; }

        /// <summary>
        /// Typed as object, so Newtonsoft stores a JToken for a JSON object or array and a
        /// primitive value otherwise; readers must check the runtime type.
        /// </summary>
        [JsonProperty("userWinnings")]
        public object UserWinnings { get; set; }

        [JsonProperty("isActive")]
        public bool IsActive { get; set; }

        [JsonProperty("startingIn")]
        public string StartingIn { get; set; }

        [JsonProperty("leaderBoardFinished")]
        public bool LeaderBoardFinished { get; set; }

        [JsonProperty("isAfterStartTime")]
        public bool IsAfterStartTime { get; set; }
    }
}
