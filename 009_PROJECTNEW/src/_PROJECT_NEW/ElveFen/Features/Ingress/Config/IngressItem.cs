/*
 * Base for every ingress entry, holding the shared JSON name, locale key and icon. It also
 * provides the hooks IngressCatalog uses to decide whether an entry renders and where it leads.
 * Subclasses must implement IsActive and GetRedirectionPath, while metadata defaults to null and
 * the new tag defaults to off.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace _PROJECT_NEW.ElveFen.Features.Ingress.Config
{
    public abstract class IngressBaseItem : IRedirectionDataProvider, IItemActiveState, IItemNewTagState
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("locale_key")]
        public string LocaleKey { get; set; }

        [JsonProperty("icon_png")]
        public UrlPathContainer IconPngUrl { get; set; }

        /// <summary>
        /// Returns null when the icon object is absent from the JSON.
        /// </summary>
        [JsonIgnore]
        public string IconUrl => IconPngUrl?.Path;

        public abstract bool IsActive();

        public abstract string GetRedirectionPath();

        public virtual Dictionary<string, object> GetRedirectionMetaData() => null;

        public virtual bool ShowNewTag() => false;
    }

    public class UrlPathContainer
    {
        [JsonProperty("path")]
        public string Path { get; set; }
    }
}
