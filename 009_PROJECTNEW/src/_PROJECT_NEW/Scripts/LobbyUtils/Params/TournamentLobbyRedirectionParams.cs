/*
 * Groups the five values needed to open a tournament lobby: game type, server URL, numeric tourney
 * id, lobby name and window title.
 */
using _PROJECT_NEW.Scripts.LobbyUtils.Models;

namespace _PROJECT_NEW.Scripts.LobbyUtils.Params
{
    public class TournamentLobbyRedirectionParams : BaseParams
    {
        public string GameType { get; set; }
        public string ServerUrl { get; set; }
        public int TourneyId { get; set; }
        public string LobbyName { get; set; }
        public string WindowTitle { get; set; }
        
        /// <summary>
        /// Arguments are stored in the order given, with no checks; the properties stay publicly
        /// settable afterwards.
        /// </summary>
        public TournamentLobbyRedirectionParams(string gameType, string serverUrl, int tourneyId, string lobbyName, string windowTitle)
        {
            GameType = gameType;
            ServerUrl = serverUrl;
            TourneyId = tourneyId;
            LobbyName = lobbyName;
            WindowTitle = windowTitle;
        }
    }
}
