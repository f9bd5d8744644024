/*
 * Sets whether other visible panels block a panel from opening or are closed to make room for it.
 */
namespace ElveFen.Overlays
{
    public enum PanelRule
    {
        AsToday = 0,
        BlockWhileOtherPanelOpen = 1,
        ReplaceOtherPanel = 2,
    }
}
