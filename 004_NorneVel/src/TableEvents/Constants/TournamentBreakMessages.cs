/*
 * Uppercase, underscore-separated status strings; equality checks must match their case exactly.
 */
namespace NorneVel.TableEvents.Constants
{
    public class TournamentBreakMessages
    {
        public const string Running = "RUNNING";
        public const string BeforeStart = "BEFORE_START";
    }
}
