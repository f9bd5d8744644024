/*
 * Drives the chip-offload popup and its result handling. ShowOffloadPopup sets the slider's bounds
 * from the table mode, the big blind and the passed stack, then syncs the auto toggle from the
 * shared GameState.IsAutoBuyoutEnabled flag. That flag is also written by InitializeAutoOffload
 * and by the toggle itself. Confirming sends the slider value through RemoveChipsHandler or
 * OffloadChipsHandler, depending on the table's list type. A success reparents the animation panel
 * under the local player, shows the amount and starts OffloadChipsAnimation. When that animation
 * finishes, it calls HideOffloadedPanel, which moves the panel back and hides it.
 */
using _PROJECT_NEW.Overlays;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using NorneVel.TableEvents.Model;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VGExtension;

public class OffloadChipsComponent : MonoBehaviour
{
    [SerializeField] private Transform offloadPopup;
    [SerializeField] private Button offloadCloseButton;
    [SerializeField] private Button offloadBGButton;
    [SerializeField] private Slider offloadSlider;
    [SerializeField] private TextMeshProUGUI sliderAmountText;
    [SerializeField] private TextMeshProUGUI sliderMinText;
    [SerializeField] private TextMeshProUGUI sliderMaxText;
    [SerializeField] private Toggle autoOffloadChipsToggle;
    [SerializeField] private Button offloadChipsButton;
    [SerializeField] private Transform offloadAnimationPanel;
    [SerializeField] private TextMeshProUGUI offloadedAmount;
    [SerializeField] private OffloadChipsAnimation offloadChipsAnimation;
    [SerializeField] private Image sliderHandleImage;
    [SerializeField] private Sprite offloadSliderHandleDisabledState;
    [SerializeField] private Sprite offloadSliderHandleEnabledState;
    /// <summary>
    /// Stack passed to the last ShowOffloadPopup call; ValidateMinMaxSliderValue compares it with
    /// the minimum buy-in.
    /// </summary>
    private double _currentStack;

    void Awake()
    {
        offloadChipsButton.onClick.AddListener(OnOffloadChipsClick);
        offloadSlider.onValueChanged.AddListener((float a) => { OnOffloadSliderValueChange(); });
        offloadCloseButton.onClick.AddListener(HideOffloadPopup);
        offloadBGButton.onClick.AddListener(HideOffloadPopup);
        autoOffloadChipsToggle.onValueChanged.AddListener(OnAutoOffloadToggleBtnClick);
    }

    void OnDestroy()
    {
        offloadChipsButton.onClick.RemoveListener(OnOffloadChipsClick);
        offloadSlider.onValueChanged.RemoveListener((float a) => { OnOffloadSliderValueChange(); });
        offloadCloseButton.onClick.RemoveListener(HideOffloadPopup);
        offloadBGButton.onClick.RemoveListener(HideOffloadPopup);
        autoOffloadChipsToggle.onValueChanged.RemoveListener(OnAutoOffloadToggleBtnClick);
    }

    /// <summary>
    /// Sets the shared auto-buyout flag from the server response when one is given; otherwise the
    /// flag takes the result of TableDataManager.IsAllInFold().
    /// </summary>
    public void InitializeAutoOffload(HandEndBuyOutResponseBean buyOutData)
    {
        if (buyOutData != null)
        {
            GameState.IsAutoBuyoutEnabled = buyOutData.autoBuyoutEnabled;
        }
        else
        {
            if (TableDataManager.IsAllInFold())
            {
                GameState.IsAutoBuyoutEnabled = true;
            }
            else
            {
                GameState.IsAutoBuyoutEnabled = false;
            }
        }
    }

    public void ShowOffloadPopup(double currentStack)
    {
        _currentStack = currentStack;
        // The slider floor depends on the table mode: on IsAllInFold tables it is the minimum
        // buy-in, otherwise the cash-game threshold in big blinds times the big blind. The ceiling
        // is the stack, clamped to 0 when negative.
        if (TableDataManager.IsAllInFold())
        {
            offloadSlider.minValue = (float)TableDataManager.MinBuyIn;
            float stackValue = (float)currentStack;
            offloadSlider.maxValue = ((stackValue > 0f) ? stackValue : 0f);
        }
        else
        {
            // For example, a threshold of 20 BB with a big blind of 5 gives a floor of 100.
            offloadSlider.minValue = (float)(TableDataManager.OffloadingChipsThresholdValueInBBCashGame * TableDataManager.GameBigBlind);
            float stackValue = (float)currentStack;
            offloadSlider.maxValue = ((stackValue > 0f) ? stackValue : 0f);
        }

        // Starts the handle at the floor rather than keeping any value left from a previous
        // opening.
        offloadSlider.value = offloadSlider.minValue;

        if (TableDataManager.IsAllInFold())
        {
            // On IsAllInFold tables, a stack at or below the AOF threshold in big blinds zeroes
            // the whole slider; e.g. a 15 BB threshold with a big blind of 2 gives 30, so a stack
            // of 30 or 25 shows 0 to 0.
            if (Mathf.Approximately((float)currentStack,
                    (float)TableDataManager.OffloadingChipsThresholdValueInBBAOF * TableDataManager.GameBigBlind) ||
                currentStack < TableDataManager.OffloadingChipsThresholdValueInBBAOF * TableDataManager.GameBigBlind)
            {
                offloadSlider.minValue = 0;
                offloadSlider.maxValue = 0;
                offloadSlider.value = 0;
            }
        }

        sliderMinText.SetText(offloadSlider.minValue.Taxonomy(Utils.Conversions.CURRENCY.INTERNATIONAL, true, false));
        sliderMaxText.SetText(offloadSlider.maxValue.Taxonomy(Utils.Conversions.CURRENCY.INTERNATIONAL, true, false));
        sliderAmountText.SetText(offloadSlider.value.Taxonomy(Utils.Conversions.CURRENCY.INTERNATIONAL, true, false));

        // The toggle is synced without notify, so opening does not send a request; then the slider
        // is locked when auto-buyout is on.
        SetAutoOffloadToggle();
        HandleOffloadSlider(GameState.IsAutoBuyoutEnabled);

        offloadPopup.gameObject.SetActive(true);
        offloadBGButton.interactable = true;

        // Runs after the labels are set so it can overwrite them when the minimum buy-in is not
        // below the stack.
        ValidateMinMaxSliderValue();

        InputUtil.RaiseScrollGuard.UpdatePanelState(true);
    }

    private void OnOffloadSliderValueChange()
    {
        sliderAmountText.SetText(offloadSlider.value.Taxonomy(Utils.Conversions.CURRENCY.INTERNATIONAL, true, false));
    }

    public void OnOffloadChipsClick()
    {
        // Routes by the ListType string, while the slider bounds above come from IsAllInFold();
        // the amount sent is the raw float slider value.
        if (TableDataManager.ListType == "Allinfold")
        {
            RemoveChipsHandler.RemoveUserChips(autoOffloadChipsToggle.isOn, offloadSlider.value);
        }
        else
        {
            OffloadChipsHandler.OffloadUserChips(autoOffloadChipsToggle.isOn, offloadSlider.value);
        }

        HideOffloadPopup();
    }

    private void HideOffloadPopup()
    {
        offloadBGButton.interactable = false;
        offloadPopup.gameObject.SetActive(false);
        InputUtil.RaiseScrollGuard.UpdatePanelState(false);
    }

    public void SetAutoOffloadToggle()
    {
        autoOffloadChipsToggle.SetIsOnWithoutNotify(GameState.IsAutoBuyoutEnabled);
    }

    /// <summary>
    /// Each toggle change updates the shared flag and immediately sends a request carrying only the
    /// flag, without waiting for the offload button.
    /// </summary>
    private void OnAutoOffloadToggleBtnClick(bool isSelected)
    {
        GameState.IsAutoBuyoutEnabled = isSelected;
        HandleOffloadSlider(isSelected);
        if (TableDataManager.ListType == "Allinfold")
        {
            RemoveChipsHandler.RemoveUserChips(isSelected);
        }
        else
        {
            OffloadChipsHandler.OffloadUserChips(isSelected);
        }
    }

    /// <summary>
    /// A true value locks the slider at its floor and shows the disabled handle sprite; false
    /// unlocks it, shows the enabled sprite and leaves the value as is.
    /// </summary>
    private void HandleOffloadSlider(bool value)
    {
        offloadSlider.interactable = !value;
        sliderHandleImage.sprite = offloadSliderHandleEnabledState;

        if (value)
        {
            offloadSlider.value = offloadSlider.minValue;
            sliderAmountText.SetText(offloadSlider.value.Taxonomy(Utils.Conversions.CURRENCY.INTERNATIONAL, true,
                false));
            sliderHandleImage.sprite = offloadSliderHandleDisabledState;
        }

        ValidateMinMaxSliderValue();
    }
    
    /// <summary>
    /// When the minimum buy-in is greater than or about equal to the stack, all three labels show
    /// it as plain ToString text instead of the Taxonomy format, and the slider itself is
    /// untouched. For example, a min buy-in of 100 with a stack of 80 shows 100 as min, max and
    /// amount.
    /// </summary>
    private void ValidateMinMaxSliderValue()
    {
        if ((float)TableDataManager.MinBuyIn > (float)_currentStack ||
            Mathf.Approximately((float)TableDataManager.MinBuyIn, (float)_currentStack) == true)
        {
            float currentMinValue = (float)TableDataManager.MinBuyIn;
            sliderMinText.SetText(currentMinValue.ToString());
            sliderMaxText.SetText(currentMinValue.ToString());
            sliderAmountText.SetText(currentMinValue.ToString());
        }
    }

    public void ShowSuccessPopup(string value)
    {
        NotificationHandler.ShowNotification(value);
    }

    public void ShowOffloadFailurePopup(string message)
    {
        // While auto-buyout is on, failures show no notification and the popup is left as it is.
        if (GameState.IsAutoBuyoutEnabled) return;

        NotificationHandler.ShowNotification(message, GenericNotificationComponent.NotificationType.Error);
        HideOffloadPopup();
    }

    public void ShowOffloadSuccessUI(string amount)
    {
        // Empty or whitespace amounts show nothing; any other amount goes through float.Parse
        // below.
        if (string.IsNullOrWhiteSpace(amount))
        {
            return;
        }

        var localPlayerComponent = ScriptReferenceManager.Instance.playersComponent.GetCurrentPlayerComponent();

        if (localPlayerComponent != null)
        {
            // Moves the animation panel under the local player and makes it the first sibling, so
            // it draws behind that player's other UI children; HideOffloadedPanel moves it back.
            offloadAnimationPanel.transform.parent = localPlayerComponent.transform;
            offloadAnimationPanel.transform.SetAsFirstSibling();
        }

        LobbyTrackEventManager.ChipOffloadSuccessful(
            new ChipOffloadGAParam(TableDataManager.OffloadingChipsThresholdValueInBBCashGame?.ToString() ??
                                   string.Empty));

        string formattedAmount = float.Parse(amount)
            .Taxonomy(Utils.Conversions.CURRENCY.INTERNATIONAL, default, default);
        offloadedAmount.text = formattedAmount;
        HideOffloadPopup();
        // The animation calls HideOffloadedPanel when its last coin tween completes.
        offloadChipsAnimation.StartChipsOffloadAnimation();
        Scoped.Get<SoundComponent>().PlayAudioClip(SoundType.UserRewardAchievementSound);
    }

    public void HideOffloadedPanel()
    {
        offloadAnimationPanel.transform.parent = transform;
        offloadAnimationPanel.gameObject.SetActive(false);
    }
}
