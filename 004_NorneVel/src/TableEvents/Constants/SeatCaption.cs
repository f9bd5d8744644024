namespace NorneVel.TableEvents.Constants
{
    /// <summary>
    /// Seat state text; Inuse and Sitout are constants, so they can label switch cases, and
    /// WaitingForBlinds is a plain writable field, unlike the rest, which are get-only properties.
    /// </summary>
    public static class SeatCaption
    {
        public const string Inuse = "Inuse";
        public static string Muck { get; } = "Muck";
        public static string Reserved { get; } = "Reserved";
        public const string Sitout = "Sitout";
        public static string Disconnected { get; } = "Disconnected";
        public static string None { get; } = "None";
        public static string WaitingForBlinds = "WaitingForBlinds";
    }
}
