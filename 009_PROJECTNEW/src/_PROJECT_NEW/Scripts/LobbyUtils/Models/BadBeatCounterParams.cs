/*
 * Holds a user id and an optional hand count for a bad beat counter request.
 */
using System.Runtime.InteropServices;

namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class BadBeatCounterParams : BaseParams
    {
        public int HandCount { get; set; }
        public string UserId { get; set; }

        /// <summary>
        /// Because Optional has no default value, a caller that omits handCount passes
        /// default(int), so HandCount becomes 0.
        /// </summary>
        public BadBeatCounterParams(string userId, [Optional] int handCount)
        {
            HandCount = handCount;
            UserId = userId;
        }
    }
}
