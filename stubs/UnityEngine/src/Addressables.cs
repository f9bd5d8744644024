// Stand-in for Unity's Addressables package: assets loaded by key from the same folders as Resources, completed on the frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.AddressableAssets.ResourceLocators;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.ResourceManagement.ResourceProviders;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    /// <summary>The shared state of a handle: completed on the frame loop after it was started.</summary>
    internal sealed class AddressableOperation : AsyncOperation
    {
        internal object result;
        internal AsyncOperationStatus status;
        internal Exception exception;
        internal string debugName;
        internal bool released;
        internal Func<(object result, Exception error)> work;
        internal event Action completed;

        internal override void Complete()
        {
            try
            {
                (result, exception) = work();
            }
            catch (Exception e)
            {
                exception = e;
            }
            status = exception == null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
            base.Complete();
            Action handlers = completed;
            completed = null;
            handlers?.Invoke();
        }

        internal void OnCompleted(Action a)
        {
            if (isDone) a();
            else completed += a;
        }
    }

    public struct AsyncOperationHandle
    {
        internal AddressableOperation op;

        public object Result => op?.result;
        public string DebugName => op?.debugName ?? "";
        public bool IsValid() => op != null && !op.released;
    }

    public struct AsyncOperationHandle<TObject>
    {
        internal AddressableOperation op;

        public AsyncOperationStatus Status => op?.status ?? AsyncOperationStatus.None;
        public Exception OperationException => op?.exception;
        /// <summary>
        /// A released or default handle still gives its result (or default) in this stub, whereas
        /// Addressables throws when an invalid handle's Result is read.
        /// </summary>
        public TObject Result => op != null && op.result is TObject t ? t : default;
        public string DebugName => op?.debugName ?? "";
        public bool IsValid() => op != null && !op.released;

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add
            {
                if (op == null || value == null) return;
                AsyncOperationHandle<TObject> self = this;
                op.OnCompleted(() => value(self));
            }
            // Removing a Completed handler does nothing in this stub, so a handler added earlier
            // still runs; in Addressables, -= detaches it.
            remove { }
        }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> h) => new AsyncOperationHandle { op = h.op };
    }
}

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    public interface IResourceLocation
    {
        string ProviderId { get; }
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public abstract class ResourceProviderBase { }

    /// <summary>The provider of assets kept in Resources folders.</summary>
    public class LegacyResourcesProvider : ResourceProviderBase { }
}

namespace UnityEngine.AddressableAssets.ResourceLocators
{
    public interface IResourceLocator
    {
        bool Locate(object key, Type type, out IList<IResourceLocation> locations);
    }
}

namespace UnityEngine.AddressableAssets
{
    [Serializable]
    public class AssetReference
    {
        [SerializeField] private string m_AssetGUID = "";

        public AssetReference() { }
        public AssetReference(string guid) => m_AssetGUID = guid ?? "";

        public virtual string AssetGUID => m_AssetGUID;
    }

    [Serializable]
    public class AssetReferenceT<TObject> : AssetReference where TObject : Object
    {
        public AssetReferenceT(string guid) : base(guid) { }
    }

    /// <summary>Every asset of the resource folders is located by its path there (as the Resources provider's).</summary>
    internal sealed class FolderLocator : IResourceLocator
    {
        private sealed class Location : IResourceLocation
        {
            public string ProviderId => typeof(LegacyResourcesProvider).FullName;
        }

        public bool Locate(object key, Type type, out IList<IResourceLocation> locations)
        {
            locations = null;
            string path = Addressables.KeyPath(key);
            if (path == null) return false;
            foreach (string file in Resources.FindFiles(path))
            {
                locations = new List<IResourceLocation> { new Location() };
                return true;
            }
            return false;
        }
    }

    public static class Addressables
    {
        private static readonly IResourceLocator locator = new FolderLocator();

        public static IEnumerable<IResourceLocator> ResourceLocators
        {
            get { yield return locator; }
        }

        internal static string KeyPath(object key) => key is AssetReference r ? r.AssetGUID : key as string;

        private static AsyncOperationHandle<T> Start<T>(string debugName, Func<(object, Exception)> work)
        {
            var op = new AddressableOperation { debugName = debugName, work = work };
            EngineLoop.AddOperation(op);
            return new AsyncOperationHandle<T> { op = op };
        }

        public static AsyncOperationHandle<IResourceLocator> InitializeAsync() =>
            Start<IResourceLocator>("InitializationOperation", () => (locator, null));

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            string path = KeyPath(key);
            return Start<TObject>(path ?? "", () =>
            {
                Object o = path == null ? null : Resources.Load(path, typeof(TObject));
                return o is TObject ? (o, null) : (null, new InvalidKeyException(key, typeof(TObject)));
            });
        }

        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback)
        {
            string path = KeyPath(key);
            return Start<IList<TObject>>(path ?? "", () =>
            {
                var list = new List<TObject>();
                if (path != null)
                    foreach (Object o in Resources.LoadAll(path, typeof(TObject)))
                        if (o is TObject t)
                        {
                            list.Add(t);
                            callback?.Invoke(t);
                        }
                return list.Count > 0 ? (list, null) : (null, new InvalidKeyException(key, typeof(TObject)));
            });
        }

        public static void Release(AsyncOperationHandle handle)
        {
            // Release only marks the handle invalid in this stub, with no reference counting or
            // unloading; in Addressables it decrements the asset's reference count and can unload
            // it.
            if (handle.op != null) handle.op.released = true;
        }

        public static void Release<TObject>(AsyncOperationHandle<TObject> handle)
        {
            if (handle.op != null) handle.op.released = true;
        }
    }

    public class InvalidKeyException : Exception
    {
        public InvalidKeyException(object key, Type type) : base("No asset found for key '" + key + "' of type " + type?.Name) { }
    }
}
