/*
 * Spawns SkottiePlayerV2 animations for emojis shown on a parent and for throwables that fly from
 * one player's rect to another's, each tracked under a caller-chosen string key. Play calls load
 * the lottie text asynchronously and tag the load with a request number in a pending map, so a
 * load that was replaced or stopped is released on arrival and its handle completes. Live
 * animations are stored per key as SkottieInstance, replayed until their run count is used up, and
 * then cleaned up one frame later. Cleanup kills any tween, destroys the player, completes the
 * handle and releases the asset through Dispose.
 */
using VGExtension;
#nullable enable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using SkiaSharp.Unity;
using UnityEngine;
using _PROJECT_NEW.Scripts.Constants;
using _PROJECT_NEW.Scripts.UnityUtils;
using TextAsset = UnityEngine.TextAsset;


namespace LottiePlayer_Animation.Skottie
{
    public class SkottieAnimationController : MonoBehaviour
    {
        [SerializeField] private SkottiePlayerV2 SkottiePlayerPrefab;
        /// <summary>
        /// Throwables are spawned under this transform; emojis are spawned under the parent passed
        /// to PlayEmoji.
        /// </summary>
        [SerializeField] private Transform SpawnParent;
        [SerializeField] private RectTransform CanvasTransform;

        /// <summary>
        /// Base edge length of a spawned player; the final size is this times the emoji's scale,
        /// e.g. scale 1.5 gives 576 by 576.
        /// </summary>
        private const int DEFAULT_LOTTIE_SIZE = 384;
        private const float EMOJI_MOVE_DURATION = 0.25f;

        /// <summary>
        /// Live instances per key, one map for each kind, so an emoji and a throwable can share a
        /// key without affecting each other.
        /// </summary>
        private readonly Dictionary<string, SkottieInstance> activeInstances_Emojis = new();
        private readonly Dictionary<string, SkottieInstance> activeInstances_Throwables = new();
        /// <summary>
        /// Key to the request number of the newest load still waiting for its asset.
        /// </summary>
        private readonly Dictionary<string, int> pendingEmojis = new();
        private readonly Dictionary<string, int> pendingThrowables = new();
        /// <summary>
        /// Shared by emojis and throwables and increased on every play call, so each load gets its
        /// own number.
        /// </summary>
        private int requestCounter;

        public Handle? PlayEmoji(int emojiId, Transform parent, string key)
        {
            if (!EmojiMapping.EmojiMap.TryGetValue(emojiId, out string emojiFileName))
            {
                UnityLogger.Instance.Error("[SKOTTIE-EMOJI]: Emoji Id map missing", false);
                return null;
            }

            int runCount = EmojiMapping.EmojiRunCountMap.GetValueOrDefault(emojiId, 1);
            string path = $"{AppConstants.lottiesDir}/{emojiFileName}";
            float scale = EmojiMapping.EmojiScale.GetValueOrDefault(emojiId, 1f);
            float finalSize = DEFAULT_LOTTIE_SIZE * scale;

            Handle handle = new();

            // An older emoji on the same key is removed right away, and its handle completes,
            // before the new load starts.
            Cleanup_Emojis(key);

            // Stale-load check, e.g. playing key "a" twice gives requests 1 and 2; when request
            // 1's asset arrives, pending["a"] is 2, so that asset is released and handle 1
            // completes.
            int request = ++requestCounter;
            pendingEmojis[key] = request;
            ResourceLoader.LoadText(path, asset =>
            {
                // The load is also discarded when the parent has been destroyed meanwhile.
                if (!pendingEmojis.TryGetValue(key, out int currentRequest)
                    || currentRequest != request
                    || parent == null)
                {
                    ResourceLoader.Release(asset);
                    handle.InvokeComplete();
                    return;
                }

                pendingEmojis.Remove(key);
                SkottieInternal_Emoji(asset, path, key, runCount, parent, handle, finalSize);
            });

            return handle;
        }

        private void SkottieInternal_Emoji(TextAsset asset, string path, string key, int runCount,
            Transform parent, Handle? handle, float finalSize = DEFAULT_LOTTIE_SIZE)
        {
            // A missing asset fails the handle and creates no instance, so nothing is left to
            // clean up.
            if (asset == null)
            {
                UnityLogger.Instance.Error($"[SKOTTIE-EMOJI]: Lottie not found: {path}", false);
                handle?.InvokeFail();
                return;
            }

            SkottiePlayerV2 player = Instantiate(SkottiePlayerPrefab, parent);
            player.transform.localPosition = Vector3.zero;
            player.transform.AsRectTransform().sizeDelta = new Vector2(finalSize, finalSize);
            // Looping is turned off here; repetition is driven by RemainingRuns in
            // OnEmojiAnimationComplete instead.
            player.resetAfterFinished = false;
            player.loop = false;

            SkottieInstance instance = new SkottieInstance(player, null, handle, runCount, asset);
            // Registered before the completion callback is wired, so OnEmojiAnimationComplete can
            // always find this instance under the key.
            activeInstances_Emojis[key] = instance;

            player.SetLottieFile(asset);
            player.LoadAnimation("");
            player.OnAnimationComplete = () => OnEmojiAnimationComplete(key);

            // Started is reported one frame later through a coroutine rather than during this
            // call.
            StartCoroutine(InvokeNextFrame(handle.InvokeStarted));
            player.PlayAnimation();
        }

        private void OnEmojiAnimationComplete(string key)
        {
            if (!activeInstances_Emojis.TryGetValue(key, out SkottieInstance instance))
                return;

            // Example: with runCount 3 the first two completions restart the player and the third
            // schedules cleanup; a count of 1 or less goes to cleanup on the first completion.
            instance.RemainingRuns--;
            if (instance.RemainingRuns > 0)
            {
                instance.Player.RestartAnimation();
                instance.Player.PlayAnimation();
                return;
            }

            // Cleanup waits one frame and then runs only if this same instance is still stored, so
            // a replacement made in between is kept.
            StartCoroutine(DeferredCleanup_Emoji(key, instance));
        }

        public void ForceStopALL_Emoji()
        {
            // Clearing pending makes loads still in flight discard their assets and complete their
            // handles on arrival.
            pendingEmojis.Clear();
            // Keys are copied with ToList because Cleanup_Emojis removes entries from the
            // dictionary being walked.
            foreach (string key in activeInstances_Emojis.Keys.ToList())
                Cleanup_Emojis(key);
        }

        private void Cleanup_Emojis(string key)
        {
            pendingEmojis.Remove(key);
            if (activeInstances_Emojis.Remove(key, out SkottieInstance instance))
            {
                if (instance.SequenceTween != null && instance.SequenceTween.IsActive())
                {
                    instance.SequenceTween.Kill();
                    instance.SequenceTween = null;
                }

                if (instance.Player != null)
                {
                    // The completion callback is detached before pausing and destroying, so the
                    // player can no longer call back into a removed key.
                    instance.Player.OnAnimationComplete = null;
                    instance.Player.PauseAnimation();
                    Destroy(instance.Player.gameObject);
                }

                instance.Handle?.InvokeComplete();
                instance.Dispose();
            }
        }

        private IEnumerator DeferredCleanup_Emoji(string key, SkottieInstance instance)
        {
            yield return null;
            if (activeInstances_Emojis.TryGetValue(key, out SkottieInstance current) && current == instance)
                Cleanup_Emojis(key);
        }

        // ================ Throwables ===================

        public Handle? PlayThrowable(int emojiId, RectTransform toPlayer, RectTransform fromPlayer, string key)
        {
            // Unlike PlayEmoji, an existing throwable on this key is not removed here; an unmapped
            // id returns null and is only logged, not reported as an error.
            if (!EmojiMapping.EmojiMap.TryGetValue(emojiId, out string emojiFileName))
            {
                UnityLogger.Instance.Log(
                    $"[SKOTTIE-THROWABLE]: Lottie map missing with emojiId: {emojiId} , key:{key}", false);
                return null;
            }

            int runCount = EmojiMapping.EmojiRunCountMap.GetValueOrDefault(emojiId, 1);
            string fullPath = $"{AppConstants.lottiesDir}/{emojiFileName}";
            float scale = EmojiMapping.EmojiScale.GetValueOrDefault(emojiId, 1f);
            float finalSize = DEFAULT_LOTTIE_SIZE * scale;

            Handle handle = new();

            int request = ++requestCounter;
            // Overwriting the pending number makes any earlier load still in flight for this key
            // discard itself on arrival.
            pendingThrowables[key] = request;
            ResourceLoader.LoadText(fullPath, asset =>
            {
                // Also discarded if either player's rect has been destroyed during the load.
                if (!pendingThrowables.TryGetValue(key, out int currentRequest)
                    || currentRequest != request
                    || toPlayer == null
                    || fromPlayer == null)
                {
                    ResourceLoader.Release(asset);
                    handle.InvokeComplete();
                    return;
                }

                pendingThrowables.Remove(key);
                SkottieInternal_Throwable(asset, toPlayer, fromPlayer, key, fullPath, runCount, handle, finalSize);
            });

            return handle;
        }

        private void SkottieInternal_Throwable(TextAsset asset, RectTransform to, RectTransform from, string key, string path,
            int runCount, Handle? handle, float finalSize = DEFAULT_LOTTIE_SIZE)
        {
            if (asset == null)
            {
                UnityLogger.Instance.Error($"[SKOTTIE-THROWABLE]: Lottie not found: {path}", false);
                handle?.InvokeFail();
                return;
            }

            // Unlike emojis, a replaced throwable is cleared only once the new asset arrives; its
            // handle completes then.
            Cleanup_Throwable(key);

            SkottiePlayerV2 player = Instantiate(SkottiePlayerPrefab, SpawnParent);
            RectTransform playerTransform = player.transform.AsRectTransform();
            playerTransform.sizeDelta = new Vector2(finalSize, finalSize);
            // The flight uses from and to anchoredPosition values read at this moment, so later
            // movement of either rect is not followed.
            playerTransform.anchoredPosition = from.anchoredPosition;
            player.resetAfterFinished = false;
            player.loop = false;

            Sequence sequence = DOTween.Sequence();

            SkottieInstance instance = new SkottieInstance(player, sequence, handle, runCount, asset);
            activeInstances_Throwables[key] = instance;

            player.SetLottieFile(asset);
            player.LoadAnimation("");
            player.OnAnimationComplete = () => OnThrowableAnimationComplete(key);

            StartCoroutine(InvokeNextFrame(handle.InvokeStarted));

            // Play then Pause readies the animation but holds it during the flight: 0.3 s wait
            // plus a 0.25 s OutQuad move, so it resumes about 0.55 s after spawn.
            player.PlayAnimation();
            player.PauseAnimation();
            sequence
                .AppendInterval(0.3f)
                .Append(playerTransform.DOAnchorPos(to.anchoredPosition, EMOJI_MOVE_DURATION).SetEase(Ease.OutQuad))
                .OnComplete(() => player.ResumeAnimation()); //Play emoji after delayed animation ends
        }

        private void OnThrowableAnimationComplete(string key)
        {
            if (!activeInstances_Throwables.TryGetValue(key, out SkottieInstance instance))
                return;

            // Same run counting as emojis: each completion uses one run and the last one schedules
            // deferred cleanup.
            instance.RemainingRuns--;
            if (instance.RemainingRuns > 0)
            {
                instance.Player.RestartAnimation();
                instance.Player.PlayAnimation();
                return;
            }

            StartCoroutine(DeferredCleanup_Throwables(key, instance));
        }

        public void ForceStopALL_Throwable()
        {
            // Same snapshot pattern as ForceStopALL_Emoji, for the throwable maps.
            pendingThrowables.Clear();
            foreach (string key in activeInstances_Throwables.Keys.ToList())
                Cleanup_Throwable(key);
        }

        private void Cleanup_Throwable(string key)
        {
            pendingThrowables.Remove(key);
            // Removing the pending entry here means a newer load for this key will discard itself,
            // which DeferredCleanup_Throwables works around.
            if (activeInstances_Throwables.Remove(key, out SkottieInstance instance))
            {
                if (instance.SequenceTween != null && instance.SequenceTween.IsActive())
                {
                    instance.SequenceTween.Kill();
                    instance.SequenceTween = null;
                }

                if (instance.Player != null)
                {
                    instance.Player.OnAnimationComplete = null;
                    instance.Player.PauseAnimation();
                    Destroy(instance.Player.gameObject);
                }

                // Throwable handles complete on cleanup, whether the run finished or was replaced.
                instance.Handle?.InvokeComplete();
                instance.Dispose();
            }
        }

        private IEnumerator DeferredCleanup_Throwables(string key, SkottieInstance instance)
        {
            yield return null;
            if (!activeInstances_Throwables.TryGetValue(key, out SkottieInstance current) || current != instance)
                yield break;
            // A newer throwable still loading on this key keeps its pending entry.
            bool hasPending = pendingThrowables.TryGetValue(key, out int pending);
            Cleanup_Throwable(key);
            // Without restoring it, the newer load's callback would find no pending entry and
            // discard its asset.
            if (hasPending) pendingThrowables[key] = pending;
        }

        private void OnDestroy()
        {
            // Destroys players and releases assets through Dispose, then empties all four maps, so
            // load callbacks that arrive later find no pending entry and release their assets.
            foreach (var instance in activeInstances_Emojis.Values)
            {
                if (instance?.Player != null) Destroy(instance.Player.gameObject);
                instance?.Dispose();
            }

            foreach (var instance in activeInstances_Throwables.Values)
            {
                if (instance?.Player != null) Destroy(instance.Player.gameObject);
                instance?.Dispose();
            }

            activeInstances_Emojis.Clear();
            activeInstances_Throwables.Clear();
            pendingEmojis.Clear();
            pendingThrowables.Clear();
        }

        /// <summary>
        /// Defers a callback by one frame; a null callback is skipped.
        /// </summary>
        private IEnumerator InvokeNextFrame(Action? callback)
        {
            yield return null;
            callback?.Invoke();
        }
    }

    /// <summary>
    /// Per-key state of one running animation; Dispose releases the asset only once because it
    /// nulls the reference, and it also drops the player, tween and handle references.
    /// </summary>
    internal class SkottieInstance : IDisposable
    {
        public SkottiePlayerV2 Player;
        public Sequence? SequenceTween;
        public Handle? Handle;
        /// <summary>
        /// Counts down on each animation completion; the instance is cleaned up when it reaches
        /// zero or below.
        /// </summary>
        public int RemainingRuns;
        public TextAsset? Asset;

        public SkottieInstance(SkottiePlayerV2 player, Sequence? sequence, Handle? handle, int runCount,
            TextAsset? asset)
        {
            Player = player;
            SequenceTween = sequence;
            Handle = handle;
            RemainingRuns = runCount;
            Asset = asset;
        }

        public void Dispose()
        {
            if (Asset != null) ResourceLoader.Release(Asset);
            Asset = null;
            Player = null!;
            SequenceTween = null;
            Handle = null;
            RemainingRuns = 0;
        }
    }
}
