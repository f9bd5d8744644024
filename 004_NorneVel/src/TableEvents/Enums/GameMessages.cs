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
        Unknown = 999,
        VPIPCriteriaNotMatched = 14,


    }
}
