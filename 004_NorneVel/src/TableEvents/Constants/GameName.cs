/*
 * Game name strings; most are short codes, but TexasSixPlus holds "Short Deck" and SuperHoldEm
 * holds "Super Holdem", both with spaces.
 */
namespace NorneVel.TableEvents.Constants
{
    public static class GameName
    {
        public const string HoldEm = "NLH";
        public const string Plo4 = "PLO4";
        public const string Plo5 = "PLO5";
        public const string TexasSixPlus = "Short Deck";
        public const string Plo6 = "PLO6";
        public const string SuperHoldEm = "Super Holdem";
    }
}
