/// <summary>
/// Error codes with None at value 0, so a default or unset value reads as None.
/// </summary>
public enum ResponsibleGamingErrorCode
{
    None,
    PokerBreak,
    StakeLimit,
    BlockedUser,
}
