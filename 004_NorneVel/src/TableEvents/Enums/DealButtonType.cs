/*
 * Two button codes, 1 and 2; default(DealButtonType) is 0, which matches neither.
 */
namespace NorneVel.TableEvents.Enums
{
    public enum DealButtonType
    {
        AgreeIcmChopDeal = 1,
        RejectDeal = 2,
    }
}
