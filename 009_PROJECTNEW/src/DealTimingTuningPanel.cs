/*
 * Lets a user view and edit nine animation timing values that are stored as static members of
 * AnimConstants. Awake wires the three buttons, fills every input with the current values and
 * shows the panel. Apply parses each input separately, writes back the ones that parse, then
 * refills all inputs from AnimConstants. Show and Hide only toggle panelContent and swap which of
 * the two buttons is visible.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads current <see cref="AnimConstants"/> values into the fields; edit text, then Apply writes
/// back. Show displays the panel; Hide hides it.
/// </summary>
public class DealTimingTuningPanel : MonoBehaviour
{
    /// <summary>
    /// Each input pairs with one AnimConstants member in both the refresh and the apply step;
    /// cardFlipSpeedInput maps to CardShowDownFlipSpeed and dealFlipPerspectiveInput maps to
    /// DealFlipPerspectiveDuration.
    /// </summary>
    [SerializeField] private TMP_InputField dealFlightDurationInput;
    [SerializeField] private TMP_InputField nextCardStaggerInput;
    [SerializeField] private TMP_InputField cardFlipSpeedInput;
    [SerializeField] private TMP_InputField preFlipDelayInput;
    [SerializeField] private TMP_InputField dealFlipPerspectiveInput;
    [SerializeField] private TMP_InputField flopSpreadDurationInput;
    [SerializeField] private TMP_InputField revealFlipDurationInput;
    [SerializeField] private TMP_InputField revealFlipPerspectiveInput;
    [SerializeField] private TMP_InputField postFlipSpreadDelayInput;
    [SerializeField] private Button applyButton;

    [Header("Show/Hide")]
    [SerializeField] private GameObject panelContent;
    [SerializeField] private Button showButton;
    [SerializeField] private Button hideButton;

    private void Awake()
    {
        // Listeners are added before the first refresh, so the panel is fully wired when it starts
        // out visible; OnDestroy removes the same three delegates.
        applyButton.onClick.AddListener(OnApplyClicked);
        showButton.onClick.AddListener(OnShowClicked);
        hideButton.onClick.AddListener(OnHideClicked);
        RefreshInputFieldsFromCurrentValues();
        SetPanelVisible(true);
    }

    private void OnDestroy()
    {
        applyButton.onClick.RemoveListener(OnApplyClicked);
        showButton.onClick.RemoveListener(OnShowClicked);
        hideButton.onClick.RemoveListener(OnHideClicked);
    }

    private void OnShowClicked()
    {
        SetPanelVisible(true);
    }

    private void OnHideClicked()
    {
        SetPanelVisible(false);
    }

    private void SetPanelVisible(bool visible)
    {
        panelContent.SetActive(visible);
        // The show and hide buttons always take opposite states, so exactly one of them is active
        // at any time.
        showButton.gameObject.SetActive(!visible);
        hideButton.gameObject.SetActive(visible);
    }

    private void RefreshInputFieldsFromCurrentValues()
    {
        // F3 keeps three decimals, so 0.25 shows as 0.250; both this formatting and float.TryParse
        // in Apply use the current culture's decimal separator.
        dealFlightDurationInput.text = AnimConstants.DealFlightDuration.ToString("F3");
        nextCardStaggerInput.text = AnimConstants.NextCardStagger.ToString("F3");
        cardFlipSpeedInput.text = AnimConstants.CardShowDownFlipSpeed.ToString("F3");
        preFlipDelayInput.text = AnimConstants.PreFlipDelay.ToString("F3");
        dealFlipPerspectiveInput.text = AnimConstants.DealFlipPerspectiveDuration.ToString("F3");
        flopSpreadDurationInput.text = AnimConstants.FlopSpreadDuration.ToString("F3");
        revealFlipDurationInput.text = AnimConstants.RevealFlipDuration.ToString("F3");
        revealFlipPerspectiveInput.text = AnimConstants.RevealFlipPerspective.ToString("F3");
        postFlipSpreadDelayInput.text = AnimConstants.PostFlipSpreadDelay.ToString("F3");
    }

    private void OnApplyClicked()
    {
        // Each field is parsed on its own: text that fails to parse leaves that constant unchanged
        // while the others still apply. No range check is made, so zero or negative values are
        // written exactly as typed.
        if (float.TryParse(dealFlightDurationInput.text, out float dealFlightDurationValue))
        {
            AnimConstants.DealFlightDuration = dealFlightDurationValue;
        }

        if (float.TryParse(nextCardStaggerInput.text, out float nextCardStaggerValue))
        {
            AnimConstants.NextCardStagger = nextCardStaggerValue;
        }

        if (float.TryParse(cardFlipSpeedInput.text, out float cardFlipSpeedValue))
        {
            AnimConstants.CardShowDownFlipSpeed = cardFlipSpeedValue;
        }

        if (float.TryParse(preFlipDelayInput.text, out float preFlipDelayValue))
        {
            AnimConstants.PreFlipDelay = preFlipDelayValue;
        }

        if (float.TryParse(dealFlipPerspectiveInput.text, out float dealFlipPerspectiveValue))
        {
            AnimConstants.DealFlipPerspectiveDuration = dealFlipPerspectiveValue;
        }

        if (float.TryParse(flopSpreadDurationInput.text, out float flopSpreadDurationValue))
        {
            AnimConstants.FlopSpreadDuration = flopSpreadDurationValue;
        }

        if (float.TryParse(revealFlipDurationInput.text, out float revealFlipDurationValue))
        {
            AnimConstants.RevealFlipDuration = revealFlipDurationValue;
        }

        if (float.TryParse(revealFlipPerspectiveInput.text, out float revealFlipPerspectiveValue))
        {
            AnimConstants.RevealFlipPerspective = revealFlipPerspectiveValue;
        }

        if (float.TryParse(postFlipSpreadDelayInput.text, out float postFlipSpreadDelayValue))
        {
            AnimConstants.PostFlipSpreadDelay = postFlipSpreadDelayValue;
        }

        // Refilling rewrites every field from AnimConstants, so rejected text reverts to the kept
        // value; for example, typing abc into the stagger field and applying brings back its
        // previous number.
        RefreshInputFieldsFromCurrentValues();
    }
}
