/*
 * Sends sprite, text, sound and prefab loads either to Unity Addressables or to a wrapped fallback
 * provider, based on the key's prefix and on whether Addressables is enabled. Addressables work is
 * posted through UnityMainThreadDispatcher and held by WhenReady until
 * Addressables.InitializeAsync completes. The fallback loads instead if dispatch fails, the key
 * has no non-Resources location, or the load fails. Each successful load keeps its handle in one
 * of three places: handEndHandles (released in bulk by UnloadAll or singly by Release), per-asset
 * stacks (released one per Release call), or sprite-array handles (released by ReleaseSprites).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElveFen.Contracts;
using PimDeWitte.UnityMainThreadDispatcher;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using _PROJECT_NEW.Scripts.UnityUtils;

public sealed class AddressablesResourceProvider : IResourceProvider, IAddressableKeyProvider
{
    /// <summary>
    /// When present on the command line, this flag turns off the migratedPrefixes routing. Keys
    /// matching addressablesOnlyPrefixes still go to Addressables.
    /// </summary>
    public const string DisableArgument = "-disableAddressables";
    /// <summary>
    /// Locations served by this provider id are backed by Resources, so IsAddressable does not
    /// count them as Addressables content.
    /// </summary>
    private static readonly string LegacyResourcesProviderId = typeof(UnityEngine.ResourceManagement.ResourceProviders.LegacyResourcesProvider).FullName;

    private readonly IResourceProvider fallback;
    private readonly string[] migratedPrefixes;
    private readonly string[] addressablesOnlyPrefixes;
    private readonly bool enabled;
    /// <summary>
    /// Holds handles for loads made with unloadAfterHandEnd true. UnloadAll releases them all at
    /// once, and Release removes one by matching its result.
    /// </summary>
    private readonly List<AsyncOperationHandle> handEndHandles = new List<AsyncOperationHandle>();
    /// <summary>
    /// Each asset has a stack because the same object can be loaded persistently more than once.
    /// Each Release pops one handle: two loads push two handles, the first Release leaves one, and
    /// the second removes the entry.
    /// </summary>
    private readonly Dictionary<UnityEngine.Object, Stack<AsyncOperationHandle>> persistentHandles = new Dictionary<UnityEngine.Object, Stack<AsyncOperationHandle>>();
    /// <summary>
    /// Holds every object delivered by an Addressables load, so Release does not forward such an
    /// object to the fallback once no handle matches it.
    /// </summary>
    private readonly HashSet<UnityEngine.Object> addressableAssets = new HashSet<UnityEngine.Object>();
    /// <summary>
    /// Keyed by the exact array instance passed to the callback. ReleaseSprites therefore needs
    /// that same array, not a copy.
    /// </summary>
    private readonly Dictionary<Sprite[], AsyncOperationHandle<IList<Sprite>>> spriteSetHandles = new Dictionary<Sprite[], AsyncOperationHandle<IList<Sprite>>>();
    /// <summary>
    /// Actions requested before initialization finished; they run in order once it completes.
    /// </summary>
    private readonly Queue<Action> waiting = new Queue<Action>();
    /// <summary>
    /// Ensures InitializeAsync is started only once while calls keep queuing.
    /// </summary>
    private bool initializing;
    private bool ready;

    /// <summary>
    /// Reads the process command line, so the disable flag can be passed at launch.
    /// </summary>
    public AddressablesResourceProvider(IResourceProvider fallback, params string[] migratedPrefixes)
        : this(fallback, migratedPrefixes, Array.Empty<string>(), Environment.GetCommandLineArgs())
    {
    }

    public AddressablesResourceProvider(
        IResourceProvider fallback,
        string[] migratedPrefixes,
        string[] addressablesOnlyPrefixes,
        string[] commandLine)
    {
        this.fallback = fallback;
        this.migratedPrefixes = migratedPrefixes ?? Array.Empty<string>();
        this.addressablesOnlyPrefixes = addressablesOnlyPrefixes ?? Array.Empty<string>();
        // Needs at least one migrated prefix and no disable flag. For example, prefixes {"UI/"}
        // with "-disableAddressables" among the arguments gives false.
        enabled = this.migratedPrefixes.Length > 0 && !(commandLine ?? Array.Empty<string>()).Contains(DisableArgument);
    }

    /// <summary>
    /// Diagnostic totals across all three handle collections; a sprite set counts as one handle.
    /// </summary>
    public int OpenHandleCount => handEndHandles.Count + persistentHandles.Values.Sum(stack => stack.Count) + spriteSetHandles.Count;
    public IEnumerable<string> OpenHandleKeys => handEndHandles.Concat(persistentHandles.Values.SelectMany(stack => stack)).Select(handle => handle.DebugName).Concat(spriteSetHandles.Values.Select(handle => handle.DebugName));
    public int FallbackTrackedCount => fallback is ResourcesResourceProvider resources ? resources.TrackedCount : 0;

    public bool IsMigrated(string key)
    {
        // Because && binds tighter than ||, a match in addressablesOnlyPrefixes returns true even
        // when enabled is false. The match ignores case: key "X/a" matches prefix "x/".
        return !string.IsNullOrEmpty(key) && (enabled && HasPrefix(migratedPrefixes, key) || HasPrefix(addressablesOnlyPrefixes, key));
    }

    private static bool HasPrefix(string[] prefixes, string key)
    {
        return prefixes.Any(prefix => key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
    }

    public bool IsAddressable<T>(string key) where T : UnityEngine.Object
    {
        // Returns false until initialization completes. Loads reach this point only through
        // WhenReady, which runs them after ready is set.
        if (!ready || string.IsNullOrEmpty(key))
            return false;
        if (!enabled && !HasPrefix(addressablesOnlyPrefixes, key))
            return false;
        // Checks every registered locator. Returns true as soon as one location for this key and
        // type T uses a provider other than legacy Resources.
        foreach (var locator in Addressables.ResourceLocators)
        {
            IList<IResourceLocation> locations;
            if (!locator.Locate(key, typeof(T), out locations))
                continue;
            for (int i = 0; i < locations.Count; i++)
            {
                if (locations[i].ProviderId != LegacyResourcesProviderId)
                    return true;
            }
        }
        return false;
    }

    public void LoadSprite(string path, Action<Sprite> callback, bool unloadAfterHandEnd = true)
    {
        Route(path, callback, unloadAfterHandEnd, () => fallback.LoadSprite(path, callback, unloadAfterHandEnd));
    }

    public void LoadAllSprites(string path, Action<Sprite[]> callback)
    {
        if (!IsMigrated(path))
        {
            fallback.LoadAllSprites(path, callback);
            return;
        }
        // Dispatch returning false means the work could not be posted, so the fallback handles the
        // request right away.
        if (!UnityMainThreadDispatcher.Dispatch(() => WhenReady(() => LoadAddressableSprites(path, callback))))
            fallback.LoadAllSprites(path, callback);
    }

    public void ReleaseSprites(Sprite[] sprites)
    {
        if (sprites == null)
            return;
        // Only arrays produced by LoadAddressableSprites are in this map; any other array is
        // passed to the fallback.
        if (spriteSetHandles.TryGetValue(sprites, out var handle))
        {
            spriteSetHandles.Remove(sprites);
            if (handle.IsValid())
                Addressables.Release(handle);
            return;
        }
        fallback.ReleaseSprites(sprites);
    }

    public void LoadText(string path, Action<TextAsset> callback, bool unloadAfterHandEnd = true)
    {
        Route(path, callback, unloadAfterHandEnd, () => fallback.LoadText(path, callback, unloadAfterHandEnd));
    }

    public void LoadSound(string path, Action<AudioClip> callback, bool unloadAfterHandEnd = true)
    {
        Route(path, callback, unloadAfterHandEnd, () => fallback.LoadSound(path, callback, unloadAfterHandEnd));
    }

    public void LoadGameObject(string path, Action<GameObject> callback, bool unloadAfterHandEnd = true)
    {
        Route(path, callback, unloadAfterHandEnd, () => fallback.LoadGameObject(path, callback, unloadAfterHandEnd));
    }

    public void LoadGameObjectByKey(object key, Action<GameObject> callback)
    {
        // An arbitrary key has no fallback path, so a failed dispatch reports null to the
        // callback.
        if (!UnityMainThreadDispatcher.Dispatch(() => WhenReady(() => LoadAddressableByKey(key, callback))))
            callback?.Invoke(null);
    }

    public void Release(UnityEngine.Object asset)
    {
        if (asset == null)
            return;
        // Persistent handles are checked before hand-end handles, so an object held both ways
        // gives up a persistent handle first.
        if (persistentHandles.TryGetValue(asset, out var stack))
        {
            var releaseHandle = stack.Pop();
            if (stack.Count == 0)
                persistentHandles.Remove(asset);
            if (releaseHandle.IsValid())
                Addressables.Release(releaseHandle);
            return;
        }
        // Linear scan by reference equality of the result; it releases the first matching handle
        // and stops.
        for (int i = 0; i < handEndHandles.Count; i++)
        {
            var handle = handEndHandles[i];
            if (handle.IsValid() && ReferenceEquals(handle.Result, asset))
            {
                handEndHandles.RemoveAt(i);
                Addressables.Release(handle);
                return;
            }
        }
        // An Addressables object whose handle is already gone is dropped here rather than being
        // passed to the fallback.
        if (!addressableAssets.Contains(asset))
            fallback.Release(asset);
    }

    public void UnloadAll()
    {
        // Tries to release on the main thread and releases directly on the current thread if
        // dispatch fails. The fallback is unloaded immediately either way.
        if (!UnityMainThreadDispatcher.Dispatch(ReleaseHandEndHandles))
            ReleaseHandEndHandles();
        fallback.UnloadAll();
    }

    private void ReleaseHandEndHandles()
    {
        foreach (var handle in handEndHandles)
        {
            if (handle.IsValid())
                Addressables.Release(handle);
        }
        handEndHandles.Clear();
    }

    /// <summary>
    /// Keys that are not migrated load synchronously from the fallback on the calling thread.
    /// Migrated keys go through the dispatcher and WhenReady, and loadFromFallback is the recovery
    /// for every failure path.
    /// </summary>
    private void Route<T>(string key, Action<T> callback, bool unloadAfterHandEnd, Action loadFromFallback) where T : UnityEngine.Object
    {
        if (!IsMigrated(key))
        {
            loadFromFallback();
            return;
        }
        if (!UnityMainThreadDispatcher.Dispatch(() => WhenReady(() => LoadAddressable(key, callback, unloadAfterHandEnd, loadFromFallback))))
            loadFromFallback();
    }

    private void LoadAddressable<T>(string key, Action<T> callback, bool unloadAfterHandEnd, Action loadFromFallback) where T : UnityEngine.Object
    {
        // Stays at the default, invalid handle when the key is not addressable for T or
        // LoadAssetAsync throws; both cases fall through to the fallback below.
        AsyncOperationHandle<T> handle = default(AsyncOperationHandle<T>);
        try
        {
            if (IsAddressable<T>(key))
                handle = Addressables.LoadAssetAsync<T>(key);
        }
        catch (Exception exception)
        {
            UnityLogger.Instance.Log($"Addressables load of {key} failed, using Resources: {exception}", true);
            UnityLogger.Instance.Error("Addressables load failed");
        }
        if (!handle.IsValid())
        {
            loadFromFallback();
            return;
        }
        // A failed operation is released before retrying through the fallback. A successful handle
        // is stored by lifetime before the callback runs, so Release can find it even from inside
        // the callback.
        handle.Completed += completed =>
        {
            if (completed.Status != AsyncOperationStatus.Succeeded)
            {
                Addressables.Release(completed);
                loadFromFallback();
                return;
            }
            if (unloadAfterHandEnd)
                handEndHandles.Add(completed);
            else
            {
                if (!persistentHandles.TryGetValue(completed.Result, out var stack))
                    persistentHandles[completed.Result] = stack = new Stack<AsyncOperationHandle>();
                stack.Push(completed);
            }
            addressableAssets.Add(completed.Result);
            callback?.Invoke(completed.Result);
        };
    }

    /// <summary>
    /// The key is not checked against prefixes or IsAddressable. Results are always kept as
    /// persistent handles, so each one needs a matching Release.
    /// </summary>
    private void LoadAddressableByKey(object key, Action<GameObject> callback)
    {
        AsyncOperationHandle<GameObject> handle = default(AsyncOperationHandle<GameObject>);
        try
        {
            handle = Addressables.LoadAssetAsync<GameObject>(key);
        }
        catch (Exception exception)
        {
            UnityLogger.Instance.Log($"Addressables load of key {key} failed: {exception}", true);
            UnityLogger.Instance.Error("Addressables load failed");
        }
        if (!handle.IsValid())
        {
            callback?.Invoke(null);
            return;
        }
        handle.Completed += completed =>
        {
            if (completed.Status != AsyncOperationStatus.Succeeded)
            {
                Addressables.Release(completed);
                callback?.Invoke(null);
                return;
            }
            if (!persistentHandles.TryGetValue(completed.Result, out var stack))
                persistentHandles[completed.Result] = stack = new Stack<AsyncOperationHandle>();
            stack.Push(completed);
            addressableAssets.Add(completed.Result);
            callback?.Invoke(completed.Result);
        };
    }

    /// <summary>
    /// The label is checked with IsAddressable&lt;Sprite&gt; and then used to load every matching
    /// sprite; the per-asset callback is null.
    /// </summary>
    private void LoadAddressableSprites(string label, Action<Sprite[]> callback)
    {
        AsyncOperationHandle<IList<Sprite>> handle = default(AsyncOperationHandle<IList<Sprite>>);
        try
        {
            if (IsAddressable<Sprite>(label))
                handle = Addressables.LoadAssetsAsync<Sprite>(label, null);
        }
        catch (Exception exception)
        {
            UnityLogger.Instance.Log($"Addressables load of sprite set {label} failed, using Resources: {exception}", true);
            UnityLogger.Instance.Error("Addressables load failed");
        }
        if (!handle.IsValid())
        {
            fallback.LoadAllSprites(label, callback);
            return;
        }
        handle.Completed += completed =>
        {
            if (completed.Status != AsyncOperationStatus.Succeeded || completed.Result == null)
            {
                Addressables.Release(completed);
                fallback.LoadAllSprites(label, callback);
                return;
            }
            // Copies the results into a fresh array, which becomes both the value given to the
            // caller and the key for ReleaseSprites.
            var sprites = new Sprite[completed.Result.Count];
            completed.Result.CopyTo(sprites, 0);
            spriteSetHandles[sprites] = completed;
            callback?.Invoke(sprites);
        };
    }

    /// <summary>
    /// The first call before readiness starts InitializeAsync. Later calls only queue until it
    /// completes. After readiness, actions run inline on the caller's thread.
    /// </summary>
    private void WhenReady(Action action)
    {
        if (ready)
        {
            action();
            return;
        }
        waiting.Enqueue(action);
        if (initializing)
            return;
        initializing = true;
        Addressables.InitializeAsync().Completed += _ =>
        {
            ready = true;
            // Drains in first-in, first-out order. RunSafely keeps one throwing action from
            // stopping the rest of the queue.
            while (waiting.Count > 0)
                RunSafely(waiting.Dequeue());
        };
    }

    private static void RunSafely(Action action)
    {
        try
        {
            action();
        }
        catch (Exception exception)
        {
            UnityLogger.Instance.Log($"Queued Addressables load failed: {exception}", true);
            UnityLogger.Instance.Error("Addressables queued load failed");
        }
    }
}
