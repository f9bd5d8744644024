/*
 * Carries top-up load data as JSON: a balance, a topupLoad flag, a message, buy-in limits, a
 * header int and an optional error code.
 */
using Newtonsoft.Json;


namespace NorneVel.TableEvents.Model
{
    public class TopUpLoadBean : BaseBean
    {
        [JsonProperty("balance")]
        public double balance { get; set; } = 0;

        [JsonProperty("topupLoad")]
        public bool topupLoad { get; set; } = false;

        /// <summary>
        /// Defaults to null, unlike the message strings of SitOutBean and TournamentMessageBean,
        /// which default to empty.
        /// </summary>
        [JsonProperty("message")]
        public string message { get; set; } = null;

        /// <summary>
        /// The keys minbuyin and maxbuyin are all lower case, unlike minBuyIn and maxBuyIn in
        /// RoomPropertiesBean and UserBalanceBean. The same JSON therefore does not fill both
        /// shapes.
        /// </summary>
        [JsonProperty("minbuyin")]
        public double minbuyin { get; set; } = 0;

        [JsonProperty("maxbuyin")]
        public double maxbuyin { get; set; } = 0;

        [JsonProperty("header")]
        public int header { get; set; } = 0;

        [JsonProperty("errorCode", NullValueHandling = NullValueHandling.Ignore)]
        public int? errorCode { get; set; }
    }
}
