using System;

/// <summary>
/// The closed set of K-Poker action keys.
///
/// The client keeps this purely to tell keys apart for presentation — which label and
/// amount to render, and whether Fold may be blocked. It is not a validator: an unknown
/// key is rendered from whatever amount it carries and sent back verbatim.
/// </summary>
public static class KPokerBetKeys
{
    /// <summary>
    /// These strings must match the keys the server sends; they are compared but never rewritten.
    /// </summary>
    public const string Fold = "FOLD";
    public const string Check = "CHECK";
    public const string Call = "CALL";
    public const string AllIn = "ALLIN";
    public const string Bet1 = "BET_1";
    public const string Bet2 = "BET_2";
    public const string Bet3 = "BET_3";
    public const string Pot = "POT";

    /// <summary>
    /// Comparison ignores case and null equals nothing, so a null key matches no action.
    /// </summary>
    private static bool Is(string key, string expected)
    {
        return string.Equals(key, expected, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>True for the three server-defined bets and the pot button — the rows that show a percentage.</summary>
    public static bool IsBet(string key)
    {
        // POT counts as a bet even though its label is a localised key rather than a percentage.
        return Is(key, Bet1) || Is(key, Bet2) || Is(key, Bet3) || Is(key, Pot);
    }

    public static bool IsFold(string key)
    {
        return Is(key, Fold);
    }

    public static bool IsCheck(string key)
    {
        return Is(key, Check);
    }

    public static bool IsCall(string key)
    {
        return Is(key, Call);
    }

    public static bool IsAllIn(string key)
    {
        return Is(key, AllIn);
    }

    public static bool IsPot(string key)
    {
        return Is(key, Pot);
    }
}
