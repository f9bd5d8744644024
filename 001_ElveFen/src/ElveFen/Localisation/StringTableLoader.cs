using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ElveFen.Localisation
{
    /// <summary>
    /// Per-language string file: a tree of objects whose leaf values flatten
    /// to dotted "category.button" keys.
    /// </summary>
    public static class StringTableLoader
    {
        /// <summary>
        /// Pure parse of a string file into values; the caller commits them, so
        /// a failing parse leaves the old table untouched. Keys whose enum name
        /// is not in the table's key order are skipped. The returned values are
        /// positional with the table's key order, so the switcher hands them
        /// straight to StringTable.Commit.
        /// </summary>
        public static bool TryLoad(string json, StringTable table, out string[] values, out string error)
        {
            values = null;
            error = null;

            try
            {
                var token = LocalisationJson.Parse(json);
                if (!(token is JObject))
                {
                    error = "Language JSON root must be an object";
                    return false;
                }

                var flat = new Dictionary<string, string>();
                LocalisationJson.Flatten(token, flat);

                // Positional by key index; keys the file lacks stay null and fall back to English
                // in Get.
                var parsedValues = new string[table.KeyCount];
                foreach (var kv in flat)
                {
                    var name = LocalisationJson.ToEnumName(kv.Key);
                    if (table.TryGetIndex(name, out var index))
                    {
                        parsedValues[index] = kv.Value;
                    }
                }

                values = parsedValues;
                return true;
            }
            catch (Exception e)
            {
                // Parse failures, including a null json, come back as an error instead of throwing
                // to the switcher.
                error = e.Message;
                return false;
            }
        }
    }
}
