/*
 * Holds the client-wide table, chip, card-back and card-front theme state in static fields and
 * loads theme sprites asynchronously. Each newly bound theme is announced through the static
 * Action fields. Most load results are compared with the latest request (the requested table url,
 * requestedCardBackTheme or the card-front generation counter), and a superseded result is freed
 * instead of bound. Table themes load from a cache file or remote url and fall back to a bundled
 * default sprite; a failed cache read also asks the lobby to download it again. Card backs
 * normally keep only the bound sprite, and card fronts keep up to two decks in least-recently-used
 * order.
 */
using System;
using System.Collections.Generic;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.UnityUtils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class ThemeComponent
{
    /// <summary>
    /// The value -1 means no chip theme has been chosen yet, so the first UpdateCurrentChipsTheme
    /// call with any other id raises OnChipsThemeUpdate.
    /// </summary>
    private static int currentChipsTheme = -1;
    /// <summary>
    /// Holds the url of the most recently requested table theme and is set before its load
    /// finishes. Load callbacks compare against it to drop superseded responses. It is cleared when
    /// a cache file fails to load.
    /// </summary>
    private static string currentTableTheme;
    private static string currentCardBackTheme;
    /// <summary>
    /// The latest card-back name asked for, which differs from currentCardBackTheme while a load is
    /// in flight. A finished load for any other name is released instead of bound.
    /// </summary>
    private static string requestedCardBackTheme;
    private static string currentCardFrontTheme;
    private static Sprite _tableSprite;
    /// <summary>
    /// Loaded card-back sprites by theme name. It normally holds only the bound theme, because each
    /// switch releases the previous entry after binding the new one.
    /// </summary>
    private static Dictionary<string, Sprite> cardBackThemesDict = new Dictionary<string, Sprite>();
    /// <summary>
    /// Sprites of the bound card-front deck, keyed by sprite name. It starts empty, so the first
    /// LoadCardFrontTheme call never takes the already-bound shortcut.
    /// </summary>
    private static Dictionary<string, Sprite> currentCardFrontDeck = new Dictionary<string, Sprite>();
    /// <summary>
    /// Pairs the name lookup with the exact array the loader returned. Lookups go through the
    /// dictionary, while release goes through the array via ResourceLoader.ReleaseSprites.
    /// </summary>
    private sealed class CardFrontDeck
    {
        public readonly Dictionary<string, Sprite> Sprites;
        public readonly Sprite[] RawSprites;

        public CardFrontDeck(Dictionary<string, Sprite> sprites, Sprite[] rawSprites)
        {
            Sprites = sprites;
            RawSprites = rawSprites;
        }
    }

    /// <summary>
    /// Card-front decks kept in memory by theme name. cardFrontDeckLru lists the same names from
    /// least to most recently bound, and EvictOldCardFrontDecks trims both to
    /// CardFrontDeckRetentionCount.
    /// </summary>
    private static readonly Dictionary<string, CardFrontDeck> loadedCardFrontDecks =
        new Dictionary<string, CardFrontDeck>();
    private static readonly LinkedList<string> cardFrontDeckLru = new LinkedList<string>();
    /// <summary>
    /// Incremented by each card-front request that gets past the early exits. A load callback whose
    /// captured value no longer matches has been superseded and frees its sprites.
    /// </summary>
    private static int cardFrontLoadGeneration;
    private const int CardFrontDeckRetentionCount = 2;

    public static int CurrnetChipsTheme => currentChipsTheme;
    public static string CurrentTableTheme => currentTableTheme;
    public static string CurrentCardBackTheme => currentCardBackTheme;

    public static Sprite CurrentTableSprite => _tableSprite;
    /// <summary>
    /// The indexer throws when no card back is bound or the name is missing from the dictionary.
    /// TryGetCurrentThemeCardBackSprite returns false with a null sprite in those cases instead.
    /// </summary>
    public static Sprite CurrentThemeCardBackSprite => cardBackThemesDict[currentCardBackTheme];
    public static bool TryGetCurrentThemeCardBackSprite(out Sprite sprite)
    {
        sprite = null;
        return currentCardBackTheme != null && cardBackThemesDict.TryGetValue(currentCardBackTheme, out sprite);
    }
    /// <summary>
    /// Looks in the bound deck first, then in the retained decks, whose enumeration order
    /// Dictionary does not define. It logs and returns null when no deck has the key; null or empty
    /// keys return null without logging.
    /// </summary>
    public static Sprite GetCurrentThemeCardFrontSprite(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return null;
        }

        if (currentCardFrontDeck != null && currentCardFrontDeck.TryGetValue(key, out var currentSprite))
        {
            return currentSprite;
        }

        // Fall back to the recently loaded decks that are still retained.
        foreach (KeyValuePair<string, CardFrontDeck> pair in loadedCardFrontDecks)
        {
            if (pair.Value?.Sprites != null &&
                pair.Value.Sprites.TryGetValue(key, out Sprite retainedDeckSprite))
            {
                return retainedDeckSprite;
            }
        }

        UnityLogger.Instance.Log(
            "GetCurrentThemeCardFrontSprite -> card-front sprite not found in current or retained decks",
            false);
        return null;
    }

    /// <summary>
    /// Applies a cache file that has just been downloaded. The load goes ahead when no table theme
    /// is set, or when the table's active url equals cacheUrl; otherwise the file belongs to a
    /// theme that is no longer shown. The callback rechecks currentTableTheme because a newer
    /// request can replace it before the file is read.
    /// </summary>
    public static void ForceReloadTableTheme(string cacheUrl)
    {
        // Item2 is the table url, matching the (isCached, tableUrl, remoteUrl) order deconstructed
        // in LoadTableTheme.
        string activeTableUrl = TableDataManager.GetTableUrl().Item2;
        if (!string.IsNullOrEmpty(currentTableTheme) && activeTableUrl != cacheUrl)
        {
            UnityLogger.Instance.Log($"ForceReloadTableTheme -> Ignoring stale response: active theme is different, cacheUrl: {cacheUrl}");
            return;
        }

        string remoteUrl = FindRemoteUrlForCachePath(cacheUrl);
        UnityLogger.Instance.Log($"ForceReloadTableTheme -> Loading theme after Electron download: {cacheUrl}, remoteUrl: {remoteUrl}");
        // Recorded before the load, as in LoadTableTheme; LoadTableResource clears it when the
        // cache file cannot be loaded, so a failed reload does not stay marked as applied.
        currentTableTheme = cacheUrl;
        LoadTableResource(cacheUrl, true, remoteUrl, () =>
        {
            if (currentTableTheme != cacheUrl)
            {
                return;
            }
            UnityLogger.Instance.Log($"ForceReloadTableTheme -> Theme loaded successfully: {currentTableTheme}");
            if (_tableSprite != null)
            {
                OnTableThemeUpdate?.Invoke(_tableSprite);
            }
        });
    }

    /// <summary>
    /// Re-sends the sprite already held to current listeners; before any table sprite exists it
    /// does nothing.
    /// </summary>
    public static void InvokeCurrentTableTheme()
    {
        if (_tableSprite == null)
        {
            return;
        }
        OnTableThemeUpdate?.Invoke(_tableSprite);
    }

    /// <summary>
    /// These are public delegate fields rather than events, so any caller can invoke them.
    /// Assigning with = instead of += replaces every existing subscriber.
    /// </summary>
    public static Action<Sprite> OnTableThemeUpdate;
    public static Action OnCardBackThemeUpdate;
    public static Action OnChipsThemeUpdate;
    public static Action OnCardFrontThemeUpdate;

    /// <summary>
    /// Re-selecting the current id calls back without raising OnChipsThemeUpdate. Otherwise
    /// listeners are notified before the callback runs.
    /// </summary>
    public static void UpdateCurrentChipsTheme(int chipID, Action callback)
    {
        if (currentChipsTheme == chipID)
        {
            callback?.Invoke();
            return;
        }
        currentChipsTheme = chipID;
        OnChipsThemeUpdate?.Invoke();
        callback?.Invoke();
    }

    /// <summary>
    /// Loads the table theme from url or cache file
    /// </summary>
    /// <param name="callback">Invoke after theme is loaded or skipped due to error</param>
    ///  <param name="url">Cache file path or remote url</param>
    /// <param name="cached">true if url is cache file path, false if url is remote url</param>
    public static void LoadTableTheme(Action callback = null, string url = null, bool cached = false)
    {
        string tableUrl;
        bool isCached;
        string remoteUrl;

        // With no url, all three values come from TableDataManager and the cached argument is
        // ignored. With a url, the remote url is looked up from the cache path, so a failed cache
        // read can still ask for a re-download.
        if (string.IsNullOrEmpty(url))
        {
            // No explicit url — use the table url from TableDataManager
            (isCached, tableUrl, remoteUrl) = TableDataManager.GetTableUrl();
        }
        else
        {
            remoteUrl = FindRemoteUrlForCachePath(url);
            tableUrl = url;
            isCached = cached;
        }
        if (string.IsNullOrEmpty(tableUrl))
        {
            UnityLogger.Instance.Log("LoadTableTheme -> Theme url is empty or null, loading default theme");
            LoadDefaultTableSprite(callback);
            return;
        }
        // The check compares the requested url, not the loaded sprite. A second call for a url
        // whose load is still in flight therefore calls back at once, before the sprite arrives.
        if (currentTableTheme != tableUrl)
        {
            UnityLogger.Instance.Log($"LoadTableTheme -> Loading theme from {(isCached ? "cache" : "url")}: {tableUrl}");
            currentTableTheme = tableUrl;
            LoadTableResource(tableUrl, isCached, remoteUrl, () =>
            {
                UnityLogger.Instance.Log($"LoadTableTheme -> Theme loaded successfully: {currentTableTheme}");
                if (_tableSprite != null)
                {
                    OnTableThemeUpdate?.Invoke(_tableSprite);
                }
                callback?.Invoke();
            });
        }
        else
            callback?.Invoke();
    }

    /// <summary>
    /// Loads the default table sprite unless a non-default table sprite is already set.
    /// </summary>
    private static void LoadDefaultTableSprite(Action callback)
    {
        UnityLogger.Instance.Log("LoadDefaultTableSprite -> Falling back to default table theme");
        // Keeps any non-default sprite already set, so a failed load leaves the previous theme in
        // place. For example, after theme A loaded, a failing theme B still leaves A shown.
        // Otherwise it loads the bundled sprite by name, raises OnTableThemeUpdate only if that
        // succeeds, and calls back either way.
        if (_tableSprite != null && !string.Equals(_tableSprite.name, AppConstants.DefaultTableName))
        {
            callback?.Invoke();
            return;
        }
        ResourceLoader.LoadSprite(AppConstants.tableThemeDir + "/" + AppConstants.DefaultTableName, (sprite) =>
        {
            if (sprite != null)
            {
                _tableSprite = sprite;
                OnTableThemeUpdate?.Invoke(_tableSprite);
            }
            else
            {
                UnityLogger.Instance.Error("LoadDefaultTableSprite -> Default table sprite could not be loaded");
            }

            callback?.Invoke();
        }, false);
    }

    /// <summary>
    /// Scans ThemeData to find the remote URL corresponding to a local CachePath.
    /// </summary>
    private static string FindRemoteUrlForCachePath(string cachePath)
    {
        // Returns an empty string for a null or empty path, for missing ThemeData, or when nothing
        // matches. LoadTableResource treats an empty result as meaning no re-download can be
        // requested.
        if (string.IsNullOrEmpty(cachePath) || TableDataManager.ThemeData == null) return string.Empty;

        if (TableDataManager.ThemeData.Themes != null)
        {
            // For each theme the six cache fields are checked in this order and the first match
            // wins. After that come the six top-level theme urls. Each cache path maps back to the
            // remote url stored beside it.
            foreach (var theme in TableDataManager.ThemeData.Themes)
            {
                if (theme.CachePath == cachePath)               return theme.Table ?? string.Empty;
                if (theme.CacheTourneyTable == cachePath)       return theme.TourneyTable ?? string.Empty;
                if (theme.CacheCgwcTable == cachePath)          return theme.CgwcTable ?? string.Empty;
                if (theme.CacheCgwcTourneyTable == cachePath)   return theme.CgwcTourneyTable ?? string.Empty;
                if (theme.CacheArenaTable == cachePath)         return theme.ArenaTable ?? string.Empty;
                if (theme.CacheArenaTourneyTable == cachePath)  return theme.ArenaTourneyTable ?? string.Empty;
            }
        }

        var themeData = TableDataManager.ThemeData;
        if (themeData.CacheAofThemeUrl == cachePath)          return themeData.AofThemeUrl ?? string.Empty;
        if (themeData.CacheSuperHoldemThemeUrl == cachePath)  return themeData.SuperHoldemThemeUrl ?? string.Empty;
        if (themeData.CacheKpokerThemeUrl == cachePath)       return themeData.KpokerThemeUrl ?? string.Empty;
        if (themeData.CacheCgwcHoldemThemeUrl == cachePath)   return themeData.CgwcHoldemThemeUrl ?? string.Empty;
        if (themeData.CacheCashSplashThemeUrl == cachePath)   return themeData.CashSplashThemeUrl ?? string.Empty;
        if (themeData.CacheAofSplashThemeUrl == cachePath)    return themeData.AofSplashThemeUrl ?? string.Empty;
        return string.Empty;
    }

    /// <summary>
    /// Loads the table theme sprite from url or cache file
    /// </summary>
    /// <param name="url">Cache file path or remote url</param>
    /// <param name="fromCache">true if url is cache file path, false if url is remote url</param>
    /// <param name="remoteUrl">Remote url used to request a re-download when the cache file cannot be loaded</param>
    /// <param name="callback">Invoke after theme is loaded or skipped due to error</param>
    private static void LoadTableResource(string url, bool fromCache = false, string remoteUrl = null, Action callback = null)
    {
        if (fromCache)
        {
            UnityLogger.Instance.Log($"LoadTableResource -> Loading image from cache: {url}");
            // Both branches first check that url is still the requested theme. A superseded sprite
            // is destroyed, and the callback still runs so that callers are not left waiting.
            ResourceDownloader.LoadImageFromFile(url, (sprite, reason) =>
            {
                if (currentTableTheme != url)
                {
                    UnityLogger.Instance.Log($"LoadTableResource -> Ignoring stale table response: {url}");
                    ResourceDownloader.DestroyOwnedSprite(sprite);
                    callback?.Invoke();
                    return;
                }
                if (sprite != null)
                {
                    UnityLogger.Instance.Log("LoadTableResource -> Image loaded from cache successfully");
                    _tableSprite = sprite;
                    callback?.Invoke();
                }
                else
                {
                    // Clearing the requested url lets a later LoadTableTheme for the same path try
                    // again, instead of treating that path as already current.
                    currentTableTheme = null;
                    if (!string.IsNullOrEmpty(remoteUrl))
                    {
                        UnityLogger.Instance.Log($"LoadTableResource -> Cache file {reason}: {url}, falling back to default and trigger re-downloading from Electron with remote url {remoteUrl} | GameType: {(TableDataManager.IsTourney ? "Tournament" : "Cash")} | RoomId: {TableDataManager.TableId}");
                        LobbyApiRequestManager.RequestThemeCacheDownload(remoteUrl);
                    }
                    else
                    {
                        UnityLogger.Instance.Error($"LoadTableResource -> Re-downloading failed from Electron Reason {reason}");
                    }

                    LoadDefaultTableSprite(callback);
                }
            });
        }
        else
        {
            UnityLogger.Instance.Log($"LoadTableResource -> Downloading image from url: {url}");
            ResourceDownloader.DownloadImage(url, (sprite) =>
            {
                if (currentTableTheme != url)
                {
                    UnityLogger.Instance.Log($"LoadTableResource -> Ignoring stale table response: {url}");
                    ResourceDownloader.DestroyOwnedSprite(sprite);
                    callback?.Invoke();
                    return;
                }
                if (sprite != null)
                {
                    UnityLogger.Instance.Log($"LoadTableResource -> Image downloaded from url successfully");
                    _tableSprite = sprite;
                    callback?.Invoke();
                }
                else
                {
                    // On a failed download currentTableTheme keeps this url and no re-download is
                    // requested, so a repeat LoadTableTheme for it calls back without downloading
                    // again.
                    UnityLogger.Instance.Error("LoadTableResource -> Download failed for url: " + url + ", falling back to default");
                    LoadDefaultTableSprite(callback);
                }

            });
        }
    }

    public static void LoadCardBackTheme(string themeName, Action callback)
    {
        if (string.IsNullOrEmpty(themeName))
        {
            callback?.Invoke();
            return;
        }
        // Recorded before the same-theme check, so a load already running for another name sees
        // that it is no longer wanted. For example, asking for the bound theme during another load
        // makes that load release its sprite.
        requestedCardBackTheme = themeName;
        if (currentCardBackTheme == themeName)
        {
            callback?.Invoke();
            return;
        }
        // A name not yet in the dictionary is loaded first. LoadCardBackResource then calls this
        // method again, and that call takes the swap path below.
        if (!cardBackThemesDict.ContainsKey(themeName))
        {
            LoadCardBackResource(themeName, callback);
            return;
        }
        string previousTheme = currentCardBackTheme;
        currentCardBackTheme = themeName;
        OnCardBackThemeUpdate?.Invoke();
        callback?.Invoke();
        // Release the previous theme's sprite only after the new theme has been bound.
        ReleaseCardBack(previousTheme);
    }

    /// <summary>
    /// Never frees the bound theme, and a null or unknown name does nothing. The entry is removed
    /// from the dictionary before its sprite goes to ResourceLoader.Release.
    /// </summary>
    private static void ReleaseCardBack(string themeName)
    {
        if (themeName == null ||
            themeName == currentCardBackTheme ||
            !cardBackThemesDict.TryGetValue(themeName, out Sprite sprite))
        {
            return;
        }
        cardBackThemesDict.Remove(themeName);
        if (sprite != null)
        {
            ResourceLoader.Release(sprite);
        }
    }

    private static void LoadCardBackResource(string resourceName, Action callback)
    {
        // The IsElveFen check only chooses the folder; the two branches otherwise do the same
        // steps.
        if (VGExtension.Extension.IsElveFen())
        {
            ResourceLoader.LoadSprite(AppConstants.elveFenCardBackThemeDir + "/" + resourceName, (sprite) =>
            {
                // On a failed load the callback is still invoked.
                if (sprite == null)
                {
                    callback?.Invoke();
                    return;
                }
                // AddSpriteToDict keeps an existing entry, so if the name is already present the
                // newly loaded sprite is not stored.
                AddSpriteToDict(ref cardBackThemesDict, ref resourceName, ref sprite);
                // Example: with A bound, requesting B and then C before B arrives leaves
                // requestedCardBackTheme at C. When B arrives it is stored and released at once
                // with only a callback. When C arrives it binds C and releases A.
                if (resourceName != requestedCardBackTheme)
                {
                    ReleaseCardBack(resourceName);
                    callback?.Invoke();
                    return;
                }
                LoadCardBackTheme(resourceName, callback);

            }, false);
        }
        else
        {
            ResourceLoader.LoadSprite(AppConstants.cardBackThemeDir + "/" + resourceName, (sprite) =>
            {
                if (sprite == null)
                {
                    callback?.Invoke();
                    return;
                }
                AddSpriteToDict(ref cardBackThemesDict, ref resourceName, ref sprite);
                if (resourceName != requestedCardBackTheme)
                {
                    ReleaseCardBack(resourceName);
                    callback?.Invoke();
                    return;
                }
                LoadCardBackTheme(resourceName, callback);

            }, false);
        }
    }

    public static void LoadCardFrontTheme(string themeName, Action callback)
    {
        if (string.IsNullOrEmpty(themeName))
        {
            callback?.Invoke();
            return;
        }

        // Work is skipped only when the same theme is bound and its deck actually holds sprites.
        if (currentCardFrontTheme == themeName &&
            currentCardFrontDeck != null &&
            currentCardFrontDeck.Count > 0)
        {
            callback?.Invoke();
            return;
        }

        // Binding a cached deck also increments the generation, which marks any load still in
        // flight as stale. Example: X starts loading with generation 1, then cached Y binds with
        // 2. When X arrives, 1 does not equal 2, so X's sprites are released and Y stays bound.
        int requestGeneration = ++cardFrontLoadGeneration;

        // Bind immediately if this deck was already loaded.
        if (loadedCardFrontDecks.TryGetValue(themeName, out CardFrontDeck loadedDeck))
        {
            UseCardFrontDeck(themeName, loadedDeck, callback);
            return;
        }

        LoadCardFrontResource(themeName, requestGeneration, callback);
    }

    /// <summary>
    /// Marks the theme as most recent before evicting, so the bound deck sits at the end of the LRU
    /// list. Eviction runs only after listeners and the callback have switched to the new deck.
    /// </summary>
    private static void UseCardFrontDeck(string themeName, CardFrontDeck deck, Action callback)
    {
        TouchCardFrontDeckLru(themeName);
        currentCardFrontDeck = deck.Sprites;
        currentCardFrontTheme = themeName;
        OnCardFrontThemeUpdate?.Invoke();
        callback?.Invoke();
        EvictOldCardFrontDecks();
    }

    private static void LoadCardFrontResource(string resourceName, int requestGeneration, Action callback)
    {
        // Loads every sprite under the deck folder in one call. A null or empty result calls back
        // and leaves the bound deck and the retained decks unchanged.
        ResourceLoader.LoadAllSprite(AppConstants.cardFrontThemeDir + "/" + resourceName, (sprites) =>
        {
            if (sprites == null || sprites.Length == 0)
            {
                callback?.Invoke();
                return;
            }

            if (requestGeneration != cardFrontLoadGeneration)
            {
                UnityLogger.Instance.Log(
                    $"LoadCardFrontResource -> Ignoring stale card-front callback for '{resourceName}', request generation: {requestGeneration}, active generation: {cardFrontLoadGeneration}");
                UnloadCurrentCardFrontDeckGracefully(sprites);
                callback?.Invoke();
                return;
            }

            Dictionary<string, Sprite> spritesDict = new Dictionary<string, Sprite>(sprites.Length);
            for (int i = 0; i < sprites.Length; i++)
            {
                // Keys are sprite names, which GetCurrentThemeCardFrontSprite looks up. When two
                // sprites share a name, the later one in the array is kept.
                spritesDict[sprites[i].name] = sprites[i];
            }

            // Re-selecting the same front theme can produce a new Sprite[] from the loader.
            // Replace the retained copy and keep only its latest array alive.
            if (loadedCardFrontDecks.TryGetValue(resourceName, out CardFrontDeck previousDeck) &&
                previousDeck?.RawSprites != sprites)
            {
                UnloadCurrentCardFrontDeckGracefully(previousDeck?.RawSprites);
            }

            CardFrontDeck deck = new CardFrontDeck(spritesDict, sprites);
            loadedCardFrontDecks[resourceName] = deck;
            UseCardFrontDeck(resourceName, deck, callback);
        });
    }

    /// <summary>
    /// Moves the name to the end of the list, the most recent position. Because any existing node
    /// is removed first, a name never appears twice.
    /// </summary>
    private static void TouchCardFrontDeckLru(string themeName)
    {
        LinkedListNode<string> existingNode = cardFrontDeckLru.Find(themeName);
        if (existingNode != null)
        {
            cardFrontDeckLru.Remove(existingNode);
        }

        cardFrontDeckLru.AddLast(themeName);
    }

    private static void EvictOldCardFrontDecks()
    {
        // Example with a retention count of 2: list [A, B, C] with C bound removes A and releases
        // its sprites, leaving [B, C]. A bound theme found at the front is moved to the end
        // instead. Since names are unique and at most one is bound, the loop still ends once two
        // remain.
        while (cardFrontDeckLru.Count > CardFrontDeckRetentionCount)
        {
            LinkedListNode<string> oldestNode = cardFrontDeckLru.First;
            if (oldestNode == null)
            {
                return;
            }

            string oldestTheme = oldestNode.Value;
            cardFrontDeckLru.RemoveFirst();
            if (oldestTheme == currentCardFrontTheme)
            {
                cardFrontDeckLru.AddLast(oldestTheme);
                continue;
            }

            // A name without a retained deck is just dropped from the list, with nothing to
            // release.
            if (loadedCardFrontDecks.TryGetValue(oldestTheme, out CardFrontDeck removedDeck))
            {
                loadedCardFrontDecks.Remove(oldestTheme);
                if (removedDeck?.RawSprites != null)
                {
                    UnloadCurrentCardFrontDeckGracefully(removedDeck.RawSprites);
                }
            }
        }
    }

    /// <summary>
    /// Releases the given card-front sprites through the resource loader.
    /// </summary>
    private static void UnloadCurrentCardFrontDeckGracefully(Sprite[] spritesToUnload)
    {
        // A null or empty array returns without logging or calling the loader.
        if (spritesToUnload == null || spritesToUnload.Length == 0) return;

        UnityLogger.Instance.Log($"{nameof(UnloadCurrentCardFrontDeckGracefully)} -> Unloading {spritesToUnload.Length} old card-front sprites");
        ResourceLoader.ReleaseSprites(spritesToUnload);
    }

    /// <summary>
    /// The first insert wins. An existing key is left as it is, and the new value is neither stored
    /// nor released here.
    /// </summary>
    private static void AddSpriteToDict(ref Dictionary<string, Sprite> dict, ref string key, ref Sprite sprite)
    {
        if (dict.ContainsKey(key))
        {
            return;
        }
        dict.Add(key, sprite);
    }
    /// <summary>
    /// Applies the same first-insert-wins rule to a dictionary whose values are sprite
    /// dictionaries.
    /// </summary>
    private static void AddSpriteToDict(ref Dictionary<string, Dictionary<string, Sprite>> dict, ref string key, ref Dictionary<string, Sprite> sprite)
    {
        if (dict.ContainsKey(key))
        {
            return;
        }
        dict.Add(key, sprite);
    }
}
