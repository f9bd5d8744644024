/*
 * Holds the card squeeze on/off switch and hint limit, deserialised from JSON.
 */
using Newtonsoft.Json;

public class CardSqueezeConfig
{
    [JsonProperty("isFeatureEnabled")]
    public bool IsFeatureEnabled { get; set; }

    /// <summary>
    /// Stays 2 when the JSON omits this key.
    /// </summary>
    [JsonProperty("hintDisplayMaxCounter")]
    public int HintDisplayMaxCounter { get; set; } = 2;
}
