namespace NorneVel.IO
{
    /// <summary>
    /// A player's state towards a tournament, sent to the table as an int (TourneyUserStatusBean.tourneyStatus).
    /// </summary>
    public enum PlayerTournamentStatus
    {
        REGISTERED,
        AVAILABLE_FOR_LATE_REGISTRATION,
        BUYIN_UNAVAILABLE_ENROLLED_WITH_TICKETS,
        AVAILABLE_FOR_MIXED_RE_ENTRY,
        TOURNEY_FINISHED,
        TOURNEY_CANCELLED,
        TOURNEY_NOT_NEAR_ITS_START_TIME,
        MID_TOURNEY_MISS_OUT,
        JOIN_TOURNEY_TABLE,
        WAITING_FOR_TOURNEY_TO_START,
        AVAILABLE_FOR_REGISTRATION
    }
}
