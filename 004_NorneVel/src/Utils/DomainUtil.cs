using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace NorneVel.Utils
{
    public static class DomainUtil
    {
        private static readonly char[] Separators = { ',', ';' };

        /// <summary>
        /// Accepts comma or semicolon separators. " a.com; A.com ,b.com" becomes ["a.com","b.com"],
        /// keeping the first casing seen.
        /// </summary>
        public static List<string> ParseUrlsToReplace(string? rawUrlsToReplace)
        {
            if (string.IsNullOrWhiteSpace(rawUrlsToReplace))
            {
                return new List<string>();
            }

            return rawUrlsToReplace.Split(Separators, StringSplitOptions.RemoveEmptyEntries)
                .Select((domain) => domain.Trim())
                .Where((domain) => domain.Length > 0)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        public static string TransformWithWorkingDomain(string url, string workingDomain, IReadOnlyList<string>? urlsToReplace)
        {
            if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(workingDomain))
            {
                return url;
            }

            if (urlsToReplace == null || urlsToReplace.Count == 0)
            {
                return url;
            }

            // The working domain is left out so a URL already on it is not rewritten.
            var domainsToReplace = urlsToReplace
                .Where((domain) => !domain.Equals(workingDomain, StringComparison.OrdinalIgnoreCase))
                .ToList();

            if (domainsToReplace.Count == 0)
            {
                return url;
            }

            // Entries are escaped so dots match literally. On overlapping entries, the alternative
            // listed first wins at a given position.
            // The working domain is matched too, first, and kept as is, so a listed domain inside it
            // is not rewritten.
            string pattern = string.Join("|", domainsToReplace.Prepend(workingDomain).Select(Regex.Escape));
            // Replaces every match anywhere in the URL, path and query included.
            return Regex.Replace(url, pattern, (match) => match.Value.Equals(workingDomain, StringComparison.OrdinalIgnoreCase) ? match.Value : workingDomain, RegexOptions.IgnoreCase);
        }
    }
}
