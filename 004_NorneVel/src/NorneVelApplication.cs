/*
 * Holds process-wide domain settings in one lazily created instance. SetDomainConfig stores the
 * working domain along with the replacement list that DomainUtil.ParseUrlsToReplace builds.
 * SetTlsDomains stores host names with any trailing port removed. The fields are public and
 * writable, so readers see whatever the last setter call or direct assignment left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorneVel.Utils;

namespace NorneVel
{
    public class NorneVelApplication
    {
        public string WorkingDomain = "";
        public IReadOnlyList<string> UrlsToReplace = Array.Empty<string>();
        public List<string> TlsDomains = new List<string>();

        private NorneVelApplication()
        {
        }

        private static readonly Lazy<NorneVelApplication> SingleInstance = new Lazy<NorneVelApplication>(() =>
        {
            return new NorneVelApplication();
        });

        public static NorneVelApplication Instance => SingleInstance.Value;

        public void SetDomainConfig(string workingDomain, string urlsToReplace)
        {
            WorkingDomain = workingDomain;
            UrlsToReplace = DomainUtil.ParseUrlsToReplace(urlsToReplace);
        }

        public void SetTlsDomains(IEnumerable<string> tlsDomains)
        {
            TlsDomains = tlsDomains.Select(StripPort).ToList();
        }

        /// <summary>
        /// Cuts at the last colon only when it is past the first character: "host:443" gives
        /// "host", while "host" and ":443" come back unchanged.
        /// </summary>
        private static string StripPort(string hostOrAddress)
        {
            int colonIndex = hostOrAddress.LastIndexOf(':');
            return colonIndex > 0 ? hostOrAddress.Substring(0, colonIndex) : hostOrAddress;
        }
    }
}
