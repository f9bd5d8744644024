/*
 * Describes a tournament deal action by entry amount, name and type, on top of the extended table
 * snapshot; entry_amount stays an int, unlike the inherited string values.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class DealButtonGAParam : BaseExtendedGAParams
    {
        public int entry_amount { get; private set; }
        public string tournament_name { get; private set; }
        public string tournament_type { get; private set; }
        public DealButtonGAParam(int entry, string name, string type)
        {
            entry_amount = entry;
            tournament_name = name;
            tournament_type = type;
        }
    }
}
