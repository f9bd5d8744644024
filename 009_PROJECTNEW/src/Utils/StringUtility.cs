/*
 * Static helpers that turn game and server values into display text for a poker client.
 * Hand-strength names or ranks map to a localisation key, a rank and a snake_case name. Amounts
 * get Indian digit grouping and a rupee prefix, and shorthand amounts with K, L or Cr are
 * expanded. Game-type ids map to localised labels and colour codes, and numbers become ordinal
 * text. The class holds only constant lookup tables and one shared en-IN culture, but both
 * hand-strength lookups read TableDataManager.IsShortDeck() on each call, so the same input can
 * give a different rank depending on the current table.
 */
using ElveFen.Localisation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using VGExtension;
using Random = System.Random;


namespace Utils
{
    public static class StringUtility
    {
        public const string CurrencySymbol = "₹";
        public  const string LeaderboardWinningsInitials = "+₹";
        public  const string PlayerWinningAmountInitials = "+₹";
        /// <summary>
        /// Shared culture used for lakh/crore digit grouping in DisplayInIndianFormat.
        /// </summary>
        static CultureInfo indianCultureInfo = new("en-IN");
        public static string HoleCardRevealToastMessage
        {
            get
            {
                return $"Hole cards will be revealed on your turn";
            }
        }

        public const string RITPlusIconText = "⁺¹";
        public  const string CashGameTimePeriodPrefsKey = "cash_time_period";
        public  const string TourneyGameTimePeriodPrefsKey = "tourney_time_period";

        /// <summary>
        /// Composite format with the currency symbol before placeholder 0, filled by
        /// AddCurrencySymbol.
        /// </summary>
        private static string balanceFormat { get { return CurrencySymbol + "{0}"; } }

        /// <summary>
        /// Keys are normalised hand names: lower case, with no spaces or underscores. Each value
        /// holds a localisation key, a rank from 0 (weakest) to 9 (strongest) and a snake_case
        /// name. Several spellings share one tuple, so "1pair" and "onepair" resolve the same. The
        /// empty key with rank -1 is the fallback for unknown input.
        /// </summary>
        private  static readonly Dictionary<string, (AppStringKey, int, string)> pokerHandStrengthDict = new()
    {
        { "", (AppStringKey.EmptyHolder, -1, "") },
        { "highcard", (AppStringKey.HandStrength_HighCard, 0, "high_card") },
        { "pair", (AppStringKey.HandStrength_OnePair, 1, "one_pair") },
        { "1pair", (AppStringKey.HandStrength_OnePair, 1, "one_pair") },
        { "onepair", (AppStringKey.HandStrength_OnePair, 1, "one_pair") },
        { "twopair", (AppStringKey.HandStrength_TwoPair, 2, "two_pair") },
        { "2pair", (AppStringKey.HandStrength_TwoPair, 2, "two_pair") },
        { "threeofakind", (AppStringKey.HandStrength_ThreeOfAKind, 3, "three_of_a_kind") },
        { "3ofakind", (AppStringKey.HandStrength_ThreeOfAKind, 3, "three_of_a_kind") },
        { "straight", (AppStringKey.HandStrength_Straight, 4, "straight") },
        { "flush", (AppStringKey.HandStrength_Flush, 5, "flush") },
        { "fullhouse", (AppStringKey.HandStrength_FullHouse, 6, "full_house") },
        { "fourofakind", (AppStringKey.HandStrength_FourOfAKind, 7, "four_of_a_kind") },
        { "4ofakind", (AppStringKey.HandStrength_FourOfAKind, 7, "four_of_a_kind") },
        { "straightflush", (AppStringKey.HandStrength_StraightFlush, 8, "straight_flush") },
        { "royalflush", (AppStringKey.HandStrength_RoyalFlush, 9, "royal_flush") },
    };

        /// <summary>
        /// In short deck a flush outranks a full house, so these entries swap ranks 5 and 6
        /// relative to the main table. They are consulted first, and only when the current table is
        /// short deck.
        /// </summary>
        private  static readonly Dictionary<string, (AppStringKey, int, string)> shortDeckOverrides = new()
    {
        { "flush", (AppStringKey.HandStrength_Flush, 6, "flush") },
        { "sixplusflush", (AppStringKey.HandStrength_Flush, 6, "flush") },
        { "fullhouse", (AppStringKey.HandStrength_FullHouse, 5, "full_house") },
        { "sixplusfullhouse", (AppStringKey.HandStrength_FullHouse, 5, "full_house") }
    };

        /// <summary>
        /// Normalises the name before lookup, e.g. "Full_House" becomes "fullhouse". On a
        /// short-deck table "Flush" gets rank 6, and on other tables rank 5. Unknown names return
        /// the rank -1 fallback instead of throwing, but a null argument throws at Replace.
        /// </summary>
        public static (AppStringKey formatedEnum, int handRanking, string fileName) GetFormattedPokerHandStrength(string handStrength)
        {
            handStrength = handStrength.Replace("_", "").Replace(" ", "").ToLower();

            // Check overrides first for short deck
            if (TableDataManager.IsShortDeck() && shortDeckOverrides.TryGetValue(handStrength, out var overrideValue))
            {
                return overrideValue;
            }
            // Check the dictionary for the hand strength
            return pokerHandStrengthDict.TryGetValue(handStrength, out var value) ? value : pokerHandStrengthDict[""];
        }

        /// <summary>
        /// Reverse lookup returning the first tuple whose rank equals handRank. Duplicate spellings
        /// carry identical tuples, so which one matches first does not change the result. On short
        /// deck, rank 5 yields full house and rank 6 yields flush before the main table, where they
        /// mean the opposite, is searched. Ranks outside 0 to 9 return the fallback.
        /// </summary>
        public static (AppStringKey formatedEnum, int handRanking, string fileName) GetFormattedPokerHandStrength(int handRank)
        {
            // Check overrides first for short deck
            if (TableDataManager.IsShortDeck())
            {
                foreach (var kvp in shortDeckOverrides)
                {
                    if (kvp.Value.Item2 == handRank)
                    {
                        return kvp.Value;
                    }
                }
            }

            // Check the dictionary for the hand strength rank
            foreach (var kvp in pokerHandStrengthDict)
            {
                if (kvp.Value.Item2 == handRank)
                {
                    return kvp.Value;
                }
            }

            return pokerHandStrengthDict[""];
        }

        private static string AddCurrencySymbol(string value)
        {
            return string.Format(balanceFormat, value);
        }

        /// <summary>
        /// The custom pattern groups the last three digits and then pairs, e.g. 1234567 becomes
        /// "12,34,567", with "₹" prefixed by default. Fractions are rounded away because the
        /// pattern has no decimal places. A value that is not IFormattable, such as a string, is
        /// written unchanged.
        /// </summary>
        public static string DisplayInIndianFormat(object value, bool addIndianSymbol = true)
        {
            if (!addIndianSymbol)
                return string.Format(indianCultureInfo, "{0:#,##,##,##0}", value);

            return AddCurrencySymbol(string.Format(indianCultureInfo, "{0:#,##,##,##0}", value));
        }

        /// <summary>
        /// Picks the suffix from the decimal text: a tens digit of 1 always gives "th" (112 becomes
        /// "112th"), and otherwise the last digit chooses st, nd, rd or th.
        /// </summary>
        public static string ToPosition(int number)
        {
            string numberStr = number.ToString();
            int len = numberStr.Length;

            if (len >= 2 && numberStr[len - 2] == '1')
            {
                return numberStr + "th";
            }
            else
            {
                return (numberStr[len - 1]) switch
                {
                    '1' => numberStr + "st",
                    '2' => numberStr + "nd",
                    '3' => numberStr + "rd",
                    _ => numberStr + "th"
                };
            }
        }

        /// <summary>
        /// Extension that prefixes the key and turns every dot, including those inside comingKey,
        /// into an underscore: "min.bet" becomes "appStaticConfig_min_bet".
        /// </summary>
        public static string GetAppStaticKey(this string comingKey)
        {
            return ("appStaticConfig." + comingKey).Replace(".", "_");
        }

        private static bool IsNumber(object value)
        {
            // A null value yields a null string, which TryParse rejects, so the result is false.
            return double.TryParse(value?.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out _);
        }

        /// <summary>
        /// Gives the same lakh grouping as DisplayInIndianFormat using string work. For 1234567,
        /// the last three digits "567" become ",567", and the regex puts a comma before each digit
        /// pair counted from the right of "1234", giving "12,34,567". Because the input is an int,
        /// the split on '.' never yields a decimal part.
        /// </summary>
        public static string AddCommasToNumber(int value)
        {
            bool isNegative = value < 0;
            if (isNegative)
            {
                value = -value;
            }

            string[] parts = value.ToString(CultureInfo.InvariantCulture).Split('.');
            string integerPart = parts[0];
            string decimalPart = parts.Length > 1 ? "." + parts[1] : "";

            string formattedIntegerPart = integerPart.Substring(0, Math.Max(0, integerPart.Length - 3));
            string lastThreeDigits = integerPart.Substring(Math.Max(0, integerPart.Length - 3));

            if (!string.IsNullOrEmpty(formattedIntegerPart))
            {
                lastThreeDigits = "," + lastThreeDigits;
            }

            string formattedNumber = Regex.Replace(formattedIntegerPart, @"\B(?=(\d{2})+(?!\d))", ",") + lastThreeDigits + decimalPart;

            return (isNegative ? "-" : "") + formattedNumber;
        }

        /// <summary>
        /// Tries the invariant culture first, so "1.5" parses everywhere, then the current culture,
        /// so "1,5" also parses where the comma is the decimal mark. Group separators and exponents
        /// are not among the allowed styles. Null or unparsable text returns defaultValue.
        /// </summary>
        public static float TryParseFloat(string value, float defaultValue = 0)
        {
            if (float.TryParse(value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out float result))
            {
                return result;
            }

            if (float.TryParse(value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.CurrentCulture, out result))
            {
                return result;
            }

            return defaultValue;
        }

        /// <summary>
        /// Expands shorthand: "2.5K" becomes "2500", "2L" becomes "200000" and "3Cr" becomes
        /// "30000000". The suffixes are tested in the order K, Cr, L. Null or empty input gives
        /// "0", text without a suffix is returned unchanged, and an unparsable number before the
        /// suffix counts as 0. Lakh and crore results are converted to decimal before formatting,
        /// while thousands are formatted as float.
        /// </summary>
        public static string RemoveKLC(this string amount)
        {
            if (string.IsNullOrEmpty(amount)) return "0";
            if (amount.Contains("K"))
            {
                float thousands = TryParseFloat(amount.Replace("K", ""));
                return (thousands * 1e3f).ToString(CultureInfo.InvariantCulture);
            }
            else if (amount.Contains("Cr"))
            {
                float crores = TryParseFloat(amount.Replace("Cr", ""));
                return ((decimal)(crores * 1e7f)).ToString(CultureInfo.InvariantCulture);
            }
            else if (amount.Contains("L"))
            {
                float lakhs = TryParseFloat(amount.Replace("L", ""));
                return ((decimal)(lakhs * 1e5f)).ToString(CultureInfo.InvariantCulture);
            }
            return amount;
        }

        public static string GetGameTypeText(int gameType)
        {
            // Unknown ids fall back to the normal-game label.
            AppStringKey key = gameType switch
            {
                1 => AppStringKey.poker_normal,
                2 => AppStringKey.poker_turbo,
                17 => AppStringKey.poker_spin_and_go,
                18 => AppStringKey.TableName_Texas6,
                20 => AppStringKey.poker_bounty,
                21 => AppStringKey.poker_lucky_sevens,
                _ => AppStringKey.poker_normal,
            };

            return SyteNia.LanguageModule.GetTranslatedValue(key, string.Empty);
        }

        /// <summary>
        /// Unknown ids give the normal-game key with an empty colour string.
        /// </summary>
        public static (AppStringKey, string) GetGameTypeAndColor(int gameType)
        {
            return gameType switch
            {
                1 => (AppStringKey.poker_normal, "#062893"),
                2 => (AppStringKey.poker_turbo, "#991f19"),
                17 => (AppStringKey.poker_spin_and_go, "#b67065"),
                18 => (AppStringKey.TableName_Texas6, "#204236"),
                20 => (AppStringKey.poker_bounty, "#204236"),
                21 => (AppStringKey.poker_lucky_sevens, "#204236"),
                _ => (AppStringKey.poker_normal, ""),
            };
        }

        /// <summary>
        /// Colour code per game-type id for each app variant; both variants list the same six ids.
        /// </summary>
        private  static Dictionary<AppVarient, Dictionary<int, string>> gameTypeColorDict = new ()
    {
        {
            AppVarient.PS, new Dictionary<int, string>
            {
                { 1, "#062893" },
                { 2, "#991f19" },
                { 17, "#b67065" },
                { 18, "#204236" },
                { 20, "#204236" },
                { 21, "#204236" }
            }
        },
        {
            AppVarient.CP, new Dictionary<int, string>
            {
                { 1, "#0F5845" },
                { 2, "#204487" },
                { 17, "#204487" },
                { 18, "#204236" },
                { 20, "#204487" },
                { 21, "#89461A" }
            }
        }
    };

        /// <summary>
        /// Uses the same key mapping as GetGameTypeText, with the colour taken from
        /// gameTypeColorDict for the variant. An unknown gameType leaves the colour empty, but a
        /// variant absent from the dictionary makes the indexer throw KeyNotFoundException.
        /// </summary>
        public static (AppStringKey, string) GetGameTypeAndColor(int gameType, AppVarient appVarient)
        {
            AppStringKey key;
            string color = string.Empty;

            key = gameType switch
            {
                1 => AppStringKey.poker_normal,
                2 => AppStringKey.poker_turbo,
                17 => AppStringKey.poker_spin_and_go,
                18 => AppStringKey.TableName_Texas6,
                20 => AppStringKey.poker_bounty,
                21 => AppStringKey.poker_lucky_sevens,
                _ => AppStringKey.poker_normal,
            };

            if (gameTypeColorDict[appVarient].ContainsKey(gameType))
            {
                color = gameTypeColorDict[appVarient][gameType];
            }

            return (key, color);
        }


        public static string GetCurrentTimeStamp()
        {
            // Whole seconds since the Unix epoch in UTC, written as decimal digits.
            long nowInSeconds = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return nowInSeconds.ToString();
        }

        /// <summary>
        /// The input must match "yyyy-MM-dd HH:mm:ss" exactly. The output is the abbreviated month,
        /// an apostrophe and the two-digit year. On failure a fixed message string is returned
        /// rather than null or an exception.
        /// </summary>
        public static string GetFormattedDate(string dateString)
        {
            if (DateTime.TryParseExact(dateString, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsedDate))
            {
                // Format the date as 'Dec'20'
                return parsedDate.ToString("MMM\\'yy", CultureInfo.InvariantCulture);
            }
            else
            {
                return "Invalid date format!"; // Handle parsing failure
            }
        }

        /// <summary>
        /// Works arithmetically rather than on text. Remainders 11 to 13 mod 100 take "th" (111
        /// becomes "111th"), and otherwise the last digit picks the suffix (101 becomes "101st").
        /// Zero and negatives come back as plain digits.
        /// </summary>
        public static string ConvertToOrdinal(int number)
        {
            if (number <= 0)
                // Not valid but lets handle
                return number.ToString();

            int lastTwoDigits = number % 100;

            if (lastTwoDigits >= 11 && lastTwoDigits <= 13)
            {
                return number.ToString() + "th";
            }

            switch (number % 10)
            {
                case 1:
                    return number.ToString() + "st";
                case 2:
                    return number.ToString() + "nd";
                case 3:
                    return number.ToString() + "rd";
                default:
                    return number.ToString() + "th";
            }
        }


        public static string FontSizePercent(int sizePercent = 85)
        {
            return string.Empty;
        }

        public static string GetFormattedPrizeAmount(double? amount)
        {
            // A null amount gives an empty string; otherwise formatting is delegated to the
            // Taxonomy extension with international currency.
            if (!amount.HasValue) return string.Empty;

            return amount.Value.Taxonomy(Conversions.CURRENCY.INTERNATIONAL, false, false, "DEFAULT", true, false);
        }

        public static string GetFormattedPrizeAmountPSL(double? amount, bool needPtsAtEnd = true)
        {
            if (!amount.HasValue) return string.Empty;

            // The interpolation writes the value's default text in the current culture, with no
            // grouping or currency symbol.
            return string.Format($"{amount}");
        }

        /// <summary>
        /// Greedy word wrap: a newline goes before any word that would push the line's letter count
        /// past maxLen. The joining space is counted only after that check, so a line can reach
        /// maxLen + 1 characters. With maxLen 10, "aa bbb cccc dd" becomes "aa bbb cccc\ndd". Words
        /// longer than maxLen are never split, and if the first word is one, the output starts with
        /// a newline.
        /// </summary>
        public static string ConvertToMultilineText(string text, int maxLen)
        {
            string[] words = text.Split(' ');

            StringBuilder sentence = new StringBuilder();

            int wordLen = 0;
            foreach (string word in words)
            {
                if (wordLen + word.Length > maxLen)
                {
                    sentence.Append('\n');
                    wordLen = 0;
                }
                else if (wordLen > 0)
                {
                    sentence.Append(' ');
                    wordLen++;
                }

                sentence.Append(word);
                wordLen += word.Length;
            }

            return sentence.ToString();
        }

        /// <summary>
        /// First removes every occurrence of characterToRemove. It then counts the trailing
        /// backslashes; an odd count means the last one pairs with nothing, so it is dropped. Three
        /// trailing backslashes become two, while an even count is kept. Null input throws.
        /// </summary>
        public static string SanitizeInput(string input, string characterToRemove = "")
        {
            if (!string.IsNullOrEmpty(characterToRemove))
                input = input.Replace(characterToRemove, string.Empty);
            int backslashCount = 0;
            for (int i = input.Length - 1; i >= 0 && input[i] == '\\'; i--)
            {
                backslashCount++;
            }

            if (backslashCount % 2 == 1)
            {
                input = input.Substring(0, input.Length - 1);
            }

            return input;
        }
    }
}
