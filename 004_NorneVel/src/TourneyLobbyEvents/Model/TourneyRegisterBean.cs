/*
 * Reports a registration outcome: an optional success flag plus a message, an error code and a
 * timestamp as strings.
 */
using NorneVel.TableEvents.Model;

namespace NorneVel.TourneyLobbyEvents.Model {
    public class TourneyRegisterBean : BaseBean {
        public bool? isSuccess { get; set; }
        public string message { get; set; }
        public string initTimeStamp { get; set; }
        public string errorCode { get; set; }
    }
}
