// Stand-in for the Unity engine: UnityEngine.Pool (object and collection pools).
using System;
using System.Collections.Generic;

namespace UnityEngine.Pool
{
    public class ObjectPool<T> where T : class
    {
        private readonly Stack<T> free;
        private readonly Func<T> createFunc;
        private readonly Action<T> onGet, onRelease, onDestroy;
        private readonly bool collectionCheck;
        private readonly int maxSize;

        public ObjectPool(Func<T> createFunc, Action<T> actionOnGet = null, Action<T> actionOnRelease = null, Action<T> actionOnDestroy = null,
            bool collectionCheck = true, int defaultCapacity = 10, int maxSize = 10000)
        {
            if (maxSize <= 0) throw new ArgumentException("Max Size must be greater than 0", nameof(maxSize));
            this.createFunc = createFunc ?? throw new ArgumentNullException(nameof(createFunc));
            onGet = actionOnGet;
            onRelease = actionOnRelease;
            onDestroy = actionOnDestroy;
            this.collectionCheck = collectionCheck;
            this.maxSize = maxSize;
            free = new Stack<T>(defaultCapacity);
        }

        public T Get()
        {
            T item = free.Count > 0 ? free.Pop() : createFunc();
            onGet?.Invoke(item);
            return item;
        }

        public void Release(T element)
        {
            if (collectionCheck && free.Contains(element))
                throw new InvalidOperationException("Trying to release an object that has already been released to the pool.");
            onRelease?.Invoke(element);
            if (free.Count < maxSize) free.Push(element);
            else onDestroy?.Invoke(element);
        }
    }

    public class CollectionPool<TCollection, TItem> where TCollection : class, ICollection<TItem>, new()
    {
        private static readonly ObjectPool<TCollection> pool = new ObjectPool<TCollection>(() => new TCollection(), null, c => c.Clear());

        public static TCollection Get()
        {
            // The lock serializes calls from several threads in this stub; Unity's CollectionPool
            // takes no lock.
            lock (pool) return pool.Get();
        }

        public static void Release(TCollection toRelease)
        {
            lock (pool) pool.Release(toRelease);
        }
    }
}
