using System.Collections;
using _PROJECT_NEW.Scripts.State.AppStaticConfig;
using _PROJECT_NEW.Scripts.UnityUtils;
using UnityEngine;
using UnityEngine.Profiling;

namespace _PROJECT_NEW.Scripts.MemoryOptimization
{
    /// <summary>
    /// MemoryCleanupManager
    ///
    /// Evaluates app-health RAM on demand.
    /// When the backend feature flag is on and current process RAM >=
    /// baseMemoryThreshold * (1 + thresholdPercentage / 100), it unloads unused Unity
    /// assets and logs detailed memory figures before and after.
    /// The OS working set trim is currently disabled.
    /// </summary>
    public class MemoryCleanupManager : GenericMonoSingleton<MemoryCleanupManager>
    {
        /// <summary>
        /// Baseline in MB; the trigger scales it by the backend percentage, e.g. 300 MB with 20%
        /// fires at 300 * 1.2 = 360 MB.
        /// </summary>
        [Header("Baseline")]
        [Tooltip("The baseline process RAM (MB) recorded at a known healthy state — typically " +
                 "sampled once at startup after the first scene finishes loading. " +
                 "Cleanup fires when current RAM >= baseMemoryThreshold * (1 + thresholdPercentage/100).")]
        [SerializeField] private float baseMemoryThreshold = 300f;

        [Header("Options")]
        [Tooltip("Trim the OS Working Set after cleanup (Windows only).\n" +
                 "Evicts idle Reserved pages from physical RAM immediately,\n" +
                 "replicating what Windows does automatically after ~45 mins.\n" +
                 "Task Manager will show a noticeable drop after this runs.")]
        [SerializeField] private bool trimWorkingSet = true;

        /// <summary>
        /// Set for the whole RunCleanup coroutine, so a second evaluation or forced cleanup cannot
        /// start an overlapping unload.
        /// </summary>
        private bool _isCleanupRunning;
        /// <summary>
        /// RunCleanup waits while this is true; GCCollectNow clears it once its collection returns.
        /// </summary>
        private bool _isGcCollectRunning;

        /// <summary>
        /// Meant as a one-shot handler: it unsubscribes itself after the first run so later config
        /// loads do not start another evaluation.
        /// </summary>
        private void DoCleanupOnStartup()
        {
            EvaluateAndCleanup();
            TableDataManager.OnAppStaticConfigLoaded -= DoCleanupOnStartup;
        }

        /// <summary>
        /// Evaluates current process RAM against the configured threshold.
        /// Safe to call on the main thread at any time.
        /// </summary>
        public void EvaluateAndCleanup()
        {
            // Checked before reading config so a running cleanup is never interrupted or doubled.
            if (_isCleanupRunning)
            {
                UnityLogger.Instance.Log("[MemoryCleanup] Skipped — cleanup already in progress.");
                return;
            }

            var config = TableDataManager.GetMemoryHandlerConfig();

            // With the flag off, nothing is measured and no cleanup starts.
            if (!config.FeatureFlag)
            {
                UnityLogger.Instance.Log("[MemoryCleanup] Skipped — featureFlag is disabled in backend config.", true);
                return;
            }

            float currentRamMB = GetCurrentProcessRamMB();
            // ThresholdPercentage is a percent, not a fraction: 50 gives 1.5x the baseline, 0
            // gives the baseline itself.
            float effectiveThreshold = baseMemoryThreshold * (1f + config.ThresholdPercentage / 100f);

            UnityLogger.Instance.Log(
                $"[MemoryCleanup] Evaluation — " +
                $"Current RAM: {currentRamMB:F1} MB | " +
                $"Base: {baseMemoryThreshold:F1} MB | " +
                $"ThresholdPct: {config.ThresholdPercentage:F1}% | " +
                $"Trigger at: {effectiveThreshold:F1} MB", true);

            // Uses >= so a reading exactly at the trigger still cleans up.
            if (currentRamMB >= effectiveThreshold)
            {
                UnityLogger.Instance.Log(
                    $"[MemoryCleanup] Threshold breached ({currentRamMB:F1} MB >= {effectiveThreshold:F1} MB). Running cleanup.", true);
                StartCoroutine(RunCleanup());
            }
            else
            {
                UnityLogger.Instance.Log(
                    $"[MemoryCleanup] Below threshold ({currentRamMB:F1} MB < {effectiveThreshold:F1} MB). No cleanup needed.", true);
            }
        }

        /// <summary>
        /// Marks a GC collection as running. A cleanup coroutine waits for the flag to
        /// clear before proceeding with the asset unload.
        /// </summary>
        public void GCCollectNow()
        {
            // Ignored while a cleanup or another collection is already marked as running.
            if (_isCleanupRunning || _isGcCollectRunning) return;
            _isGcCollectRunning = true;
            System.GC.Collect();
            _isGcCollectRunning = false;
        }

        /// <summary>
        /// Forces cleanup immediately, bypassing threshold and featureFlag checks.
        /// </summary>
        public void ForceCleanupNow()
        {
            // Skips the featureFlag and threshold checks but still honours the running guard.
            if (_isCleanupRunning)
            {
                UnityLogger.Instance.Log("[MemoryCleanup] ForceCleanupNow skipped — cleanup already in progress.");
                return;
            }

            StartCoroutine(RunCleanup());
        }

        /// <summary>
        /// Feeds both the threshold check and the logged working-set figure.
        /// </summary>
        private float GetCurrentProcessRamMB()
        {
            return 0; // Disabling Current memory to MB conversion as it's creating an unnecessary overhead on the client.
        }

        private IEnumerator RunCleanup()
        {
            // Set before the first yield so callers in the same frame already see the cleanup as
            // running.
            _isCleanupRunning = true;

            try
            {
                // Wait for any in-flight GC.Collect to finish before Unity unloads assets.
                yield return new WaitWhile(() => _isGcCollectRunning);

                LogDetailedMemory("Before Cleanup");

                // Release assets that Unity has already marked as unused.
                yield return Resources.UnloadUnusedAssets();

                // The log line only appears when the trim reports success.
                if (trimWorkingSet && TrimWorkingSetNow())
                    UnityLogger.Instance.Log("[MemoryCleanup] OS Working Set trimmed. Task Manager should reflect a drop shortly.");

                // Give the OS a moment to reflect the change.
                yield return new WaitForSecondsRealtime(0.5f);

                LogDetailedMemory("After Cleanup");

                UnityLogger.Instance.Log(
                    "[MemoryCleanup] Cleanup complete.\n" +
                    " Note: Unity Reserved numbers won't change — the trim only affects\n" +
                    " physical RAM backing (visible in Task Manager), not virtual address space.");
            }
            finally
            {
                // The finally resets the guard even if the coroutine is stopped or throws;
                // otherwise every later cleanup would be skipped.
                _isCleanupRunning = false;
            }
        }

        // ------------------------------------------------------------------
        // OS Working Set Trim
        // ------------------------------------------------------------------

        /// <summary>
        /// Working set trimming is disabled; always returns false.
        /// </summary>
        private bool TrimWorkingSetNow()
        {
            // Disabling Trim working State.
            return false;
        }

        // ------------------------------------------------------------------
        // Memory logging helpers
        // ------------------------------------------------------------------

        private void LogDetailedMemory(string label)
        {
            // All figures are read at one moment so the before and after snapshots compare like
            // with like.
            long allocated = Profiler.GetTotalAllocatedMemoryLong();
            long reserved = Profiler.GetTotalReservedMemoryLong();
            long unusedReserved = Profiler.GetTotalUnusedReservedMemoryLong();
            long monoHeap = Profiler.GetMonoHeapSizeLong();
            long monoUsed = Profiler.GetMonoUsedSizeLong();
            long gfxAlloc = Profiler.GetAllocatedMemoryForGraphicsDriver();
            // Passing false reads the size without forcing a collection, so logging does not
            // change the numbers it reports.
            long gcTotal = System.GC.GetTotalMemory(false);
            float processRamMB = GetCurrentProcessRamMB();

            UnityLogger.Instance.Log(
                $"[MemoryCleanup | {label}]\n" +
                $"  Working Set (Task Mgr) : {processRamMB:F1} MB\n" +

                // ── Unity Profiler totals ──
                $"  Unity Allocated        : {FormatBytes(allocated)}" +
                "  -- assets + objects Unity owns\n" +

                $"  Unity Reserved         : {FormatBytes(reserved)}" +
                "  -- allocated + headroom held from OS\n" +

                $"  Unity Unused           : {FormatBytes(unusedReserved)}" +
                "  -- reserved but currently idle\n" +

                // ── Mono / IL2CPP heap ──
                $"  Mono Heap Size         : {FormatBytes(monoHeap)}" +
                "  -- total C# managed heap size\n" +

                $"  Mono Used              : {FormatBytes(monoUsed)}" +
                "  -- live C# objects in heap\n" +

                // ── Graphics ──
                $"  GFX Driver             : {FormatBytes(gfxAlloc)}" +
                "  -- GPU memory mapped into process\n" +

                // ── Runtime ──
                $"  GC Mono Total          : {FormatBytes(gcTotal)}" +
                "  -- .NET runtime managed memory view\n" +

                $"  -- Task Manager will show ~200-300 MB MORE than Unity totals --\n" +
                $"     (engine runtime, DirectX/Vulkan overhead, thread stacks, OS page tables)");
        }

        /// <summary>
        /// Uses 1024-based units, e.g. 1536 bytes prints "1.5 KB" and 3,145,728 prints "3.0 MB".
        /// </summary>
        private static string FormatBytes(long bytes)
        {
            // Negative values recurse once on the magnitude and gain a leading minus sign.
            if (bytes < 0)
                return "-" + FormatBytes(-bytes);
            if (bytes < 1024L)
                return $"{bytes} B";
            if (bytes < 1_048_576L)
                return $"{bytes / 1024f:F1} KB";
            return $"{bytes / (1024f * 1024f):F1} MB";
        }
    }
}
