using System;
using System.Linq;
using NorneVel;

namespace PelleMex.Utils
{
    /// <summary>
    /// Parses a connection address into host / port / TLS settings.
    /// </summary>
    internal readonly struct SfsEndpoint
    {
        public SfsEndpoint(string host, int port, bool useTls, string tlsServerName)
        {
            Host = host;
            Port = port;
            UseTls = useTls;
            TlsServerName = tlsServerName;
        }

        public string Host { get; }
        public int Port { get; }
        public bool UseTls { get; }
        public string TlsServerName { get; }

        /// <summary>
        /// Accepts <c>host:port</c>, <c>tls://host:port</c> / <c>ssl://host:port</c> / <c>tcps://host:port</c>,
        /// and bracketed IPv6 (<c>tls://[::1]:9933</c>).
        /// TLS is picked when the scheme asks for it or the host is one of the configured TLS domains, and left off otherwise.
        /// </summary>
        public static SfsEndpoint Parse(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
                throw new ArgumentException("SFS address is empty.", nameof(address));

            if (Uri.TryCreate(address, UriKind.Absolute, out var uri)
                && (uri.Scheme.Equals("tls", StringComparison.OrdinalIgnoreCase)
                    || uri.Scheme.Equals("ssl", StringComparison.OrdinalIgnoreCase)
                    || uri.Scheme.Equals("tcps", StringComparison.OrdinalIgnoreCase)))
            {
                return new SfsEndpoint(uri.Host, uri.Port, true, uri.Host);
            }

            // LastIndexOf lets an unbracketed IPv6 address keep its colons: "::1:9933" gives host
            // "::1", port 9933.
            var separator = address.LastIndexOf(':');
            if (separator <= 0 || separator == address.Length - 1)
                throw new FormatException("SFS address must be in host:port format. Address: " + address);

            var host = address[..separator];
            // A non-numeric port throws FormatException; a value too large for int throws
            // OverflowException.
            var port = int.Parse(address[(separator + 1)..]);
            return new SfsEndpoint(host, port, UsesTls(host), host);
        }

        /// <summary>
        /// Hosts listed in NorneVelApplication.Instance.TlsDomains go over TLS; everything else stays plain.
        /// </summary>
        private static bool UsesTls(string host)
        {
            return NorneVelApplication.Instance.TlsDomains.Contains(host, StringComparer.OrdinalIgnoreCase);
        }
    }
}
