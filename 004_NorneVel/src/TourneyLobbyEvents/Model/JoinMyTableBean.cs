/*
 * Carries a lobby id, current and previous table names, a server address and tournament room
 * properties.
 */
using NorneVel.TableEvents.Model;

namespace NorneVel.TourneyLobbyEvents.Model {
    public class JoinMyTableBean : BaseBean {
        public int lobbyId { get; set; }
        public string tableName { get; set; }
        public string serverAddress { get; set; }
        public string previousTableName { get; set; }
        public TourneyRoomPropertiesBean roomProperties { get; set; }
    }
}
