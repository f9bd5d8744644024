namespace NorneVel.TableEvents.Enums
{
    /// <summary>
    /// Tournament message ids sent by the server as TournamentMessageBean.messageID.
    /// </summary>
    public enum TourneyGameMessages
    {
        NONE = 0,
        // No file in the tree gives the ids; these follow in the order the table client handles
        // them.
        eliminated = 1,
        disconnectedPlayerEliminated = 2,
        bustedFromTable = 3,
        winner = 4,
        moneyBubble = 5,
        congratulationTicket = 6,
        dealNotification = 7,
        dealRejected = 8,
        dealFinalize = 9,
        dealInProgress = 10,
        handEndTimer = 11,
        starPlayerRegistration = 12,
        tournamentPaused = 13,
        tournamentResumed = 14,
        forHand = 15,
        forHandTable = 16,
        tournamentBreakScheduled = 17,
        blindRollback = 18,
        acceptedPlayerRegisteredToThisTable = 19,
        ongoingPlayerRegisteredToThisTable = 20,
        finalTableBreak = 21,
        bubbleLottiePlay = 22,
        itmLottieHide = 23,
        moveYourSelf = 24,
        specialBountyWon = 25,
        specialBountyLost = 26,
        mysteryBountyNotification = 27,
        mysteryBountyReconnectionNotification = 28,
        mysteryBountyUpdateNotification = 29
    }
}
