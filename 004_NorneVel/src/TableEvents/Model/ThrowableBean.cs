/*
 * Describes an object thrown from one seat to another; objectId identifies the item. Two mirrored
 * groups of six fields give the sender's and the receiver's seat, user name, user id, active
 * avatar, avatar number and external image, with matching defaults of 0 or an empty string.
 */
using Newtonsoft.Json;

namespace NorneVel.TableEvents.Model
{
    public class ThrowableBean : BaseBean
    {
        [JsonProperty("objectId")]
        public int objectId { get; set; } = 0;

        [JsonProperty("toSeatId")]
        public int toSeatId { get; set; } = 0;

        [JsonProperty("fromSeatId")]
        public int fromSeatId { get; set; } = 0;

        /// <summary>
        /// A string, not a number, so any time arithmetic needs parsing first; this class fixes no
        /// format for it.
        /// </summary>
        [JsonProperty("timestamp")]
        public string timestamp { get; set; } = "";

        [JsonProperty("fromUsername")]
        public string fromUsername { get; set; } = "";

        [JsonProperty("fromUserId")]
        public int fromUserId { get; set; } = 0;

        /// <summary>
        /// Defaults to an empty string, unlike SpectatorEntry.activeAvatar, which defaults to a
        /// string form of AvatarType.DEFAULT. An absent key here therefore gives no avatar name at
        /// all.
        /// </summary>
        [JsonProperty("fromActiveAvatar")]
        public string fromActiveAvatar { get; set; } = "";

        [JsonProperty("fromAvatarNumber")]
        public int fromAvatarNumber { get; set; } = 0;

        [JsonProperty("fromAvatarExternalImage")]
        public string fromAvatarExternalImage { get; set; } = "";

        [JsonProperty("toUsername")]
        public string toUsername { get; set; } = "";

        [JsonProperty("toUserId")]
        public int toUserId { get; set; } = 0;

        [JsonProperty("toActiveAvatar")]
        public string toActiveAvatar { get; set; } = "";

        [JsonProperty("toAvatarNumber")]
        public int toAvatarNumber { get; set; } = 0;

        [JsonProperty("toAvatarExternalImage")]
        public string toAvatarExternalImage { get; set; } = "";
    }
}
