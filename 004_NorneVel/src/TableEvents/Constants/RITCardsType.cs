/*
 * Three int codes with a gap: River 1, Turn 2, Flop 5.
 */
namespace NorneVel.TableEvents.Constants
{
    public static class RITCardsType
    {
        public const int River = 1;
        public const int Turn = 2;
        public const int Flop = 5;
    }
}
