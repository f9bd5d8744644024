using Newtonsoft.Json;
using NorneVel.TableEvents.Utils;

namespace NorneVel.TableEvents.Model
{
    public class SqueezeOfferBean : BaseBean
    {
        /// <summary>
        /// The wire key is "card" while the property is riverCard. The C# name can change freely,
        /// but the JsonProperty string cannot.
        /// </summary>
        [JsonProperty("card")]
        public Card riverCard { get; set; }

        [JsonProperty("squeezerName")]
        public string squeezerName { get; set; }

        /// <summary>
        /// windowMs and serverTimestamp are both long values and have no defaults beyond 0.
        /// </summary>
        [JsonProperty("windowMs")]
        public long windowMs { get; set; }

        [JsonProperty("serverTimestamp")]
        public long serverTimestamp { get; set; }
    }

    /// <summary>
    /// completionType is a free string with no enum check.
    /// </summary>
    public class SqueezeRevealBean : BaseBean
    {
        [JsonProperty("card")]
        public Card riverCard { get; set; }

        [JsonProperty("squeezerName")]
        public string squeezerName { get; set; }

        /// <summary>
        /// Optional metadata about how the offer window ended
        /// (for example "EXPIRED", "PASSED", "COMPLETED").
        /// Not required by the MENU, but useful for analytics
        /// and QA.
        /// </summary>
        [JsonProperty("completionType")]
        public string completionType { get; set; }
    }

    public class SqueezeStateResponseData
    {
        [JsonProperty("card")]
        public Card riverCard { get; set; }

        [JsonProperty("squeezerName")]
        public string squeezerName { get; set; }

        /// <summary>
        /// Total offer window duration in milliseconds.
        /// The MENU can use this together with timestamps
        /// to restore countdown UI after a reconnect.
        /// </summary>
        [JsonProperty("windowMs")]
        public long windowMs { get; set; }

        /// <summary>
        /// Sent by the server rather than computed here. For example, windowMs 5000 with
        /// remainingMs 1200 means 3800 ms have already passed.
        /// </summary>
        [JsonProperty("remainingMs")]
        public long remainingMs { get; set; }
    }
}
