// Stand-in for SkiaSharp.Unity's Lottie player: loads the animation text, keeps its duration from the
// file's frame fields and plays it on the frame loop, raising its callbacks; nothing is drawn.
using System;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Events;

namespace SkiaSharp.Unity
{
    public class SkottiePlayerV2 : MonoBehaviour
    {
        [SerializeField] private TextAsset lottieFile;

        public bool loop;
        public bool resetAfterFinished;

        /// <summary>Raised when LoadAnimation has loaded an animation.</summary>
        public Action OnAnimationInit;

        /// <summary>Raised when a play that does not loop reaches its end, before OnAnimationFinished.</summary>
        public Action OnAnimationComplete;

        /// <summary>Raised at the end of a play, with the animation's name.</summary>
        public UnityAction<string> OnAnimationFinished;

        private bool loaded;
        private bool playing;
        private double duration;
        private double time;
        private string animationName = "";

        public void SetLottieFile(TextAsset lottieFile)
        {
            this.lottieFile = lottieFile;
        }

        /// <summary>Loads the given JSON, or the set Lottie file's text when json is empty; stops at the first frame.</summary>
        public void LoadAnimation(string json)
        {
            string text = string.IsNullOrEmpty(json) ? lottieFile?.text : json;
            loaded = false;
            playing = false;
            time = 0;
            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("SkottiePlayerV2: no animation to load");
                return;
            }

            try
            {
                using JsonDocument document = JsonDocument.Parse(text);
                JsonElement root = document.RootElement;
                double frameRate = root.GetProperty("fr").GetDouble();
                double inPoint = root.GetProperty("ip").GetDouble();
                double outPoint = root.GetProperty("op").GetDouble();
                duration = frameRate > 0 ? Math.Max(0, outPoint - inPoint) / frameRate : 0;
                animationName = root.TryGetProperty("nm", out JsonElement name) && name.ValueKind == JsonValueKind.String ? name.GetString() : "";
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is System.Collections.Generic.KeyNotFoundException)
            {
                Debug.LogError("SkottiePlayerV2: invalid animation: " + e.Message);
                return;
            }

            loaded = true;
            OnAnimationInit?.Invoke();
        }

        /// <summary>Seconds one play lasts.</summary>
        public double GetDurations() => duration;

        public void PlayAnimation()
        {
            if (loaded) playing = true;
        }

        public void PlayAnimation(bool playOnAwake) => PlayAnimation();

        public void PauseAnimation() => playing = false;

        public void ResumeAnimation() => PlayAnimation();

        public void ResetAnimation()
        {
            time = 0;
            playing = false;
        }

        public void RestartAnimation()
        {
            time = 0;
            PlayAnimation();
        }

        private void Update()
        {
            if (!playing) return;
            time += Time.deltaTime;
            if (time < duration) return;
            if (loop && duration > 0)
            {
                time %= duration;
                return;
            }

            playing = false;
            time = resetAfterFinished ? 0 : duration;
            OnAnimationComplete?.Invoke();
            OnAnimationFinished?.Invoke(animationName);
        }
    }
}
