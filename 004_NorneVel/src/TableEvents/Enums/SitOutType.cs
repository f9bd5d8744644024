namespace NorneVel.TableEvents.Enums
{
    // This enum values are from SERVER.
    public enum SitOutType
    {
        /// <summary>
        /// Only one server value is mapped here; other sit-out codes have no name.
        /// </summary>
        AutoSitOut = 7
    }
}
