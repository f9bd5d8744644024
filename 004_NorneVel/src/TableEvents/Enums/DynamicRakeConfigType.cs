namespace NorneVel.TableEvents.Enums
{
    /// <summary>
    /// Zero is None, so an unset value reads as no dynamic rake.
    /// </summary>
    public enum DynamicRakeConfigType
    {
        None = 0,
        Positive = 1,
        Negative = 2,
        // No file in the tree gives its code; it takes the next number.
        Dynamic = 3
    }
}
