/*
 * Two enums nested in TourneyEnums: Status, whose values skip 2 and 4, and TourneyStatus, numbered
 * 30 to 39.
 */
namespace NorneVel.TourneyLobbyEvents.Enums
{
    public class TourneyEnums
    {
        public enum Status : int
        {
            Init = 0,
            Registering = 1,
            Started = 3,
            Finished = 5,
            Cancelled = 6,
        }

        /// <summary>
        /// Shares the names Started, Finished and Cancelled with Status but not their numbers (for
        /// example 3 versus 38), so the two must not be cast into each other.
        /// </summary>
        public enum TourneyStatus : int
        {
            Register = 30,
            Unregister = 31,
            LateRegister = 32,
            JoinMyTable = 33,
            BuyChips = 34,
            Finished = 35,
            Cancelled = 36,
            Announced = 37,
            Started = 38,
            Seating = 39,
        }
    }
}
