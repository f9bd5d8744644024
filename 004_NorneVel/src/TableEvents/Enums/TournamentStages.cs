namespace NorneVel.TableEvents.Enums
{
    /// <summary>
    /// Numbered from 1, in the order a tournament passes through them.
    /// </summary>
    public enum TournamentStages
    {
        TOUR_START = 1,
        LATE_REG_FINISHED = 2,
        IN_THE_MONEY = 3,
        FINAL_TABLE = 4
    }
}
