/*
 * Collects table UI layout numbers: BB and percentage display factors, card shadow settings,
 * open-card group positions, and per-variant hole-card positions and parent scales for the current
 * user and for opponents. Const and get-only members are fixed, while the static Vector fields are
 * mutable and shared by every reader.
 */
using UnityEngine;

public static class UIConstants
{
    /// <summary>
    /// The get-only auto properties are set once at class initialisation and cannot be reassigned,
    /// unlike the static Vector fields below.
    /// </summary>
    public static float bbDisplaySizeFactor { get; } = 12;
    public static string bbDisplayPercentageFactor { get; } = "60%";

    public static float percentageDisplaySizeFactor { get; } = 33;

    public const float horizontalGroupStartSpacing = -27;

    #region Cards

    /// <summary>
    /// Both getters build a new value on each call, so there is no stored field a caller could
    /// reassign.
    /// </summary>
    public static Vector2 defaultShadowEffectDistance
    {
        get
        {
            return new Vector2(-2, 0);
        }
    }

    public static Color defaultShadowColor
    {
        get
        {
            return new Color(0f, 0f, 0f, 0.5f);
        }
    }

    #region OpenCards - Offsets & Adjustments
    public static Vector3 CardsGroup5RITPosition = new Vector3(-107.6f, -17.6f, 0f);
    public static Vector3 CardsGroup2RITPosition = new Vector3(83.93f, -17.6f, 0f);
    public static Vector3 CardsGroup1RITPosition = new Vector3(146.5f, -17.6f, 0f);

    /// <summary>
    /// Normal and RIT spacing and scale values are equal, so choosing one or the other makes no
    /// difference.
    /// </summary>
    public const float OpenCardsSpacingNormal = 2.2f;
    public const float OpenCardsSpacingRIT = 2.2f;

    public const float OpenCardsScaleValueNormal = 1f;
    public const float OpenCardsScaleValueRIT = 1f;

    #endregion

    #region HoleCards Cards - Offsets & Adjustments

    #region Current User
    /// <summary>
    /// Each variant suffix has its own current-user hole-card position; the 6PLO entry is the only
    /// one with a positive Y.
    /// </summary>
    public static Vector2 HoleCardsPositionCurrentUser_Holdem = new Vector2(236.4f, -131.7f);

    public static Vector2 HoleCardsPositionCurrentUser_SuperHoldem = new Vector2(249, -188.4f);

    public static Vector2 HoleCardsPositionCurrentUser_6PLO = new Vector2(321.6f, 218.7f);

    public static Vector2 HoleCardsPositionCurrentUser_4PLO = new Vector2(237.9f, -191.7f);

    public static Vector2 HoleCardsPositionCurrentUser_5PLO = new Vector2(307.8f, -149.1f);

    //HoleCardsGroup Parent Scale Setting
    public static Vector3 HoleCardsCurrentUserParentLocalScale_6PLO = new Vector3(1.01f, 1.01f, 1.01f);

    /// <summary>
    /// Current-user parent scales are uniform per variant: PLO variants are enlarged to 1.01 and
    /// SuperHoldem to 1.03, while Holdem stays at 1.
    /// </summary>
    public static Vector3 HoleCardsCurrentUserParentLocalScale_5PLO = new Vector3(1.01f, 1.01f, 1.01f);

    public static Vector3 HoleCardsCurrentUserParentLocalScale_4PLO = new Vector3(1.01f, 1.01f, 1.01f);

    public static Vector3 HoleCardsCurrentUserParentLocalScale_SuperHoldem = new Vector3(1.03f, 1.03f, 1.03f);

    public static Vector3 HoleCardsCurrentUserParentLocalScale_Holdem = new Vector3(1f, 1f, 1f);
    #endregion

    #region Opponents-D
    public static Vector2 HoleCardsPositionOpponent_Holdem = new Vector2(236.4f, -238.5f);

    public static Vector2 HoleCardsPositionOpponent_SuperHoldem = new Vector2(249f, -241.8f);

    public static Vector2 HoleCardsPositionOpponent_6PLO = new Vector2(317.7f, 164.7f);

    public static Vector2 HoleCardsPositionOpponent_4PLO = new Vector2(245.7f, -244.2f);

    public static Vector2 HoleCardsPositionOpponent_5PLO = new Vector2(307.8f, -209.4f);

    //HoleCardsGroup Parent Scale Setting
    public static Vector3 HoleCardsOpponentParentLocalScale_6PLO = new Vector3(0.8f, 0.8f, 0.8f);

    /// <summary>
    /// Opponent scales shrink cards below 1 for every variant except Holdem, ranging from 0.91 for
    /// 5PLO down to 0.8 for 6PLO.
    /// </summary>
    public static Vector3 HoleCardsOpponentParentLocalScale_5PLO = new Vector3(0.91f, 0.91f, 0.91f);

    public static Vector3 HoleCardsOpponentParentLocalScale_4PLO = new Vector3(0.9f, 0.9f, 0.9f);

    public static Vector3 HoleCardsOpponentParentLocalScale_SuperHoldem = new Vector3(0.9f, 0.9f, 0.9f);

    public static Vector3 HoleCardsOpponentParentLocalScale_Holdem = new Vector3(1f, 1f, 1f);
    #endregion

    #endregion

    #endregion

    /// <summary>
    /// The leading space lets this be appended to a count, so "8" + OUTS_TEXT gives "8 OUTS".
    /// </summary>
    public const string OUTS_TEXT = " OUTS";

    public const string ServerMaintenanceTitle = "Server Maintenance";
}
