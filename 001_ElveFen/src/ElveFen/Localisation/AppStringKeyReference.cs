/*
 * Stores an AppStringKey as serializable text and parses it back by enum name, with a fallback
 * when parsing fails.
 */
using System;

namespace ElveFen.Localisation
{
    [Serializable]
    public struct AppStringKeyReference
    {
        public string key;

        public bool TryGet(out AppStringKey enumKey)
        {
            return Enum.TryParse(key, out enumKey);
        }

        public AppStringKey GetOrDefault(AppStringKey fallback = AppStringKey.EmptyHolder)
        {
            // Null or unmatched text returns fallback.
            return Enum.TryParse(key, out AppStringKey enumKey) ? enumKey : fallback;
        }
    }
}
