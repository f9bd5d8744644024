/*
 * Hand ranks from HighCard 0 to RoyalFlush 9, numbered in poker order so a larger number is a
 * stronger rank.
 */
namespace NorneVel.TableEvents.Enums
{
    public enum HandRank
    {
        HighCard = 0,
        Pair = 1,
        TwoPair = 2,
        ThreeOfAKind = 3,
        Straight = 4,
        Flush = 5,
        FullHouse = 6,
        FourOfAKind = 7,
        StraightFlush = 8,
        RoyalFlush = 9,
    }
}
