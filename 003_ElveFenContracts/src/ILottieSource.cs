/*
 * Declares a callback-based source of Lottie animation JSON that fetches by key or URL and
 * supports cache checks and prefetching.
 */
using System;

namespace ElveFen.Contracts
{
    public interface ILottieSource
    {
        /// <summary>
        /// Results arrive through callbacks rather than return values, and onError may be omitted.
        /// </summary>
        void GetLottieJsonFromKey(string key, Action<string> onReady, Action<string> onError = null);
        void GetLottieJsonFromURL(string url, string cacheKey = null, Action<string> onReady = null, Action<string> onError = null);
        bool IsCached(string key);
        void Prefetch(params string[] keys);
    }
}
