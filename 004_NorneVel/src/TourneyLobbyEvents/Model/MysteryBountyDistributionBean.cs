/*
 * Wraps a list of mystery bounty level entries whose figures are all nullable.
 */
using System.Collections.Generic;
using NorneVel.TableEvents.Model;

namespace NorneVel.TourneyLobbyEvents.Model
{
    public class MysteryBountyDistributionBean : BaseBean
    {
        public List<MysteryBountyLevelData> mysteryLevels { get; set; }
    }
}
