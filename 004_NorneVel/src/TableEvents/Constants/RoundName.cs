/*
 * Holds the round name "ANTE" in uppercase, so == comparisons with it are case-sensitive.
 */
namespace NorneVel.TableEvents.Constants
{
    public class RoundName
    {
        public const string Ante = "ANTE";
    }
}
