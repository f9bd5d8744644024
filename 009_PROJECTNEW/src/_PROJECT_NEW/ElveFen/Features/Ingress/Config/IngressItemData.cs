/*
 * Two concrete kinds of item. A casino entry is active according to its enabled flag, which is
 * true when the JSON omits it, and it redirects to its own path. A uniques entry is active when it
 * has a non-blank code, always redirects to a fixed studio-game path, and passes its code and
 * label as metadata.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace _PROJECT_NEW.ElveFen.Features.Ingress.Config
{
    public class CasinoItem : IngressBaseItem
    {
        [JsonProperty("enabled")]
        public bool Enabled { get; set; } = true;

        [JsonProperty("redirectionPath")]
        public string RedirectionPath { get; set; }

        [JsonProperty("isNewTag")]
        public bool IsNew { get; set; }

        public override bool IsActive() => Enabled;

        public override string GetRedirectionPath() => RedirectionPath;

        public override bool ShowNewTag() => IsNew;
    }

    public class UniquesItem : IngressBaseItem
    {
        /// <summary>
        /// Because this route is fixed, IngressCatalog's path check always passes for uniques
        /// items, so whether one renders depends on Code and on Name or LocaleKey.
        /// </summary>
        private const string StudioGamesPath = "studio_game";

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("is_new")]
        public bool IsNew { get; set; }

        public override bool IsActive() => !string.IsNullOrWhiteSpace(Code);

        public override bool ShowNewTag() => IsNew;

        public override string GetRedirectionPath()
        {
            return StudioGamesPath;
        }

        /// <summary>
        /// Builds a new dictionary on each call. An entry's value is null when the matching field
        /// is missing.
        /// </summary>
        public override Dictionary<string, object> GetRedirectionMetaData()
        {
            return new Dictionary<string, object>
            {
                { "gameType", Code },
                { "label", Label }
            };
        }
    }
}
