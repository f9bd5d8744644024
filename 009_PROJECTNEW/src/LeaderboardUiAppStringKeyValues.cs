/// <summary>
/// The string keys of the leaderboard icon's nudges and rank tooltip.
/// </summary>
public static class LeaderboardUiAppStringKeyValues
{
    public const AppStringKey LeaderboardCongratulations = AppStringKey.LeaderBoardIcon_JustWonText;
    public const AppStringKey LeaderboardMoveUp = AppStringKey.LeaderBoardIcon_MovedUp;
    public const AppStringKey LeaderboardMoveDown = AppStringKey.LeaderBoardIcon_MovedDown;
    public const AppStringKey LeaderboardRankTooltip = AppStringKey.LeaderBoardIcon_MyRank;
}
