using System;
using System.Collections.Generic;

namespace ElveFen.Localisation
{
    /// <summary>
    /// Key order for the generated enum: an existing key keeps its slot, retired keys
    /// stay at their slots as stubs, and new keys go at the end.
    /// </summary>
    public static class LocalisationKeyOrder
    {
        /// <summary>
        /// Full key order of a regeneration, plus the retired names that still need a stub.
        /// </summary>
        public static (List<string> Order, List<string> Stubs) Compute(IReadOnlyList<string> existingNames,
            IReadOnlyList<string> jsonNames)
        {
            // Example: existing [A,B,C], json [C,A,D] gives order [A,B,C,D] and stubs [B].
            var order = new List<string>(existingNames.Count + jsonNames.Count);
            var stubs = new List<string>();
            var json = new HashSet<string>(jsonNames, StringComparer.Ordinal);
            var seen = new HashSet<string>(StringComparer.Ordinal);

            foreach (var name in existingNames)
            {
                // Duplicates in the existing list keep only their first slot.
                if (!seen.Add(name))
                {
                    continue;
                }

                order.Add(name);
                if (!json.Contains(name))
                {
                    stubs.Add(name);
                }
            }

            foreach (var name in jsonNames)
            {
                if (seen.Add(name))
                {
                    order.Add(name);
                }
            }

            return (order, stubs);
        }

        /// <summary>True when the values are exactly 0, 1, 2, ... in order (empty counts).</summary>
        public static bool IsContiguous(IReadOnlyList<int> sortedValues)
        {
            // Example: [0,1,2] is contiguous; [0,2] fails at index 1. Input must already be
            // sorted.
            for (var i = 0; i < sortedValues.Count; i++)
            {
                if (sortedValues[i] != i)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reports keys with an empty segment and distinct keys that map to the same enum name.
        /// </summary>
        public static List<string> Validate(IEnumerable<string> dottedKeys)
        {
            var errors = new List<string>();
            var seen = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (var dotted in dottedKeys)
            {
                // A null key is reported as an empty segment.
                var name = dotted == null ? null : LocalisationJson.ToEnumName(dotted);
                if (name == null)
                {
                    errors.Add("Empty segment in key '" + dotted + "'");
                    continue;
                }

                // The first key keeps the name; every later clash is reported against it.
                if (seen.TryGetValue(name, out var other))
                {
                    errors.Add("Keys '" + other + "' and '" + dotted + "' both map to enum name " + name);
                }
                else
                {
                    seen.Add(name, dotted);
                }
            }

            return errors;
        }
    }

    /// <summary>
    /// Staged override capture applies one complete set atomically and later definitions
    /// replace earlier ones wholesale.
    /// </summary>
    public sealed class OverrideSet
    {
        internal readonly string[] Values;

        internal OverrideSet(string[] values)
        {
            Values = values;
        }
    }
}
