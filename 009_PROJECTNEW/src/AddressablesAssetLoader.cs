/*
 * Loads assets through Unity Addressables and hands each caller the asset together with an integer
 * handle, which the caller later passes to Release. A request made before Addressables is ready is
 * queued. The first such request starts initialisation, and the queue is drained in order once it
 * completes. Successful loads are kept in a dictionary under handles counted up from 1, so 0
 * always means there is nothing to release. Every failure path reports through Complete with a
 * null asset and handle 0: a disabled loader, an unknown address, a failed load, or a queued load
 * that throws.
 */
using _PROJECT_NEW.Scripts.UnityUtils;
using ElveFen.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public sealed class AddressablesAssetLoader : IAssetLoader
{
    private const string InitFailedMessage = "Addressables initialisation failed";
    private const string QueuedLoadFailedMessage = "Queued asset load failed";
    private const string CallbackFailedMessage = "Asset load callback threw";
    /// <summary>
    /// Created lazily by Shared on first access.
    /// </summary>
    private static AddressablesAssetLoader shared;
    /// <summary>
    /// Key runs the load; Value reports failure to the caller if Key throws.
    /// </summary>
    private readonly Queue<KeyValuePair<Action, Action>> waiting = new Queue<KeyValuePair<Action, Action>>();
    private readonly Dictionary<int, AsyncOperationHandle> handles = new Dictionary<int, AsyncOperationHandle>();
    private readonly bool disabled;
    private bool initializing;
    /// <summary>
    /// Set to true after initialisation completes even when it failed, so later loads skip the
    /// queue.
    /// </summary>
    private bool ready;
    /// <summary>
    /// Starts at 1 so that 0 can mean no handle; handles are never reused after release.
    /// </summary>
    private int nextHandle = 1;

    public static AddressablesAssetLoader Shared
    {
        get
        {
            // Disabled when the process command line contains -disableAddressables; in that case
            // every load completes at once with null and 0.
            return shared ?? (shared = new AddressablesAssetLoader(System.Environment.GetCommandLineArgs().Contains("-disableAddressables")));
        }
    }

    public AddressablesAssetLoader(bool disabled) => this.disabled = disabled;
    /// <summary>
    /// Number of loaded assets whose handles have not yet been released.
    /// </summary>
    public int OpenHandleCount => handles.Count;

    public void Load<T>(string address, Action<T, int> onLoaded) where T : UnityEngine.Object
    {
        if (disabled)
        {
            Complete(onLoaded, null, 0);
            return;
        }

        WhenReady(() => LoadReady(address, onLoaded), () => Complete(onLoaded, null, 0));
    }

    /// <summary>
    /// Unknown handles, 0 and already released handles are ignored, because the entry is removed
    /// before Addressables.Release, which makes a second call a no-op.
    /// </summary>
    public void Release(int handle)
    {
        if (!handles.TryGetValue(handle, out AsyncOperationHandle operation))
            return;

        handles.Remove(handle);
        Addressables.Release(operation);
    }

    private void LoadReady<T>(string address, Action<T, int> onLoaded) where T : UnityEngine.Object
    {
        // An address that no locator knows for type T completes with null and 0 without starting a
        // load.
        if (!Exists(address, typeof(T)))
        {
            Complete(onLoaded, null, 0);
            return;
        }

        AsyncOperationHandle<T> operation = Addressables.LoadAssetAsync<T>(address);
        operation.Completed += completed =>
        {
            if (completed.Status != AsyncOperationStatus.Succeeded)
            {
                // A failed operation is released at once and never gets a handle.
                Addressables.Release(completed);
                Complete(onLoaded, null, 0);
                return;
            }

            // For example, the first successful load gets handle 1 and the second gets 2.
            int handle = nextHandle++;
            handles[handle] = completed;
            Complete(onLoaded, completed.Result, handle);
        };
    }

    /// <summary>
    /// Written as System.Type because the global class named Type would otherwise be picked.
    /// </summary>
    private static bool Exists(string address, System.Type type)
    {
        foreach (UnityEngine.AddressableAssets.ResourceLocators.IResourceLocator locator in Addressables.ResourceLocators)
        {
            if (locator.Locate(address, type, out _))
                return true;
        }

        return false;
    }

    private void WhenReady(Action action, Action fail)
    {
        // Once ready, the action runs synchronously on the caller's path.
        if (ready)
        {
            action();
            return;
        }

        waiting.Enqueue(new KeyValuePair<Action, Action>(action, fail));
        // Requests that arrive during initialisation only join the queue.
        if (initializing)
            return;

        initializing = true;
        Addressables.InitializeAsync().Completed += operation =>
        {
            // A failure is logged, but ready is still set and the queue still runs.
            if (operation.Status != AsyncOperationStatus.Succeeded)
            {
                UnityLogger.Instance.Log($"{InitFailedMessage}: {operation.OperationException}", true);
                UnityLogger.Instance.Error(InitFailedMessage, false);
            }

            ready = true;
            while (waiting.Count > 0)
                RunQueued(waiting.Dequeue());
        };
    }

    private static void RunQueued(KeyValuePair<Action, Action> request)
    {
        try
        {
            // If the queued action throws, the fail callback runs so the caller still gets a null
            // result.
            request.Key();
        }
        catch (Exception ex)
        {
            UnityLogger.Instance.Log($"{QueuedLoadFailedMessage}: {ex}", true);
            UnityLogger.Instance.Error(QueuedLoadFailedMessage, false);
            request.Value();
        }
    }

    private void Complete<T>(Action<T, int> onLoaded, T asset, int handle) where T : UnityEngine.Object
    {
        try
        {
            onLoaded?.Invoke(asset, handle);
        }
        catch (Exception ex)
        {
            UnityLogger.Instance.Log($"{CallbackFailedMessage}: {ex}", true);
            UnityLogger.Instance.Error(CallbackFailedMessage, false);
            // If the callback throws after receiving a real handle, that handle is released and
            // stops being valid.
            if (handle != 0)
                Release(handle);
        }
    }
}
