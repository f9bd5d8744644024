using SkiaSharp.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using _PROJECT_NEW.Scripts.UnityUtils;

namespace LottiePlayer_Animation.Bridge
{
    [RequireComponent(typeof(SkottiePlayerV2))]
    public class LottiePlayerBridge : MonoBehaviour
    {
        RawImage rawImage;
        /// <summary>
        /// A y of 1 with height -1 draws the texture upside down to match Skottie's row order.
        /// </summary>
        static readonly Rect FlippedUV = new Rect(0, 1, 1, -1);

        /// <summary>
        /// Starts the lottie animation on this player.
        /// </summary>
        /// <returns>Handle that reports when the animation has started, completed or failed.</returns>
        public Handle Play()
        {
            // Fetched on every Play; GetComponent returns null if the object has no RawImage, and
            // the next line would then throw.
            rawImage = GetComponent<RawImage>();
            rawImage.enabled = true;
            var outerHandle = new Handle();
            // Inner handle feeds the player; failure also hides the image before it reaches the
            // caller's outer handle.
            var handle = new Handle()
                .OnComplete(outerHandle.InvokeComplete)
                .OnStarted(outerHandle.InvokeStarted)
                .OnFail(() =>
                {
                    rawImage.enabled = false;
                    outerHandle.InvokeFail();
                });

            PlaySkottie(handle);
            return outerHandle;
        }

        /// <summary>
        /// Hook a completion callback onto SkottiePlayerV2. Invokes the given handle's onComplete when animation finishes.
        /// Also wires OnAnimationInit for the UV flip.
        /// </summary>
        void PlaySkottie(Handle handle)
        {
            
            SkottiePlayerV2 player = GetComponent<SkottiePlayerV2>();
            if (player == null)
            {
                UnityLogger.Instance.Warn("[LottiePlayerBridge]: SkottiePlayerV2 missing");
                return;
            }
            
            // Assigning overwrites any earlier completion callback, so only the latest Play is
            // reported.
            player.OnAnimationComplete = handle.InvokeComplete;
            player.OnAnimationInit = FixSkottieUV;
            
            // Rewinds before loading so a repeated Play starts from the first frame.
            player.RestartAnimation(); 
            
            player.LoadAnimation("");
            player.PlayAnimation();
            // Unlike the controller, started is reported in the same frame, before the caller can
            // attach listeners to the outer handle.
            handle.InvokeStarted();
        }

        public void Stop()
        {
            if(rawImage != null)
                rawImage.enabled = false;
        }

        /// <summary>
        /// Flips the RawImage UV vertically (1→0 on Y, invert height).
        /// </summary>
        void FixSkottieUV()
        {
            if (rawImage != null)
                rawImage.uvRect = FlippedUV;
        }
    }
}
