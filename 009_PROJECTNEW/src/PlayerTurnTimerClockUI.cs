/*
 * Drives a turn-timer clock widget inside a horizontal layout. It shows or hides the clock, swaps
 * its sprite and text color for a warning state, and animates the clock between compact and
 * extended widths. Setting the main clock text collapses the widget, while setting the side timer
 * text expands it and reveals the extra object. isClockExtended keeps the width tween from
 * restarting when the state has not changed. The instance that ran Awake most recently is exposed
 * through a static field.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using VGExtension;
using TMPro;

public class PlayerTurnTimerClockUI : MonoBehaviour
{
    private const int rightPaddingInClockDisabled = 5;
    private const float normalClockTimerW = 36f;
    /// <summary>
    /// Only the width changes between states; the height stays at normalClockTimerW (36) in both
    /// the compact and the extended size.
    /// </summary>
    private const float extendedClockTimerW = 80.2f;
    private const float normalCompHolderSpacing = 4f;
    private const float expandedCompHolderSpacing = 2.2f;
    private const string normalClockTimerTextColor = "#000000";
    private const string warningClockTimerTextColor = "#FF5820";

    [SerializeField]
    private GameObject clockObject;

    [SerializeField]
    private GameObject clockExpandedObject;

    [SerializeField]
    private LayoutElement clockObjectLayoutElement;

    [SerializeField]
    private HorizontalLayoutGroup compHolderHLG;

    [SerializeField]
    private TextMeshProUGUI clockTimerText;

    [SerializeField]
    private TextMeshProUGUI sideTimerText;

    [Space]
    [SerializeField]
    private Image clockTimerImage;

    [SerializeField]
    private Sprite normalClockTimerSprite;

    [SerializeField]
    private Sprite activeClockTimerSprite;

    private bool isClockExtended;
    
    public Transform ClockObjectTransform => clockObject.transform;
    
    private Color normalClockTextColor;
    
    private Color warningClockTextColor;
    
    /// <summary>
    /// Each new instance's Awake overwrites this reference. Any instance's OnDestroy sets it to
    /// null, even if another instance assigned it later.
    /// </summary>
    public static PlayerTurnTimerClockUI playerTurnTimerClockUI;

    private void Awake()
    {
        playerTurnTimerClockUI = this;
        
        // The hex constants are parsed once here, and ToggleClockActiveSprite reads the resulting
        // colors.
        ColorUtility.TryParseHtmlString(normalClockTimerTextColor, out normalClockTextColor);
        ColorUtility.TryParseHtmlString(warningClockTimerTextColor, out warningClockTextColor);
        
        // This call must come after parsing, because it applies the normal text color. The widget
        // starts hidden with empty text.
        ToggleClockObject(false, "");
    }

    private void OnDestroy()
    {
        playerTurnTimerClockUI = null;
    }

    public void ToggleClockObject(bool toggleValue = true, string clockText = "")
    {
        // The holder gets 5 units of right padding while the clock is hidden and none while it is
        // shown.
        compHolderHLG.padding.right = toggleValue ? 0 : rightPaddingInClockDisabled;
        clockObject.SetActive(toggleValue);
        UpdateClockTimerText(clockText);
        ToggleClockActiveSprite(false);
        // Called last, after the padding, visibility, text and sprite have all changed.
        compHolderHLG.transform.AsRectTransform().Rebuild();
    }

    public void ToggleClockActiveSprite(bool acitve = true)
    {
        clockTimerImage.sprite = acitve ? activeClockTimerSprite : normalClockTimerSprite;
        clockTimerText.color = acitve ? warningClockTextColor : normalClockTextColor;
    }

    public void UpdateClockTimerText(string count)
    {
        // Setting the main clock text always returns the widget to its compact width.
        ToggleClockState(false);
        clockTimerText.text = count;
    }

    public void UpdateSideTimerText(string count)
    {
        ToggleClockState();
        sideTimerText.text = count;
    }

    public void ToggleClockState(bool extended = true)
    {
        // This guard stops repeated text updates from restarting the size tween or toggling
        // objects again.
        if (isClockExtended == extended)
        {
            return;
        }

        isClockExtended = extended;
        if (extended)
        {
            clockExpandedObject.SetActive(true);
            compHolderHLG.spacing = expandedCompHolderSpacing;
            // The expanded object appears at once, while the preferred size tweens to 80.2 by 36
            // over AnimConstants.easeInSpeed.
            clockObjectLayoutElement.DOPreferredSize(new Vector2(extendedClockTimerW, normalClockTimerW),
                AnimConstants.easeInSpeed);
            return;
        }

        clockExpandedObject.SetActive(false);
        compHolderHLG.spacing = normalCompHolderSpacing;
        clockObjectLayoutElement.DOPreferredSize(new Vector2(normalClockTimerW, normalClockTimerW),
            AnimConstants.easeInSpeed);
    }
}
