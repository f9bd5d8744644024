/*
 * Returns true only when hasRoom is false and requestId starts with "tournamentlobby."; a null id
 * gives false.
 */
namespace NorneVel.Diagnostics
{
    public static class NullRoomTournamentAlert
    {
        public const string TournamentLobbyPrefix = "tournamentlobby.";

        public static bool ShouldAlert(string requestId, bool hasRoom)
        {
            if (hasRoom)
            {
                return false;
            }

            return requestId != null && requestId.StartsWith(TournamentLobbyPrefix);
        }
    }
}
