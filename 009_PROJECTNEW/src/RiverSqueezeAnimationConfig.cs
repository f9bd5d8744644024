using Newtonsoft.Json;

/// <summary>
/// Client-side timings for the river squeeze, delivered through the app's static config.
/// </summary>
public class RiverSqueezeAnimationConfig
{
    /// <summary>
    /// Private setters still fill from JSON through the attributes. Keys that are absent keep these
    /// defaults.
    /// </summary>
    [JsonProperty("openRevealAnimationDuration")]
    public float OpenRevealAnimationDuration { get; private set; } = 1.5f;

    /// <summary>
    /// Seconds the board's river takes to open once the peel has fully revealed the card.
    /// </summary>
    [JsonProperty("riverBoardCardRevealDuration")]
    public float RiverBoardCardRevealDuration { get; private set; } = 0.3f;
}
