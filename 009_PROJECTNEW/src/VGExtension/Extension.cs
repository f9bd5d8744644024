/*
 * Static extension helpers used across the UI code: text formatting and tag stripping,
 * RectTransform edits that keep an element where it is on screen, layout rebuilds, Unity-aware
 * null checks, WebP and texture to Sprite conversion, amount formatting and localization lookups
 * passed on to other modules, and decimal or string truncation. The helpers are independent of one
 * another except the double-click guard, where DisableDoubleClick, the cooldown task and
 * CancelButtonCooldown share one static dictionary of pending cooldowns keyed by button. That
 * dictionary lives for the whole process, so entries are removed when a cooldown completes or is
 * cancelled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using Assets._PROJECT_NEW.Scripts.UnityUtils;
using _PROJECT_NEW.Scripts.UnityUtils;
using CoroutineUtil;
using SyteNia;
using Sentry;
using Sirenix.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using WebP;
using Coroutine = UnityEngine.Coroutine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Path = System.IO.Path;
using UnityEngine.EventSystems;

using System.Threading.Tasks;             // For Task and Task.Delay

namespace VGExtension
{
    public static class Extension
    {
        /// <summary>
        /// string.Format with the string as the format: "{0}%".Fmt(5) gives "5%".
        /// </summary>
        public static string Fmt(this string format, params object[] args)
        {
            // Throws FormatException when the format refers to more arguments than given, such as
            // "{1}" with one argument.
            return string.Format(format, args);
        }

        // removes <color> type blocks in string.
        // returns the original string if no block is present.
        public static string RemoveRichText(this string input)
        {
            if (string.IsNullOrEmpty(input))
                return input;

            // The lazy match removes each tag on its own, so "<b>Hi</b>" becomes "Hi"; any text
            // between angle brackets goes, tag or not, and a tag spanning a line break stays
            // because . does not match newlines.
            string pattern = @"<.*?>";
            return Regex.Replace(input, pattern, string.Empty);
        }

        /// <summary>
        /// Decimal division gives the smallest scale that holds the exact result, so dividing by
        /// this 1 drops trailing zeros without changing the value: 2.5000m becomes 2.5m.
        /// </summary>
        public static decimal Normalize(this decimal value)
        {
            return value / 1.0000000000000000000000000000m;
        }

        /// <summary>
        /// Moves the pivot without moving the rect on screen by shifting the position back by the
        /// pivot change times the size; size 100 x 50 going from pivot (0.5, 0.5) to (0, 0) lowers
        /// localPosition by (50, 25), the old bottom-left corner.
        /// </summary>
        public static void SetPivot(this RectTransform rectTransform, Vector2 pivot)
        {
            if (rectTransform == null) return;

            var size        = rectTransform.rect.size;
            var deltaPivot  = rectTransform.pivot - pivot;
            Vector3 deltaPosition = new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y);
            rectTransform.pivot         =   pivot;
            rectTransform.localPosition -=  deltaPosition;
        }

        /// <summary>
        /// Keeps the lower-left corner in place by moving offsetMin by the anchor change times the
        /// parent's size; the parent must be a RectTransform or the cast throws. Parent 200 wide,
        /// anchorMin.x from 0 to 0.5: offsetMin.x drops by 100.
        /// </summary>
        public static void SetAnchorMin(this RectTransform rectTransform, Vector2 min)
        {
            if (rectTransform == null) return;

            var size        = ((RectTransform)rectTransform.parent).rect.size;
            var deltaPivot  = rectTransform.anchorMin - min;
            Vector3 deltaPosition = new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y);
            rectTransform.anchorMin = min;
            rectTransform.offsetMin += (Vector2)deltaPosition;
        }

        /// <summary>
        /// Same as SetAnchorMin for the upper-right corner, through offsetMax.
        /// </summary>
        public static void SetAnchorMax(this RectTransform rectTransform, Vector2 max)
        {
            if (rectTransform == null) return;

            var size        = ((RectTransform)rectTransform.parent).rect.size;
            var deltaPivot  = rectTransform.anchorMax - max;
            Vector3 deltaPosition = new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y);
            rectTransform.anchorMax = max;
            rectTransform.offsetMax += (Vector2)deltaPosition;
        }

        /// <summary>
        /// Rebuilds the layout at once in this frame, so sizes read right after reflect it.
        /// </summary>
        public static void Rebuild(this RectTransform rectTransform)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
            
        }
        
        public static void RebuildInNextFrame(this RectTransform rectTransform)
        {
            CoroutineHandler.RunCoroutine(RebuildInNextFrameCor(rectTransform));
        }

        private static IEnumerator RebuildInNextFrameCor(RectTransform rectTransform)
        {
            // Yielding a plain value such as 1 waits one frame, like yield return null.
            yield return 1;
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
        }

        /// <summary>
        /// as gives null for a Transform that is not a RectTransform instead of throwing.
        /// </summary>
        public static RectTransform AsRectTransform(this Transform myTransform)
        {
            return myTransform as RectTransform;
        }
        
        /// <summary>
        /// Gives null for any TMP_Text that is not a TextMeshProUGUI.
        /// </summary>
        public static TextMeshProUGUI AsTextMeshMainTextComp(this TMP_Text text)
        {
            return text as TextMeshProUGUI;
        }
        
        public static Vector2 GetPositionRelativeToGivenReference(this RectTransform uiElement, Transform referenceElement)
        {
            Vector3 worldPos = uiElement.position;

            // The world point is taken into the reference's local space, including its scale and
            // rotation, and z is dropped by the conversion to Vector2.
            return referenceElement.InverseTransformPoint(worldPos);
        }
        
        /// <summary>
        /// Destroyed Unity objects equal null only through UnityEngine.Object's == operator, which
        /// a plain null check on a generic T would not use; a real null fails the type pattern and
        /// is caught by the second branch.
        /// </summary>
        public static bool IsNull<T>(this T obj, 
            string logMessage = null, 
            [CallerMemberName] string caller = null, 
            [CallerFilePath] string file = null, 
            [CallerLineNumber] int line = 0)
        {
            if (obj is UnityEngine.Object unityObject)
            {
                if (unityObject == null)
                {
                    return true;
                }
            }
            else if (obj == null)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Same check as IsNull, but a null also logs a message naming the caller's file, member
        /// and line and reports it to Sentry at Error level; it returns true and does not throw.
        /// </summary>
        public static bool NullSendException<T>(this T obj, 
            string logMessage = null, 
            [CallerMemberName] string caller = null, 
            [CallerFilePath] string file = null, 
            [CallerLineNumber] int line = 0)
        {
            if (obj is UnityEngine.Object unityObject)
            {
                if (unityObject == null)
                {
                    // Example: "[NULL_CHECK] The object of type Image is null! (Script: Hud.cs,
                    // Method: Awake, Line: 40)"; the type is T as written at the call, not the
                    // runtime type.
                    logMessage ??= "[NULL_CHECK] The object of type " + typeof(T).Name + " is null!";
                    var msg = $"{logMessage} (Script: {Path.GetFileName(file)}, Method: {caller}, Line: {line})";
                    Debug.Log(msg);
                    
                    GameUtils.SendCaptureMessage(msg, SentryLevel.Error);
                    return true;
                }
            }
            else if (obj == null)
            {
                logMessage ??= "[NULL_CHECK] The object of type " + typeof(T).Name + " is null!";
                var msg = $"{logMessage} (Script: {Path.GetFileName(file)}, Method: {caller}, Line: {line})";
                UnityLogger.Instance.Log(msg);
                
                GameUtils.SendCaptureMessage(msg, SentryLevel.Error);
                return true;
            }

            return false;
        }

        public static Sprite DecodeForWebP(this byte[] dataBytes)
        {
            
            var texture2D = Texture2DExt.CreateTexture2DFromWebP(dataBytes, true, false, out Error error);

            // Any decode error gives null, so callers must check the sprite.
            if (error != Error.Success) return null;
            
            return CreateSpriteFromTexture(texture2D);
        }

        /// <summary>
        /// The cast to Texture2D throws for other texture kinds; the sprite covers the whole
        /// texture with a centred pivot.
        /// </summary>
        public static Sprite CreateSpriteFromTexture(this Texture texture)
        {
            return Sprite.Create(
                (Texture2D)texture, 
                new Rect(0, 0, texture.width,texture.height),
                new Vector2(0.5f, 0.5f));
        }
        
        /// <summary>
        /// Pending cooldown per button; DisableDoubleClick adds or replaces the entry, and
        /// completion or CancelButtonCooldown removes it.
        /// </summary>
        private static readonly Dictionary<UnityEngine.UI.Button, CancellationTokenSource> buttonCooldownTokens = new Dictionary<UnityEngine.UI.Button, CancellationTokenSource>();

        /// <summary>
        /// Disables user interaction on the button and re-enables it after a cooldown.
        /// Modern async/await implementation.
        /// </summary>
        public static void DisableDoubleClick(this UnityEngine.UI.Button button)
        {
            // Cancel any existing cooldown for this button to avoid overlapping tasks.
            if (buttonCooldownTokens.TryGetValue(button, out CancellationTokenSource existingCts))
            {
                // Cancelling makes the earlier Task.Delay throw, so the old cooldown never
                // re-enables the button and the 0.7 second wait starts over.
                existingCts.Cancel();
                buttonCooldownTokens.Remove(button);
            }

            button.interactable = false;

            CancellationTokenSource cts = new CancellationTokenSource();
            buttonCooldownTokens[button] = cts;

            // Launch the cooldown task asynchronously.
            StartFirstClickCooldown(button, 0.7f, cts.Token);
        }

        /// <summary>
        /// Waits for the cooldown period, then re-enables the button if the task is not cancelled.
        /// </summary>
        private static async void StartFirstClickCooldown(UnityEngine.UI.Button button, float clickCooldown, CancellationToken token)
        {
            // Awaiting Task.Delay from Unity's main thread resumes on the main thread, where
            // setting interactable is allowed.
            try
            {
                // Wait for the specified cooldown time (converted from seconds to milliseconds).
                await Task.Delay((int)(clickCooldown * 1000), token);

                // A cancel can arrive after the delay finished but before this runs; checking here
                // keeps a newer cooldown's entry from being removed.
                if (!token.IsCancellationRequested)
                {
                    button.interactable = true;
                    buttonCooldownTokens.Remove(button);
                }
            }
            catch (TaskCanceledException)
            {
                // Optional log for debugging purposes.
                UnityLogger.Instance.Log("Cooldown cancelled for button: " + button.name);
            }
        }

        /// <summary>
        /// Cancels any pending cooldown for the given button and resets its state.
        /// </summary>
        public static void CancelButtonCooldown(UnityEngine.UI.Button button)
        {
            // Does nothing when no cooldown is pending, leaving the button's interactable state as
            // it is.
            if (buttonCooldownTokens.TryGetValue(button, out CancellationTokenSource existingCts))
            {
                existingCts.Cancel();
                buttonCooldownTokens.Remove(button);
                button.interactable = true;
            }
        }

        /// <summary>
        /// Parses a bool flag that may arrive either as a bool or as a string payload
        /// (for example "true"); anything else yields false.
        /// </summary>
        public static bool ParseBool(object value)
        {
            if (value == null)
            {
                return false;
            }

            if (value is bool boolValue)
            {
                return boolValue;
            }

            // bool.TryParse ignores case and surrounding spaces, so " TRUE " gives true, while "1"
            // or the number 1 gives false.
            if (bool.TryParse(value.ToString(), out bool parsedValue))
            {
                return parsedValue;
            }

            return false;
        }
        
        #region Taxonomy
        public static string Taxonomy(this double amount, 
            Conversions.CURRENCY currencyFormat         = Conversions.CURRENCY.INTERNATIONAL, 
            bool shouldConvertInBB                      = true, 
            bool showSpaceBeforeBB                      = false, 
            string bbDisplayScale                       = "DEFAULT", 
            bool showPrefix                             = true,
            bool forceBB                                = false)
        {
            // The four overloads differ only in the receiver type and pass every argument
            // unchanged to TableDataManager.GetInTaxonomy.
            return TableDataManager.GetInTaxonomy(amount, currencyFormat, shouldConvertInBB, showSpaceBeforeBB, bbDisplayScale, showPrefix, forceBB);
        }
        
        public static string Taxonomy(this float amount, 
            Conversions.CURRENCY currencyFormat         = Conversions.CURRENCY.INTERNATIONAL, 
            bool shouldConvertInBB                      = true, 
            bool showSpaceBeforeBB                      = false, 
            string bbDisplayScale                       = "DEFAULT", 
            bool showPrefix                             = true,
            bool forceBB                                = false)
        {
            return TableDataManager.GetInTaxonomy(amount, currencyFormat, shouldConvertInBB, showSpaceBeforeBB, bbDisplayScale, showPrefix, forceBB);
        }
        
        public static string Taxonomy(this int amount, 
            Conversions.CURRENCY currencyFormat         = Conversions.CURRENCY.INTERNATIONAL, 
            bool shouldConvertInBB                      = true, 
            bool showSpaceBeforeBB                      = false, 
            string bbDisplayScale                       = "DEFAULT", 
            bool showPrefix                             = true,
            bool forceBB                                = false)
        {
            return TableDataManager.GetInTaxonomy(amount, currencyFormat, shouldConvertInBB, showSpaceBeforeBB, bbDisplayScale, showPrefix, forceBB);
        }
        
        public static string Taxonomy(this long amount, 
            Conversions.CURRENCY currencyFormat         = Conversions.CURRENCY.INTERNATIONAL, 
            bool shouldConvertInBB                      = true, 
            bool showSpaceBeforeBB                      = false, 
            string bbDisplayScale                       = "DEFAULT", 
            bool showPrefix                             = true,
            bool forceBB                                = false)
        {
            return TableDataManager.GetInTaxonomy(amount, currencyFormat, shouldConvertInBB, showSpaceBeforeBB, bbDisplayScale, showPrefix, forceBB);
        }
        
        // Taxonomy with Prefix as False, to generate number without taxonomy
        public static string TaxonomyNoPrefix(this double amount, 
            Conversions.CURRENCY currencyFormat         = Conversions.CURRENCY.INTERNATIONAL, 
            bool shouldConvertInBB                      = true, 
            bool showSpaceBeforeBB                      = false, 
            string bbDisplayScale                       = "DEFAULT",
            bool forceBB                                = false)
        {
            return TableDataManager.GetInTaxonomy(amount, currencyFormat, shouldConvertInBB, showSpaceBeforeBB, bbDisplayScale, false, forceBB );
        }
        
        public static string TaxonomyNoPrefix(this float amount, 
            Conversions.CURRENCY currencyFormat         = Conversions.CURRENCY.INTERNATIONAL, 
            bool shouldConvertInBB                      = true, 
            bool showSpaceBeforeBB                      = false, 
            string bbDisplayScale                       = "DEFAULT",
            bool forceBB                                = false)
        {
            return TableDataManager.GetInTaxonomy(amount, currencyFormat, shouldConvertInBB, showSpaceBeforeBB, bbDisplayScale, false, forceBB );
        }
        
        public static string TaxonomyNoPrefix(this int amount, 
            Conversions.CURRENCY currencyFormat         = Conversions.CURRENCY.INTERNATIONAL, 
            bool shouldConvertInBB                      = true, 
            bool showSpaceBeforeBB                      = false, 
            string bbDisplayScale                       = "DEFAULT",
            bool forceBB                                = false)
        {
            return TableDataManager.GetInTaxonomy(amount, currencyFormat, shouldConvertInBB, showSpaceBeforeBB, bbDisplayScale, false, forceBB );
        }
        
        public static string TaxonomyNoPrefix(this long amount, 
            Conversions.CURRENCY currencyFormat         = Conversions.CURRENCY.INTERNATIONAL, 
            bool shouldConvertInBB                      = true, 
            bool showSpaceBeforeBB                      = false, 
            string bbDisplayScale                       = "DEFAULT",
            bool forceBB                                = false)
        {
            return TableDataManager.GetInTaxonomy(amount, currencyFormat, shouldConvertInBB, showSpaceBeforeBB, bbDisplayScale, false, forceBB );
        }
        #endregion
        
        #region Localization
        public static AppStringKey GetInAppStaticFormat(this string value, AppStringKey fallBackKey)
        {
            // A null from GetAppStaticKey is looked up as an empty string; when the lookup fails
            // fallBackKey is returned as given.
            if (SyteNia.LanguageModule.TryGetAppStringKey(value.GetAppStaticKey() ?? "", out var result))
            {
                return result;
            }
            else
            {
                return fallBackKey;
            }
        }
        
        public static AppStringKey GetInAppStaticFormat(this string value, string fallBackKey, string keySuffix = "")
        {
            if (SyteNia.LanguageModule.TryGetAppStringKey(value.GetAppStaticKey() ?? "", out var result))
            {
                return result;
            }
            else
            {
                // The fallback key is fallBackKey + keySuffix, so "Label" with "_Short" looks up
                // "Label_Short"; this lookup's result flag is not checked, so on failure the
                // caller gets whatever the lookup left in fbKey.
                SyteNia.LanguageModule.TryGetAppStringKey((fallBackKey+keySuffix).GetAppStaticKey() ?? "", out var fbKey);

                return fbKey;
            }
        }
        #endregion

        public static AppVarient GetAppVarient()
        {
            // An enum cast, so a value that names no AppVarient member passes through as a number.
            return (AppVarient)BuildConfigInitializer.CurrentBuildConfig.varient;
        }
        
        public static bool IsElveFen()
        {
            return GetAppVarient() == AppVarient.CP;
        }

        public static string ClampDecimalPlaces(this string str, int decimalPlaces)
        {
            // Cuts digits after the first '.' without rounding: "3.14159" with 2 gives endIndex 4
            // and "3.14", with 0 it gives "3.", and strings with no '.' or few enough digits come
            // back unchanged.
            int dotIndex = str.IndexOf('.');
            
            if (dotIndex < 0)
            {
                return str;
            }

            int endIndex = dotIndex + decimalPlaces + 1;
            if (str.Length <= endIndex)
            {
                return str;
            }

            return str.Substring(0, endIndex);
        }
        
        public static decimal Truncate(this decimal value, int decimalPlaces = 2)
        {
            // Math.Truncate rounds toward zero: 2.789m with 2 places becomes 278.9, then 278, then
            // 2.78, and -2.789m becomes -2.78.
            decimal scale = (decimal)Math.Pow(10, decimalPlaces);
            return Math.Truncate(value * scale) / scale;
        }
    }
}
