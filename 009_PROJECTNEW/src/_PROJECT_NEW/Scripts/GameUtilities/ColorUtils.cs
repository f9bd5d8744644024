/*
 * Extension helpers for validating and parsing HTML-style colour strings.
 */
using System;
using _PROJECT_NEW.Scripts.Constants;
using UnityEngine;

namespace _PROJECT_NEW.Scripts.GameUtilities
{
    public static class ColorUtils
    {
        public static bool IsValidColor(this string color)
        {
            // Accepts only seven-character strings such as "#1A2B3C", so "#FFF" or "red" return
            // false even though they parse.
            return !string.IsNullOrEmpty(color) && color.Length == 7 && ColorUtility.TryParseHtmlString(color, out _);
        }

        /// <summary>
        /// Tries the colour, then the fallback, then uses Color.black. For example, "zz" with
        /// fallback "#FF0000" gives red.
        /// </summary>
        public static Color ParseColor(this string color, string fallbackColor = null) =>
            ColorUtility.TryParseHtmlString(color, out var parsedColor)
                ? parsedColor
                : ColorUtility.TryParseHtmlString(fallbackColor, out parsedColor)
                    ? parsedColor
                    : Color.black;

        public static bool IsDefaultColor(this string color) =>
            Array.IndexOf(ColorConstants.NOTE_COLORS_DEFAULT, color) >= 0;
    }
}
