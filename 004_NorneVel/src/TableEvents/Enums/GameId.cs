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
    }
}
