/*
 * Assigns each overlay to a layer; anything other than Panel or Override is tracked as "other".
 */
namespace ElveFen.Overlays
{
    public enum OverlayLayer
    {
        None = 0,
        Panel = 1,
        Override = 2,
    }
}
