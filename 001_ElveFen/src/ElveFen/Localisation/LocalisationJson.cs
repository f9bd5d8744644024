/*
 * Turns strings-file JSON into a flat map of dotted keys to text and maps dotted keys to
 * enum-style names. Parse reads any JSON token. Flatten walks nested objects, joining property
 * names with dots, and keeps only scalar leaves.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElveFen.Localisation
{
    /// <summary>
    /// JSON helpers for strings files: parsing without date conversion,
    /// flattening to dotted keys and mapping dotted keys to enum names.
    /// </summary>
    public static class LocalisationJson
    {
        public static JToken Parse(string json)
        {
            using (var reader = new JsonTextReader(new System.IO.StringReader(json)))
            {
                // Keeps date-like strings as their raw text instead of turning them into DateTime
                // values.
                reader.DateParseHandling = DateParseHandling.None;
                return JToken.Load(reader);
            }
        }

        public static void Flatten(JToken root, IDictionary<string, string> into)
        {
            FlattenToken(root, null, into);
        }

        /// <summary>
        /// "category.button" becomes "Category_Button"; null when a segment is empty.
        /// </summary>
        public static string ToEnumName(string dottedKey)
        {
            var segments = dottedKey.Split('.');
            for (var i = 0; i < segments.Length; i++)
            {
                if (segments[i].Length == 0)
                {
                    return null;
                }

                // Only the first character of each segment is uppercased. For example,
                // "ui.okButton" becomes "Ui_OkButton".
                segments[i] = char.ToUpperInvariant(segments[i][0]) + segments[i].Substring(1);
            }

            return string.Join("_", segments);
        }

        private static void FlattenToken(JToken token, string prefix, IDictionary<string, string> into)
        {
            if (token is JObject obj)
            {
                foreach (var property in obj.Properties())
                {
                    // {"a":{"b":"x"}} yields "a.b" = "x". Arrays and a scalar root add nothing,
                    // and a repeated path keeps the last value.
                    FlattenToken(property.Value, prefix == null ? property.Name : prefix + "." + property.Name, into);
                }
            }
            else if (token is JValue value && prefix != null)
            {
                into[prefix] = value.ToString();
            }
        }
    }
}
