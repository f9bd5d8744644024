using System;
using System.Runtime.CompilerServices;

namespace Tests.PelleMex
{
    internal static class PingTargets
    {
        // No test may ping public addresses: 008's NetworkMonitor pings this machine in every test.
        [ModuleInitializer]
        internal static void PointNetworkMonitorAtLoopback()
        {
            Environment.SetEnvironmentVariable("PELLEMEX_PING_TARGETS", "127.0.0.1");
        }
    }
}
