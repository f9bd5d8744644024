/*
 * Segment payloads. The casino segment carries its own items, while the uniques segment has none.
 * Uniques items come from the separate StudioGamesData, whose totalGames can be larger than the
 * number of items sent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace _PROJECT_NEW.ElveFen.Features.Ingress.Config
{
    public class CasinoSegmentData : BaseSegmentData
    {
        [JsonProperty("items")]
        public List<CasinoItem> Items { get; set; }
    }

    public class UniquesSegmentData : BaseSegmentData
    {
    }

    public class StudioGamesData
    {
        [JsonProperty("totalGames")]
        public int TotalGames { get; set; }

        [JsonProperty("items")]
        public List<UniquesItem> Items { get; set; }
    }
}
