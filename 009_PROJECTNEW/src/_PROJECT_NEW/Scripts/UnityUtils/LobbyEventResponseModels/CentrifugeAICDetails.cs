/*
 * Wraps AIC details found under the payload's "data" key, keeping the payload type as plain text.
 */
using Assets._PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels;

namespace _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels
{
    public class CentrifugeAICDetails
    {
        public string type;
        [Newtonsoft.Json.JsonProperty("data")]
        public AICDetails AicDetails { get; set; }
    }
}
