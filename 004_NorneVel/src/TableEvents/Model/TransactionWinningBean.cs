/*
 * Carries transaction-winnings data. isTransactionWinnings defaults to true, not false, so a
 * payload without it still reads as true. currentChips and a timestamp string follow.
 */
using Newtonsoft.Json;


namespace NorneVel.TableEvents.Model
{
    public class TransactionWinningBean : BaseBean
    {
        [JsonProperty("isTransactionWinnings")]
        public bool isTransactionWinnings { get; set; } = true;

        [JsonProperty("currentChips")]
        public double currentChips { get; set; } = 0;

        [JsonProperty("initTimestamp")]
        public string initTimestamp { get; set; } = null;


    }
}
