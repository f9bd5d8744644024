/*
 * Payload for the rebuy and chip-offload events, adding an entry amount, tournament name and
 * tournament type on top of the base extended fields.
 */
using NorneVel.TableEvents.Model;

namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class AutoRebuyGAParam : BaseExtendedGAParams
    {
        public int entry_amount;
        public string tournament_name;
        public string tournament_type;

        public AutoRebuyGAParam(int entry, string name, string type)
        {
            entry_amount = entry;
            tournament_name = name;
            tournament_type = type;
        }
    }
}
