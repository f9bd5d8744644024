/*
 * Turns numbers into display strings, one style per CURRENCY value. FormatWithTaxonomy is the
 * entry point: it handles zero and big-blind display first, then picks a formatter for the
 * requested style. The KLC path uses suffixes K, L and Cr for scales 1e3, 1e5 and 1e7, with
 * 2-digit comma groups above the last three digits. The MBT and KMBT paths use M/B/T or K/M/B/T
 * suffixes, with invariant three-digit grouping where digits are shown in full. The converters
 * share one shape: strip the sign, count integer digits to choose a branch, scale and round or
 * floor to two decimals, carry into the next unit where one exists, then put the sign back.
 */
using System;
using System.Globalization;
using System.Text;


namespace Utils
{
    public static class Conversions
    {
        public enum CURRENCY
        {
            GAME_STACK,
            WALLET_BALANCE,
            WALLET_BALANCE_FULL,
            COMMS,
            INTERNATIONAL,
            INTERNATIONAL_SHORT,
            INTERNATIONAL_FULL,
            INTERNATIONAL_FULL_DECIMAL
        }

        // -----------------------------------
        // Constants & Helpers
        // -----------------------------------

        private const double EPS = 1e-9;

        /// <summary>
        /// Formats the value with its own ToString and reports whether that text parses as a double
        /// under invariant rules; the parsed number is discarded.
        /// </summary>
        private static bool IsNumber(object value)
        {
            return double.TryParse(
                value?.ToString(),
                NumberStyles.Any,
                CultureInfo.InvariantCulture,
                out _
            );
        }

        /// <summary>
        /// Truncates toward negative infinity at two decimals, e.g. 1.239 gives 1.23 and 99.999
        /// gives 99.99, whereas Round2 would give 1.24 and 100.
        /// </summary>
        private static double Floor2(double v)
            => Math.Floor(v * 100) / 100.0;

        private static double Round2(double v)
            => Math.Round(v, 2);

        /// <summary>
        /// With allowTrailingZeros an exact integer prints bare and anything else keeps two
        /// decimals (5 gives "5", 1.5 gives "1.50"); without it up to two decimals are kept and
        /// trailing zeros dropped ("1.5").
        /// </summary>
        private static string FormatNumber(double v, bool forceFloor, bool allowTrailingZeros)
        {
            var num = forceFloor ? Floor2(v) : Round2(v);

            if (allowTrailingZeros)
            {
                // "0.00" except when it is an exact integer
                return Math.Abs(num % 1) < EPS
                    ? num.ToString("0", CultureInfo.InvariantCulture)
                    : num.ToString("0.00", CultureInfo.InvariantCulture);
            }

            // Trim trailing zeros
            return num.ToString("0.##", CultureInfo.InvariantCulture);
        }

        // -----------------------------------
        // MBT / KMBT / KLC / Commas Functions
        // -----------------------------------

        /// <summary>
        /// Adds thousand separators with custom decimal places.
        /// </summary>
        public static string AddCommasToNumber(double value, int decimalPlaces = 2)
        {
            // Handle sign manually to avoid locale-signed line noise
            bool isNegative = value < 0;
            // The sign is removed so the grouping only ever sees digits, and it is re-attached at
            // the end.
            if (isNegative) value = -value;

            // Format with exact decimal precision
            string format = "F" + Math.Max(0, decimalPlaces);
            // A negative decimalPlaces is clamped to 0, and the F format rounds the fraction
            // before the integral part is split off.
            string numStr = value.ToString(format, CultureInfo.InvariantCulture);

            // Split integral + fractional
            int decIdx = numStr.IndexOf('.');
            string integralPart = decIdx >= 0 ? numStr.Substring(0, decIdx) : numStr;
            string fractionPart = decIdx >= 0 ? numStr.Substring(decIdx) : "";

            // Under 1,000 → no grouping necessary
            if (integralPart.Length <= 3)
                return (isNegative ? "-" : "") + integralPart + fractionPart;

            // Last 3 digits
            string last3 = integralPart.Substring(integralPart.Length - 3);
            string rest = integralPart.Substring(0, integralPart.Length - 3);

            var sb = new StringBuilder();

            // Indian grouping: #,##,##0  (first chunks = 2 digits)
            int length = rest.Length;
            // Groups to the left of the last three digits are pairs, so an odd-length remainder
            // starts with one digit. Example: 12345678.9 with two decimals gives integral
            // 12345678, last3 678 and rest 12345 (first = 1), producing "1,23,45,678.90".
            int first = length % 2; // size of the first (left) chunk
            if (first > 0)
            {
                sb.Append(rest.Substring(0, first));
                if (length > first) sb.Append(',');
            }

            // Each step takes two digits and adds a comma unless it is the final pair, because the
            // comma before last3 is appended separately.
            for (int i = first; i < length; i += 2)
            {
                sb.Append(rest.Substring(i, 2));
                if (i + 2 < length) sb.Append(',');
            }

            // Append a comma + the last 3
            sb.Append(',');
            sb.Append(last3);

            // Rebuild final string
            return (isNegative ? "-" : "") + sb + fractionPart;
        }

        /// <summary>
        /// Integer overload: grouping with no decimal part, e.g. 1234567 gives "12,34,567".
        /// </summary>
        public static string AddCommasToNumber(int value)
        {
            return AddCommasToNumber((double)value, 0);
        }

        /// <summary>
        /// Adds thousands separators using InvariantCulture for international currencies with decimal precision.
        /// </summary>
        private static string AddCommasToNumberInternational(double value, int decimalPlaces = 2)
        {
            // Rounds half away from zero before formatting, so the # placeholders show at most
            // decimalPlaces digits and drop trailing zeros, with three-digit grouping: 1234.567
            // gives "1,234.57" and 1234.5 gives "1,234.5".
            value = Math.Round(value, decimalPlaces, MidpointRounding.AwayFromZero);
            string format = "#,0." + new string('#', decimalPlaces);
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts numbers >= 1,000 to a "k/L/Cr" format with 2 decimal places.
        /// </summary>
        public static string ConvertNumberToCommasKLC(this double value,
            bool forceKLC = false,
            bool forceComma = false,
            bool forceRound = false,
            bool allowTrailingZeros = true,
            bool forceFloorKLC = false,
            float klcFontSize = 0f)
        {
            // Any exception falls back to the plain invariant text of the value.
            try
            {
                if (!IsNumber(value))
                    return value.ToString(CultureInfo.InvariantCulture);

                double dVal = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                bool isNegative = dVal < 0;
                if (isNegative)
                    dVal = -dVal;

                // forceRound discards the fraction before digits are counted.
                if (forceRound)
                    dVal = Math.Floor(dVal);

                // Remove small decimal
                if (dVal % 1 == 0)
                {
                    dVal = Math.Round(dVal);
                }

                // The number of integer digits picks the branch: 0.5 counts as one digit, 12,345
                // as five.
                long iPart = (long)Math.Floor(dVal);
                int length = iPart.ToString(CultureInfo.InvariantCulture).Length;

                string tempValue;

                switch (length)
                {
                    // Below 100 the fraction is kept: 7 gives "7", and 12.3456 goes through
                    // FormatNumber to "12.35" with default rounding.
                    case <= 2:
                        tempValue = Math.Abs(dVal % 1) < EPS
                            ? dVal.ToString("0", CultureInfo.InvariantCulture)
                            : FormatNumber(dVal, forceFloorKLC, allowTrailingZeros);
                        break;
                    // Three-digit values drop any fraction, e.g. 123.45 gives "123".
                    case 3:
                        tempValue = iPart.ToString(CultureInfo.InvariantCulture);
                        break;
                    // Values with 4 or 5 digits become either grouped digits or a K amount. With
                    // forceComma they are grouped, with two zero decimals when allowTrailingZeros,
                    // so 12345.6 gives "12,345.00". An exact multiple of 1000 switches to
                    // flooring.
                    case 4 or 5:
                        // 1,000 - 99,999 => Commas or "k"
                        if (!forceFloorKLC && iPart % 1000 == 0)
                        {
                            forceFloorKLC = true;
                        }

                        tempValue = forceComma
                            ? AddCommasToNumber((int)Math.Min(int.MaxValue, iPart),
                                allowTrailingZeros ? 2 : 0)
                            : AddKLCToNumber(iPart, klcFontSize, forceFloorKLC, allowTrailingZeros);
                        break;
                    default:
                        // Six digits or more always take the suffix path; 1234567 with trailing
                        // zeros allowed becomes "12.35L" (12.34567 rounded).
                        tempValue = AddKLCToNumber(iPart, klcFontSize, forceFloorKLC, allowTrailingZeros);
                        break;
                }


                // Avoid repeated negative sign
                tempValue = tempValue.TrimStart('-');
                return (isNegative ? "-" : "") + tempValue;
            }
            catch
            {
                return value.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Chooses the unit by digit count: 4–5 digits use K (÷1e3), 6–7 digits use L (÷1e5),
        /// anything longer uses Cr (÷1e7). A non-zero klcFontSize inserts a &lt;size=...&gt; tag
        /// between the number and the suffix, and no closing tag is added.
        /// </summary>
        private static string AddKLCToNumber(long value, float klcFontSize, bool forceFloor, bool allowTrailingZeros)
        {
            long abs = Math.Abs(value);
            string sizeTag = klcFontSize != 0 ? $"<size={klcFontSize}>" : string.Empty;

            string suffix;
            double scale;

            switch (abs.ToString(CultureInfo.InvariantCulture).Length)
            {
                case 4 or 5:
                    suffix = "K";
                    scale = 1e3;
                    break;
                case 6 or 7:
                    suffix = "L";
                    scale = 1e5;
                    break;
                default:
                    suffix = "Cr";
                    scale = 1e7;
                    break;
            }

            double raw = (double)abs / scale;
            double checkVal = forceFloor ? Floor2(raw) : Round2(raw);

            // If rounding reaches 100 of the current unit, the next unit is used instead: 99,999
            // gives 99.999, Round2 makes that 100, and the result is "1L"; with forceFloor it
            // stays "99.99K". Cr has no next unit, so 1,500,000,000 simply gives "150Cr".
            if (suffix is "K" or "L")
            {
                if (Math.Abs(checkVal - 100.0) < EPS)
                {
                    suffix = suffix == "K" ? "L" : "Cr";
                    raw = 1.0;
                }
            }

            // raw is formatted so the round or floor is applied once by FormatNumber; checkVal
            // only decides the rollover.
            string formatted = FormatNumber(raw, forceFloor, allowTrailingZeros);
            return formatted + sizeTag + suffix;
        }

        /// <summary>
        /// Converts numbers >= 1,000,000 to an "MBT" format with 2 decimal places.
        /// </summary>
        private static string ConvertNumberToCommasMBT(double value,
            bool forceRound = false,
            bool allowTrailingZeros = true,
            bool forceFloorMBT = false,
            int decimalPlaces = 2)
        {
            try
            {
                if (!IsNumber(value))
                    return value.ToString(CultureInfo.InvariantCulture);

                double dVal = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                bool isNegative = dVal < 0;
                if (isNegative)
                    dVal = -dVal;

                if (forceRound)
                    dVal = Math.Floor(dVal);

                // Remove small decimal
                if (dVal % 1 == 0)
                {
                    dVal = Math.Round(dVal);
                }

                long iPart = (long)Math.Floor(dVal);
                int length = iPart.ToString(CultureInfo.InvariantCulture).Length;

                string tempValue;

                switch (length)
                {
                    // Below 1,000, a whole number prints as is; otherwise the N format with
                    // decimalPlaces digits is used. Both use the current culture rather than the
                    // invariant one. Without trailing zeros, the round trip through float.Parse
                    // drops them, e.g. 12.5 gives "12.50" and then "12.5".
                    case <= 3:
                        // < 1,000
                        tempValue = dVal % 1 == 0
                            ? $"{dVal}"
                            : allowTrailingZeros
                                ? dVal.ToString($"N{decimalPlaces}")
                                : $"{float.Parse(value.ToString($"N{decimalPlaces}"))}";
                        break;
                    // Four to six digits show the whole number with invariant thousands
                    // separators, e.g. 123456.7 gives "123,456".
                    case 4 or 5 or 6:
                        tempValue = AddCommasToNumberInternational(iPart);
                        break;
                    default:
                        // >= 1,000,000
                        tempValue = AddMBTToNumber(iPart, forceFloorMBT);
                        break;
                }


                // Avoid repeated negative sign
                tempValue = tempValue.TrimStart('-');
                return (isNegative ? "-" : "") + tempValue;
            }
            catch
            {
                return value.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Picks M, B or T by magnitude. Rollover happens when the rounded or floored value reaches
        /// 1000: 999,999,999 gives 999.999999, Round2 makes that 1000, and the result is "1B". With
        /// forceFloor, as INTERNATIONAL passes, it stays "999.99M". Trailing zeros are always
        /// trimmed.
        /// </summary>
        private static string AddMBTToNumber(long value, bool forceFloor)
        {
            long abs = Math.Abs(value);

            string suffix;
            double scale;

            if (abs >= 1_000_000_000_000)
            {
                suffix = "T"; // Trillion
                scale = 1e12;
            }
            else if (abs >= 1_000_000_000)
            {
                suffix = "B"; // Billion
                scale = 1e9;
            }
            else if (abs >= 1_000_000)
            {
                suffix = "M"; // Million
                scale = 1e6;
            }
            else
            {
                // No suffix (below 1M)
                return FormatNumber(abs, forceFloor, allowTrailingZeros: false);
            }

            double raw = (double)abs / scale;
            double checkVal = forceFloor ? Floor2(raw) : Round2(raw);

            // Handle rollover for M/B only
            if (suffix == "M" || suffix == "B")
            {
                if (Math.Abs(checkVal - 1000.0) < EPS)
                {
                    suffix = suffix == "M" ? "B" : "T";
                    raw = 1.0;
                }
            }

            string formatted = FormatNumber(raw, forceFloor, false);
            return formatted + suffix;
        }

        /// <summary>
        /// Converts numbers >= 1,000 to a "KMBT" format with 2 decimal places.
        /// </summary>
        public static string ConvertNumberToCommasKMBTOLD(this double value,
            bool forceKMBT = false,
            bool forceComma = false,
            bool forceRound = false,
            bool allowTrailingZeros = true,
            bool forceFloorKMBT = false,
            float kmbtFontSize = 0f)
        {
            // Same flow as ConvertNumberToCommasKLC but with K/M/B/T units, and the sign is added
            // back without trimming a leading minus from the formatted part.
            try
            {
                if (!IsNumber(value))
                    return value.ToString(CultureInfo.InvariantCulture);

                double dVal = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                bool isNegative = dVal < 0;
                if (isNegative)
                    dVal = -dVal;

                if (forceRound)
                    dVal = Math.Floor(dVal);

                // Remove small decimal
                if (dVal % 1 == 0)
                {
                    dVal = Math.Round(dVal);
                }

                long iPart = (long)Math.Floor(dVal);
                int length = iPart.ToString(CultureInfo.InvariantCulture).Length;

                string tempValue;

                switch (length)
                {
                    case <= 2:
                        tempValue = Math.Abs(dVal % 1) < EPS
                            ? dVal.ToString("0", CultureInfo.InvariantCulture)
                            : FormatNumber(dVal, forceFloorKMBT, allowTrailingZeros);
                        break;
                    case 3:
                        tempValue = iPart.ToString(CultureInfo.InvariantCulture);
                        break;
                    case 4 or 5: // 1,000 - 99,999 => Commas or "k"
                    {
                        if (!forceFloorKMBT && iPart % 1000 == 0)
                        {
                            forceFloorKMBT = true;
                        }

                        tempValue = forceComma
                            ? AddCommasToNumber((int)Math.Min(int.MaxValue, iPart),
                                allowTrailingZeros ? 2 : 0)
                            : AddKMBTToNumberOLD(iPart, kmbtFontSize, forceFloorKMBT, allowTrailingZeros);
                        break;
                    }
                    default:
                        tempValue = AddKMBTToNumberOLD(iPart, kmbtFontSize, forceFloorKMBT, allowTrailingZeros);
                        break;
                }

                return (isNegative ? "-" : "") + tempValue;
            }
            catch
            {
                return value.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Units by magnitude: K from 1,000, M from 1e6, B from 1e9 and T from 1e12, each rolling
        /// into the next when the rounded value hits 1000 (999,999 gives "1M"); T never rolls. A
        /// non-zero kmbtFontSize inserts an unclosed &lt;size=...&gt; tag before the suffix.
        /// </summary>
        private static string AddKMBTToNumberOLD(long value, float kmbtFontSize, bool forceFloor,
            bool allowTrailingZeros)
        {
            long abs = Math.Abs(value);
            string sizeTag = kmbtFontSize != 0 ? $"<size={kmbtFontSize}>" : string.Empty;

            string suffix;
            double scale;

            if (abs >= 1_000_000_000_000)
            {
                suffix = "T";
                scale = 1e12;
            }
            else if (abs >= 1_000_000_000)
            {
                suffix = "B";
                scale = 1e9;
            }
            else if (abs >= 1_000_000)
            {
                suffix = "M";
                scale = 1e6;
            }
            else if (abs >= 1_000)
            {
                suffix = "K";
                scale = 1e3;
            }
            else
            {
                return FormatNumber(abs, forceFloor, allowTrailingZeros);
            }

            double raw = (double)abs / scale;
            double checkVal = forceFloor ? Floor2(raw) : Round2(raw);

            // Fix rollover
            if (suffix == "K" && Math.Abs(checkVal - 1000.0) < EPS)
            {
                suffix = "M";
                raw = 1.0;
            }
            else if (suffix == "M" && Math.Abs(checkVal - 1000.0) < EPS)
            {
                suffix = "B";
                raw = 1.0;
            }
            else if (suffix == "B" && Math.Abs(checkVal - 1000.0) < EPS)
            {
                suffix = "T";
                raw = 1.0;
            }

            string formatted = FormatNumber(raw, forceFloor, allowTrailingZeros);
            return formatted + sizeTag + suffix;
        }

        /// <summary>
        /// Converts numbers >= 1,000 to a "KMBT" format with 2 decimal places.
        /// </summary>
        private static string ConvertNumberToCommasKMBT(double value,
            bool forceRound = false,
            bool allowTrailingZeros = true,
            bool forceFloorKMBT = false,
            int decimalPlaces = 2)
        {
            // Below 100 this behaves like the small-number branch of the MBT converter, three
            // digits print the integer part, and from 1,000 upward the value gets K/M/B/T via
            // AddKMBTToNumber.
            try
            {
                if (!IsNumber(value))
                    return value.ToString(CultureInfo.InvariantCulture);

                double dVal = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                bool isNegative = dVal < 0;
                if (isNegative)
                    dVal = -dVal;

                if (forceRound)
                    dVal = Math.Floor(dVal);

                // Remove small decimal
                if (dVal % 1 == 0)
                {
                    dVal = Math.Round(dVal);
                }

                long iPart = (long)Math.Floor(dVal);
                int length = iPart.ToString(CultureInfo.InvariantCulture).Length;

                string tempValue;

                switch (length)
                {
                    case <= 2:
                        // < 100
                        tempValue = dVal % 1 == 0
                            ? $"{dVal}"
                            : allowTrailingZeros
                                ? dVal.ToString($"N{decimalPlaces}")
                                : $"{float.Parse(value.ToString($"N{decimalPlaces}"))}";
                        break;
                    case 3:
                        tempValue = $"{iPart}";
                        break;
                    default:
                        // >= 1,000
                        tempValue = AddKMBTToNumber(iPart, forceFloorKMBT);
                        break;
                }

                // Avoid repeated negative sign
                tempValue = tempValue.TrimStart('-');
                return (isNegative ? "-" : "") + tempValue;
            }
            catch
            {
                return value.ToString(CultureInfo.InvariantCulture);
            }
        }


        /// <summary>
        /// With forceFloor, 1,234,567 becomes M with 1.234567 floored to 1.23, giving "1.23M".
        /// 999,500 gives 999.5 and stays "999.5K", because only a two-decimal result of exactly
        /// 1000 rolls over.
        /// </summary>
        private static string AddKMBTToNumber(long value, bool forceFloor = false)
        {
            long abs = Math.Abs(value);

            string suffix;
            double scale;

            if (abs >= 1_000_000_000_000)
            {
                suffix = "T"; // Trillion
                scale = 1e12;
            }
            else if (abs >= 1_000_000_000)
            {
                suffix = "B"; // Billion
                scale = 1e9;
            }
            else if (abs >= 1_000_000)
            {
                suffix = "M"; // Million
                scale = 1e6;
            }
            else if (abs >= 1_000)
            {
                suffix = "K"; // Thousand
                scale = 1e3;
            }
            else
            {
                // No suffix (below 1K)
                return FormatNumber(value, forceFloor, false);
            }

            double raw = (double)abs / scale;
            double checkVal = forceFloor ? Floor2(raw) : Round2(raw);

            // Handle rollover for K/M/B/T
            if (suffix == "K" && Math.Abs(checkVal - 1000.0) < EPS)
            {
                suffix = "M";
                raw = 1.0;
            }
            else if (suffix == "M" && Math.Abs(checkVal - 1000.0) < EPS)
            {
                suffix = "B";
                raw = 1.0;
            }
            else if (suffix == "B" && Math.Abs(checkVal - 1000.0) < EPS)
            {
                suffix = "T";
                raw = 1.0;
            }

            string formatted = FormatNumber(raw, forceFloor, false);
            return formatted + suffix;
        }


        // -----------------------------------
        // New: Single method to handle everything
        // -----------------------------------

        /// <summary>
        /// Central method for formatting 'value' according to the requested 'currency'.
        /// </summary>
        public static string FormatWithTaxonomy(
            CURRENCY currency,
            double value,
            bool showInBB = false,
            bool showSpaceBeforeBB = false,
            double bigBlind = 1,
            string preFix = "",
            string bbFontSize = "",
            bool forceBB = false)
        {
            // Handle BB suffix
            var spaceBeforeBB = showSpaceBeforeBB ? " " : string.Empty;

            // bbFontSize wraps only the BB text in a closed size tag; the optional space sits
            // outside it.
            string suffix = string.IsNullOrEmpty(bbFontSize)
                ? $"{spaceBeforeBB}BB"
                : $"{spaceBeforeBB}<size={bbFontSize}>BB</size>";

            // If value == 0 short-circuit
            if (value == 0)
                return showInBB ? $"0{suffix}" : "0";

            // If showInBB, compute "BB"
            if (showInBB || forceBB)
            {
                // Zero was handled just before this point, where only showInBB (not forceBB) adds
                // the suffix. A non-positive bigBlind yields "0" plus the suffix instead of
                // dividing.
                if (bigBlind > 0)
                {
                    if (currency == CURRENCY.INTERNATIONAL ||
                        currency == CURRENCY.INTERNATIONAL_SHORT ||
                        currency == CURRENCY.INTERNATIONAL_FULL ||
                        currency == CURRENCY.INTERNATIONAL_FULL_DECIMAL)
                    {
                        // International styles divide by the big blind and group with up to two
                        // decimals: 2500 with bigBlind 100 gives "25BB".
                        double bbValue = value / bigBlind;
                        return AddCommasToNumberInternational(bbValue) + suffix;
                    }

                    // Other styles go through the KLC converter with grouping and no trailing
                    // decimals. Blind counts of 4–5 digits show commas, while six or more get a
                    // K/L/Cr suffix preceded by a <size=1> tag.
                    return (value / bigBlind).ConvertNumberToCommasKLC(forceComma: true, allowTrailingZeros: false,
                        klcFontSize: 1f) + suffix;
                }

                return "0" + suffix;
            }

            string finalResult;

            // Only results from this switch receive preFix; zero and BB results return without it.
            switch (currency)
            {
                // 1) GAME_STACK -> (x).ConvertNumberToCommasKLC(forceComma: true, allowTrailingZeros: false)
                case CURRENCY.GAME_STACK:
                    // 4–5 digits are grouped with no decimals (12345.6 gives "12,345"); 1234567.8
                    // has 7 digits and gives "12.35L" with rounding and trimmed zeros.
                    finalResult = value.ConvertNumberToCommasKLC(forceComma: true, allowTrailingZeros: false);
                    break;

                // 2) WALLET_BALANCE -> (x).ConvertNumberToCommasKLC(forceKLC: true)
                case CURRENCY.WALLET_BALANCE:
                    // Uses the defaults, so 4–5 digit values become K with two decimals, e.g.
                    // 12,300 gives "12.30K", while exact thousands such as 5,000 print "5K".
                    finalResult = value.ConvertNumberToCommasKLC(forceKLC: true);
                    break;

                // 3) WALLET_BALANCE_FULL -> Conversions.AddCommasToNumber(x, decimalPlaces: 2)
                case CURRENCY.WALLET_BALANCE_FULL:
                    // Full value with the grouping of AddCommasToNumber and two decimals:
                    // 1234567.5 gives "12,34,567.50".
                    finalResult = AddCommasToNumber(value, decimalPlaces: 2);
                    break;

                // 4) COMMS -> Math.Ceiling(x).ConvertNumberToCommasKLC(forceKLC: true, forceRound: true)
                case CURRENCY.COMMS:
                    // Rounds up first, so 12.1 becomes 13; forceRound then has no fraction left to
                    // floor.
                    finalResult = Math.Ceiling(value)
                        .ConvertNumberToCommasKLC(forceKLC: true, forceRound: true);
                    break;

                // 5) INTERNATIONAL -> ConvertNumberToCommasMBT(x, allowTrailingZeros: false, forceFloorMBT: true)
                case CURRENCY.INTERNATIONAL:
                    // Below 1,000 the fraction is kept; 1,000–999,999 get invariant grouping; from
                    // a million the value gets floored M/B/T, e.g. 2,345,678 gives "2.34M".
                    finalResult = ConvertNumberToCommasMBT(value, allowTrailingZeros: false, forceFloorMBT: true);
                    break;

                case CURRENCY.INTERNATIONAL_SHORT:
                    // Floored K/M/B/T from 1,000, e.g. 2,345 gives "2.34K".
                    finalResult = ConvertNumberToCommasKMBT(value, allowTrailingZeros: false, forceFloorKMBT: true);
                    break;

                case CURRENCY.INTERNATIONAL_FULL:
                    // Values above 100 are rounded to whole numbers; values up to 100 keep up to
                    // two decimals, e.g. 42.567 gives "42.57".
                    finalResult = AddCommasToNumberInternational(value, value > 100 ? 0 : 2);
                    break;
                case CURRENCY.INTERNATIONAL_FULL_DECIMAL:
                    finalResult = AddCommasToNumberInternational(value);
                    break;

                // Fallback
                default:
                    // Any CURRENCY value not listed falls back to plain invariant text.
                    finalResult = value.ToString(CultureInfo.InvariantCulture);
                    break;
            }

            // Prepend the prefix
            return preFix + finalResult;
        }
    }
}
