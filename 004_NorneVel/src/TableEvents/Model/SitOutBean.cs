/*
 * Reports a sit-out state as JSON. SitOutMap holds seven independent bool options, each defaulting
 * to false. SitOutBean pairs that map with a SitOutType message id and a message string.
 */
using Newtonsoft.Json;
using NorneVel.TableEvents.Enums;

namespace NorneVel.TableEvents.Model
{
    public class SitOutMap
    {
        [JsonProperty("sitOutNextHand")]
        public bool sitOutNextHand { get; set; } = false;
        [JsonProperty("sitOutAll")]
        public bool sitOutAll { get; set; } = false;
        [JsonProperty("sitOutTourney")]
        public bool sitOutTourney { get; set; } = false;
        /// <summary>
        /// The JsonProperty above the blank line still applies to sitOutNextBB, because an
        /// attribute attaches to the next declaration regardless of blank lines.
        /// </summary>
        [JsonProperty("sitOutNextBB")]

        public bool sitOutNextBB { get; set; } = false;
        [JsonProperty("sitOutCash")]
        public bool sitOutCash { get; set; } = false;
        [JsonProperty("sitOutAllNextBB")]
        public bool sitOutAllNextBB { get; set; } = false;
        [JsonProperty("sitOutAllClusters")]
        public bool sitOutAllClusters { get; set; } = false;
    }

    public class SitOutBean : BaseBean
    {
        /// <summary>
        /// Has no initializer, so sitOutMap is null when its key is absent; check it before reading
        /// any flag. msgId likewise holds SitOutType's default value when not sent.
        /// </summary>
        [JsonProperty("sitOutMap")]
        public SitOutMap sitOutMap { get; set; }
        [JsonProperty("msgId")]
        public SitOutType msgId { get; set; }
        [JsonProperty("msg")]
        public string msg { get; set; } = "";

    }
}
