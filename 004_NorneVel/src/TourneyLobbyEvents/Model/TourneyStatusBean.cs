/*
 * Carries a tournament status as a free-form string, not as a TourneyEnums value.
 */
using NorneVel.TableEvents.Model;

namespace NorneVel.TourneyLobbyEvents.Model
{
    public class TourneyStatusBean : BaseBean
    {
        public string tournamentStatus { get; set; }
    }
}
