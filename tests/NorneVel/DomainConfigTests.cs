/*
 * Checks the domain settings held by the process-wide NorneVelApplication, the host rewriting in
 * DomainUtil, and some BaseUtils string and JSON helpers. Each check passes a literal input and
 * compares the exact result.
 */
using System.Linq;
using NorneVel;
using NorneVel.Utils;
using Xunit;

namespace Tests.NorneVel
{
    public class DomainConfigTests
    {
        [Fact]
        public void SetDomainConfig_ParsesListAndBlankClearsIt()
        {
            // Instance is one object shared by every test, so each call here replaces whatever an
            // earlier test set.
            var app = NorneVelApplication.Instance;
            // " a.com; A.com ,b.com;;" gives a.com and b.com. The entries split on both ';' and
            // ',', get trimmed, drop their blanks, and A.com folds into a.com.
            app.SetDomainConfig("work.test", " a.com; A.com ,b.com;;");
            Assert.Equal("work.test", app.WorkingDomain);
            Assert.Equal(new[] { "a.com", "b.com" }, app.UrlsToReplace);

            // A list of only spaces empties UrlsToReplace rather than keeping the earlier list.
            app.SetDomainConfig("work.test", "   ");
            Assert.Empty(app.UrlsToReplace);
        }

        [Fact]
        public void SetTlsDomains_StripsPortsButKeepsLeadingColon()
        {
            var app = NorneVelApplication.Instance;
            // Only a port after a host is removed. ":8080" has nothing before its colon, so it
            // stays as given.
            app.SetTlsDomains(new[] { "secure.host:443", "plain.host", ":8080" });
            Assert.Equal(new[] { "secure.host", "plain.host", ":8080" }, app.TlsDomains);
        }

        [Fact]
        public void TransformWithWorkingDomain_RewritesListedHostsOnly()
        {
            var list = DomainUtil.ParseUrlsToReplace("old.com,work.test");
            // OLD.com matches old.com in any case. The scheme, the port 9933, the path and the
            // host in the query all survive, and both hosts become work.test.
            Assert.Equal("tls://work.test:9933/path?h=work.test",
                DomainUtil.TransformWithWorkingDomain("tls://OLD.com:9933/path?h=old.com", "work.test", list));
            Assert.Equal("other.com:1", DomainUtil.TransformWithWorkingDomain("other.com:1", "work.test", list));
            // An empty working domain turns off rewriting even for a listed host.
            Assert.Equal("old.com:1", DomainUtil.TransformWithWorkingDomain("old.com:1", "", list));
            Assert.Equal("old.com:1", DomainUtil.TransformWithWorkingDomain("old.com:1", "work.test", DomainUtil.ParseUrlsToReplace("work.test")));
        }

        [Fact]
        public void TransformWithWorkingDomain_LeavesUrlOnWorkingDomainThatContainsListedHost()
        {
            var list = DomainUtil.ParseUrlsToReplace("old.com");
            Assert.Equal("game.old.com:9933", DomainUtil.TransformWithWorkingDomain("game.old.com:9933", "game.old.com", list));
            Assert.Equal("old.com.br:9933", DomainUtil.TransformWithWorkingDomain("old.com.br:9933", "old.com.br", list));
            // old.com still rewrites to old.com.br, so the working domain containing a listed host
            // stops the rewrite only for URLs already on it.
            Assert.Equal("old.com.br:9933", DomainUtil.TransformWithWorkingDomain("old.com:9933", "old.com.br", list));
        }
    }

    public class BaseUtilsTests
    {
        private class Sample { public int id { get; set; } }

        [Fact]
        public void GetTcpAddress_TakesTheLastListener()
        {
            // With listeners joined by ';', the last one is taken:
            // "wss.tls.host:8021;ws.host:8011" gives ws.host:8011.
            Assert.Equal("ws.host:8011", BaseUtils.GetTcpAddress("wss.tls.host:8021;ws.host:8011"));
            Assert.Equal("ws.host:8011", BaseUtils.GetTcpAddress("ws.host:8011"));
        }

        [Fact]
        public void SafeConvertToClassType_GivesDefaultOnBadJson()
        {
            Assert.Equal(7, BaseUtils.SafeConvertToClassType<Sample>("{\"id\":7}").id);
            // The safe variant returns null for a class type where ConvertToClassType throws
            // JsonReaderException on the same text.
            Assert.Null(BaseUtils.SafeConvertToClassType<Sample>("{not json"));
            Assert.Throws<Newtonsoft.Json.JsonReaderException>(() => BaseUtils.ConvertToClassType<Sample>("{not json"));
        }

        [Fact]
        public void StringRules()
        {
            // "playerIDValue" becomes "player_idvalue": only the break before the capital run gets
            // an underscore.
            Assert.Equal("player_idvalue", BaseUtils.ConvertToUnderscoreCase("playerIDValue"));
            // A string of only spaces counts as empty.
            Assert.False(BaseUtils.IsStringNotNullOrEmpty("  "));
            Assert.True(BaseUtils.IsStringNotNullOrEmpty("x"));
        }
    }
}
