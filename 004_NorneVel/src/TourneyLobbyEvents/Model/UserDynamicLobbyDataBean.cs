/*
 * Carries a user's live lobby standing: rank, remaining and total player counts, paid places,
 * burst-out and bubble-protection flags, and a nullable bounty amount and count.
 */
using NorneVel.TableEvents.Model;

namespace NorneVel.TourneyLobbyEvents.Model
{
    public class UserDynamicLobbyDataBean : BaseBean
    {
        public int myRank { get; set; }
        public int remainingPlayerCount { get; set; }
        public int totalPlayerCount { get; set; }
        public int paidPlaces { get; set; }
        public bool isUserBurstout { get; set; }
        public string playerName { get; set; }
        public double? bountyAmount { get; set; }
        public long? bountyCount { get; set; }
        public bool isBubbleProtectionEligible { get; set; }
    }
}
