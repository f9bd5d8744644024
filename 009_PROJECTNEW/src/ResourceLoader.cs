/*
 * Loads sprites, text, audio and prefabs by path and releases them again. ResourceLoader sends
 * most calls to a provider that it resolves from AppDI.Root on each call, falling back to
 * DefaultProvider; only LoadSpriteCoroutine and LoadSpriteAsync use Resources directly.
 * ResourcesResourceProvider runs each load with Resources.Load inside an action passed to
 * UnityMainThreadDispatcher.Dispatch, and it records the assets loaded with unloadAfterHandEnd set
 * so UnloadAll can unload them in one pass. UnloadAllResources calls the current provider's
 * UnloadAll and then unloads the requests that LoadSpriteCoroutine recorded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElveFen.Contracts;
using ElveFen.DependencyInjection;
using PimDeWitte.UnityMainThreadDispatcher;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public static class ResourceLoader
{
    /// <summary>
    /// Only LoadSpriteCoroutine adds to this list, and it adds ResourceRequest objects rather than
    /// the assets themselves.
    /// </summary>
    private static List<object> loadedResources = new List<object>();
    public static readonly IResourceProvider DefaultProvider = new AddressablesResourceProvider(new ResourcesResourceProvider(), AddressableMigration.Prefixes, AddressableMigration.AddressablesOnly, Environment.GetCommandLineArgs());

    public static IResourceProvider CurrentProvider => Provider;

    /// <summary>
    /// This is resolved on every access, so a provider registered in AppDI.Root later takes effect
    /// on the next call. A missing root, a failed resolve or a null result all fall back to
    /// DefaultProvider.
    /// </summary>
    private static IResourceProvider Provider
    {
        get
        {
            if (AppDI.Root is { } root &&
                root.TryResolve<IResourceProvider>(out var provider) &&
                provider is not null)
            {
                return provider;
            }

            return DefaultProvider;
        }
    }

    /// <summary>
    /// The callback gets null when nothing is at the path or the asset is not a Sprite. A tracked
    /// request is unloaded later by UnloadAllResources.
    /// </summary>
    public static IEnumerator LoadSpriteCoroutine(string path, Action<Sprite> callback, bool unloadAfterHandEnd = true)
    {
        ResourceRequest resourceRequest = Resources.LoadAsync<Sprite>(path);
        if (unloadAfterHandEnd)
        {
            loadedResources.Add(resourceRequest);
        }
        
        yield return resourceRequest;

        callback?.Invoke(resourceRequest.asset as Sprite);
    }
    
    public static void LoadSprite(string path, Action<Sprite> callback, bool unloadAfterHandEnd = true)
    {
        Provider.LoadSprite(path, callback, unloadAfterHandEnd);
    }
    
    
    /// <summary>
    /// Nothing is tracked here, so UnloadAllResources never unloads a sprite loaded this way. The
    /// first Yield returns control to the caller before the request is polled.
    /// </summary>
    public static async Task LoadSpriteAsync(string path, Action<Sprite> callback)
    {
        var resourceRequest = Resources.LoadAsync<Sprite>(path);
        
        await Task.Yield();
        
        while (!resourceRequest.isDone)
        {
            await Task.Yield();
        }
        callback?.Invoke(resourceRequest.asset as Sprite);
    }
    
    public static void LoadAllSprite(string path, Action<Sprite[]> callback)
    {
        Provider.LoadAllSprites(path, callback);
    }
    
    public static void LoadText(string path, Action<TextAsset> callback, bool unloadAfterHandEnd = true)
    {
        Provider.LoadText(path, callback, unloadAfterHandEnd);
    }

    public static void LoadSound(string path, Action<AudioClip> callback, bool unloadAfterHandEnd = true)
    {
        Provider.LoadSound(path, callback, unloadAfterHandEnd);
    }

    public static void LoadGameObject(string path, Action<GameObject> callback, bool unloadAfterHandEnd = true)
    {
        Provider.LoadGameObject(path, callback, unloadAfterHandEnd);
    }

    public static void Release(UnityEngine.Object asset)
    {
        Provider.Release(asset);
    }

    public static void ReleaseSprites(Sprite[] sprites)
    {
        Provider.ReleaseSprites(sprites);
    }

    /// <summary>
    /// After the Clear, a second call finds nothing left in this class's own list.
    /// </summary>
    public static void UnloadAllResources()
    {
        Provider.UnloadAll();

        for (int i = 0; i < loadedResources.Count; i++)
        {
            // A ResourceRequest yields its loaded asset. Any other entry is cast to Object, and an
            // entry that is neither becomes null and is skipped.
            var resource = loadedResources[i] is ResourceRequest request ? request.asset : loadedResources[i] as UnityEngine.Object;
            if (resource != null)
                Resources.UnloadAsset(resource);        
        }
        
        loadedResources.Clear();
    }
}

public sealed class ResourcesResourceProvider : IResourceProvider
{
    /// <summary>
    /// Entries can repeat: loading the same path twice tracks the asset twice.
    /// </summary>
    private readonly List<UnityEngine.Object> loadedResources = new List<UnityEngine.Object>();

    /// <summary>
    /// The count includes duplicate entries and the null entries that LoadText and LoadSound can
    /// add.
    /// </summary>
    public int TrackedCount => loadedResources.Count;

    public void LoadSprite(string path, Action<Sprite> callback, bool unloadAfterHandEnd = true)
    {
        UnityMainThreadDispatcher.Dispatch(() =>
        {
            Sprite sprite = Resources.Load<Sprite>(path);
            // Only non-null sprites are tracked, so a missing sprite never adds an entry here.
            if (unloadAfterHandEnd && sprite != null)
            {
                loadedResources.Add(sprite);
            }

            callback?.Invoke(sprite);
        });
    }

    public void LoadAllSprites(string path, Action<Sprite[]> callback)
    {
        UnityMainThreadDispatcher.Dispatch(() =>
        {
            // This result is never tracked, so UnloadAll skips it; ReleaseSprites unloads it
            // instead.
            Sprite[] sprites = Resources.LoadAll<Sprite>(path);
            callback?.Invoke(sprites);
        });
    }

    public void LoadText(string path, Action<TextAsset> callback, bool unloadAfterHandEnd = true)
    {
        UnityMainThreadDispatcher.Dispatch(() =>
        {
            TextAsset textAsset = Resources.Load<TextAsset>(path);
            if (unloadAfterHandEnd)
            {
                // Unlike LoadSprite, this adds the asset even when it is null; UnloadAll then
                // skips that null.
                loadedResources.Add(textAsset);
            }

            callback?.Invoke(textAsset);
        });
    }

    public void LoadSound(string path, Action<AudioClip> callback, bool unloadAfterHandEnd = true)
    {
        UnityMainThreadDispatcher.Dispatch(() =>
        {
            AudioClip audioClip = Resources.Load<AudioClip>(path);
            if (unloadAfterHandEnd)
            {
                loadedResources.Add(audioClip);
            }

            callback?.Invoke(audioClip);
        });
    }

    public void LoadGameObject(string path, Action<GameObject> callback, bool unloadAfterHandEnd = true)
    {
        UnityMainThreadDispatcher.Dispatch(() =>
        {
            GameObject asset = Resources.Load<GameObject>(path);
            if (unloadAfterHandEnd)
            {
                // Resources.UnloadAsset cannot unload GameObjects, so UnloadAll skips a tracked
                // prefab.
                loadedResources.Add(asset);
            }

            callback?.Invoke(asset);
        });
    }

    public void Release(UnityEngine.Object asset)
    {
        if (asset == null)
        {
            return;
        }

        // List.Remove drops only the first matching entry, so a sprite tracked twice keeps one
        // entry for UnloadAll.
        loadedResources.Remove(asset);
        // The texture is read before the sprite is unloaded, so the sprite's texture is unloaded
        // as well.
        Texture2D texture = asset is Sprite sprite ? sprite.texture : null;
        Resources.UnloadAsset(asset);
        if (texture != null)
        {
            Resources.UnloadAsset(texture);
        }
    }

    public void ReleaseSprites(Sprite[] sprites)
    {
        if (sprites == null)
        {
            return;
        }

        // This leaves loadedResources unchanged. Each sprite's texture is unloaded before the
        // sprite itself.
        for (int i = sprites.Length - 1; i >= 0; i--)
        {
            Sprite sprite = sprites[i];
            if (sprite == null)
            {
                continue;
            }

            if (sprite.texture != null)
            {
                Resources.UnloadAsset(sprite.texture);
            }

            Resources.UnloadAsset(sprite);
        }
    }

    public void UnloadAll()
    {
        for (int i = 0; i < loadedResources.Count; i++)
        {
            var resource = loadedResources[i];
            // Null entries and prefabs are skipped. Every entry is then cleared from the list,
            // including the skipped ones.
            if (resource != null && !(resource is GameObject))
                Resources.UnloadAsset(resource);
        }

        loadedResources.Clear();
    }
}
