/*
 * Six groups numbered 0 to 5; default(STAKE_GROUPS) is Nano.
 */
namespace NorneVel.TableEvents.Enums
{
    public enum STAKE_GROUPS
    {
        Nano = 0,
        Micro = 1,
        Low = 2,
        Mid = 3,
        High = 4,
        VIP = 5,
    }
}
