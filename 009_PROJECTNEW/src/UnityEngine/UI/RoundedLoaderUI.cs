/*
 * Draws a horizontal fill bar whose right edge is inset from the parent's width according to a 0–1
 * progress value. StartLoading runs one tracked coroutine that lerps progress over
 * animationDuration, calling SetProgress each frame. Starting, stopping or resetting cancels the
 * running coroutine first. SetColors recolours the background and fill images from HTML colour
 * strings.
 */
using System.Collections;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    internal class RoundedLoaderUI : MonoBehaviour
    {
        [SerializeField] private RectTransform loaderRectTransform;
        [SerializeField] private RectTransform parentRect;
        [SerializeField] private Image backgroundImage;
        [SerializeField] private Image loaderImage;
        
        [SerializeField] private float initialProgress = 0f;
        [SerializeField] private float animationDuration = 1f; 
        /// <summary>
        /// Last clamped value applied by SetProgress, updated on every call, including each
        /// animation frame.
        /// </summary>
        public float currentProgress;
        
        private Coroutine currentAnimationCoroutine;
        private void Awake()
        {
            Initialize();
        }

        public void Initialize() {
            SetProgress(initialProgress);
        }

        public void SetProgress(float progress, bool resetLayout = false)
        {
            if (resetLayout) {
                SetProgress(0f);
            }
            progress = Mathf.Clamp01(progress);
            // Calculate the offset x value for the right edge of the loader rect
            float parentWidth = parentRect.rect.width;

            // Set the RectTransform's offsetMax to match progress percentage
            float xOffset = (1 - progress) * parentWidth;
            // A negative right offset insets the right edge. For example, progress 0.25 in a
            // 400-wide parent gives xOffset 300, so the fill spans the left 100 units.
            loaderRectTransform.offsetMax = new Vector2(-xOffset, loaderRectTransform.offsetMax.y);
            currentProgress = progress;
        }
        
        public void SetAnimationDuration(float duration)
        {
            animationDuration = Mathf.Max(0f, duration);
        }
        /// <summary>
        /// Start the loading animation from the start progress to the end progress.
        /// </summary>
        public void StartLoading(float startProgress = 0f, float endProgress = 1f)
        {
            // Coroutines cannot start on an inactive GameObject, so the object is activated first.
            gameObject.SetActive(true);
            
            // Stopping the previous run keeps two coroutines from writing progress on alternate
            // frames.
            if (currentAnimationCoroutine != null)
            {
                StopCoroutine(currentAnimationCoroutine);
            }
            currentAnimationCoroutine = StartCoroutine(AnimateProgress(startProgress, endProgress));
        }

        /// <summary>
        /// Immediately stop the loading animation.
        /// </summary>
        public void StopLoading()
        {
            if (currentAnimationCoroutine != null)
            {
                StopCoroutine(currentAnimationCoroutine);
            }
            currentAnimationCoroutine = null;
        }
        
        public void ResetLoader() {
            if (currentAnimationCoroutine != null) {
                StopCoroutine(currentAnimationCoroutine);
            }
            currentAnimationCoroutine = null;
            SetProgress(0f);
        }

        /// <summary>
        /// Coroutine that smoothly animates the loader's progress.
        /// </summary>
        private IEnumerator AnimateProgress(float startProgress, float endProgress)
        {
            float elapsed = 0f;
            
            // With a duration of 0 the loop never runs, so no division by zero occurs and the end
            // value is applied directly below.
            while (elapsed < animationDuration)
            {
                elapsed += Time.deltaTime;
                float t = elapsed / animationDuration;
                float currentProgress = Mathf.Lerp(startProgress, endProgress, t);
                SetProgress(currentProgress);
                yield return null;
            }

            // Applies the end value exactly, which also covers the zero-duration case.
            SetProgress(endProgress);
            currentAnimationCoroutine = null;
        }

        public void SetColors(string backgroundHex = "", string loaderHex = "") {
            // If either string is empty, both images go clear. An empty string then fails parsing
            // below, so the method returns and leaves them clear.
            if (backgroundHex == "" || loaderHex == "") {
                backgroundImage.color = loaderImage.color = Color.clear;
            }
            
            // A string that fails to parse returns early, which leaves the previous colours
            // unchanged when both inputs were non-empty.
            if (!ColorUtility.TryParseHtmlString(backgroundHex, out Color backgroundColor)) {
                return;
            }
            
            if (!ColorUtility.TryParseHtmlString(loaderHex, out Color loaderColor)) {
                return;
            }
            
            backgroundImage.color = backgroundColor;
            loaderImage.color = loaderColor;
        }
    }
}
