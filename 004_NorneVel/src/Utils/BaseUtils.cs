/*
 * Extension helpers for string checks, JSON conversion through Newtonsoft.Json and case
 * conversion, plus platform and address lookups. SafeConvertToClassType is the only helper that
 * catches failures, logging them through SeldeFen.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace NorneVel.Utils
{
    public static class BaseUtils
    {
        public static bool IsStringNotNullOrEmpty(this string data)
        {
            // Returns false for null, "" and whitespace-only text such as "  ". As an extension
            // method it can be called on a null string.
            return (!string.IsNullOrEmpty(data) && !string.IsNullOrWhiteSpace(data));
        }

        public static string ConvertToString<T>(this T data)
        {
            return JsonConvert.SerializeObject(data);
        }

        public static T ConvertToClassType<T>(this string data)
        {
            return JsonConvert.DeserializeObject<T>(data);
        }

        /// <summary>
        /// On a parse failure the exception is logged with sendTrace set and default(T) is
        /// returned, so for reference types a failure looks the same as JSON "null".
        /// </summary>
        public static T SafeConvertToClassType<T>(this string data)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(data);
            }
            catch (Exception exception)
            {
                SeldeFen.Instance.ErrorWithFunctionName(exception, true);
            }

            return default(T);
        }

        /// <summary>
        /// Maps macOS to 22 and Windows to 23. Any other platform, or an exception during the
        /// check, gives 21.
        /// </summary>
        public static int GetAppType()
        {
            try
            {
                if (RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
                {
                    return 22;
                }
                else if (RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                {
                    return 23;
                }
                else
                {
                    return 21;
                }
            }
            catch (Exception)
            {
            }

            return 21;
        }

        public static string ConvertToUnderscoreCase(this string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }

            // Inserts an underscore between each lowercase letter and a following capital, then
            // lowercases. "tableIdValue" becomes "table_id_value", but "HTTPServer" has no such
            // pair and becomes "httpserver".
            return Regex.Replace(str, "([a-z])([A-Z])", "$1_$2").ToLower();
        }

        /// <summary>
        /// Resolves the external TCP address clients should connect to.
        ///
        /// Expected formats:
        ///   "ws.host:8011"                   -> returned as-is
        ///   "wss.host:8021"                  -> returned as-is
        ///   "wss.tls.host:8021;ws.host:8011" -> "ws.host:8011" (last entry, the TCP listener)
        /// </summary>
        public static string GetTcpAddress(string combinedAddress)
        {
            // A string without ';' yields a single part and is returned whole. A trailing ';'
            // leaves an empty last part, so "a;b;" returns "".
            string[] parts = combinedAddress.Split(";");
            return parts[parts.Length - 1];
        }
    }
}
