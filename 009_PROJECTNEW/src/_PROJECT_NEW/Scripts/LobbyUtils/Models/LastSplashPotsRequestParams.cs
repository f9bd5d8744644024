/*
 * Carries a tournament type, mini game type and big blind for a last splash pots request.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class LastSplashPotsRequestParams : BaseParams
    {
        public string TournamentType { get; set; }
        public string MiniGameType { get; set; }
        public float BigBlind { get; set; }

        /// <summary>
        /// Values are stored as given, and BigBlind stays a float.
        /// </summary>
        public LastSplashPotsRequestParams(string tournamentType, string miniGameType, float bigBlind){
            TournamentType = tournamentType;
            MiniGameType = miniGameType;
            BigBlind = bigBlind;
        }
    }
}
