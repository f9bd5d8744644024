using System;
using _PROJECT_NEW.Scripts.UnityUtils;
using Sentry.Unity;
using UnityEngine;
using UnityEngine.Events;
using static TournamentComponents.MysteryBountyLottieComponent;

#if LOTTIE
using DTT.Utils.Extensions;
using SkiaSharp.Unity;
#endif

namespace TournamentComponents
{
    public sealed class LottiePlayerHandle
    {
        private readonly GameObject gameObject;

#if LOTTIE
        private readonly SkottiePlayerV2 player;
#else
        private readonly object player; // stub type when LOTTIE not defined
#endif

        private Action<bool> pendingCallback;
        private UnityAction<string> subscribedHandler;
        private int playToken;

        public bool IsBusy { get; private set; }
        public GameObject GameObject { get { return gameObject; } }
        public RectTransform RectTransform { get { return (RectTransform)gameObject.transform; } }

#if LOTTIE
        public LottiePlayerHandle(GameObject gameObject, SkottiePlayerV2 player)
        {
            this.gameObject = gameObject;
            this.player = player;
        }
#else
        public LottiePlayerHandle(GameObject gameObject, object player)
        {
            this.gameObject = gameObject;
            this.player = player;
        }
#endif

        public void Play(string path, Transform parent, Action<bool> onComplete, Action<double> onStarted = null)
        {
#if LOTTIE
            if (player == null || gameObject == null || string.IsNullOrEmpty(path))
            {
                if (onComplete != null)
                    onComplete(false);
                return;
            }

            int token = ++playToken;
            UnsubscribeCurrentHandler();

            IsBusy = true;
            pendingCallback = onComplete;

            Transform cachedParent = parent != null ? parent : gameObject.transform.parent;
            if (cachedParent != null)
            {
                gameObject.transform.SetParent(cachedParent, false);
            }

            gameObject.transform.localPosition = Vector3.zero;

            // Match the player's rect size to the parent's rect.
            RectTransform playerRect = player.GetRectTransform();
            if (playerRect != null)
            {
                RectTransform parentRect = cachedParent as RectTransform;
                if (parentRect != null)
                {
                    playerRect.sizeDelta = parentRect.sizeDelta;
                }
            }

            ResourceLoader.LoadText(path, (TextAsset lottieText) =>
            {
                if (token != playToken)
                    return;
                if (lottieText == null)
                {
                    UnityLogger.Instance.Error("[MysteryBountyLottieComponent] Failed to load lottie at '" + path + "'.");
                    FinishAndNotify(token, false);
                    return;
                }

                player.ResetAnimation();
                player.SetLottieFile(lottieText);
                player.LoadAnimation(lottieText.text);

                subscribedHandler = (string _) =>
                {
                    if (token != playToken)
                        return;
                    FinishAndNotify(token, true);
                };

                player.OnAnimationFinished += subscribedHandler;

                gameObject.SetActive(true);

                if (onStarted != null)
                    onStarted(player.GetDurations());

                player.PlayAnimation();
            }, true);
#else
            if (onComplete != null)
                onComplete(false);
#endif
        }

        public void Stop(bool notifyAsIncomplete = false)
        {
            if (!IsBusy && pendingCallback == null && subscribedHandler == null)
                return;

            playToken++;
            UnsubscribeCurrentHandler();

            if (gameObject != null)
                gameObject.SetActive(false);

            IsBusy = false;

            Action<bool> cb = pendingCallback;
            pendingCallback = null;

            if (notifyAsIncomplete && cb != null)
                cb(false);
        }

        private void FinishAndNotify(int token, bool success)
        {
            if (token != playToken)
                return;

            UnsubscribeCurrentHandler();

            if (gameObject != null)
                gameObject.SetActive(false);

            IsBusy = false;

            Action<bool> cb = pendingCallback;
            pendingCallback = null;

            if (cb == null)
                return;
            cb(success);
        }

        private void UnsubscribeCurrentHandler()
        {
#if LOTTIE
            if (subscribedHandler == null || player == null)
                return;
            player.OnAnimationFinished -= subscribedHandler;
            subscribedHandler = null;
#else
            subscribedHandler = null;
#endif
        }
    }
}
