/*
 * Extends the default snapshot with stakes, buy-in limits, seating, RIT and chip offload values,
 * all turned into strings at construction time.
 */
using System.Linq;
using _PROJECT_NEW.Prefabs.Components;

namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class BaseExtendedGAParams : BaseDefaultParams
    {
        public string big_blind { get; private set; }
        public string min_buyin { get; private set; }
        public string max_buyin { get; private set; }
        public string active_players { get; private set; }
        public string max_players { get; private set; }
        public string rit { get; private set; }
        public string offload_chips { get; private set; }

        public BaseExtendedGAParams()
        {
            // Base constructors run first, so a derived event already holds these values before
            // its own constructor body assigns its fields.
            big_blind = TableDataManager.GameBigBlind.ToString();
            min_buyin = TableDataManager.MinBuyIn.ToString();
            max_buyin = TableDataManager.MaxBuyIn.ToString();
            // Joins the user ids in the current player list with commas: ids a and b give "a,b",
            // and an empty list gives an empty string. GameState must be set whenever a derived
            // event is created, because it is dereferenced here directly.
            active_players = string.Join(",", TableEventHandler.GameState.GetPlayerList().Select(x => x.userId));
            max_players = TableDataManager.NumberOfPlayers.ToString();
            rit = TableDataManager.IsRIT.ToString();
            offload_chips = TableEventHandler.GameState.OffloadChips.ToString();
        }
    }
}
