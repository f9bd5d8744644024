/*
 * Lists the rooms a user has joined. serverRoomSetMap is a JSON array read into a list of
 * JoinedRoomData, each giving a room name, lobby id, server address, table size, and optional
 * auto-open flag and metadata string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace NorneVel.TableEvents.Model
{
    public class UserJoinedRoomsBean : BaseBean
    {

        public class JoinedRoomData
        {
            [JsonProperty("roomName")]
            public string roomName { get; set; }
            [JsonProperty("lobbyId")]
            public int lobbyId { get; set; }
            [JsonProperty("serverAddress")]
            public string serverAddress { get; set; }
            [JsonProperty("tableSize")]
            public int tableSize { get; set; }
            /// <summary>
            /// toAutoOpen and metaData default to null, so an absent key stays distinguishable from
            /// false or an empty string.
            /// </summary>
            [JsonProperty("toAutoOpen")]
            public bool? toAutoOpen { get; set; } = null;
            [JsonProperty("metaData")]
            public string? metaData { get; set; } = null;
        }

        /// <summary>
        /// Has no initializer, so the list is null when the key is absent.
        /// </summary>
        [JsonProperty("serverRoomSetMap")]
        public List<JoinedRoomData> serverRoomSetMap { get; set; }
    }
}
