/*
 * Action codes 3 to 7; with no 0 member, default(ActionId) names none of them.
 */
namespace NorneVel.TableEvents.Enums
{
    public enum ActionId
    {
        Check = 3,
        Call = 4,
        Raise = 5,
        AllIn = 6,
        Fold = 7,
    }
}
