/*
 * Carries a pot-splash event as JSON: an illusion flag, a drop amount, two optional mega flags and
 * a start timestamp string.
 */
using Newtonsoft.Json;
namespace NorneVel.TableEvents.Model
{

    public class  SplashThePotBean : BaseBean
    {
        [JsonProperty("isIllusion")]
        public bool isIllusion { get; set; }

        [JsonProperty("dropAmount")]
        public double dropAmount { get; set; }

        /// <summary>
        /// When null, megaSplash is left out of written JSON, whereas megaDrop below is written as
        /// an explicit null.
        /// </summary>
        [JsonProperty("megaSplash", NullValueHandling = NullValueHandling.Ignore)]
        public bool? megaSplash { get; set; }

        [JsonProperty("megaDrop", NullValueHandling = NullValueHandling.Include)]
        public bool? megaDrop { get; set; }

        [JsonProperty("initTimestamp")]
        public string? initTimestamp { get; set; }
    }
}
