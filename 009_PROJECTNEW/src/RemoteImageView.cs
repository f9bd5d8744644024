/*
 * Shows a remotely downloaded image in a RawImage, with a loader indicator while it waits. Load,
 * Clear and OnDisable each increment _generation. The download callback captures the generation at
 * request time and drops its result if the count has since moved on, so only the latest request
 * can set the texture or fire onLoaded.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public sealed class RemoteImageView : MonoBehaviour
{
    [SerializeField] private RawImage image;
    [SerializeField] private LoaderManager loader;

    public bool HasImage => image != null && image.enabled;

    private int _generation;

    private void Reset()
    {
        image = GetComponent<RawImage>();
        loader = GetComponentInChildren<LoaderManager>(true);
    }

    private void OnDisable()
    {
        _generation++;
    }

    public void Load(string url, Action onLoaded = null)
    {
        _generation++;
        var generation = _generation;

        ShowLoading();

        // An empty or whitespace URL leaves the view in its loading state, and onLoaded is never
        // called.
        if (string.IsNullOrWhiteSpace(url))
        {
            return;
        }

        Action<Sprite> onDownloaded = sprite =>
        {
            // Unity's destroyed-object check makes this == null true after destruction, so late
            // callbacks are ignored, as are results from superseded requests.
            if (this == null || generation != _generation)
            {
                return;
            }

            // A null sprite or texture also leaves the loader showing and skips onLoaded.
            if (sprite == null || sprite.texture == null)
            {
                return;
            }

            if (image != null)
            {
                image.texture = sprite.texture;
                image.enabled = true;
            }

            if (loader != null)
            {
                loader.IsShowLoader(false);
            }

            onLoaded?.Invoke();
        };

        // URLs ending in .webp are sent to a separate downloader; all others use DownloadImage.
        if (IsWebP(url))
        {
            ResourceDownloader.DownloadImageWebP(url, onDownloaded);
            return;
        }

        ResourceDownloader.DownloadImage(url, onDownloaded);
    }

    public void Clear()
    {
        _generation++;
        ShowLoading();
    }

    private static bool IsWebP(string url)
    {
        // The query string is cut off before the extension test, so "a.WEBP?v=2" becomes "a.WEBP",
        // which matches because the comparison ignores case.
        var queryIndex = url.IndexOf('?');
        var path = queryIndex >= 0 ? url.Substring(0, queryIndex) : url;
        return path.EndsWith(".webp", StringComparison.OrdinalIgnoreCase);
    }

    private void ShowLoading()
    {
        if (image != null)
        {
            image.enabled = false;
            image.texture = null;
        }

        if (loader != null)
        {
            loader.IsShowLoader(true);
        }
    }
}
