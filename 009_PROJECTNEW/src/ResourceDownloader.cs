using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using _PROJECT_NEW.Scripts.UnityUtils;
using PimDeWitte.UnityMainThreadDispatcher;
using UnityEngine;
using UnityEngine.Networking;
using VGExtension;

/// <summary>
/// Static helpers that load web images through a disk cache keyed by a hash of the URL. All static
/// state here is unsynchronised, so calls are expected on Unity's main thread.
/// </summary>
public class ResourceDownloader
{
    private const int TextureCompressionAlignmentSize = 4;
    private const    int MaxTextureDimension                 = 2048;

    /// <summary>
    /// Instance IDs of sprites built by CreateSpriteFromData, so callers can tell these from shared
    /// Resources sprites before destroying them.
    /// </summary>
    private static readonly HashSet<int> ownedSprites = new();

    public static bool OwnsSprite(Sprite sprite) => sprite != null && ownedSprites.Contains(sprite.GetInstanceID());

    /// <summary>
    /// Destroys the sprite and its texture only when this class created it; shared or foreign
    /// sprites are left untouched.
    /// </summary>
    public static void DestroyOwnedSprite(Sprite sprite)
    {
        if (!OwnsSprite(sprite)) return;
        DestroyOrphanedSprite(sprite);
    }

    /// <summary>
    /// Scales the longer side down to 2048 and keeps the aspect ratio. Example: 4000x3000 gives
    /// scale 0.512, so 2048x1536. Sizes already within the cap come back unchanged, even when they
    /// are not multiples of 4.
    /// </summary>
    private static (int Width, int Height) CappedSize(int width, int height)
    {
        var maxDimension = Math.Max(width, height);
        if (maxDimension <= MaxTextureDimension) return (width, height);
        var scale = (double)MaxTextureDimension / maxDimension;
        return (AlignDown(width * scale), AlignDown(height * scale));
    }

    /// <summary>
    /// Rounds down to a multiple of 4 with a floor of 4, so a very thin image never gets a zero
    /// dimension. Example: 1537.9 becomes 1536, and 2.5 becomes 4.
    /// </summary>
    private static int AlignDown(double size) => Math.Max(TextureCompressionAlignmentSize, (int)size / TextureCompressionAlignmentSize * TextureCompressionAlignmentSize);

    /// <summary>
    /// Returns the source as-is when no shrink is needed. Otherwise it destroys the source and
    /// returns a new texture, so callers must replace their reference with the result.
    /// </summary>
    private static Texture2D CapResolution(Texture2D source)
    {
        var (w, h) = CappedSize(source.width, source.height);
        if (w == source.width && h == source.height)
            return source;

        var rt    = RenderTexture.GetTemporary(w, h, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);
        // The active render texture is global state; it is restored in finally so other rendering
        // code sees the same target even if a read fails.
        var prior = RenderTexture.active;
        try
        {
            Graphics.Blit(source, rt);
            RenderTexture.active = rt;
            // Keeps RGB24 sources opaque and uses RGBA32 for everything else, so alpha is kept
            // wherever the source had it.
            var resizeFormat = source.format == TextureFormat.RGB24 ? TextureFormat.RGB24 : TextureFormat.RGBA32;
            var resized      = new Texture2D(w, h, resizeFormat, false);
            resized.ReadPixels(new Rect(0, 0, w, h), 0, 0);
            resized.Apply(false, false);
            UnityEngine.Object.Destroy(source);
            return resized;
        }
        finally
        {
            RenderTexture.active = prior;
            RenderTexture.ReleaseTemporary(rt);
        }
    }

    private static readonly string cacheDirectory = Path.Combine(Application.persistentDataPath, AppConstants.StoredImageFolder);
    private static readonly Dictionary<string, CancellationTokenSource> _activeDownloads = new ();
    
    /// <summary>
    /// Starts or restarts a PNG or JPG download. A second call for the same URL cancels the first,
    /// and the first caller then gets no callback. An empty URL or a thrown error gives the callback
    /// the default table sprite; a failed download or an undecodable image gives it null.
    /// </summary>
    public static async void DownloadImage(string url, Action<Sprite> callback)
    {
        if (string.IsNullOrEmpty(url))
        {
            UnityLogger.Instance.Error("Handled Error " + "Download Image URL is null or empty");
            LoadDefaultSprite(callback);
            return;
        }

        // The earlier caller's CTS is disposed here and removed from the map; its own finally then
        // sees no entry, or a newer one, for this URL.
        if (_activeDownloads.TryGetValue(url, out var previousCts))
        {
            previousCts.Cancel();
            previousCts.Dispose();
            _activeDownloads.Remove(url);
        }

        var cts = new CancellationTokenSource();
        _activeDownloads[url] = cts;

        try
        {
            var result = await DownloadImageAsync(url, cts.Token);
            // A cancelled or callback-less result is destroyed so the texture is not leaked.
            if (!cts.IsCancellationRequested && callback != null)
            {
                callback(result);
                return;
            }
            DestroyOrphanedSprite(result);
        }
        catch (OperationCanceledException)
        {
            UnityLogger.Instance.Log("Download Image " + "WebP image download canceled: " + url);
        }
        catch (Exception e)
        {
            UnityLogger.Instance.Log("Download Image " + "Error downloading image url: " + url + " : " + e.GetType().Name + ": " + e.Message);
            UnityLogger.Instance.Error("Handled Error " + "Download Image Failed");
            LoadDefaultSprite(callback);
        }
        finally
        {
            // Remove and dispose only if the entry is still this call's own. After a restart the
            // newer call owns the entry, so it is left in place.
            if (_activeDownloads.TryGetValue(url, out var activeCts) && activeCts == cts)
            {
                _activeDownloads.Remove(url);
                cts.Dispose();
            }
        }
    }
    
    private static readonly Dictionary<string, List<Action<Sprite>>> _pendingCallbacks = new ();
    /// <summary>
    /// Shares one WebP download among all callers for a URL. Later callers join the pending list
    /// and are all answered by the first call. On failure nobody is called back and no default
    /// sprite is loaded.
    /// </summary>
    public static async void DownloadImageWebP(string url, Action<Sprite> callback)
    {
        if (string.IsNullOrWhiteSpace(url))
        {
            UnityLogger.Instance.Error("Handled Error " + "Download Image URL is null or empty");
            return;
        }
        if (_pendingCallbacks.TryGetValue(url, out var callbackList))
        {
            callbackList.Add(callback);
            return;
        }

        // First caller starts the download
        _pendingCallbacks[url] = new List<Action<Sprite>> { callback };
        
        var cts = new CancellationTokenSource();
        // This shares the download map with DownloadImage, so a PNG request for the same URL can
        // cancel this download.
        _activeDownloads[url] = cts;

        Sprite resultSprite = null;
        List<Action<Sprite>> callbacksToInvoke = null;

        try
        {
            resultSprite = await DownloadImageWebPAsync(url, cts.Token);
            if (!cts.IsCancellationRequested)
            {
                _pendingCallbacks.TryGetValue(url, out callbacksToInvoke);
            }
        }
        catch (OperationCanceledException)
        {
            UnityLogger.Instance.Log("Download Image " + "WebP image download canceled: " + url);
        }
        catch (Exception e)
        {
            UnityLogger.Instance.Log("Download Image " + "Error downloading WebP image url: " + url + " : " + e.GetType().Name + ": " + e.Message);
            UnityLogger.Instance.Error("Handled Error " + "Download Image Failed");
        }
        finally
        {
            // Both entries are removed on every path, so the next call for this URL starts a fresh
            // download instead of joining a finished one.
            _activeDownloads.Remove(url);
            _pendingCallbacks.Remove(url);
            cts.Dispose();
        }

        // The sprite is destroyed when no non-null callback received it, which includes the
        // cancelled and failed paths.
        if (callbacksToInvoke != null && TryInvokeCallbacks(url, callbacksToInvoke, resultSprite))
            return;
        DestroyOrphanedSprite(resultSprite);
    }

    // Invoke each callback and survive one that throws, so a failing callback can't
    // orphan the rest of the batch. Returns true if at least one callback was actually delivered.
    internal static bool TryInvokeCallbacks(string url, List<Action<Sprite>> callbacks, Sprite sprite)
    {
        var delivered = false;
        foreach (var cb in callbacks)
        {
            if (cb == null) continue;
            delivered = true;
            try
            {
                cb(sprite);
            }
            catch (Exception cbEx)
            {
                UnityLogger.Instance.Warn("WebP image callback failed for " + url + " : " + cbEx.GetType().Name + ": " + cbEx.Message);
                UnityLogger.Instance.SendException(cbEx);
            }
        }

        return delivered;
    }

    /// <summary>
    /// Destroys the texture before the sprite; Sprite.Create does not destroy its texture along
    /// with the sprite.
    /// </summary>
    internal static void DestroyOrphanedSprite(Sprite sprite)
    {
        if (sprite == null) return;
        ownedSprites.Remove(sprite.GetInstanceID());
        if (sprite.texture != null)
            UnityEngine.Object.Destroy(sprite.texture);
        UnityEngine.Object.Destroy(sprite);
    }

    
    /// <summary>
    /// The default sprite comes from the shared resource provider and is loaded untracked (false),
    /// so the hand-end unload does not release it under the caller.
    /// </summary>
    private static void LoadDefaultSprite(Action<Sprite> callback)
    {
        // Try to load from Resources first
        ResourceLoader.LoadSprite(AppConstants.tableThemeDir + "/" + AppConstants.DefaultTableName, sprite =>
        {
            if (sprite == null)
            {
                UnityLogger.Instance.Log("Default sprite could not be loaded.");
                return;
            }
            callback?.Invoke(sprite);
        }, false);
    }

    // Compression only supports texture dimensions that are multiples of 4.
    // Call Compress only on aligned textures, then Apply exactly once after any compression.
    private static void CompressTexture(Texture2D texture, bool highQuality = false)
    {
        // Compression also needs compute shader support; without it the texture stays uncompressed
        // but is still uploaded.
        if (SystemInfo.supportsComputeShaders && texture.width % TextureCompressionAlignmentSize == 0 && texture.height % TextureCompressionAlignmentSize == 0)
        {
            texture.Compress(highQuality);
        }

        // makeNoLongerReadable frees the CPU copy. After this the pixels cannot be read back, so
        // CapResolution must run first.
        texture.Apply(updateMipmaps: false, makeNoLongerReadable: true);
    }


    public static void LoadImageFromFile(string cachedFilePath, Action<Sprite, string> callback)
    {
        // Check if the file exists
        if (!File.Exists(cachedFilePath))
        {
            callback?.Invoke(null, "missing");
            return;
        }
        try
        {
            // highQuality is true here but false on the download path, so a sprite from this
            // method can be compressed differently from one made by DownloadImage.
            var (sprite, error) = CreateSpriteFromData(File.ReadAllBytes(cachedFilePath), true);

            if (string.IsNullOrEmpty(error) && sprite != null)
            {
                callback?.Invoke(sprite, null);
                // With no receiver, the sprite is destroyed at once so it does not leak.
                if (callback == null)
                    DestroyOrphanedSprite(sprite);
            }
            else
            {
                callback?.Invoke(null, error);
            }
        }
        catch (Exception e)
        {
            UnityLogger.Instance.Log("Error loading image from file: " + e.Message);
            callback?.Invoke(null, e.Message);
        }
    }


    /// <summary>
    /// Calculates a stable, non-cryptographic hash code for the input string using a custom algorithm.
    /// </summary>
    /// <remarks>This method uses a simple rolling hash algorithm based on the Java String.hashCode() approach.
    /// The result is deterministic for a given input and is always non-negative. It is suitable for use in hash tables
    /// or data partitioning scenarios, but not for cryptographic purposes. Unlike GetHashCode() in .NET, the output
    /// is consistent across processes and machines for the same input.</remarks>
    /// <param name="str">The input string for which to compute the hash code. Cannot be null.</param>
    /// <returns>A non-negative integer representing the hash code of the specified string.</returns>
    private static int GetStableHashCode(string str)
    {
        const int InitialSeed = 23;   // Initial seed value for the hash computation.
        const int Criteria = 31;      // Multiplier used for each character, similar to Java's String.hashCode() algorithm.

        var hash = InitialSeed;

        // Calculate the hash code using the initial seed value and the criteria as in Java
        foreach (var ch in str)
        {
            // Overflow wraps silently in the default unchecked context, which is what makes the
            // rolling hash defined for long URLs.
            hash = hash * Criteria + ch;
        }

        // Masking the sign bit keeps file names free of '-'. Distinct URLs can collide and would
        // then share one cache file.
        return hash & 0x7FFFFFFF; // Ensure hash code is non-negative
    }

    private static (Sprite sprite, string error) CreateSpriteFromData(byte[] imageData, bool highQuality)
    {
        Texture2D tex = null;
        var error = string.Empty;
        try
        {
            
            // The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image.
            tex = new Texture2D(2, 2, TextureFormat.RGB24, false);
            var load = tex.LoadImage(imageData);
            if (!load)
            {
                UnityLogger.Instance.Error("Handled Error " + "Failed to load image data into texture");
                return (null, "invalid");
            }
            // Cap before compressing so the GPU texture itself is small (and seams land on the
            // 4-px block grid even for a freshly-downloaded image).
            tex = CapResolution(tex);
            CompressTexture(tex, highQuality);
            // The pivot is at the centre, and the texture's size after capping becomes the
            // sprite's size.
            var result = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            ownedSprites.Add(result.GetInstanceID());
            // Clearing tex stops finally from destroying a texture that now belongs to the
            // returned sprite.
            tex = null; // Sprite owns the texture from this point on.
            return (result, error);
        }
        catch (Exception e)
        {
            UnityLogger.Instance.Log("Download Image " + "creating sprite from data: " + e.GetType().Name + ": " + e.Message);
            UnityLogger.Instance.Error("Handled Error " + "creating sprite from data");
            error = e.Message;
        }
        finally
        {
            if (tex != null)
                UnityEngine.Object.Destroy(tex);
        }

        return (null, error);
    }
    private static async Task SaveToCacheAsync(string cachedFilePath, byte[] data, CancellationToken cancellationToken)
    {
        // Write to a temp file then swap it in, so a crash/kill mid-write can't leave a truncated
        // cache entry that later fails to decode and causes a redownload each load.
        var tempFilePath = $"{cachedFilePath}.{Guid.NewGuid():N}.tmp";
        try
        {
            await File.WriteAllBytesAsync(tempFilePath, data, cancellationToken);
            // File.Move fails if the target exists, so any existing entry is deleted first.
            // Another writer could recreate it in between; that raises IOException, handled below.
            if (File.Exists(cachedFilePath))
                File.Delete(cachedFilePath);
            File.Move(tempFilePath, cachedFilePath);
        }
        catch (IOException ex)
        {
            // Concurrent IOException - another window (instance) may already have
            // cached this URL while we were writing. The cache file is identical, so just skip.
            UnityLogger.Instance.Log("Download Image " + "cache file in use by another window, skipped: " + cachedFilePath + " : " + ex.Message);
        }
        catch (Exception e)
        {
            // Cache save is best-effort: a failed save just means a re-download next time.
            UnityLogger.Instance.Warn("Download Image " + "Failed to save image to cache: " + e.GetType().Name + ": " + e.Message);
        }
        finally
        {
            // Removes the temp file after a failed write or move. The deletion error is logged,
            // not thrown, so caching never fails the download.
            try
            {
                if (File.Exists(tempFilePath))
                    File.Delete(tempFilePath);
            }
            catch (Exception ex)
            {
                UnityLogger.Instance.Log("Download Image " + "Failed to delete temp cache file " + tempFilePath + ": " + ex.GetType().Name + ": " + ex.Message);
                UnityLogger.Instance.Error("Handled Error " + "Failed to delete temp cache file");
            }
        }
    }
    private static async Task<Sprite> DownloadImageAsync(string url, CancellationToken cancellationToken)
    {
        var hashValue = GetStableHashCode(url);
        var cacheKey = hashValue.ToString();
        // The directory is created on every call, since the cache directory may be removed while
        // the app runs.
        if (!Directory.Exists(cacheDirectory))
            Directory.CreateDirectory(cacheDirectory);

        var cachedFilePath = Path.Combine(cacheDirectory, cacheKey + ".png");

        // Check if the image exists in cache
        if (File.Exists(cachedFilePath))
        {
            try
            {
                // If the cached file cannot be decoded, the code falls through to a network
                // download, which then overwrites the bad entry.
                var (cachedSprite, cacheError) = CreateSpriteFromData(await File.ReadAllBytesAsync(cachedFilePath, cancellationToken), false);
                if (string.IsNullOrEmpty(cacheError) && cachedSprite != null)
                {
                    return cachedSprite;
                }
            }
            catch (Exception e)
            {
                UnityLogger.Instance.Log("Download Image " + "Failed to load cached image: " + url + " : " + e.GetType().Name + ": " + e.Message);
                UnityLogger.Instance.Error("Handled Error " + "Failed to load cached image");
            }
        }

        // If not in cache, download the image
        using var request = UnityWebRequest.Get(url);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.timeout = 30;
        var asyncOp = request.SendWebRequest();
        // Polling on a 10 ms delay lets cancellation end the wait; disposing the request through
        // using then aborts the transfer.
        while (!asyncOp.isDone)
        {
            cancellationToken.ThrowIfCancellationRequested();
            await Task.Delay(10, cancellationToken);
        }
        if (request.result == UnityWebRequest.Result.Success)
        {
            var imageData = request.downloadHandler.data;
            var (sprite, error) = CreateSpriteFromData(imageData, false);

            if (!string.IsNullOrEmpty(error) || sprite == null)
            {
                UnityLogger.Instance.Log("Download Image " + "Failed to create sprite from downloaded data for url " + url);
                UnityLogger.Instance.Error("Handled Error " + "Failed to create sprite from downloaded data");
                return null;
            }
            // The sprite is built before saving, so undecodable bytes are never cached.
            // Cancellation during the save throws, and the sprite built above is not destroyed
            // here.
            await SaveToCacheAsync(cachedFilePath, imageData, cancellationToken);
            return sprite;
        }
        UnityLogger.Instance.Log("Download Image " + "Failed to download image from url: " + url + ", error: " + request.error);
        UnityLogger.Instance.Error("Handled Error " + "Failed to download image");
        return null;

    }

    private static async Task<Sprite> DownloadImageWebPAsync(string url, CancellationToken cancellationToken)
    {
        var hashValue = GetStableHashCode(url);
        var cacheKey = hashValue.ToString();
        if (!Directory.Exists(cacheDirectory)) Directory.CreateDirectory(cacheDirectory);

        var cachedFilePath = Path.Combine(cacheDirectory, cacheKey + ".webp");

        // Check cache first
        if (File.Exists(cachedFilePath))
        {
            try
            {
                var cachedData = await File.ReadAllBytesAsync(cachedFilePath, cancellationToken);
                // DecodeForWebP comes from VGExtension; these sprites are not added to
                // ownedSprites, so DestroyOwnedSprite ignores them.
                var cachedSprite = cachedData.DecodeForWebP();
                if (cachedSprite != null)
                {
                    return cachedSprite;
                }
                // Decode failed: the cache entry is corrupt (e.g. a truncated write from a killed
                // process). Delete it so a later load doesn't hit the same corrupt file and
                // redownload forever.
                File.Delete(cachedFilePath);
            }
            catch (Exception ex)
            {
                UnityLogger.Instance.Warn("Failed to load cached WebP image: " + ex.Message + ". Will download fresh copy.");
            }
        }

        // If not in cache, download the image
        using var uwr = UnityWebRequest.Get(url);
        uwr.timeout = 30;
        var asyncOp = uwr.SendWebRequest();
        while (!asyncOp.isDone)
        {
            cancellationToken.ThrowIfCancellationRequested();
            await Task.Delay(10, cancellationToken);
        }

        if (uwr.result == UnityWebRequest.Result.Success)
        {
            // Process downloaded data on main thread (WebP decoding requires it)
            byte[] imageData = uwr.downloadHandler.data;
            Sprite sprite;
            try
            {
                sprite = imageData.DecodeForWebP();
            }
            catch (Exception ex)
            {
                UnityLogger.Instance.Warn("WebP decode failed for " + url + ": " + ex.Message);
                return null;
            }
            if (sprite == null)
            {
                UnityLogger.Instance.Warn("WebP decode returned null for " + url);
                return null;
            }

            // Cache the downloaded image
            await SaveToCacheAsync(cachedFilePath, imageData, cancellationToken);

            return sprite;
        }

        UnityLogger.Instance.Warn("Failed to download WebP image: " + uwr.error);
        // Throwing (where DownloadImageAsync returns null) sends HTTP failures to the caller's
        // generic catch.
        throw new Exception("Failed to download WebP image: " + uwr.error);
    }

}
