// Stand-in for the Unity.Collections, Unity.Jobs and Unity.Burst packages: managed arrays and jobs run at once on the calling thread.
using System;

namespace Unity.Collections
{
    public enum Allocator { Invalid, None, Temp, TempJob, Persistent }

    /// <summary>A plain managed array.</summary>
    public struct NativeArray<T> : IDisposable where T : struct
    {
        private T[] items;

        public NativeArray(int length, Allocator allocator) => items = new T[length];
        public NativeArray(T[] array, Allocator allocator) => items = (T[])array.Clone();

        public int Length => items?.Length ?? 0;

        public T this[int index]
        {
            get => items[index];
            set => items[index] = value;
        }

        public void Dispose() => items = null;
    }
}

namespace Unity.Jobs
{
    public interface IJobParallelFor
    {
        void Execute(int index);
    }

    /// <summary>Jobs run when scheduled, so every handle is complete.</summary>
    public struct JobHandle
    {
        public bool IsCompleted => true;
        public void Complete() { }
    }

    public static class IJobParallelForExtensions
    {
        public static JobHandle Schedule<T>(this T jobData, int arrayLength, int innerloopBatchCount, JobHandle dependsOn = default) where T : struct, IJobParallelFor
        {
            for (int i = 0; i < arrayLength; i++) jobData.Execute(i);
            return default;
        }
    }
}

namespace Unity.Burst
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Assembly)]
    public sealed class BurstCompileAttribute : Attribute
    {
        public bool CompileSynchronously { get; set; }
    }
}
