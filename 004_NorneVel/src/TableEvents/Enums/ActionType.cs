/*
 * Numbered 0 to 9, unlike ActionId: Fold is 3 here but 7 there.
 */
namespace NorneVel.TableEvents.Enums
{
    public enum ActionType
    {
        Call= 0,
        AllIn = 1,
        Check = 2,
        Fold = 3,
        Raise = 4,
        SB = 5,
        BB = 6,
        Straddle = 7,
        Inuse = 8,
        AutoBB = 9,
    }
}
