/*
 * Final table feature settings, covering blind update limits and break settings, each with a
 * nullable enable flag.
 */
using Newtonsoft.Json;

namespace NorneVel.TourneyLobbyEvents.Model {
    
    public class BlindsUpdate {
        public bool? isEnabled { get; set; }
        public long? maxBb { get; set; }
        public long? minBb { get; set; }
        public long? minPlayer { get; set; }
    }
    
    public class Break {
        public long? duration { get; set; }
        public bool? isEnabled { get; set; }
    }
    
    public class FinalTableFeatures {
        public BlindsUpdate blindsUpdate { get; set; }
        /// <summary>
        /// The JSON key is "break", a C# keyword, so the attribute maps it onto breakSettings.
        /// </summary>
        [JsonProperty("break")]
        public Break breakSettings { get; set; }
    }
}
