/*
 * Response model that adds the JSON "message" field to the members of CentrifugeLBBase.
 */
using _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels;
using Newtonsoft.Json;

namespace Assets._PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels
{
    public class CentrifugeMyTicketsDetails : CentrifugeLBBase
    {
        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
