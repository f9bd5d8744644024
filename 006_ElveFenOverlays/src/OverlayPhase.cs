/*
 * Enumerates three overlay phases, numbered from zero in declaration order.
 */
namespace ElveFen.Overlays
{
    public enum OverlayPhase
    {
        PreWarmOnLoad = 0,
        PreWarmOnTableLoad = 1,
        OnDemand = 2,
    }
}
