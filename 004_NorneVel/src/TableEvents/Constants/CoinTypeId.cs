/*
 * Coin type ids as ints; an unset 0 matches neither Cash nor Practice.
 */
namespace NorneVel.TableEvents.Constants
{
    public static class CoinTypeId
    {
        public const int Cash = 1;
        public const int Practice = 2;
    }
}
