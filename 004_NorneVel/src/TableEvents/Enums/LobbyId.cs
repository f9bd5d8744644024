/*
 * Lobby numbers with gaps (3 and 5 to 8 have no member); TableOpenParams.LobbyId stores a plain
 * int instead.
 */
namespace NorneVel.TableEvents.Enums
{
    public enum LobbyId
    {
        // No lobby; 0 is also default(LobbyId).
        None = 0,
        RingGame = 1,
        Tournament = 2,
        PrivateTable = 4,
        FreeRoll = 9,
        OpenFace = 10,
        ZoomGame = 11,
        AllInOrFold = 12
    }
}
