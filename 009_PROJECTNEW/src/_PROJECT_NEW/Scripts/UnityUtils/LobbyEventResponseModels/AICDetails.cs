/*
 * Holds one user's AIC membership and power-up state; nullable bools keep an absent value distinct
 * from false, and both expiry times stay strings.
 */
using JetBrains.Annotations;

namespace _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels
{
    public class AICDetails
    {
        public long userId { get; set; }
        public string userName { get; set; }
        public bool? aicActiveMember { get; set; }
        [CanBeNull] public string aicExpiryDate { get; set; }
        public bool? powerUpActive { get; set; }
        public string powerUpExpiryTime { get; set; }
    }
}
