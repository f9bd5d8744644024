/*
 * Reports a top-up: chips added, the resulting table amount, and optional messageId, message,
 * errorCode and locId.
 */
using Newtonsoft.Json;

namespace NorneVel.TableEvents.Model
{
    public class TopupBean : BaseBean
    {
        [JsonProperty("addedChip")]
        public double addedChip { get; set; } = 0;

        [JsonProperty("currentTableAmount")]
        public double currentTableAmount { get; set; } = 0;

        /// <summary>
        /// messageId, errorCode and locId are dropped from written JSON when null. message, which
        /// also defaults to null, carries no such setting.
        /// </summary>
        [JsonProperty("messageId", NullValueHandling = NullValueHandling.Ignore)]
        public int? messageId { get; set; } = null;

        [JsonProperty("message")]
        public string message { get; set; } = null;

        [JsonProperty("errorCode", NullValueHandling = NullValueHandling.Ignore)]
        public int? errorCode { get; set; }

        [JsonProperty("locId", NullValueHandling = NullValueHandling.Ignore)]
        public int? locId { get; set; }
    }
}
