/*
 * Fixed HUD stats values: a notes length limit, two hex colour strings and English description
 * texts for ten stats, whose member names match those in HUDStatsConstantsKeys, so adding or
 * renaming a stat here needs the same change there.
 */
namespace _PROJECT_NEW.Scripts.Constants
{
/// <summary>
/// Defines string constants for HUD stats.
/// </summary>
public static class HUDStatsConstants
{
    /// <summary>
    /// A character count of 250; nothing here enforces it, so callers must compare against it.
    /// </summary>
    public const int MAX_CHAR_IN_NOTES = 250;

    /// <summary>
    /// Six-digit hex colour strings with a leading #, the form Unity rich text colour tags accept.
    /// </summary>
    public const string CLUB_TEXT_COLOR = "#CCCDD0";
    public const string DEVICE_TEXT_COLOR = "#999BA1";

    public const string Description_VPIP = "Short for 'Voluntarily Put In Pot', refers to the frequency of players actively betting into the pot pre-flop, excluding small blind and big blind, unless small blind or big blind calls or raises";

    public const string Description_PFR = "Short for 'Pre-flop Raise', refers to the frequency of players raising pre-flop";

    public const string Description_Steal = "The % to raise from the CO (Cut-off, one position before Dealer Button), BTN (Dealer Button) or SB (Small Blind) pre-flop when the pot is unopened";

    public const string Description_CheckRaise = "The % to check and raise on the flop when a player in later position bets";

    public const string Description_ThreeBet = "Refers to the frequency of players putting the third bet pre-flop after the blinds and a raise";

    public const string Description_FoldToThreeBet = "The % to fold when facing opponent's 3-Bet pre-flop";

    public const string Description_Cbet = "Short for 'Continuation Bet', refers to the players' frequency of continuing to bet on the flop after raising pre-flop";

    public const string Description_FoldToCbet = "The % to fold when facing opponent's C-Bet on the flop";

    /// <summary>
    /// Contains the rupee sign, a non-ASCII character, so the source must stay in an encoding such
    /// as UTF-8 that keeps it.
    /// </summary>
    public const string Description_WSD = "Short for 'Won ₹ at Showdown', refers to the frequency of players winning at showdown";

    public const string Description_WTSD = "Short for 'Went to Showdown', refers to the frequency of players ending with showdown after having seen the flop";
}
}
