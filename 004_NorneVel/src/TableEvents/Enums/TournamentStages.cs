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
        FINAL_TABLE = 4,
        // Bubble stages come before IN_THE_MONEY but take the next free numbers, as the four
        // above keep theirs.
        BUBBLE = 5,
        ON_THE_BUBBLE = 6
    }
}
