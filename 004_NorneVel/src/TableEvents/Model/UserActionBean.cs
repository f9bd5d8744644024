/*
 * Carries one seat's action with a timestamp string. It has the same fields as SeatActionBean
 * except timestamp in place of userName.
 */
using Newtonsoft.Json;

namespace NorneVel.TableEvents.Model
{
    public class UserActionBean : BaseBean
    {
        [JsonProperty("seatId")]
        public int seatId { get; set; } = 0;

        [JsonProperty("timestamp")]
        public string timestamp { get; set; } = "";

        [JsonProperty("caption")]
        public string caption { get; set; } = "";

        [JsonProperty("newCaption")]
        public string newCaption { get; set; } = "";

        [JsonProperty("betAmout")]
        public decimal betAmout { get; set; } = 0;

        [JsonProperty("userChips")]
        public decimal userChips { get; set; } = 0;
    }
}
