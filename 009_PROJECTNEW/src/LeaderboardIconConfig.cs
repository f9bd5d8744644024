/*
 * Static tuning values and UI strings for the leaderboard icon: nudge timing, rank-change
 * animation timings, timer colour thresholds and per-stake rank rules. The stake rules form a
 * lookup chain. A big blind is formatted with BigBlindValueToSearch and matched against
 * StakeCheckList, and the index of the matching entry selects a LeaderboardRankMessageConfig from
 * RankMessageConfigList.
 */
using System.Collections.Generic;
using UnityEngine;

public static class LeaderboardIconConfig
{
    /// <summary>
    /// Time in seconds appearing Leaderboard Icon Nudge title and description
    /// </summary>
    public const float NudgeHideDelay = 5.0f;
    public const string TimerLeftConstant = "Time Left";
    public const string MinsConstant = "MINS";
    /// <summary>
    /// The underscores on both sides make the match whole-number only: a big blind of 100 gives
    /// "_100_", found only in the second stake list, and "_1_" never matches inside "_100_".
    /// </summary>
    public static string BigBlindValueToSearch = "_{0}_";
    public const string WinningConstant = "WINNINGS";
    public const string YouAreConstant = "YOU ARE";
    public static string PayJumpMsgInfo = "Jump {0} ranks to earn more";
    public static string RankJumpMsgInfo = "Earn {0} coins to jump {1} ranks";
    public const string CongratulationsConstant = "CONGRATULATIONS";
    public const string RankConstant = "RANK";
    public const string YouWonConstant = "YOU WON";
    public const string MovedUpRankConstant = "Moved Up";
    public const string MovedDownRankConstant = "Moved Down";
    public const string RanksTextConstant = "RANKS";
    public const string JustWonConstant = "just won";
    public const string ExclamationConstant = "!";
    /// <summary>
    /// Colour components are in the 0 to 1 range, and alpha defaults to 1.
    /// </summary>
    public static Color RankMoveUpColor = new Color(0.17f, 0.72f, 0.58f);
    public static Color RankMoveDownColor = new Color(0.94f, 0.25f, 0.29f);
    public static Color LeaderboardNudgeRank1AmountColor = new Color(0.886f, 0.556f, 0f);

    /// <summary>
    /// Rank-change animation timings in seconds and offsets in UI units. The rank-1 holder comes
    /// back after the 5 second winner nudge; the nudge after a rank move stays NudgeHideDelay.
    /// </summary>
    public const float Rank1WinnerHolderToFrontDuration = 5f;
    /// <summary>
    /// Defined from NudgeHideDelay, so both stay at 5 seconds if the delay changes.
    /// </summary>
    public const float RankNudgeShowInterval = NudgeHideDelay;
    public const float RankTextScaleTime = 0.3f;
    public const float ArrowGlowAnimationDuration = 0.3f;
    public const float ArrowIconGlowHideDuration = 0.3f;
    public const float ArrowGlowHideToIconShowDelay = 0.1f;
    public const float ArrowIconActiveDuration = 1f;
    public const float ArrowIconActiveNextElementDelay = 0.15f;
    public const float ArrowIconScaleSize = 0.4f;
    public const float ArrowIconFullUpByYPos = 82.2f;
    public const float ArrowIconHideFullHideTime = 0.3f;
    public const float ArrowIconSlightBackByYPos = 10f;
    public const float ArrowIconBackToNormalDuration = 0.15f;
    public const float ArrowIconScaleDuration = 0.2f;
    public const float ArrowLineBackgroundShowDelay = 0.5f;
    public const float LeaderboardCenterRankShowDuration = 0.3f;
    public const float LeaderboardCenterRankTextShowDuration = 0.3f;
    public const float LeaderboardCenterRankTextHoldDuration = 0.2f;
    public const float LeaderboardCenterRankTextHoldBackDuration = 0.2f;
    public const float LeaderboardIconMovePositionY = 20f;
    public const float LeaderboardIconMoveInDuration = 0.3f;
    public const float LeaderboardIconMoveBackDuration = 0.3f;
    public const float LeaderboardScaleTime = 0.3f;

    /// <summary>
    /// Remaining-time thresholds of one hour, ten minutes and two minutes, in descending order.
    /// LeaderboardTimerProgress walks them by index, so each must be smaller than the one before,
    /// and TimerCheckColorList must match them index for index.
    /// </summary>
    public static int[] TimerCheckListInSeconds = new int[] { 3600, 600, 120 };
    public static Color[] TimerCheckColorList = new Color[] {
        new Color(0.678f, 0.58f, 0.451f),
        new Color(0.956f, 0.549f, 0.243f),
        new Color(0.949f, 0.25f, 0.298f)
    };
    /// <summary>
    /// Index 0 holds the lower stakes and index 1 the higher. A big blind in neither list leaves
    /// LeaderboardIconRank on its current rule values.
    /// </summary>
    public static string[] StakeCheckList = new string[] { "_1_2_5_10_", "_50_100_200_500_1000_2000_" };

    /// <summary>
    /// Keys must equal StakeCheckList indices. Low stakes need a move of 3 ranks and use a 60
    /// second cooldown; high stakes need 1 rank and use 30 seconds.
    /// </summary>
    public static Dictionary<int, LeaderboardRankMessageConfig> RankMessageConfigList = new Dictionary<int, LeaderboardRankMessageConfig>
    {
        {
            0, new LeaderboardRankMessageConfig
            {
                RankDelta = 3, RankAnimationCoolDownTimer = 60f
            }
        },
        {
            1, new LeaderboardRankMessageConfig
            {
                RankDelta = 1, RankAnimationCoolDownTimer = 30f
            }
        }
    };
}

/// <summary>
/// Per-stake rule. RankDelta is the smallest absolute rank change that triggers a rank animation
/// outside the top-3 boundary case, and RankAnimationCoolDownTimer is the number of seconds such
/// changes stay blocked once the cooldown starts.
/// </summary>
public class LeaderboardRankMessageConfig
{
    public int RankDelta;
    public float RankAnimationCoolDownTimer;
}
