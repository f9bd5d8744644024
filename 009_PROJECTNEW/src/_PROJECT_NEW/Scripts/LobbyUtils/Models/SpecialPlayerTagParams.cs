/*
 * Wraps the seated users' ids into a single-entry dictionary under the key "seatedUser". A null
 * input becomes an empty array, so the value is never null.
 */
using System;
using System.Collections.Generic;

namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class SpecialPlayerTagParams
    {
        public const string SeatedUserKey = "seatedUser";
        private readonly string[] _seatedUser;

        public SpecialPlayerTagParams(string[] seatedUser)
        {
            // A non-null array is kept by reference, so changes the caller makes to it later show
            // up in ToDictionary.
            _seatedUser = seatedUser ?? Array.Empty<string>();
        }
        
        public Dictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>
            {
                { SeatedUserKey, _seatedUser }
            };
        }
    }
}
