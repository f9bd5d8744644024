/*
 * Holds a user's tournament state as both a string status and an int tourneyStatus, plus
 * burst-out, registration and display flags.
 */
using NorneVel.TableEvents.Model;

namespace NorneVel.TourneyLobbyEvents.Model
{
    public class TourneyUserStatusBean : BaseBean 
    {
        public string status { get; set; }
        public int tourneyStatus { get; set; }
        public bool showAICStatus { get; set; }
            
        public bool isBurstOut { get; set; }
        public bool isRegistered { get; set; }
    }
}
