/*
 * Reports profit and loss per user. Each UserProfitData holds a user name, profit, buy-in,
 * offloaded chips, evChop winnings and splash share, and UserProfitLossBean wraps the list with a
 * total count.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace NorneVel.TableEvents.Model
{
    public class UserProfitData
    {
        [JsonProperty("userName")]
        public string userName { get; set; } = "";
        [JsonProperty("profit")]
        public decimal profit { set; get; } = 0;
        
        /// <summary>
        /// Only playerCount is nullable; the decimal amounts read as 0 when their keys are absent.
        /// </summary>
        [JsonProperty("playerCount")]
        public int? playerCount { set; get; } = null;

        [JsonProperty("userEvChopWinnings")]
        public decimal userEvChopWinnings { get; set; }

        [JsonProperty("buyIn")]
        public decimal buyIn { get; set; }

        [JsonProperty("chipsOffloaded")]
        public decimal chipsOffloaded { get; set; }
        [JsonProperty("splashSharedAmount")]
        public decimal splashSharedAmount { get; set; }
    }
    public class UserProfitLossBean : BaseBean
    {
        /// <summary>
        /// Has no initializer, so it is null when absent. totalCount is sent separately and is not
        /// computed from the list.
        /// </summary>
        [JsonProperty("userProfitList")]
        public List<UserProfitData> userProfitList { get; set; }
        [JsonProperty("totalCount")]
        public int totalCount { get; set; }
    }
}
