/*
 * Resolves a remote image to a sprite: first from a local cache file, then by asking the Electron
 * host (via LobbyApiRequestManager) to download it. Concurrent requests for the same URL share one
 * PendingRequest. OnResponse takes the host's reply, loads the returned file and hands the sprite
 * to every waiting callback. If the host reports failure, the file cannot be loaded, or there is
 * no reply within the timeout, ResourceDownloader downloads the image directly for all waiting
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.UnityUtils;

public static class ElectronImageDownloader
{
    private sealed class PendingRequest
    {
        public readonly List<Action<Sprite>> Callbacks = new List<Action<Sprite>>();
    }

    /// <summary>
    /// Keyed by remote URL. An entry lives from the first request until a reply or the timeout
    /// removes it.
    /// </summary>
    private static readonly Dictionary<string, PendingRequest> _pendingRequests = new Dictionary<string, PendingRequest>();

    private const int ResponseTimeoutMs = 60000;

    /// <summary>
    /// An empty cachePath skips the file read and goes straight to the host request.
    /// </summary>
    public static void Load(string cachePath, string remoteUrl, Action<Sprite> callback)
    {
        if (string.IsNullOrEmpty(cachePath))
        {
            RequestFromElectron(remoteUrl, callback);
            return;
        }
        ResourceDownloader.LoadImageFromFile(cachePath, (sprite, reason) =>
        {
            if (sprite != null)
            {
                callback?.Invoke(sprite);
                return;
            }
            UnityLogger.Instance.Log($"Electron Image cache file {reason}: {cachePath}, requesting from Electron");
            RequestFromElectron(remoteUrl, callback);
        });
    }

    public static void OnResponse(string remoteUrl, string cachePath, string error)
    {
        // Remove both fetches and clears the entry, so a duplicate or late reply for the same URL
        // is ignored and the timeout finds nothing to expire.
        if (string.IsNullOrEmpty(remoteUrl) || !_pendingRequests.Remove(remoteUrl, out var request))
            return;
        if (string.IsNullOrEmpty(cachePath))
        {
            UnityLogger.Instance.Warn($"Electron Image download failed for {remoteUrl}: {error}, downloading in Unity");
            FallBackToUnityDownload(remoteUrl, request);
            return;
        }
        ResourceDownloader.LoadImageFromFile(cachePath, (sprite, reason) =>
        {
            if (sprite == null)
            {
                UnityLogger.Instance.Warn($"Electron Image cached file {reason}: {cachePath}, downloading in Unity");
                FallBackToUnityDownload(remoteUrl, request);
                return;
            }
            // When TryInvokeCallbacks returns false, the loaded sprite is destroyed rather than
            // kept.
            if (!ResourceDownloader.TryInvokeCallbacks(remoteUrl, request.Callbacks, sprite))
                ResourceDownloader.DestroyOrphanedSprite(sprite);
        });
    }

    private static void RequestFromElectron(string remoteUrl, Action<Sprite> callback)
    {
        // An empty URL goes straight to ResourceDownloader without a pending entry or timeout.
        if (string.IsNullOrEmpty(remoteUrl))
        {
            ResourceDownloader.DownloadImage(remoteUrl, callback);
            return;
        }
        // A later caller for the same URL joins the existing request, without a new host call or
        // timer.
        if (_pendingRequests.TryGetValue(remoteUrl, out var pending))
        {
            pending.Callbacks.Add(callback);
            return;
        }
        var request = new PendingRequest();
        request.Callbacks.Add(callback);
        _pendingRequests[remoteUrl] = request;
        LobbyApiRequestManager.RequestImageDownload(remoteUrl);
        ExpireAfterTimeout(remoteUrl, request);
    }

    /// <summary>
    /// Fire-and-forget timer; it reads and changes _pendingRequests after the delay.
    /// </summary>
    private static async void ExpireAfterTimeout(string remoteUrl, PendingRequest request)
    {
        await Task.Delay(ResponseTimeoutMs);
        // The reference check stops an older timer from expiring a newer request made for the same
        // URL after the first one was answered.
        if (!_pendingRequests.TryGetValue(remoteUrl, out var pending) || pending != request)
            return;
        _pendingRequests.Remove(remoteUrl);
        UnityLogger.Instance.Log($"Electron Image no reply in {ResponseTimeoutMs / 1000}s for {remoteUrl}, downloading in Unity");
        UnityLogger.Instance.Error("Handled Error Electron Image download timed out");
        FallBackToUnityDownload(remoteUrl, request);
    }

    private static void FallBackToUnityDownload(string remoteUrl, PendingRequest request)
    {
        ResourceDownloader.DownloadImage(remoteUrl, sprite =>
        {
            ResourceDownloader.TryInvokeCallbacks(remoteUrl, request.Callbacks, sprite);
        });
    }
}
