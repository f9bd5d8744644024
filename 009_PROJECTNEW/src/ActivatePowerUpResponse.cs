/*
 * Holds the reply to a power-up activation; every field may be absent, and error may be null.
 */
using JetBrains.Annotations;

public class ActivatePowerUpResponse
{
    public int?totalPowerupCount{ get; set; }
    public bool? isPowerActive { get; set; }
    
    public string powerUpEndTime { get; set; }
    public int? powerUpUsedCount { get; set; }
    
    [CanBeNull]
    public string error{ get; set; }
}
