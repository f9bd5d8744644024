/*
 * Sends emoji and throwable animations to a Skottie controller and wraps each result in a fresh
 * Handle that callers subscribe to. For emojis, a sound is prepared before the animation is
 * requested, played when the inner handle starts, and cancelled when it completes or fails. Each
 * of these events is passed on to the outer Handle. Handle keeps one callback per event and
 * remembers whether start or complete already fired, so late subscribers still run. It runs
 * delayed callbacks as coroutines on the LottieAnimationController returned by Scoped.Get.
 */
using System;
using System.Collections;
using _PROJECT_NEW.Scripts.Composition;
using JetBrains.Annotations;
using LottiePlayer_Animation.Bridge;
using LottiePlayer_Animation.Skottie;
using UnityEngine;
using UnityEngine.Serialization;

namespace LottiePlayer_Animation
{
    public class LottieAnimationController : GenericMonoSingleton<LottieAnimationController>
    {
        [SerializeField] private SkottieAnimationController SkottieAnimationController;
        [SerializeField] private LottieSoundManager LottieSoundManager;

        public Handle PlayEmoji(int emojiId, Transform parent, string key)
        {
            Handle outerHandle = new Handle();
            var sound = LottieSoundManager.PrepareEmojiSound(emojiId);
            Handle skottieHandle = SkottieAnimationController.PlayEmoji(emojiId, parent, key);
            
            // With no inner handle the sound is cancelled and the returned Handle never raises any
            // event.
            if (skottieHandle == null)
            {
                sound?.Cancel();
                return outerHandle;
            }
            
            skottieHandle.OnComplete(() =>
            {
                sound?.Cancel();
                outerHandle.InvokeComplete();
            });
            // The sound starts with the animation's start event, not when the animation is
            // requested.
            skottieHandle.OnStarted(() =>
            {
                sound?.Play();
                outerHandle.InvokeStarted();
            });
            skottieHandle.OnFail(() =>
            {
                sound?.Cancel();
                outerHandle.InvokeFail();
            });
            return outerHandle;
        }


        public void ForceStopALL_Emoji()
        {
            LottieSoundManager.StopSound();
            SkottieAnimationController?.ForceStopALL_Emoji();
        }
        
        public Handle PlayThrowable(int emojiId, RectTransform toPlayer, RectTransform fromPlayer, string key)
        {
            var handle = new Handle();
            var skottieHandle = SkottieAnimationController.PlayThrowable(emojiId, toPlayer, fromPlayer, key);
            // Unlike PlayEmoji there is no sound; a null inner handle simply yields a Handle that
            // never fires.
            if (skottieHandle != null)
            {
                skottieHandle.OnComplete(handle.InvokeComplete);
                skottieHandle.OnStarted(handle.InvokeStarted);
                skottieHandle.OnFail(handle.InvokeFail);
            }
            return handle;
        }

        public void ForceStopALL_Throwable()
        {
            SkottieAnimationController?.ForceStopALL_Throwable();
        }

     /// <summary>
     /// Plain pass-throughs; the bridge supplies the Handle itself.
     /// </summary>
     public Handle Play(LottiePlayerBridge bridge) => bridge.Play();
        public void Stop(LottiePlayerBridge bridge) => bridge.Stop();
    }

    /// <summary>
    /// Single-slot event relay: each registration call replaces the previous callback for that
    /// event, so only the last subscriber is notified.
    /// </summary>
    public class Handle
    {
        // System actions
        private Action onComplete;
        private Action onStarted;
        private Action onFail;

        // track if start has fired
        private bool _startedFired;
        /// <summary>
        /// These flags let OnStarted and OnComplete invoke a callback registered after the event;
        /// failure has no such flag, so OnFail only sees failures raised later.
        /// </summary>
        private bool _completeFired;

        /// <summary>Invoke this when the handle has completed its animation.</summary>
        public void InvokeComplete()
        {
            _completeFired = true;
            onComplete?.Invoke();
        }

        /// <summary>Invoke this when the handle has successfully started its animation.</summary>
        public void InvokeStarted()
        {
            _startedFired = true;
            onStarted?.Invoke();
        }

        /// <summary>Invoke this when the handle has failed (e.g. invalid inputs).</summary>
        public void InvokeFail()
        {
            onFail?.Invoke();
        }

        // -- Simple callback registration (immediate) --

        public Handle OnComplete(Action callback)
        {
            onComplete = callback;
            if (_completeFired) onComplete?.Invoke();
            return this;
        }

        public Handle OnStarted(Action callback)
        {
            onStarted = callback;
            if (_startedFired) onStarted?.Invoke();
            return this;
        }

        public Handle OnFail(Action callback)
        {
            onFail = callback;
            return this;
        }


        /// <summary>
        /// The delayed variant stores a wrapper that schedules the callback after delay seconds of
        /// scaled game time via WaitForSeconds; if complete already fired, the delay starts at
        /// registration.
        /// </summary>
        public Handle OnComplete(float delay, Action callback)
        {
            onComplete = () => RunDelayed(callback, delay);
            if (_completeFired) onComplete.Invoke();
            return this;
        }

        public Handle OnStarted(float delay, Action callback)
        {
            onStarted = () => RunDelayed(callback, delay);
            if (_startedFired) onStarted.Invoke();
            return this;
        }
        
        public Handle OnFail(float delay, Action callback)
        {
            onFail = () => RunDelayed(callback, delay);
            return this;
        }

        /// <summary>
        /// A null callback schedules nothing; otherwise the coroutine is hosted on the controller,
        /// so it only finishes if that object stays active until the delay ends.
        /// </summary>
        private static void RunDelayed(Action callback, float delay)
        {
            if (callback == null) return;
            Scoped.Get<LottieAnimationController>().StartCoroutine(DelayRoutine(callback, delay));
        }

        private static IEnumerator DelayRoutine(Action callback, float delay)
        {
            yield return new WaitForSeconds(delay);
            callback?.Invoke();
        }
    }
}
