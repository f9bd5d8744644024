/*
 * Lets an overlay run its own close when the coordinator closes it.
 */
namespace ElveFen.Overlays
{
    public interface ICloseableOverlay
    {
        void CloseOverlay();
    }
}
