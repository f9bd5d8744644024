/*
 * Turns any params object into a string-keyed dictionary by reflecting over its public properties
 * and recursing into any property that is itself a BaseParams.
 */
using System.Collections.Generic;
using NorneVel.Utils;

namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public abstract class BaseParams
    {
        public Dictionary<string, object> ToDictionary()
        {
            var dict = new Dictionary<string, object>();
            AddPropertiesToDictionary(this, dict);
            return dict;
        }

        /// <summary>
        /// Reads properties only, not fields. Each key is the property name passed through
        /// ConvertToUnderscoreCase.
        /// </summary>
        private void AddPropertiesToDictionary(object obj, Dictionary<string, object> dict)
        {
            var properties = obj.GetType().GetProperties();

            foreach (var prop in properties)
            {
                var propName = prop.Name.ConvertToUnderscoreCase();
                var propValue = prop.GetValue(obj);

                // A nested BaseParams becomes its own dictionary, while null values, arrays and
                // other objects are stored unchanged.
                if (propValue is BaseParams nestedParams)
                {
                    dict[propName] = nestedParams.ToDictionary();
                }
                else
                {
                    // Because this uses indexer assignment, two properties that convert to the
                    // same key do not throw; whichever is read later wins.
                    dict[propName] = propValue;
                }
            }
        }
    }
}
