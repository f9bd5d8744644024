/*
 * Shows and hides a spinning loader image, with an optional click-blocking overlay. IsShowLoader
 * is the public entry point. Showing activates the image and this object, sets the loop count,
 * enables the blocker if configured and starts a relative Z rotation tween. Hiding kills the
 * tween, deactivates both objects and always disables the blocker. The tween handle is kept so
 * that each start first kills the previous tween, and disable or destroy kills it as well. Awake
 * picks which RectTransform rotates and applies the red or white sprite once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using _PROJECT_NEW.Scripts.UnityUtils;
using System;
using VGExtension;

[RequireComponent(typeof(Image))]
public class LoaderManager : MonoBehaviour
{
    public enum LoaderColorType { Red, White }
    public enum LoaderLoopType { Infinite, count }

    [Header("Rotation Cycle Duration")]
    [Tooltip("Seconds for one full 360° rotation. Default 0.8s = 800ms")]
    [SerializeField, Min(0.01f)] private float rotationDuration = 0.8f;
    private readonly Vector3 FullRotation = new Vector3(0f, 0f, -360f);

    [Header("Loader Color")]
    [SerializeField] private LoaderColorType loaderColor = LoaderColorType.Red;
    [SerializeField] private Sprite redSprite;
    [SerializeField] private Sprite whiteSprite;

    /// <summary>
    /// When this is unset, this object's own RectTransform rotates and no sprite is applied.
    /// </summary>
    [SerializeField] private Image loaderImage;     // Which loader image to use

    [Header("Loader Loop Type")]
    [SerializeField] private LoaderLoopType loopType = LoaderLoopType.Infinite;
    [Tooltip("Used only when Loop Type is Count.")]
    [SerializeField, Min(1)] private int loopCount = 1;

    [Header("Playback")]
    [Tooltip("If true, the loader starts spinning as soon as it becomes enabled. " +
             "If false, call ShowLoader() to start it.")]
    [SerializeField] private bool playOnEnable = false;

    [Header("BG Blocker (optional)")]
    [Tooltip("Optional overlay Image (usually on the parent panel) that blocks clicks " +
             "while the loader is visible. Leave empty if this loader doesn't need one.")]
    [SerializeField] private Image clickBGBlockerImage;
    [Tooltip("If true, the click blocker above is shown while the loader is visible " +
             "and hidden when the loader is hidden. Has no effect if Click Blocker Image is empty.")]
    [SerializeField] private bool usePanelBGClickBlocker = false;

    /// <summary>
    /// Serialized, but Awake overwrites it, so an Inspector value does not survive.
    /// </summary>
    [SerializeField] private RectTransform loaderImageRect;
    private Tween rotationTween;
    /// <summary>
    /// Either -1 for endless loops or the loop count; setRotationValues sets it before each start.
    /// </summary>
    private int loops = 0;
    private float duration = 0.0f;

    void Awake()
    {
        if (loaderImage)
        {
            loaderImageRect = loaderImage.transform.AsRectTransform();
        }
        else
        {
            loaderImageRect = this.transform.AsRectTransform();
        }

        ApplyLoaderColor();
    }

    void OnEnable()
    {
        // With playOnEnable off, the loader stays idle until IsShowLoader(true) is called.
        if (playOnEnable) ShowLoader();
    }

    void OnDisable()
    {
        StopRotation();
    }

    void OnDestroy()
    {
        StopRotation();
    }
    private void ShowLoader()
    {
        try
        {
            if (loaderImage)
            {
                loaderImage.gameObject.SetActive(true);
            }

            // Activating an inactive object runs OnEnable, which calls ShowLoader again when
            // playOnEnable is set. StartRotation below then kills that nested tween and replaces
            // it.
            gameObject.SetActive(true); // Enable to show loader

            // Start Rotation
            setRotationValues();
            SetBGClickBlocker(usePanelBGClickBlocker);
            StartRotation();
        }
        catch (System.Exception ex)
        {
            // Exceptions are logged and not rethrown.
            UnityLogger.Instance.Log($"Exception in LoaderManger ShowLoader: {ex}");
        }

    }

    private void HideLoader()
    {

        StopRotation();

        if (loaderImage)
        {
            loaderImage.gameObject.SetActive(false);
        }

        // Deactivating this object also runs OnDisable, whose StopRotation call finds the handle
        // already null.
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }

        //Always drop the blocker so it can't be left behind
        SetBGClickBlocker(false);
    }

    public void IsShowLoader(bool isShow)
    {

        if (isShow)
        {

            ShowLoader();

        }
        else
        {

            HideLoader();

        }

    }

    /// <summary>
    /// Shows or hides the Click Blocker Image
    /// No-op when clickBGBlockerImage is null, so loaders without a child blocker still work.
    /// </summary>
    private void SetBGClickBlocker(bool isActive)
    {

        if (clickBGBlockerImage == null) return;
        clickBGBlockerImage.enabled = isActive;

    }

    private void ApplyLoaderColor()
    {
        if (loaderImage == null) return;

        Sprite chosen = (loaderColor == LoaderColorType.White) ? whiteSprite : redSprite;

        if (chosen != null)
        {
            loaderImage.sprite = chosen;
        }
    }

    /// <summary>
    /// Work Out the values of rotation
    /// </summary>
    void setRotationValues()
    {

        // Count mode keeps at least 1. For example, loopCount 3 gives three full turns, while
        // Infinite gives -1 for endless turns.
        loops = (loopType == LoaderLoopType.Infinite) ? -1 : Mathf.Max(1, loopCount);

    }

    void StartRotation()
    {

        if (loaderImageRect == null) return;

        StopRotation();   // kill any previous tween first

        // SetRelative adds -360° to the current Z on each loop, so a restart continues from
        // wherever the last spin stopped. With linear ease, each turn takes rotationDuration (0.8
        // s by default).
        rotationTween = loaderImageRect
            .DORotate(FullRotation, rotationDuration, RotateMode.FastBeyond360)
            .SetRelative(true)
            .SetLoops(loops)
            .SetEase(Ease.Linear);

    }

    void StopRotation()
    {

        if (rotationTween != null) rotationTween.Kill();
        // Cleared so that the null check above skips any repeated Kill.
        rotationTween = null;

    }

}
