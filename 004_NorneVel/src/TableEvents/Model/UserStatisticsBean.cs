/*
 * Carries a user's hand statistics as ints defaulting to 0: hands played and won, profit, showdown
 * and no-showdown counts, flops seen overall, on SB, on BB and other, and total buy-in.
 */
using Newtonsoft.Json;


namespace NorneVel.TableEvents.Model
{
    public class UserStatisticsBean : BaseBean
    {
        [JsonProperty("playedHands")]
        public int playedHands { get; set; } = 0;

        [JsonProperty("wonHands")]
        public int wonHands { get; set; } = 0;

        /// <summary>
        /// An int here, whereas UserProfitData.profit is decimal. The int converts implicitly to
        /// decimal, but not back.
        /// </summary>
        [JsonProperty("profit")]
        public int profit { get; set; } = 0;

        [JsonProperty("showDown")]
        public int showDown { get; set; } = 0;

        [JsonProperty("noShowDown")]
        public int noShowDown { get; set; } = 0;

        [JsonProperty("flopSeen")]
        public int flopSeen { get; set; } = 0;

        [JsonProperty("flopSeenOnSB")]
        public int flopSeenOnSB { get; set; } = 0;

        [JsonProperty("flopSeenOnBB")]
        public int flopSeenOnBB { get; set; } = 0;

        [JsonProperty("flopSeenOther")]
        public int flopSeenOther { get; set; } = 0;

        [JsonProperty("totalBuyin")]
        public int totalBuyin { get; set; } = 0;

    }
}
