/*
 * Carries take-seat data as JSON: seat number, buy-in amount, seated and ritCheckBox flags, a
 * message, an optional error code and antiBankingRemainingTime.
 */
using Newtonsoft.Json;

namespace NorneVel.TableEvents.Model
{
    public class TakeSeatBean : BaseBean
    {
        [JsonProperty("seatId")]
        public int seatId { get; set; } = 0; // seat No.

        [JsonProperty("buyinAmount")]
        public double buyinAmount { get; set; } = 0.0;

        [JsonProperty("isSeated")]
        public bool isSeated { get; set; } = false;

        /// <summary>
        /// NullValueHandling.Ignore on a non-nullable bool means the flag is always written, and a
        /// JSON null on read is skipped, leaving false.
        /// </summary>
        [JsonProperty("ritCheckBox", NullValueHandling = NullValueHandling.Ignore)]
        public bool ritCheckBox { get; set; } = false;

        [JsonProperty("msg")]
        public string msg { get; set; } = "";

        /// <summary>
        /// Left out of written JSON when null, so a result without an error carries no errorCode
        /// key.
        /// </summary>
        [JsonProperty("errorCode", NullValueHandling = NullValueHandling.Ignore)]
        public int? errorCode { get; set; }

        [JsonProperty("antiBankingRemainingTime")]
        public long antiBankingRemainingTime { get; set; }
    }
}
