/*
 * Newtonsoft JSON model for the ingress configuration, with one entry each for the casino and
 * uniques segments. Both segments share an enabled flag, an optional view-all entry and a cap on
 * how many items are visible at once. IngressCatalog turns this data into displayable segments.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace _PROJECT_NEW.ElveFen.Features.Ingress.Config
{
    public class IngressConfig
    {
        [JsonProperty("casino")]
        public CasinoSegmentData Casino { get; set; }

        [JsonProperty("uniques")]
        public UniquesSegmentData Uniques { get; set; }
    }

    public abstract class BaseSegmentData
    {
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }

        [JsonProperty("viewAll")]
        public IngressViewAllItem ViewAll { get; set; }

        /// <summary>
        /// The value 5 applies only when the key is absent from the JSON. IngressCatalog replaces
        /// any value of 0 or less with 3.
        /// </summary>
        [JsonProperty("maxItemsVisibleAtOnce")]
        public int MaxItemsVisibleAtOnce { get; set; } = 5;
    }

    public class IngressViewAllItem : IngressBaseItem
    {
        [JsonProperty("redirectionPath")]
        public string RedirectionPath { get; set; }

        [JsonProperty("metaData")]
        public Dictionary<string, object> MetaData { get; set; }

        /// <summary>
        /// The view-all entry counts as active only when it has a non-blank redirection path.
        /// </summary>
        public override bool IsActive() => !string.IsNullOrWhiteSpace(RedirectionPath);

        public override string GetRedirectionPath() => RedirectionPath;

        public override Dictionary<string, object> GetRedirectionMetaData() => MetaData;
    }
}
