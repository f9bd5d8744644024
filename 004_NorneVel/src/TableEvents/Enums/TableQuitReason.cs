namespace NorneVel.TableEvents.Enums
{
    /// <summary>
    /// Numbered from 0 without gaps; the numbers are the values sent.
    /// </summary>
    public enum TableQuitReason
    {
        DueToTableExpiration = 0,
        DueToBustOut = 1,
        DueToFold = 2,
        DueToShuffling = 3,
        DueToPlayerRequest = 4,
        DueToDisconnection = 5,
        DueToSitout = 6,
        DueToDisabledConfigId = 7,
        DueToTableShift = 8,
        DueToTourneyCancellation = 9,
        DueToTourneyFinished = 10,
        DueToGameTableShift = 11,
        DueToSpectatorIdle = 12,
        DueToMaxJoinedRooms = 13,
        // No file in the tree gives the codes of these three; they continue the numbering.
        NoMoreTables = 14,
        ErrorInSeatStatusCheck = 15,
        MaintenanceError = 16
    }
}
