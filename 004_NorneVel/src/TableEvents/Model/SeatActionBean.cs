/*
 * Carries one seat's action as JSON: player name, seat number, bet amount and remaining chips as
 * decimals, plus caption and newCaption strings. The strings default to empty, so an absent key
 * never leaves them null.
 */
using Newtonsoft.Json;

namespace NorneVel.TableEvents.Model
{
    public class SeatActionBean : BaseBean
    {
        [JsonProperty("caption")]
        public string caption { get; set; } = "";

        [JsonProperty("newCaption")]
        public string newCaption { get; set; } = "";

        [JsonProperty("userName")]
        public string userName { get; set; } = "";

        [JsonProperty("seatId")]
        public int seatId { get; set; } = 0;

        [JsonProperty("betAmout")]
        public decimal betAmout { get; set; } = 0;

        [JsonProperty("userChips")]
        public decimal userChips { get; set; } = 0;
    }
}
