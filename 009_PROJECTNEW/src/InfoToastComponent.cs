using System.Collections;
using DG.Tweening;
using SyteNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A component that displays information toasts with text and countdown timer functionality.
/// Extends GenericMonoSingleton to provide singleton access pattern.
/// </summary>
public class InfoToastComponent : GenericMonoSingleton<InfoToastComponent>
{
    /// <summary>
    /// GameObject that holds the toast text display.
    /// </summary>
    [SerializeField] private GameObject toastTextHolder;

    /// <summary>
    /// Main text component for displaying toast information.
    /// </summary>
    [SerializeField] private TextMeshProUGUI toastInfoText;

    /// <summary>
    /// Optional second line of text, hidden again by DisableToastInfoText.
    /// </summary>
    [SerializeField] private TextMeshProUGUI toastInfoColoredText;

    /// <summary>
    /// GameObject that holds the timer display elements.
    /// </summary>
    [SerializeField] private GameObject timerHolder;

    /// <summary>
    /// Text component for displaying countdown timer.
    /// </summary>
    [SerializeField] private TextMeshProUGUI timerText;

    /// <summary>
    /// A image component for icon toast.
    /// </summary>
    [SerializeField] private Image icon;

    /// <summary>
    /// Duration in seconds to wait before hiding the toast featuring alert.
    /// </summary>
    private const float waitTimeToHideToast = 3f;

    /// <summary>
    /// Reference to the active countdown timer coroutine.
    /// </summary>
    private Coroutine timerCoroutine;

    /// <summary>
    /// Indicates if toast animation is currently visible.
    /// </summary>
    private bool isToastInfoAnimationVisible;

    /// <summary>
    /// One alpha color for text toast info.
    /// </summary>
    private Color oneAlphaColor = new Color(1, 1, 1, 1.0f);

    /// <summary>
    /// One second wait for seconds timer.
    /// </summary>
    private readonly WaitForSeconds timerWaitForSeconds = new WaitForSeconds(1);

    /// <summary>
    /// Initializes component and hides text holder on awake.
    /// </summary>
    private void Awake()
    {
        // The toast starts hidden. A table-center activity later hides only the holder, without
        // stopping the timer.
        ToggleToastTextHolderVisibility(false);
        AppLevelEvents.OnTableCenterActivity += OnTableCenterActivityClose;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        AppLevelEvents.OnTableCenterActivity -= OnTableCenterActivityClose;
    }

    private void OnTableCenterActivityClose()
    {
        ToggleToastTextHolderVisibility(false);
    }

    /// <summary>
    /// Displays the provided text in the toast with localization support.
    /// </summary>
    /// <param name="text">The text to display in the toast.</param>
    public void SetToastInfoText(string text)
    {
        toastInfoText.SetTMP_FontAssetForLanguage();
        toastInfoText.SetText(text);
        ToggleToastTextHolderVisibility(true);
    }

    public void SetColoredInfoText(string text, Color color)
    {
        toastInfoColoredText.SetText(text);
        toastInfoColoredText.color = color;
        toastInfoColoredText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Displays text with a countdown timer and optional icon.
    /// </summary>
    /// <param name="text">The text to display in the toast.</param>
    /// <param name="duration">The countdown duration as a string.</param>
    /// <param name="sprite">Optional sprite to display as an icon.</param>
    public void SetToastInfoTextWithTimer(string text, string duration, Sprite sprite = null)
    {
        if (string.IsNullOrEmpty(duration))
        {
            return;
        }

        // A non-numeric duration parses to 0 and, like a negative one, is dropped by the check
        // below without showing anything.
        int.TryParse(duration, out int durationInSeconds);
        if (durationInSeconds <= 0)
        {
            return;
        }

        SetToastInfoText(text);
        ShowTimer(durationInSeconds);
        ShowFeatureIcon(sprite);
    }

    /// <summary>
    /// Displays or hides the feature icon based on whether a sprite is provided.
    /// </summary>
    /// <param name="sprite">The sprite to display as icon, or null to hide.</param>
    private void ShowFeatureIcon(Sprite sprite = null)
    {
        if (sprite != null)
        {
            icon.sprite = sprite;
            icon.gameObject.SetActive(true);
        }
        else
        {
            icon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows and starts the countdown timer.
    /// </summary>
    /// <param name="duration">The countdown duration in seconds.</param>
    private void ShowTimer(int duration)
    {
        timerHolder.SetActive(true);
        CountdownTimer(duration);
    }

    /// <summary>
    /// Starts a countdown timer with the specified duration.
    /// </summary>
    /// <param name="timeInSeconds">The countdown duration in seconds.</param>
    public void CountdownTimer(int timeInSeconds)
    {
        // Only one countdown runs at a time; starting a new one replaces the old one.
        if (timerCoroutine != null)
        {
            StopCoroutine(timerCoroutine);
        }

        timerCoroutine = StartCoroutine(CountdownTimerCoroutine(timeInSeconds));
    }

    /// <summary>
    /// Coroutine that handles the countdown timer logic.
    /// </summary>
    /// <param name="totalTime">The total countdown time in seconds.</param>
    private IEnumerator CountdownTimerCoroutine(int totalTime)
    {
        // Shows "Ns" once per second down to "1s", then shows a bare "0" with no suffix. For
        // example, 3 gives "3s", "2s", "1s", "0" over 3 seconds.
        int timer = totalTime;
        while (timer > 0)
        {
            timerText.SetText(timer + "s");
            yield return timerWaitForSeconds;
            timer--;
        }

        timerText.SetText(timer.ToString());
        // Clearing the reference here makes IsTimerRunning report false once the countdown ends.
        timerCoroutine = null;
    }

    /// <summary>
    /// Checks if the countdown timer is currently running.
    /// </summary>
    /// <returns>True if timer is running, false otherwise.</returns>
    public bool IsTimerRunning()
    {
        return timerCoroutine != null;
    }

    /// <summary>
    /// Displays animated toast info text with fade in/out animations.
    /// </summary>
    /// <param name="text">The text to display in the animated toast.</param>
    public void ShowAnimatedToastInfoText(string text)
    {
        // A second animated toast is dropped while one is still fading, not queued.
        if (isToastInfoAnimationVisible)
        {
            return;
        }

        // This runs before the flag is set, so any static toast, timer or icon already showing is
        // cleared first.
        DisableToastInfoText();
        isToastInfoAnimationVisible = true;
        toastInfoText.SetText(text);
        toastInfoText.SetTMP_FontAssetForLanguage();
        toastInfoText.alpha = 0;
        toastTextHolder.GetComponent<Image>().color = ColorConstants.ZeroAlphaWhiteColor;
        ToggleToastTextHolderVisibility(true);
        // Fades in over 0.3 s, stays 3 s, then fades out over 0.3 s, about 3.6 s in all. The
        // callbacks hang off the holder image's tweens.
        toastInfoText.DOFade(1.0f, 0.3f);
        toastTextHolder.GetComponent<Image>().DOFade(1.0f, 0.3f).OnComplete(() =>
        {
            toastInfoText.DOFade(0, 0.3f).SetDelay(waitTimeToHideToast);
            toastTextHolder.GetComponent<Image>().DOFade(0, 0.3f).SetDelay(waitTimeToHideToast).OnComplete(() =>
            {
                // Restores full alpha so that later non-animated toasts show up opaque.
                toastInfoText.alpha = 1.0f;
                toastTextHolder.GetComponent<Image>().color = oneAlphaColor;
                // The flag is cleared before the call below, because DisableToastInfoText does
                // nothing while it is set.
                isToastInfoAnimationVisible = false;
                DisableToastInfoText();
            });
        });
    }

    /// <summary>
    /// Disables and hides the toast info text, timer, and icon components.
    /// </summary>
    public void DisableToastInfoText()
    {
        // Calls made during an animated toast are ignored, so the animation's own cleanup is the
        // only thing that hides it.
        if (isToastInfoAnimationVisible)
        {
            return;
        }

        // Stop countdown timer
        if (timerCoroutine != null)
        {
            StopCoroutine(timerCoroutine);
            timerCoroutine = null;
        }

        ToggleToastTextHolderVisibility(false);

        // Disable timer components
        if (timerHolder.activeInHierarchy)
        {
            timerHolder.SetActive(false);
            timerText.text = "";
        }

        // Disable icon
        icon.gameObject.SetActive(false);

        // Disable text
        toastInfoColoredText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Controls the visibility of the toast text holder.
    /// </summary>
    /// <param name="value">Whether to show or hide the holder.</param>
    private void ToggleToastTextHolderVisibility(bool value)
    {
        toastTextHolder.SetActive(value);
    }
} // class InfoToastComponent
