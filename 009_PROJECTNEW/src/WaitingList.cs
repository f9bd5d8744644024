/// <summary>
/// Error codes of the join-waiting-list answer for a player whose account must be upgraded first.
/// </summary>
public enum WaitingList
{
    // No file in the tree gives these server codes; they sit in the waiting list's 60xx error
    // range (6038 is MaxWaitlistsReachedErrorCode) at codes no other name uses.
    UPGRADE_ERROR = 6039,
    UPGRADE_OTHER_SCREEN = 6040
}
