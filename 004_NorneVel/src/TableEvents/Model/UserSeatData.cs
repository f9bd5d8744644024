/*
 * Holds one seat's data with its cards as strings. No member has an initializer, so strings and
 * the cards list are null and numbers are 0 when keys are absent. Unlike UserSeatBean, it does not
 * derive from BaseBean.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace NorneVel.TableEvents.Model
{
    public class UserSeatData
    {
        [JsonProperty("cards")]
        public List<string> cards { get; set; }
        [JsonProperty("seatId")]
        public int seatId { get; set; }
        [JsonProperty("userChips")]
        public decimal userChips { get; set; }
        [JsonProperty("userName")]
        public string userName { get; set; }
        [JsonProperty("caption")]
        public string caption { get; set; }
        [JsonProperty("newCaption")]
        public string newCaption { get; set; }
        [JsonProperty("userId")]
        public int userId { get; set; }
        [JsonProperty("avatarId")]
        public int avatarId { get; set; }

        /// <summary>
        /// A string here, whereas UserSeatBean and SfsUserSpecificBean hold level as int, so moving
        /// it between them needs parsing or formatting.
        /// </summary>
        [JsonProperty("level")]
        public string level { get; set; }

        [JsonProperty("device")]
        public string device { get; set; }

        [JsonProperty("location")]
        public string location { get; set; }

        [JsonProperty("isKycComplete")]
        public bool isKycComplete { get; set; }


    }
}
