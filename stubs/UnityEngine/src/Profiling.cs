// Stand-in for the Unity engine: UnityEngine.Profiling (memory figures from the .NET runtime; no graphics driver).
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long GetTotalAllocatedMemoryLong() => GC.GetTotalMemory(false);
        public static long GetTotalReservedMemoryLong() => Math.Max(GC.GetGCMemoryInfo().HeapSizeBytes, GC.GetTotalMemory(false));
        public static long GetTotalUnusedReservedMemoryLong() => Math.Max(0, GetTotalReservedMemoryLong() - GetTotalAllocatedMemoryLong());
        public static long GetMonoHeapSizeLong() => GetTotalReservedMemoryLong();
        public static long GetMonoUsedSizeLong() => GC.GetTotalMemory(false);
        public static long GetAllocatedMemoryForGraphicsDriver() => 0;
    }
}
