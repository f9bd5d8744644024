namespace NorneVel.TableEvents.Enums
{
    /// <summary>
    /// Numeric ids are sparse and fixed by the server; add new games without reusing numbers.
    /// </summary>
    public enum GameId
    {
        HoldEm = 1,
        Plo4 = 2,
        Plo5 = 17,
        TexasSixPlus = 18,
        Plo6 = 20,
        SuperHoldEm = 21,
        // No file in the tree gives the ids of these two; each takes the next id after the known ones.
        PLO6Hi_Lo = 22,
        POKER_GAME_TYPE_FIVEPLUS_DRAW = 23,
    }
}
