/*
 * Reports a user's balance with buy-in limits. isSuccess defaults to true, so a payload without it
 * reads as successful.
 */
using Newtonsoft.Json;

namespace NorneVel.TableEvents.Model
{
    public class UserBalanceBean : BaseBean
    {
        [JsonProperty("balance")]
        public double balance { get; set; } = 0;

        [JsonProperty("minBuyIn")]
        public double minBuyIn { get; set; } = 0;

        [JsonProperty("maxBuyIn")]
        public double maxBuyIn { get; set; } = 0;

        [JsonProperty("isSuccess")]
        public bool isSuccess { get; set; } = true;

    }
}
