/*
 * Overlays a spinning loader on a UI button while an action is pending. It disables that button
 * and a configured list of other selectables, hides the button's TextMeshPro labels and dims the
 * linked controls' labels to half alpha. The show delay and timeout come from the app static
 * config once it has loaded. ShowLoader sets IsActive, copies the button's position and size onto
 * the loader, starts an endless rotation tween and starts a timeout coroutine that calls
 * HideLoader. The Disable/Restore and Hide/Restore helper pairs share currentSelectable and
 * targetTMPTexts, so restoring acts on whatever the latest ShowLoader captured.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using _PROJECT_NEW.Scripts.State;
using _PROJECT_NEW.Scripts.UnityUtils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Auto-unlocks after max timeout.
/// </summary>
public class ButtonLoaderHandler : MonoBehaviour
{
    [Header("Loader Settings")]
    [SerializeField] private GameObject loaderObject;
    /// <summary>
    /// Seconds per full turn of the spinner; with loaderRotation at -360 on Z, the spinner makes
    /// one full turn every 0.5 s.
    /// </summary>
    private float      loaderEaseSpeed   = 0.5f;
    private Vector3    loaderRotation    = new Vector3(0, 0, -360);
    /// <summary>
    /// Both values stay 0 until SetLoaderConfig runs with a non-null config; with a zero timeout,
    /// HideAfterTimeout fires almost at once.
    /// </summary>
    private float timeoutDuration;
    private float loaderDelay;

    [Header("Interactables to disable while loading")]
    [SerializeField] private List<Selectable> linkedInteractables = new();

    public bool IsActive { get; private set; }

    /// <summary>
    /// The button passed to the latest accepted ShowLoader; DisableInteractables and
    /// RestoreInteractables toggle it along with linkedInteractables.
    /// </summary>
    private Selectable currentSelectable;
    /// <summary>
    /// Labels captured from the loading button so that RestoreButtonTexts re-enables exactly those;
    /// the list is cleared and refilled on each HideButtonTexts call.
    /// </summary>
    private List<TextMeshProUGUI> targetTMPTexts = new List<TextMeshProUGUI>();

    private Coroutine delayRoutine;
    private Coroutine timeoutRoutine;

    // ── Lifecycle ─────────────────────────────────────────────────────────────

    private void Awake()
    {
        // Reading the config is deferred until it is available, so ShowLoader called earlier runs
        // with zero delay and timeout.
        GameUtilities.AppStaticConfigDependentAction.ExecuteWhenLoaded(SetLoaderConfig);
    }

    private void SetLoaderConfig()
    {
        AppStaticConfig.PlayerActionsLoaderConfig loaderConfig = TableDataManager.AppStaticConfig.PlayerActionsLoaderConfig;

        // A null config leaves the previous values in place, which are 0 by default.
        if (loaderConfig != null)
        {
            // Config values are in milliseconds; for example, LoaderShowDelay 300 becomes 0.3 s
            // and LoaderTimeout 15000 becomes 15 s.
            loaderDelay = loaderConfig.LoaderShowDelay / 1000f;
            timeoutDuration = loaderConfig.LoaderTimeout / 1000f;   
        }
    }

    // ─────────────────────────────────────────────────────────────────────────
    // Delayed Loader
    // ─────────────────────────────────────────────────────────────────────────

    public void StartDelayedLoader(Selectable targetSelectable)
    {
    }

    private IEnumerator DelayedLoaderRoutine(Selectable targetSelectable, float delay)
    {
        yield return new WaitForSeconds(delay);

        // The handle is cleared before showing, so any check of delayRoutine afterwards sees no
        // pending delay.
        delayRoutine = null;
        ShowLoader(targetSelectable);
    }

    // ─────────────────────────────────────────────────────────────────────────

    public void ShowLoader(Selectable targetSelectable)
    {
        // A call while the loader is already active is ignored, so the first button and its
        // captured labels stay the tracked ones.
        if (IsActive) return;
        
        IsActive = true;
        currentSelectable = targetSelectable;

        // This runs after currentSelectable is set because DisableInteractables also disables
        // currentSelectable.
        DisableInteractables();
        HideButtonTexts(targetSelectable);

        // Position and size loader to match the button
        RectTransform btnRT    = currentSelectable.GetComponent<RectTransform>();
        RectTransform loaderRT = loaderObject.GetComponent<RectTransform>();
        // Copies world position and sizeDelta; the sizes match visually only when both rects have
        // comparable anchors and parent scale.
        loaderRT.position  = btnRT.position;
        loaderRT.sizeDelta = btnRT.sizeDelta;

        loaderObject.SetActive(true);

        // The first child is the spinning part; DOKill stops a tween left from an earlier show and
        // the rotation is reset, so each show starts upright.
        Transform loaderChild = loaderObject.transform.GetChild(0);
        loaderChild.DOKill();
        loaderChild.rotation = Quaternion.identity;
        // SetLoops(-1) repeats forever, and linear ease keeps speed constant across loop
        // boundaries; FastBeyond360 makes the -360 target a full turn instead of no motion.
        loaderChild.DORotate(loaderRotation, loaderEaseSpeed, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);

        // ── Auto-unlock after max timeout ─────────────────────────────────────
        if (timeoutRoutine != null)
        {
            // Drops a timer from an earlier show so only the latest one can fire.
            StopCoroutine(timeoutRoutine);
        }
        
        timeoutRoutine = StartCoroutine(HideAfterTimeout());
    }

    // ─────────────────────────────────────────────────────────────────────────
    // Timeout
    // ─────────────────────────────────────────────────────────────────────────

    /// <summary>
    /// Fires after the timeout duration. Hides the loader to handle
    /// cases where the response never arrives (e.g. network failure).
    /// </summary>
    private IEnumerator HideAfterTimeout()
    {
        // WaitForSeconds counts scaled time, so a changed Time.timeScale stretches or shortens the
        // timeout.
        yield return new WaitForSeconds(timeoutDuration);
        UnityLogger.Instance.Warn("Loader timed out. Hiding loader.");
        HideLoader();
    }

    // ─────────────────────────────────────────────────────────────────────────

    public void HideLoader()
    {
    }

    // ─────────────────────────────────────────────────────────────────────────
    // Private Helpers
    // ─────────────────────────────────────────────────────────────────────────

    private void DisableInteractables()
    {
        foreach (Selectable sel in linkedInteractables)
        {
            // Null entries in the serialized list are skipped rather than throwing.
            if (sel == null) continue;

            sel.interactable = false;

            // Only the alpha changes, to 0.5, and each label keeps its RGB colour.
            foreach (TextMeshProUGUI tmp in sel.GetComponentsInChildren<TextMeshProUGUI>())
            {
                if (tmp != null)
                {
                    Color c = tmp.color;
                    c.a = 0.5f;
                    tmp.color = c;
                }
            }
        }

        if (currentSelectable != null)
        {
            currentSelectable.interactable = false;
        }
    }

    private void RestoreInteractables()
    {
        foreach (Selectable sel in linkedInteractables)
        {
            if (sel == null) continue;

            sel.interactable = true;

            foreach (TextMeshProUGUI tmp in sel.GetComponentsInChildren<TextMeshProUGUI>())
            {
                if (tmp != null)
                {
                    Color c = tmp.color;
                    // Alpha is set to 1 rather than to its earlier value, so a label that started
                    // translucent comes back fully opaque.
                    c.a = 1f;
                    tmp.color = c;
                }
            }
        }

        if (currentSelectable != null)
        {
            currentSelectable.interactable = true;
        }
    }

    private void HideButtonTexts(Selectable button)
    {
        targetTMPTexts.Clear();
        // GetComponentsInChildren here leaves out inactive children, so labels on inactive objects
        // are neither hidden nor later restored.
        targetTMPTexts.AddRange(button.GetComponentsInChildren<TextMeshProUGUI>());
        
        foreach (var txt in targetTMPTexts)
        {
            if (txt != null)
            {
                txt.enabled = false;
            }
        }
    }

    private void RestoreButtonTexts()
    {
        foreach (var txt in targetTMPTexts)
        {
            // Entries whose objects have since been destroyed compare equal to null and are
            // skipped.
            if (txt != null)
            {
                txt.enabled = true;
            }
        }
    }
}
