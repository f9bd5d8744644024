/*
 * Points a client at a tournament lobby: server address, lobby room name and config id, defaulting
 * to empty strings and 0.
 */
using Newtonsoft.Json;

namespace NorneVel.TableEvents.Model
{
    public class TourneyLobbyInfo : BaseBean
    {
        [JsonProperty("serverAddress")]
        public string serverAddress { get; set; } = "";

        [JsonProperty("tournamentLobbyRoomName")]
        public string tournamentLobbyRoomName { get; set; } = "";

        [JsonProperty("configId")]
        public int configId { get; set; } = 0;
    }
}
