namespace NorneVel.TableEvents.Enums
{
    /// <summary>
    /// Codes are sparse and not in order; Unknown is 999 and VPIPCriteriaNotMatched, listed last,
    /// is 14.
    /// </summary>
    public enum GameMessages
    {
        AofHandEndBuyoutSuccess = 3,
        ServerMaintenance = 5,
        EvChop = 6,
        HandEndBuyoutSuccess = 9,
        HandEndBuyoutFailed = 10,
        InteractiveRit = 11,
        InteractiveRitDecided = 12,
        InteractiveRitHide = 13,
        DisableRIT = 18,
        DisableRITByBoth = 19,
        FastTrackNormalPlayerKicked = 62,
        FastTrackPlayerSeatAlloted = 63,
        // No file in the tree gives the codes of these; each takes a code no other member uses.
        HAND_RESULT = 1,
        GAME_PAUSED = 2,
        FTUE_CHIPS_CLAIMED_POPUP = 4,
        OFFLOAD_SUCCESS = 7,
        OFFLOAD_FAILURE = 8,
        INDIVIDUAL_INSTANT_RUNOUT = 15,
        RIT_LEADERBOARD_WINNER = 16,
        RIT_LEADERBOARD_INFO = 17,
        INTERACTIVE_RIT_RECEIVER_TIME_FINISHED = 20,
        INTERACTIVE_RIT_CREATOR_TIME_FINISHED = 21,
        Unknown = 999,
        VPIPCriteriaNotMatched = 14,


    }
}
