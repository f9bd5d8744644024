/*
 * Adds the opponent name to the extended table snapshot.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class PlayerNotesClickedGAParams : BaseExtendedGAParams
    {
        public string OpponentName { get; set; }

        public PlayerNotesClickedGAParams(string opponentName)
        {
            OpponentName = opponentName;
        }
    }
}
