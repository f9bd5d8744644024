namespace NorneVel.TableEvents.Constants
{
    /// <summary>
    /// Seat state text; WaitingForBlinds is a plain writable field, unlike the rest, which are
    /// get-only properties.
    /// </summary>
    public static class SeatCaption
    {
        public static string Inuse { get; } = "Inuse";
        public static string Muck { get; } = "Muck";
        public static string Reserved { get; } = "Reserved";
        public static string Sitout { get; } = "Sitout";
        public static string Disconnected { get; } = "Disconnected";
        public static string None { get; } = "None";
        public static string WaitingForBlinds = "WaitingForBlinds";
    }
}
