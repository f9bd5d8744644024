namespace NorneVel.TableEvents.Enums
{
    /// <summary>
    /// Tournament message ids sent by the server as TournamentMessageBean.messageID.
    /// </summary>
    public enum TourneyGameMessages
    {
        NONE = 0
    }
}
