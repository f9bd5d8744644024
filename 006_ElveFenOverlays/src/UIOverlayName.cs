/*
 * Names every overlay the coordinator can open, with explicit values from zero to seventeen. These
 * values are the keys for catalog lookups, the per-layer visibility lists and the marker registry.
 */
namespace ElveFen.Overlays
{
    public enum UIOverlayName
    {
        Leaderboard = 0,
        GameResults = 1,
        GameStats = 2,
        EmojiPicker = 3,
        ThrowablePicker = 4,
        WinnerPopup = 5,
        TournamentFinished = 6,
        BreakTimer = 7,
        BreakLeaderboard = 8,
        TournamentRebuy = 9,
        RankWinner = 10,
        RankInTheMoney = 11,
        RankMultiDay = 12,
        RankBubbleProtection = 13,
        RankBurstOut = 14,
        SplashThePot = 15,
        BombThePot = 16,
        ChatPanel = 17,
    }
}
