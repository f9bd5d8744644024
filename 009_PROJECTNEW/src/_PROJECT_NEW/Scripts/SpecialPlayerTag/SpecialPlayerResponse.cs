/*
 * Holds special player tags keyed by user id, plus the JSON shapes they arrive in. Merge folds a
 * received dictionary into the store, and a later entry for the same id replaces the earlier one.
 * Lookups, live-status changes and removal all go through the same dictionary and treat a null or
 * empty id as absent. SpecialPlayerLiveStatus is a smaller message that only changes IsLive on a
 * tag already stored.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace _PROJECT_NEW.Scripts.SpecialPlayerTag
{
    public class SpecialPlayerTagResponse
    {
        private readonly Dictionary<string, SpecialPlayerTagUser> _tagsByUserId = new();

        public IEnumerable<SpecialPlayerTagUser> Tags => _tagsByUserId.Values;

        public int Count => _tagsByUserId.Count;

        public void Merge(Dictionary<string, SpecialPlayerTagUser> tagsByUserId)
        {
            if (tagsByUserId == null)
            {
                return;
            }

            foreach (KeyValuePair<string, SpecialPlayerTagUser> entry in tagsByUserId)
            {
                // Entries with an empty key or a null tag are dropped, so every stored tag has a
                // usable id.
                if (string.IsNullOrEmpty(entry.Key) || entry.Value == null)
                {
                    continue;
                }

                // The dictionary key wins over any uId in the payload, so GetTag(id).UserId always
                // equals id.
                entry.Value.UserId = entry.Key;
                _tagsByUserId[entry.Key] = entry.Value;
            }
        }

        public SpecialPlayerTagUser GetTag(string userId)
        {
            if (string.IsNullOrEmpty(userId))
            {
                return null;
            }

            return _tagsByUserId.TryGetValue(userId, out SpecialPlayerTagUser tag) ? tag : null;
        }

        public bool HasTag(string userId) => GetTag(userId) != null;

        /// <summary>
        /// Returns true only when a stored tag actually changed. It returns false for an unknown
        /// user, or when isLive already matches the stored value, and the manager uses that result
        /// to skip redundant redraws.
        /// </summary>
        public bool SetLiveStatus(string userId, bool isLive)
        {
            SpecialPlayerTagUser tag = GetTag(userId);

            if (tag == null || tag.IsLive == isLive)
            {
                return false;
            }

            tag.IsLive = isLive;
            return true;
        }

        public bool Remove(string userId)
        {
            // The empty check comes first because Dictionary.Remove throws on a null key.
            return !string.IsNullOrEmpty(userId) && _tagsByUserId.Remove(userId);
        }

        public void Clear()
        {
            _tagsByUserId.Clear();
        }
    }

    public class SpecialPlayerLiveStatus
    {
        [JsonProperty("userId")]
        public string UserId { get; set; }

        [JsonProperty("isLive")]
        public bool IsLive { get; set; }
    }

    public class SpecialPlayerTagUser
    {
        [JsonProperty("uId")]
        public string UserId { get; set; }

        [JsonProperty("bid")]
        public int BadgeId { get; set; }

        [JsonProperty("an")]
        public string ActualName { get; set; }

        [JsonProperty("pd")]
        public string PlayerDescription { get; set; }

        [JsonProperty("bname")]
        public string BadgeName { get; set; }

        [JsonProperty("badge_image")]
        public string BadgeImageURL { get; set; }

        [JsonProperty("cash_game_list")]
        public bool CashGameList { get; set; }

        [JsonProperty("tournament_micro_interaction")]
        public bool TournamentMicroInteraction { get; set; }

        // True while the player is in a live stream; false when the field is missing.
        [JsonProperty("isLive")]
        public bool IsLive { get; set; }

        [JsonProperty("lpl")]
        public string LivePlayerLink { get; set; }
    }
}
