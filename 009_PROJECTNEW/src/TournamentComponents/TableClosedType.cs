namespace TournamentComponents {
    /// <summary>
    /// User should close table
    /// </summary>
    public enum TableClosedType
    {
        /// <summary>
        /// The reason the user should close the table.
        /// </summary>
        RoomClosed,
        TournamentFinished,
        TournamentCancelled,
        TournamentQualified
    }
}
