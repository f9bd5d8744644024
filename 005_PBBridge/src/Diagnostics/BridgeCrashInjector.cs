using System;
using System.IO;
using System.Threading;
using NorneVel.Utils;

namespace PBBridge.Diagnostics
{
    // E2E Sentry-pipeline self-test: makes the running BRIDGE process hit its crash
    // handler while looking like a elvefen-bridge failure (PBBridgeService.exe).
    //
    // This class is compiled INTO the bridge, so the crash fires from THIS process;
    // a client-launched copy of the bridge binary would produce a PBBridgeService.exe
    // executing somewhere else with no reference to the distribution, and the alert's
    // attachment guard could not find this CrashReport.
    // Production bridges never arm (trigger file / env only, gated on diagnostic_alerts).
    //
    // Arm by creating %TEMP%\elvefen-bridge-crash-test before the run:
    //   once   → one crash per machine (next bridge launch), marker left in place;
    //   always → crash on every bridge launch.
    // CP_E2E_BRIDGE_CRASH=once|always takes precedence over the trigger file.
    // CP_E2E_BRIDGE_CRASH_DELAY_MS overrides the post-start delay (default 15s).
    public static class BridgeCrashInjector
    {
        /// <summary>
        /// Read before the trigger file; any non-empty value takes precedence over the file.
        /// </summary>
        public const string ModeEnv = "CP_E2E_BRIDGE_CRASH";
        public const string DelayEnv = "CP_E2E_BRIDGE_CRASH_DELAY_MS";
        /// <summary>
        /// Created in the user's temp directory; the "once" mode adds a ".done" sibling file next
        /// to it.
        /// </summary>
        public const string MarkerFileName = "elvefen-bridge-crash-test";
        private const int DefaultDelayMs = 15000;

        public static void ScheduleIfEnabled()
        {
            try
            {
                // Same production gate as StaleRoomMappingInjector — in production
                // diagnostic_alerts is absent, so this is a no-op even if a stray
                // marker file or env var somehow exists.
                if (Environment.GetEnvironmentVariable("diagnostic_alerts") != "true")
                {
                    return;
                }

                var trigger = Path.Combine(Path.GetTempPath(), MarkerFileName);
                var mode = Environment.GetEnvironmentVariable(ModeEnv);
                if (string.IsNullOrWhiteSpace(mode) && File.Exists(trigger))
                    mode = File.ReadAllText(trigger);

                mode = mode?.Trim().ToLowerInvariant();
                // Values are trimmed and lower-cased, so " Once " works; anything else disarms.
                if (mode != "once" && mode != "always") return;

                if (mode == "once")
                {
                    // The marker is written before the crash is scheduled, so a crash or restart
                    // never repeats "once".
                    var donePath = trigger + ".done";
                    if (File.Exists(donePath)) return;
                    File.WriteAllText(donePath, DateTime.UtcNow.ToString("o"));
                }

                // A negative or unparsable delay falls back to 15000 ms; 0 is allowed.
                int delayMs = int.TryParse(Environment.GetEnvironmentVariable(DelayEnv), out var parsed) && parsed >= 0
                    ? parsed
                    : DefaultDelayMs;

                SeldeFen.Instance.Log($"[E2E] Bridge crash test armed: mode={mode}, crashing in {delayMs} ms");

                var crashMode = mode;
                // The throw happens on its own thread, where no handler catches it, so the process
                // crash handler is reached rather than this catch.
                var thread = new Thread(() =>
                {
                    Thread.Sleep(delayMs);
                    throw new InvalidOperationException("[E2E] Intentional bridge crash test (mode=" + crashMode + ")");
                })
                {
                    // The thread is a background thread, so if the process exits before the delay
                    // ends, no crash happens.
                    IsBackground = true,
                    Name = "E2E bridge crash test",
                };
                thread.Start();
            }
            catch (Exception ex)
            {
                // Setup failures, such as an unreadable file, are logged and never crash startup.
                SeldeFen.Instance.Log("[E2E] Bridge crash test not armed: " + ex.Message);
            }
        }
    }
}
