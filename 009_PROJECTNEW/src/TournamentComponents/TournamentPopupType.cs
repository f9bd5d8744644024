namespace TournamentComponents
{
    /// <summary>
    /// Enum defining the type of popup to display
    /// </summary>
    public enum TournamentPopupType
    {
        /// <summary>
        /// Default comes first and is the value of an unset popup type.
        /// </summary>
        Default,
        HandStart,
        BlindsUp,
        Deal,
        /// <summary>
        /// Covers Pre-Break and Mid-Level style announcements.
        /// </summary>
        PreBreak, // Pre-Break | Mid-Level Etc
        Finished,
        HandForHand,
        Rebuy,
        TournamentCancelled,
        TournamentPaused,
        TableShifted,
        HandForHandFinalTable,
        BlindRollBack,
        BlindForward,
        TablePausedForMysteryBounty,
        MysteryBountyNotification,
        MysteryBountyHandForHandPauseUpdate

    }
}
