/*
 * Resolves Lottie animation keys to URLs, then downloads the Lottie JSON text and caches it in
 * memory. BuildUrlDictionary builds the key-to-URL table from a JSON document. That document is
 * either an Inspector test string in debug mode or a GET of apiUrl, and a successful build sets
 * IsReady and raises OnReady. Callers then ask for JSON by key, which looks up the URL in the
 * table, or by a direct URL. Both paths check the shared cache first and otherwise start
 * DownloadAndCache, where _inFlight collapses concurrent requests for one key into a single
 * download. One instance is kept alive across scene loads as Instance.
 */
using _PROJECT_NEW.Scripts.UnityUtils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class LottieDownloader : MonoBehaviour, ElveFen.Contracts.ILottieSource
{
    /// <summary>
    /// Set in Awake by the first instance; any later instance destroys its own GameObject and never
    /// replaces it.
    /// </summary>
    public static LottieDownloader Instance { get; private set; }
    
    [Header("=This is Universal URL for Downalod All Lotties URL JSON Data=")]
    [SerializeField] private string apiUrl;

    [Header("====Editor Testing====Download Button In Context Menu=====")]
    [SerializeField] private bool isDebug;
    [SerializeField] private string testingAllLottieURlJson;

    [SerializeField] private string testLottieKey;
    [SerializeField] private string testLottieUrl;

    /// <summary>
    /// Maps a key to its Lottie URL; it is cleared and refilled on every BuildUrlDictionary call.
    /// </summary>
    public Dictionary<string, string> LottieUrlDict { get; private set; } = new();
    /// <summary>
    /// Set only by a build that finds a Data object, even one with zero entries; nothing in this
    /// class sets it back to false.
    /// </summary>
    public bool IsReady { get; private set; }
    public event Action OnReady;

    // In-memory cache: key → JSON string
    private readonly Dictionary<string, string> _lottieJsonCache = new();
    /// <summary>
    /// Holds keys whose download has started and not yet finished. A key is removed on success or
    /// failure, so failures are not remembered and a later request retries.
    /// </summary>
    private readonly HashSet<string> _inFlight = new(); // prevent duplicate in-flight requests per key

    // ── Lifecycle 
    void Awake()
    {
        // The duplicate destroys its whole GameObject, not just this component, so nothing else on
        // that object survives either.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return; 
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
    
    private void Start()
    {
    }

    void GetAllLottieURL()
    {
        // The debug test JSON wins over the API; if both it and apiUrl are empty, nothing is
        // fetched and IsReady stays false.
        if (isDebug && !string.IsNullOrEmpty(testingAllLottieURlJson))
        {
            BuildUrlDictionary(testingAllLottieURlJson);
            return;
        }

        if (!string.IsNullOrEmpty(apiUrl))
            StartCoroutine(FetchLottieUrlsFromAPI());
    }

    /// <summary>
    /// Fetches { Data: { "key": { "lottieName": "...", "lottieURL": "..." }, ... } }
    /// and builds LottieUrlDict.
    /// </summary>
    private IEnumerator FetchLottieUrlsFromAPI()
    {
        // The using declaration disposes the request when the coroutine ends, including through
        // yield break.
        using var www = UnityWebRequest.Get(apiUrl);
        yield return www.SendWebRequest();

        // A failed fetch only logs; the existing table, IsReady and OnReady are left untouched.
        if (www.result != UnityWebRequest.Result.Success)
        {
            UnityLogger.Instance.LogWithFunctionName("[LottieDownloader] API fetch failed: " + www.error);
            yield break;
        }

        BuildUrlDictionary(www.downloadHandler.text);
    }
    
    private void BuildUrlDictionary(string responseJson)
    {
        // The table is emptied before parsing, so malformed JSON that makes JObject.Parse throw
        // leaves an empty table.
        LottieUrlDict.Clear();

        JObject root = JObject.Parse(responseJson);

        // A missing, null or non-object Data field logs and returns without marking the downloader
        // ready.
        if (root["Data"] is not JObject data)
        {
            UnityLogger.Instance.LogWithFunctionName("[LottieDownloader] 'Data' field missing or invalid in API response.");
            return;
        }

        foreach (var prop in data)
        {
            string key = prop.Key;
            // Only lottieURL is read and lottieName is ignored. For example, Data {"coin":
            // {"lottieURL": "u1"}} yields LottieUrlDict["coin"] = "u1"; an entry without lottieURL
            // gives null here and is skipped.
            string url = prop.Value["lottieURL"]?.Value<string>();

            if (string.IsNullOrEmpty(url))
            {
                UnityLogger.Instance.LogWithFunctionName($"[LottieDownloader] Missing lottieURL for key '{key}', skipping.");
                continue;
            }

            // If a key repeats, the first URL stored is kept.
            if (LottieUrlDict.ContainsKey(key))
            {
                UnityLogger.Instance.LogWithFunctionName($"[LottieDownloader] Duplicate key skipped: '{key}'");
                continue;
            }

            LottieUrlDict[key] = url;
        }

        IsReady = true;
        UnityLogger.Instance.LogWithFunctionName($"[LottieDownloader] Ready — {LottieUrlDict.Count} entries loaded.");
        // OnReady fires on every successful build, so subscribers can receive it more than once.
        OnReady?.Invoke();
    }

    /// <summary>
    /// Returns nothing directly. A cache hit or an unknown key calls back synchronously before this
    /// method returns, while a download calls back in a later frame. The cache is shared with
    /// GetLottieJsonFromURL, so a URL cached under a cacheKey equal to a table key is served here
    /// too.
    /// </summary>
    public void GetLottieJsonFromKey(
        string key,
        Action<string> onReady,
        Action<string> onError = null)
    {
        // The cache is checked before the table, so an already cached key is served even when the
        // table is not built.
        if (_lottieJsonCache.TryGetValue(key, out string cached))
        {
            onReady?.Invoke(cached);
            return;
        }

        // Before the table is built, every uncached key lands here as "not found".
        if (!LottieUrlDict.TryGetValue(key, out string url))
        {
            string err = $"[LottieDownloader] Key not found: '{key}'";
            UnityLogger.Instance.LogWithFunctionName(err);
            onError?.Invoke(err);
            return;
        }

        StartCoroutine(DownloadAndCache(key, url, onReady, onError));
    }


    /// <summary>
    /// Fetch and cache the Lottie JSON from any arbitrary URL.
    /// Key for caching defaults to the URL itself if cacheKey is null/empty.
    /// </summary>
    public void GetLottieJsonFromURL(
        string url,
        string cacheKey = null,
        Action<string> onReady = null,
        Action<string> onError = null)
    {
        // For example, with cacheKey null and url "a/b.json", the JSON is cached and looked up
        // under "a/b.json".
        string resolvedKey = string.IsNullOrEmpty(cacheKey) ? url : cacheKey;

        // return memory cache hit
        if (_lottieJsonCache.TryGetValue(resolvedKey, out string cached))
        {
            onReady?.Invoke(cached);
            return;
        }

        // not cached, direct URL — no key dictionary lookup needed
        StartCoroutine(DownloadAndCache(resolvedKey, url, onReady, onError));
    }

    /// <summary>
    /// Repeats the caller's cache check so the coroutine also works on its own. onReady receives
    /// the JSON text after it has been cached.
    /// </summary>
    private IEnumerator DownloadAndCache(
        string key,
        string url,
        Action<string> onReady,
        Action<string> onError)
    {
        // return memory cache hit
        if (_lottieJsonCache.TryGetValue(key, out string cached))
        {
            onReady?.Invoke(cached);
            yield break;
        }

        // prevent duplicate in-flight requests for the same key
        if (_inFlight.Contains(key))
        {
            // Polls once per frame until the other download either caches the key or drops it from
            // _inFlight after failing. After a failure this waiter's onError is not called.
            yield return new WaitUntil(() => _lottieJsonCache.ContainsKey(key) || !_inFlight.Contains(key));
            if (_lottieJsonCache.ContainsKey(key))
                onReady?.Invoke(_lottieJsonCache[key]);
            yield break;
        }

        // The key is marked before the first yield so any request started meanwhile sees it and
        // waits instead of downloading again.
        _inFlight.Add(key);

        UnityLogger.Instance.LogWithFunctionName("[LottieDownloader] Downloading Lottie JSON for key: " + key);

        using var www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            // Removing the key wakes waiting coroutines and lets a later request retry.
            _inFlight.Remove(key);
            string err = $"[LottieDownloader] Download failed for '{key}': {www.error}";
            UnityLogger.Instance.LogWithFunctionName(err);
            onError?.Invoke(err);
            yield break;
        }

        string json = www.downloadHandler.text;

        // store in memory cache
        _lottieJsonCache[key] = json;
        // Caching and removal happen in the same frame, so any waiter wakes to find the JSON
        // already stored.
        _inFlight.Remove(key);

        UnityLogger.Instance.LogWithFunctionName($"[LottieDownloader] Cached '{key}' ({json.Length} chars)");
        onReady?.Invoke(json);
    }

    /// <summary>True if this key's JSON is already in memory.</summary>
    public bool IsCached(string key) => _lottieJsonCache.ContainsKey(key);

    /// <summary>
    /// Pre-fetch a list of Lottie keys so they're ready before the user opens the popup.
    /// Call right after OnReady.
    /// </summary>
    public void Prefetch(params string[] keys)
    {
        // Each key goes through the normal key path with an empty callback and no onError, so
        // missing keys are only logged and successful ones just fill the cache.
        foreach (string k in keys)
            GetLottieJsonFromKey(k, _ => { });
    }
    
    /// <summary>
    /// Requires testLottieKey and a built table, then writes the JSON to persistentDataPath as
    /// lottie_&lt;key&gt;.json, overwriting any earlier file.
    /// </summary>
    [ContextMenu("Test: Get Lottie JSON From Key")]
    public void TEST_GetLottieJsonFromKey()
    {
        if (string.IsNullOrEmpty(testLottieKey))
        {
            UnityLogger.Instance.LogWithFunctionName("TEST [LottieDownloader] testKey is empty. Set it in the Inspector first.");
            return;
        }

        if (!IsReady)
        {
            UnityLogger.Instance.LogWithFunctionName("TEST [LottieDownloader] Not ready yet — URL dictionary hasn't been built.");
            return;
        }

        UnityLogger.Instance.LogWithFunctionName($"TEST [LottieDownloader] Requesting key: '{testLottieKey}'");

        GetLottieJsonFromKey(
            key: testLottieKey,
            onReady: json =>
            {
                // Save JSON to persistentDataPath
                string saveDir = Application.persistentDataPath;
                string savePath = Path.Combine(saveDir, $"lottie_{testLottieKey}.json");
                File.WriteAllText(savePath, json);
                UnityLogger.Instance.LogWithFunctionName("TEST [LottieDownloader TEST] Saved Lottie By KEY '" + testLottieKey + "' Saved Path → " + savePath);
            },
            onError: err => UnityLogger.Instance.LogWithFunctionName("TEST [LottieDownloader]Error By KEY " + testLottieKey +" Error : " + err)
        );
    }

    /// <summary>
    /// Has no readiness check because the URL path skips the table; every success overwrites the
    /// same lottie_URL.json.
    /// </summary>
    [ContextMenu("Test: Get Lottie JSON From URL")]
    public void TEST_GetLottieFromURL()
    {
        GetLottieJsonFromURL
        (
            url: testLottieUrl,
            cacheKey: null,
            onReady: json =>
            {
                // Save JSON to persistentDataPath
                string saveDir = Application.persistentDataPath;
                string savePath = Path.Combine(saveDir, $"lottie_URL.json");
                File.WriteAllText(savePath, json);
                UnityLogger.Instance.LogWithFunctionName("TEST [LottieDownloader] Saved Lottie By URL '" + testLottieUrl + "' Saved Path → " + savePath);
            },
            onError: err => UnityLogger.Instance.LogWithFunctionName("TEST [LottieDownloader] Error By URL : " + testLottieUrl + "  Error : " + err)
        );
    }

}
