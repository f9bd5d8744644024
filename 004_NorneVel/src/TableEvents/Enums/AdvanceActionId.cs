/*
 * Uses ActionId's numbers for Check, Call, AllIn and Fold, adds 8 to 10, and has no Raise.
 */
namespace NorneVel.TableEvents.Enums
{
    public enum AdvanceActionId
    {
        Check = 3,
        Call = 4,
        AllIn = 6,
        Fold = 7,
        CheckAndFold = 8,
        CallAny = 9,
        FoldAny = 10,
    }
}
