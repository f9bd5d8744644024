/*
 * Sets what opening or showing an Override overlay does to the panels that are visible.
 */
namespace ElveFen.Overlays
{
    public enum OverrideRule
    {
        AsToday = 0,
        ClosePanels = 1,
        SuspendPanels = 2,
    }
}
