// Stand-in for the SmartFox client library (Sfs2X): Sfs2X.Util (connection settings, disconnection reasons, byte arrays).
namespace Sfs2X.Util
{
    public class BlueBoxCfg
    {
        // No HTTP tunnel here: the stand-in always connects over the plain socket.
        public bool IsActive { get; set; }
    }

    public class ConfigData
    {
        public string Host { get; set; } = "127.0.0.1";
        public int Port { get; set; } = 9933;
        public string Zone { get; set; }
        public int HttpPort { get; set; }
        public int HttpsPort { get; set; }
        public bool Debug { get; set; }
        public BlueBoxCfg BlueBox { get; set; } = new BlueBoxCfg();
    }

    public class ByteArray
    {
        internal ByteArray(byte[] bytes)
        {
            Bytes = bytes;
        }

        public byte[] Bytes { get; set; }
    }

    public class ClientDisconnectionReason
    {
        public static readonly string IDLE = "idle";
        public static readonly string KICK = "kick";
        public static readonly string BAN = "ban";
        public static readonly string MANUAL = "manual";
        public static readonly string UNKNOWN = "unknown";

        // Reason ids the server sends before it closes a connection, by position.
        private static string[] reasons = { IDLE, KICK, BAN };

        internal static string GetReason(int id)
        {
            var table = reasons;
            return id >= 0 && id < table.Length ? table[id] : UNKNOWN;
        }
    }
}
