/*
 * Same three keys as TourneyLobbyInfo, but every member defaults to null. An absent key is
 * therefore distinguishable from an empty string or a zero configId.
 */
using Newtonsoft.Json;


namespace NorneVel.TableEvents.Model
{
    public class TourneyLobbyInfoBean : BaseBean
    {
        [JsonProperty("serverAddress")]
        public string serverAddress { get; set; } = null;

        [JsonProperty("tournamentLobbyRoomName")]
        public string tournamentLobbyRoomName { get; set; } = null;

        [JsonProperty("configId")]
        public int? configId { get; set; }
    }
}
