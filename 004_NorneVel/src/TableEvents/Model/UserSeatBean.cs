/*
 * Describes one seat as the table reports it: occupant name and id, chips, current bet and
 * captions, play and auto-action flags, avatar, profile details, deal and evChop state, session
 * timestamp, bounty and VPIP figures. SeatInfoBean carries a list of these. The bounty, VPIP and
 * session-hand fields are dropped from written JSON when null.
 */
using Newtonsoft.Json;

namespace NorneVel.TableEvents.Model
{
    public class UserSeatBean : BaseBean
    {
        /// <summary>
        /// Nullable here, unlike the decimal betAmout of SeatActionBean and UserActionBean, so
        /// copying it there needs a value for null, such as betAmout ?? 0.
        /// </summary>
        [JsonProperty("betAmout")]
        public decimal? betAmout { get; set; } = null;

        [JsonProperty("caption")]
        public string? caption { get; set; } = null;

        [JsonProperty("newCaption")]
        public string? newCaption { get; set; } = null;

        [JsonProperty("seatId")]
        public int seatId { get; set; } = 0;

        [JsonProperty("userChips")]
        public decimal userChips { get; set; } = 0;

        [JsonProperty("userName")]
        public string userName { get; set; } = ""; // do Not NUll to avoid immplementation in FE.

        [JsonProperty("userId")]
        public int userId { get; set; } = 0;

        [JsonProperty("isPlaying")]
        public bool isPlaying { get; set; } = false;

        [JsonProperty("lastAction")]
        public string? lastAction { get; set; } = null; 
        
        [JsonProperty("optedForEVChop")]
        public bool optedForEVChop { get; set; } = false; 

        [JsonProperty("isAutoAction")]
        public bool isAutoAction { get; set; } = false;

        [JsonProperty("avatarId")]
        public int avatarId { get; set; } = 1;

        /// <summary>
        /// level is an int here but a string in UserSeatData. isKycComplete below is a bool here
        /// but an int in SfsUserSpecificBean.
        /// </summary>
        [JsonProperty("level")]
        public int level { get; set; } = 0;

        [JsonProperty("device")]
        public string device { get; set; } = "";

        [JsonProperty("location")]
        public string location { get; set; } = "";

        [JsonProperty("isKycComplete")]
        public bool isKycComplete { get; set; }

        [JsonProperty("isDealActivated")]
        public bool? isDealActivated { get; set; }

        [JsonProperty("sessionTimestamp")]
        public string? sessionTimestamp { get; set; } = null;

        /// <summary>
        /// selfBountyAmt and selfBounty are float?, while the chip amounts in this bean are
        /// decimal, so combining them needs an explicit cast.
        /// </summary>
        [JsonProperty("selfBountyAmt", NullValueHandling = NullValueHandling.Ignore)]
        public float? selfBountyAmt { get; set; } = null;
        [JsonProperty("selfBounty", NullValueHandling = NullValueHandling.Ignore)]
        public float? selfBounty { get; set; } = null;

        /// <summary>
        /// A double? here, while RoomPropertiesBean.sessionVPIPPercentage is float?. Comparing them
        /// widens the float implicitly, and the lifted comparison is false whenever either side is
        /// null.
        /// </summary>
        [JsonProperty("vpipPercentage", NullValueHandling = NullValueHandling.Ignore)]
        public double? vpipPercentage { get; set; } = null;

        [JsonProperty("sessionHandsPlayed", NullValueHandling = NullValueHandling.Ignore)]
        public int? sessionHandsPlayed { get; set; } = null;
    }
}
