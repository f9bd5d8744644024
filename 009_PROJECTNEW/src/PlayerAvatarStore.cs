/*
 * Caches avatar sprites by ID in a static dictionary of at most MaxCacheSize entries. A queue
 * records insertion order, so the earliest-added entry is evicted first; hits don't reorder it.
 * Misses load from the avatar icons resource folder, and a failed load falls back to the default
 * avatar, which is not cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PlayerAvatarStore
{
    //Will store the required Images.
    static readonly Dictionary<int, Sprite> avatarStoreDict = new Dictionary<int, Sprite>();
    static readonly Queue<int> evictionQueue = new Queue<int>();

    //Limit cache size
    private const int MaxCacheSize = 20;


    //Given it's Id, returns the Sprite representing it.
    public static void GetAvatar(int avatarID, Action<Sprite> callback)
    {
        // A cache hit invokes the callback right away, before returning.
        if (avatarStoreDict.TryGetValue(avatarID, out var cachedSprite))
        {
            callback?.Invoke(cachedSprite);
            return;
        }

        ResourceLoader.LoadSprite($"{AppConstants.avatarIconsDir}/{avatarID}", (Sprite sprite) =>
        {
            if (sprite != null)
            {
                // Add new sprite to the cache
                if (!avatarStoreDict.ContainsKey(avatarID))
                {
                    // At 20 entries the oldest is removed before adding, so the count stays at 20
                    // or below.
                    if (avatarStoreDict.Count >= MaxCacheSize)
                    {
                        // Evict the oldest sprite
                        int oldestKey = evictionQueue.Dequeue();
                        avatarStoreDict.Remove(oldestKey);
                    }
                    evictionQueue.Enqueue(avatarID);
                }
                avatarStoreDict[avatarID] = sprite;
                callback?.Invoke(sprite);
            }
            else
            {
                LoadDefaultAvatar(callback);
            }
        });
    }

    public static void Clear()
    {
        // Both are cleared together so the queue never names a key the dictionary lacks.
        avatarStoreDict.Clear();
        evictionQueue.Clear();
    }

    private static void LoadDefaultAvatar(Action<Sprite> callback)
    {
        ResourceLoader.LoadSprite($"{AppConstants.avatarIconsDir}/{AppConstants.DEFAULT_AVATAR}", callback);
    }
}
