/*
 * Adds a tournament entry amount, name, type and winning amount to the extended table snapshot.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class WinningsCreditedGAParams : BaseExtendedGAParams
    {
        /// <summary>
        /// These four are public fields, not properties, unlike the inherited values.
        /// </summary>
        public int entry_amount;
        public string tournament_name;
        public string tournament_type;
        public int winning_amount;

        public WinningsCreditedGAParams(int entry, string name, string type, int winningAmount)
        {
            entry_amount = entry;
            tournament_name = name;
            tournament_type = type;
            winning_amount = winningAmount;
        }
    }
}
