/*
 * Compile-time constants for platform and release flags, reconnect delays and attempt limits,
 * ping, and login-reply timeouts. Because they are const, callers get the values inlined when they
 * are compiled. Names ending in Millis or Ms are in milliseconds, and those marked Seconds are in
 * seconds.
 */
namespace PelleMex
{
    public class WSConfig
    {
        public const bool TODO_IS_RELEASE = true;
        public const bool IsMacOS = true;
        public const bool IsWindows = false;

        public const int ReconnectTimeout = 3000;

        // Embedded balancer reconnect intervals
        public const int EbInitialDelay = 1000;
        public const int MaxDelay = 64000;
        public const int NormalReconnectionAttempts = 15;
        public const int MaxReLoginAttempts = 5;
        public const int EbReconnectionAttempts = 15;
        public const int PingTimeOutInMillis = 10000;
        /// <summary>
        /// WSBaseConnector.EnableLagMonitor passes this value as its ping interval in seconds.
        /// </summary>
        public const int PingIntervalInSeconds = 3;
        public const int InitiateNetworkMonitorTimeOutInMillis = 15000;
        public const int CircuitBreakerActiveTime = 60; // In Seconds
        public const int MinimumReconnectionAttempts = 5;

        public const int MinReconnectTimeout = 1000; // 1s: floor
        public const int DisconnectDelayMs = 2000;   // 2s: deliberate disconnect
        public const int LoginReplyTimeoutInMillis = 40000;
        public const int MaxLoginReplyTimeoutRetries = 3;
    }
}
