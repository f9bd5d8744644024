/*
 * Holds only a tournament lobby's name and address as two strings.
 */
using NorneVel.TableEvents.Model;

namespace NorneVel.TourneyLobbyEvents.Model {
    public class TourneyLobbyDetailsRoomPropertiesBean : BaseBean {
        public string tourLobbyName { get; set; }
        public string tourLobbyAddress { get; set; }
    }
}
