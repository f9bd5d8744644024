/*
 * Capitalised game type strings, distinct from the lowercase GameTypesAPI values such as "cash"
 * and "allin-fold".
 */
namespace NorneVel.TableEvents.Constants
{
    public static class GameType
    {
        public const string ZoomGame = "Zoom";
        public const string AllInOrFold = "Allinfold";
        public const string Ring = "Ring";
        public const string Tournament = "Tournament";
    }
}
