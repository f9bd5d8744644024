using System;
using System.Reflection;
using System.Threading;
using NorneVel.Utils;
using Sfs2X;
using Sfs2X.Bitswarm;
using Sfs2X.Core;

namespace PelleMex.Utils
{
    /// <summary>
    /// Guards the SmartFox C# socket teardown against a lost-wakeup race in
    /// Sfs2X.Core.ThreadManager.
    ///
    /// ThreadManager.StopThread() clears its <c>running</c> flag without taking the monitor
    /// that its pumping thread holds, so the pump can miss the flag.
    ///
    /// Stopping the threads while holding the ThreadManager's monitor makes a
    /// deliberate teardown reliable without touching the SDK.
    /// </summary>
    public static class SfsThreadManagerGuard
    {
        /// <summary>
        /// Exclusive to this class, so a class-level note says it works on ThreadManager's private
        /// fields.
        /// </summary>
        private const BindingFlags PrivateInstance = BindingFlags.NonPublic | BindingFlags.Instance;
        private const int JoinTimeoutMs = 2000;
        /// <summary>
        /// Not synchronized, so racing first calls may each log once.
        /// </summary>
        private static bool _missingFieldsLogged;

        // Resolved once. Null when the SDK's internals no longer match, which degrades
        // the guard to a no-op instead of throwing on every disconnect.
        internal static readonly FieldInfo? RunningField =
            typeof(ThreadManager).GetField("running", PrivateInstance);

        internal static readonly FieldInfo? InThreadField =
            typeof(ThreadManager).GetField("inThread", PrivateInstance);

        internal static readonly FieldInfo? OutThreadField =
            typeof(ThreadManager).GetField("outThread", PrivateInstance);

        /// <summary>False when the SDK internals the guard relies on were not found.</summary>
        public static bool IsSupported =>
            RunningField != null && InThreadField != null && OutThreadField != null;

        /// <summary>Stops the socket engine's threads. Safe on null or when the engine has no threads.</summary>
        public static void StopBeforeDisconnect(SmartFox? sfs)
        {
            if (sfs == null) return;

            try
            {
                StopThreads(((sfs.GetSocketEngine() as BitSwarmClient)?.ThreadManager));
            }
            catch (Exception ex)
            {
                SeldeFen.Instance.LogWithFunctionName("SFS ThreadManager guard failed - " + ex.Message);
            }
        }

        /// <summary>
        /// Signals the pump loop to exit and waits for its threads to stop.
        /// running is cleared on the calling thread before the threads are joined.
        /// </summary>
        public static void StopThreads(ThreadManager? threadManager)
        {
            if (threadManager == null) return;

            if (!IsSupported)
            {
                if (!_missingFieldsLogged)
                {
                    _missingFieldsLogged = true;
                    SeldeFen.Instance.LogWithFunctionName(
                        "SFS ThreadManager fields not found - StopThread race guard disabled (SDK changed?)");
                }
                return;
            }

            // Takes the same monitor the pump thread holds, so clearing running cannot slip
            // between the pump's check and its wait.
            Thread? inThread;
            Thread? outThread;
            lock (threadManager)
            {
                // running is cleared before the joins; otherwise the pump would never exit and
                // each join would time out.
                RunningField!.SetValue(threadManager, false);
                Monitor.PulseAll(threadManager);

                inThread = InThreadField!.GetValue(threadManager) as Thread;
                outThread = OutThreadField!.GetValue(threadManager) as Thread;
            }

            // Joins run after the monitor is released, so a woken pump thread can reacquire it
            // and exit.
            JoinUnlessCurrent(inThread);
            JoinUnlessCurrent(outThread);

            lock (threadManager)
            {
                // Fields are cleared even when a join timed out, so the SDK loses its reference to
                // a thread that may still be running.
                InThreadField.SetValue(threadManager, null);
                OutThreadField.SetValue(threadManager, null);
            }

            SeldeFen.Instance.LogWithFunctionName(
                $"SFS ThreadManager stopped before disconnect (in: {Describe(inThread)}, out: {Describe(outThread)})", "StopThreads", true);
        }

        private static string Describe(Thread? thread)
        {
            if (thread == null) return "none";
            if (thread == Thread.CurrentThread) return "current-skipped";
            return thread.IsAlive ? "still-alive" : "stopped";
        }

        /// <summary>
        /// A timed-out join is only logged; the thread is left running.
        /// </summary>
        private static void JoinUnlessCurrent(Thread? thread)
        {
            // Joining our own thread would only time out.
            if (thread == null || thread == Thread.CurrentThread) return;

            if (!thread.Join(JoinTimeoutMs))
            {
                SeldeFen.Instance.LogWithFunctionName(
                    $"SFS thread '{thread.Name}' did not stop within {JoinTimeoutMs}ms");
            }
        }
    }
}
