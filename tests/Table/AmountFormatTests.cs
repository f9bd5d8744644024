extern alias TableClient;
using System.Globalization;
using System.Threading;
using Xunit;
using Conversions = TableClient::Utils.Conversions;
using CURRENCY = TableClient::Utils.Conversions.CURRENCY;

namespace Tests.Table
{
    /// <summary>
    /// Amount text on the table (stacks, pots, bets, balances): every Taxonomy call ends in
    /// Conversions.FormatWithTaxonomy, which the table passes a "60%" size for the BB suffix.
    /// </summary>
    public class AmountFormatTests
    {
        public AmountFormatTests() => Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

        private static string Format(CURRENCY currency, double value, bool inBB = false, double bigBlind = 1) =>
            Conversions.FormatWithTaxonomy(currency, value, inBB, false, bigBlind, "", "60%");

        [Theory]
        [InlineData(999, "999")]
        [InlineData(1234.56, "1,234")]            // grouped whole chips below a million
        [InlineData(1999999, "1.99M")]            // floored, not rounded up to 2M
        [InlineData(999999999, "999.99M")]        // floored below the rollover to B
        [InlineData(1500000000, "1.5B")]
        [InlineData(-1500, "-1,500")]             // one sign
        [InlineData(0, "0")]
        public void InternationalAmounts(double value, string expected)
        {
            Assert.Equal(expected, Format(CURRENCY.INTERNATIONAL, value));
        }

        [Theory]
        [InlineData(CURRENCY.WALLET_BALANCE_FULL, 1234567, "12,34,567.00")] // Indian grouping
        [InlineData(CURRENCY.WALLET_BALANCE, 99999, "1L")]                 // 100K rolls over to 1L
        [InlineData(CURRENCY.GAME_STACK, 1234567, "12.35L")]
        [InlineData(CURRENCY.GAME_STACK, 12345, "12,345")]                 // 4-5 digits keep commas
        [InlineData(CURRENCY.INTERNATIONAL_SHORT, 1234.56, "1.23K")]
        [InlineData(CURRENCY.INTERNATIONAL_SHORT, -1.5, "-1.5")]                // one sign
        public void OtherCurrencies(CURRENCY currency, double value, string expected)
        {
            Assert.Equal(expected, Format(currency, value));
        }

        [Theory]
        [InlineData(250, 10, "25<size=60%>BB</size>")]
        [InlineData(1234.5, 1, "1,234.5<size=60%>BB</size>")]
        [InlineData(250, 0, "0<size=60%>BB</size>")] // no big blind: no division
        public void AmountsInBigBlinds(double value, double bigBlind, string expected)
        {
            Assert.Equal(expected, Format(CURRENCY.INTERNATIONAL, value, true, bigBlind));
        }
    }
}
