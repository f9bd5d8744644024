using System;
using System.Collections;
using _PROJECT_NEW.Scripts.UnityUtils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The squeeze's own scene, swapped in over the normal table view while an offer is live.
///
/// An overlay PREFAB: it does not exist until it is needed, and it hides itself as soon as it is created, so
/// nothing is on screen until it is shown.
///
/// Its canvas is nested under the table canvas, and only the canvas SORTING is overridden here, so it sits above
/// the table and the small in-table popups while staying below the loader and modal layers.
/// </summary>
public class RiverSqueezeOverlayController : MonoBehaviour
{
    [Tooltip("This prefab's own canvas. Nested under the table canvas on purpose - see the class summary. Only its sorting is overridden.")]
    [SerializeField] Canvas canvas;

    [Tooltip("Full-screen scrim. Stretched to the overlay parent, so it covers the table page and everything drawn under this canvas' sorting order.")]
    [SerializeField] Image dim;

    [Tooltip("Where the host parents its card panel. Must stay full-stretch and match the overlay parent's rect: the panel's placement and the flight home are both measured against this rect, so shrinking or offsetting it moves the card.")]
    [SerializeField] RectTransform panelSlot;

    [Tooltip("How dark the table goes while a squeeze is on screen.")]
    [SerializeField, Range(0f, 1f)] float dimAlpha = 0.72f;

    [Tooltip("Fade in and out time for the scrim. 0 cuts straight to it.")]
    [SerializeField, Range(0f, 1f)] float dimFadeSeconds = 0.18f;

    [Tooltip("Above the table and the small in-table popups, below the loader (10) and the modal layer (20), so neither can be covered by a squeeze.")]
    [SerializeField] int sortingOrder = 5;

    [Tooltip("Let the scrim swallow clicks aimed at the table behind it. The card panel sits above it and gets its presses either way, so this only decides whether the felt stays live.")]
    [SerializeField] bool dimBlocksInput = true;

    [Tooltip("Opens the card without a drag, peeling from Open Reveal Anchor below.")]
    [SerializeField] Button openButton;

    [Tooltip("Fades the button out. On the button itself, so fading it also stops it taking clicks.")]
    [SerializeField] CanvasGroup openButtonGroup;

    [Tooltip("How long the button takes to fade once the player takes over, or once it is used.")]
    [SerializeField, Range(0f, 1f)] float buttonFadeSeconds = 0.15f;

    [Tooltip("Which corner or edge the Open button peels from. Fixed rather than rolled, so every button-opened squeeze looks the same.")]
    [SerializeField] RiverCardSqueezeComp.PeekAnchor openRevealAnchor = RiverCardSqueezeComp.PeekAnchor.Left;

    [Tooltip("Radial fill that counts the squeeze window down. Driven from the window the server sends on the offer, so it always matches the time the player actually has.")]
    [SerializeField] Image timerFill;

    [Tooltip("Parent to hide when there is no window to show, so the ring does not sit there full.")]
    [SerializeField] GameObject timerRoot;

    public RectTransform PanelSlot => panelSlot;

    Coroutine _fade;
    Coroutine _buttonFade;
    Button[] _openButtons = Array.Empty<Button>();
    Coroutine _timer;
    float _windowRemaining = -1f;
    RiverCardSqueezeComp _rig;

    /// <summary>
    /// The open peel's flip duration, delivered with StaticConfig and handed over at show time. Held here so the
    /// Open button, which has no call site of its own, gets the same tuning.
    /// </summary>
    float _openRevealSeconds;

    /// <summary>
    /// Wiring happens before the object deactivates itself at the end, so listeners and sorting are
    /// ready for the first Show.
    /// </summary>
    void Awake()
    {
        if (canvas != null)
        {
            // Without the override, a nested canvas draws in its parent's order and the sorting
            // value below would have no effect.
            canvas.overrideSorting = true;
            canvas.sortingOrder = sortingOrder;
        }

        if (dim != null)
        {
            dim.raycastTarget = dimBlocksInput;
            // The scrim starts clear, so the first Show fades in from nothing.
            SetDimAlpha(0f);
        }

        if (openButton != null)
        {
            // The true argument includes inactive children, and the result includes the button
            // itself, so every button under it opens the card.
            _openButtons = openButton.GetComponentsInChildren<Button>(true);
            for (int i = 0; i < _openButtons.Length; i++)
                _openButtons[i].onClick.AddListener(OnOpenClicked);
        }
        // The button stays hidden and unclickable until BindRig fades it in.
        SetButtonAlpha(0f);

        // The overlay stays hidden until Show.
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        for (int i = 0; i < _openButtons.Length; i++)
        {
            if (_openButtons[i] != null)
                _openButtons[i].onClick.RemoveListener(OnOpenClicked);
        }

        // The subscription that keeps this button in step with the peel registers against the rig, so it has to
        // come off here too.
        UnbindRig();
    }

    /// <summary>
    /// Binds the peel the Open button drives and fades the button in.
    /// </summary>
    public void BindRig(RiverCardSqueezeComp rig)
    {
        // Drops any earlier rig first, so a rebind never leaves two auto-reveal listeners.
        UnbindRig();
        _rig = rig;
        if (_rig != null)
            _rig.OnAutoRevealStarted.AddListener(HandleAutoRevealStarted);
        StartButtonFade(1f);
    }

    void UnbindRig()
    {
        if (_rig != null)
            _rig.OnAutoRevealStarted.RemoveListener(HandleAutoRevealStarted);
        _rig = null;
    }

    /// <summary>
    /// Once a reveal is running, the button and the countdown are both taken down, so neither can
    /// start a second peel.
    /// </summary>
    void HandleAutoRevealStarted()
    {
        StartButtonFade(0f);
        StopTimer();
        if (timerRoot != null)
            timerRoot.SetActive(false);
    }

    void OnOpenClicked() => OpenPeel(false);

    /// <summary>
    /// The Open button's peel, shared with the squeeze window running out. A timeout opens the card at once.
    /// </summary>
    void OpenPeel(bool fromTimeout)
    {
        // Both the button and the timeout land here, so a missing rig is logged with its path.
        if (_rig == null)
        {
            UnityLogger.Instance.Log($"[RiverSqueezeOverlay] fromTimeout={fromTimeout}");
            UnityLogger.Instance.Error("[RiverSqueezeOverlay] Open with no peel bound.");
            return;
        }

        // The button fades only after the reveal has started on the rig.
        _rig.BeginAutoReveal(openRevealAnchor, OpenRevealSeconds(fromTimeout));
        StartButtonFade(0f);
    }

    /// <summary>
    /// How long the open peel gets.
    ///
    /// With no window known (a negative remainder) the configured peel length is used. Otherwise the peel is
    /// capped by what is left of the window, so it plays within the time the player still has.
    /// </summary>
    float OpenRevealSeconds(bool fromTimeout)
    {
        // A timeout gives 0 seconds, so the card opens at once.
        if (fromTimeout)
            return 0f;

        // A negative configured length is floored to 0.
        float configured = Mathf.Max(0f, _openRevealSeconds);
        if (_windowRemaining < 0f)
            return configured;

        // For example, with 0.8 s left and 1.5 s configured, the peel gets 0.8 s.
        return Mathf.Min(_windowRemaining, configured);
    }

    void StartButtonFade(float target)
    {
        if (_buttonFade != null)
        {
            StopCoroutine(_buttonFade);
            _buttonFade = null;
        }

        if (openButtonGroup == null)
            return;

        // When the object is inactive no coroutine can run, so the alpha is set straight away.
        if (buttonFadeSeconds <= 0f || !gameObject.activeInHierarchy)
        {
            SetButtonAlpha(target);
            return;
        }

        _buttonFade = StartCoroutine(FadeButtonTo(target));
    }

    IEnumerator FadeButtonTo(float target)
    {
        float from = openButtonGroup.alpha;
        float t = 0f;
        while (t < buttonFadeSeconds)
        {
            // Each step is capped at 0.05 s, so after a one-second hitch the fade moves on by only
            // 0.05 s instead of jumping to the end.
            t += Mathf.Min(Time.unscaledDeltaTime, 0.05f);
            SetButtonAlpha(Mathf.Lerp(from, target, Mathf.Clamp01(t / buttonFadeSeconds)));
            yield return null;
        }

        // This lands exactly on the target, whatever rounding the lerp left behind.
        SetButtonAlpha(target);
        _buttonFade = null;
    }

    void SetButtonAlpha(float alpha)
    {
        if (openButtonGroup == null)
            return;

        openButtonGroup.alpha = Mathf.Clamp01(alpha);
        // A faded button that still ate clicks is what blocks the drag, so the two always move together.
        bool interactive = openButtonGroup.alpha > 0.99f;
        openButtonGroup.interactable = interactive;
        openButtonGroup.blocksRaycasts = interactive;
    }

    public void Show(float openRevealSeconds)
    {
        // Stored before activation, so the Open button and the timeout use this show's duration.
        _openRevealSeconds = openRevealSeconds;
        gameObject.SetActive(true);
        // Last so it paints over whatever the table holds, the others included.
        transform.SetAsLastSibling();
        StartFade(dimAlpha);
    }

    /// <summary>
    /// Runs the radial fill down over the squeeze window in seconds.
    /// </summary>
    /// <remarks>
    /// A player who never presses the button sees the window counting down, and the card opens itself when it
    /// reaches zero.
    /// </remarks>
    public void StartTimer(float seconds)
    {
        StopTimer();
        // A window of zero or less is recorded as -1, which means "unknown" to OpenRevealSeconds.
        _windowRemaining = seconds > 0f ? seconds : -1f;

        if (seconds <= 0f)
        {
            // No window on the offer means there is nothing to count down, and showing a ring that never
            // moves would read as broken rather than as unknown.
            if (timerRoot != null)
                timerRoot.SetActive(false);
            return;
        }

        if (timerRoot != null)
            timerRoot.SetActive(timerFill != null);
        if (timerFill != null)
            timerFill.fillAmount = 1f;

        // When the object is inactive, no countdown runs and the fill stays full.
        if (gameObject.activeInHierarchy)
            _timer = StartCoroutine(RunTimer(seconds));
    }

    void StopTimer()
    {
        if (_timer != null)
        {
            StopCoroutine(_timer);
            _timer = null;
        }
    }

    /// <summary>
    /// Unscaled time with the same 0.05 s cap per step. For example, a 10 s window with 2.5 s left
    /// shows a fill of 0.25.
    /// </summary>
    IEnumerator RunTimer(float seconds)
    {
        float remaining = seconds;
        while (remaining > 0f)
        {
            remaining -= Mathf.Min(Time.unscaledDeltaTime, 0.05f);
            // Floored at 0, so a peel capped by the remainder never gets a negative length.
            _windowRemaining = Mathf.Max(0f, remaining);
            if (timerFill != null)
                timerFill.fillAmount = Mathf.Clamp01(remaining / seconds);
            yield return null;
        }

        if (timerFill != null)
            timerFill.fillAmount = 0f;
        // Cleared before OpenPeel, whose auto-reveal handler calls StopTimer, so this coroutine is
        // not stopped from inside itself.
        _timer = null;

        // The window is spent: open the card as though the button had been pressed.
        OpenPeel(true);
    }

    public void Hide()
    {
        // Unbinds first, so an auto-reveal firing during the fade-out cannot touch the button.
        UnbindRig();
        SetButtonAlpha(0f);
        StopTimer();
        // Nothing to fade while there is nothing on screen.
        if (!gameObject.activeInHierarchy)
        {
            SetDimAlpha(0f);
            return;
        }
        // The object deactivates only after the scrim has faded out.
        StartFade(0f, deactivateWhenDone: true);
    }

    // ------------------------------------------------------------------ fade

    void StartFade(float target, bool deactivateWhenDone = false)
    {
        // Only one scrim fade runs at a time; a new target replaces the old one.
        if (_fade != null)
        {
            StopCoroutine(_fade);
            _fade = null;
        }

        if (dim == null)
        {
            // With no scrim there is nothing to fade, but the hide still deactivates the object.
            if (deactivateWhenDone)
                gameObject.SetActive(false);
            return;
        }

        if (dimFadeSeconds <= 0f || !gameObject.activeInHierarchy)
        {
            SetDimAlpha(target);
            if (deactivateWhenDone)
                gameObject.SetActive(false);
            return;
        }

        _fade = StartCoroutine(FadeTo(target, deactivateWhenDone));
    }

    IEnumerator FadeTo(float target, bool deactivateWhenDone)
    {
        // Starts from the current alpha, so a fade that interrupts another does not jump.
        float from = dim.color.a;
        float t = 0f;
        while (t < dimFadeSeconds)
        {
            t += Mathf.Min(Time.unscaledDeltaTime, 0.05f);
            SetDimAlpha(Mathf.Lerp(from, target, Mathf.Clamp01(t / dimFadeSeconds)));
            yield return null;
        }

        SetDimAlpha(target);
        _fade = null;

        if (deactivateWhenDone)
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Drives the scrim from the card's own reveal progress, so as the player turns the card the table darkens
    /// behind it rather than sitting fully dark from the moment the offer lands.
    /// </summary>
    /// <remarks>
    /// <paramref name="factor"/> is progress to the full reveal, 0 while the card is still at rest and 1 once it
    /// has turned. It scales the dim's own target rather than replacing it, so the inspector's ceiling stays the
    /// ceiling here.
    /// </remarks>
    public void SetOverlayFade(float factor)
    {
        // At full reveal, leave the dim to the fade the show or hide put in motion.
        if (factor >= 0.999f)
            return;

        if (_fade != null)
        {
            StopCoroutine(_fade);
            _fade = null;
        }

        // Stops any running fade so it cannot overwrite this value. For example, a factor of 0.5
        // with a dimAlpha of 0.72 gives 0.36.
        SetDimAlpha(dimAlpha * Mathf.Clamp01(factor));
    }

    void SetDimAlpha(float alpha)
    {
        if (dim == null)
            return;

        Color c = dim.color;
        c.a = Mathf.Clamp01(alpha);
        dim.color = c;
    }
}
