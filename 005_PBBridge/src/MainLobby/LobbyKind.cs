namespace PBBridge.MainLobby
{
    /// <summary>
    /// Which of the two main-lobby managers an instance is.
    /// </summary>
    public enum LobbyKind
    {
        Cash,
        Private,
    }
}
