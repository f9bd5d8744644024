/*
 * Values 2 to 6 keyed by game name; SuperHoldEm sits at 3, between HoldEm and Plo4.
 */
namespace NorneVel.TableEvents.Enums
{
    public enum NumberOfCards
    {
        HoldEm = 2,
        SuperHoldEm =3,
        Plo4 = 4,
        Plo5 = 5,
        Plo6 = 6,
    }
}
