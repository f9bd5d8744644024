/// <summary>
/// Cash table features.
/// </summary>
public enum CashFeatureType
{
    /// <summary>
    /// None comes last, so it is 2 and not the default 0. A zero-initialized value means EV.
    /// </summary>
    EV,  
    RIT,
    None
}
