/*
 * Plays a Lottie JSON TextAsset in an endless loop on the sibling SkottiePlayerV2 and shows it
 * through the sibling RawImage. If the same file is already playing, Play leaves it running;
 * otherwise it tears the current animation down with ReleasePlayback and starts the new file. Stop
 * and OnDisable both release, and Stop also hides the GameObject. ReleasePlayback clears
 * lottieFile and isPlaying, and StartPlayback sets isPlaying only after every player call
 * succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using SkiaSharp.Unity;

namespace LottiePlayer_Animation
{
    [RequireComponent(typeof(SkottiePlayerV2))]
    [RequireComponent(typeof(RawImage))]
    public class LoopingLottiePlayer : MonoBehaviour
    {
        private SkottiePlayerV2 player;
        private RawImage rawImage;

        private TextAsset lottieFile;
        private bool isPlaying;

        public bool Play(TextAsset file)
        {
            // A null file is treated as a stop request, so the object ends up released, hidden and
            // reporting false.
            if (file == null)
            {
                Stop();
                return false;
            }

            if (isPlaying && file == lottieFile)
                return true;

            // Releasing nulls lottieFile, so the new file is stored only afterwards; empty JSON
            // returns false with the old animation already stopped.
            ReleasePlayback();

            string json = file.text;
            if (string.IsNullOrEmpty(json))
                return false;

            lottieFile = file;
            gameObject.SetActive(true);
            StartPlayback(json);
            return isPlaying;
        }

        public void Stop()
        {
            ReleasePlayback();
            gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            ReleasePlayback();
        }

        private void StartPlayback(string json)
        {
            CacheComponents();
            if (player == null || rawImage == null)
            {
                lottieFile = null;
                return;
            }

            try
            {
                player.ResetAnimation();
                // Reads the lottieFile that Play assigned just before this call.
                player.SetLottieFile(lottieFile);

                player.LoadAnimation(json);
                player.loop = true;
                player.PlayAnimation();

                rawImage.enabled = true;
                isPlaying = true;
            }
            catch (System.Exception e)
            {
                _PROJECT_NEW.Scripts.UnityUtils.UnityLogger.Instance.Log($"Looping lottie {lottieFile.name} on {name} failed: {e.Message}");
                _PROJECT_NEW.Scripts.UnityUtils.UnityLogger.Instance.Error("Looping lottie failed to play");
                lottieFile = null;
                isPlaying = false;
                rawImage.enabled = false;
            }
        }

        private void ReleasePlayback()
        {
            lottieFile = null;
            isPlaying = false;
            CacheComponents();
            if (player != null)
                player.ResetAnimation();
            if (rawImage != null)
                rawImage.enabled = false;
        }

        /// <summary>
        /// The lazy lookup lets Stop or OnDisable release the player even if Play never ran.
        /// </summary>
        private void CacheComponents()
        {
            if (player == null)
                player = GetComponent<SkottiePlayerV2>();
            if (rawImage == null)
                rawImage = GetComponent<RawImage>();
        }
    }
}
