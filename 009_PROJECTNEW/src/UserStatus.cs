/// <summary>
/// Status code of a spectator in the table's spectator list.
/// </summary>
public enum UserStatus
{
    // No file in the tree gives the server's codes; each takes a code no other member uses.
    SIT_OUT = 1,
    WAITING = 2
}
