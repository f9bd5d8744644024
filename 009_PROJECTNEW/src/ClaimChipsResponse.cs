/*
 * JSON shapes for a chip-claim reply: Msg wraps ClaimChipsResponse, whose practiceChips may be
 * missing and whose error carries failure text.
 */
using Newtonsoft.Json;

public class ClaimChipsResponse
{
    [JsonProperty("practiceChips")]
    public double? PracticeChips { get; set; }
    
    [JsonProperty("error")]
    public string Error { get; set; }
}

public class Msg
{
    [JsonProperty("claimChipsResponse")]
    public ClaimChipsResponse ClaimChipsResponse { get; set; }
}
