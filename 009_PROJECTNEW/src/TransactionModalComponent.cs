/*
 * Drives one shared modal panel for three money flows at a poker table: buying in after a seat is
 * reserved, topping up, and joining the waitlist, plus inline and popup error screens. Other code
 * opens it through the static delegates, which Awake subscribes and OnDestroy unsubscribes. Each
 * Show method stores the balance and min/max buy-in in fields, then calls a Setup method that
 * hides every section through DisableAllComponents, enables the sections for that flow and rewires
 * the accept, slider and input listeners. It then shows the layout and sets the slider range and
 * preset buttons. The slider value is the amount sent to TakeSeat, JoinWaitingList or
 * TopUpRequest, and activeType records the open flow so that closing can release the reservation
 * or leave the waitlist.
 */
using System;
using DG.Tweening;
using DTT.UI.ProceduralUI;
using NorneVel.TableEvents.Model;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils;
using VGExtension;

/// <summary>
/// Each instance subscribes itself to the static delegates below, so invoking a delegate reaches
/// every live instance of this component.
/// </summary>
public class TransactionModalComponent : MonoBehaviour
{
    /// <summary>
    /// Marks which flow the panel shows, so OnCloseClicked can pick the server call needed to back
    /// out of it.
    /// </summary>
    private enum ModalType
    {
        /// <summary>
        /// No flow that needs undoing on close. It is also set when the insufficient-balance screen
        /// replaces the waitlist flow.
        /// </summary>
        None,
        BuyIn,
        Topup,
        Waitlist
    }

    /// <summary>
    /// The static entry points. They carry server payloads into the matching Show method or
    /// handler.
    /// </summary>
    public delegate void ShowBuyinModalDelegate(ReserveSeatBean reserveSeatBean);
    public delegate void ShowTopupModalDelegate(TopUpLoadBean topUpLoadBean);
    public delegate void ShowWaitListModalDelegate(UserBalanceBean joinWaitListBean);
    public delegate void UpdateChipsDelegate(string balance);
    public delegate void HandleTakeSeatResponseDelegate(TakeSeatBean takeSeatBean);

    [Header("From Modal")]
    [SerializeField]
    private GameObject Header;

    [SerializeField]
    private RoundedImage layoutRoundedImage;

    [SerializeField]
    private GameObject AutoTopupSlider;

    [SerializeField]
    private GameObject BalanceComponent;

    [SerializeField]
    private GameObject AddAmountInputField;

    [SerializeField]
    private GameObject MinMaxSlider;

    [SerializeField]
    private GameObject RangeSlider;

    [SerializeField]
    private GameObject Buttons;

    [SerializeField]
    private GameObject ErrorText;

    [SerializeField]
    private GameObject BuyInPreferences;

    [SerializeField]
    private GameObject AcceptAndCancel;

    [Space]
    [SerializeField]
    private RectTransform layoutRectTransform;

    [SerializeField]
    private UITimer timer;

    [SerializeField]
    private TMP_Text titleText;

    [SerializeField]
    private Image titleImage;

    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private TMP_Text balanceText;

    [SerializeField]
    private TMP_Text balanceAmountText;

    [SerializeField]
    private Button addCashButton;

    [SerializeField]
    private TMP_Text addCashButtonText;

    [SerializeField]
    private TMP_InputField enterAmount;

    [SerializeField]
    private TMP_Text minBuyInText;

    [SerializeField]
    private TMP_Text maxBuyInText;

    [SerializeField]
    private Button minBuyInButton;

    [SerializeField]
    private Button maxBuyInButton;

    [SerializeField]
    private Slider minMaxAmountSlider;

    [SerializeField]
    private Button Add1;

    [SerializeField]
    private Button Add2;

    [SerializeField]
    private Button Add3;

    [SerializeField]
    private GameObject Add1ButtonBorder;

    [SerializeField]
    private GameObject Add2ButtonBorder;

    [SerializeField]
    private GameObject Add3ButtonBorder;

    [SerializeField]
    private TMP_Text errorText;

    [SerializeField]
    private LoaderButton acceptButton;

    [SerializeField]
    private TMP_Text acceptButtonText;

    [SerializeField]
    private TMP_Text cancelButtonText;

    [SerializeField]
    private Button cancelButton;

    [SerializeField]
    private GameObject buyModalUIObjectContainer;

    [Header("Canvas")]
    [SerializeField]
    private Canvas canvas;

    [Header("Restricted Area Content")]
    [SerializeField]
    private GameObject restrictedAreaContainer;

    [SerializeField]
    private TMP_Text restrictedAreaText;

    [Header("Password Protected Code (BuyIn only)")]
    [SerializeField]
    private _PROJECT_NEW.ElveFen.Scripts.PasswordProtectedTable.PasswordProtectedTableInputHandler passwordProtectedTableInputHandler;

    [Header("Canvas Group")]
    [SerializeField]
    private UnityEngine.CanvasGroup modalCanvasGroup;

    /// <summary>
    /// Formatted balance text. It is kept between calls because the 5008 popup inserts it into its
    /// description.
    /// </summary>
    private string _balance = "0";
    /// <summary>
    /// Seat from the last reservation. TakeSeat uses it, releasing the reservation uses it, and the
    /// local seat-freeing step uses it minus one.
    /// </summary>
    private int _seatId;
    /// <summary>
    /// The amount bounds for the open flow. Typed input and preset buttons are clamped to them, and
    /// the waitlist flow can lower the max to the balance.
    /// </summary>
    private double _minBuyIn;
    private double _maxBuyIn;
    /// <summary>
    /// Buy-in preferences from table settings. They decide the default slider position in
    /// ShowBuyInModal.
    /// </summary>
    private bool _isDefaultBuyInAllowed;
    private int _buyInPercentage;
    /// <summary>
    /// Last chosen amount. The accept handlers send minMaxAmountSlider.value, not this field. This
    /// field only feeds the text shown when the input gains focus.
    /// </summary>
    private float _amount;

    public static ShowBuyinModalDelegate onShowBuyinModal;
    public static ShowTopupModalDelegate onShowTopupModal;
    public static ShowWaitListModalDelegate onShowWaitlistModal;
    public static UpdateChipsDelegate onUpdatePracticeChips;
    public static HandleTakeSeatResponseDelegate onHandleTakeSeatResponse;

    private ModalType activeType = ModalType.None;

    // Lazy reference — never cached, always resolves the scoped table's component.
    private PlayersComponent Players =>
        _PROJECT_NEW.Scripts.Composition.TableScope.GetOrNull<PlayersComponent>();

    /// <summary>
    /// Resolved from the table scope on every access. Nothing is cached here.
    /// </summary>
    public EmptyStateErrorPopup EmptyStatePopup =>
        _PROJECT_NEW.Scripts.Composition.TableScope.Require<EmptyStateErrorPopup>();

    /// <summary>
    /// Falls back to a Canvas on the same object, so SetActiveModal can toggle it.
    /// </summary>
    private void Awake()
    {
        if (canvas == null)
        {
            canvas = GetComponent<Canvas>();
        }

        TableSettingsComponent.OnBuyInPreferenceUpdate += OnBuyInPrefsUpdate;
        // Deferred until the app static config has loaded, because the add-cash visibility comes
        // from the cashier config.
        GameUtilities.AppStaticConfigDependentAction.ExecuteWhenLoaded(ToggleAddCashButton);

        // These subscriptions must match the removals in OnDestroy, or static delegates would keep
        // calling destroyed instances.
        onShowBuyinModal += ShowBuyInModal;
        onShowTopupModal += ShowTopupModal;
        onShowWaitlistModal += ShowWaitListModal;
        onUpdatePracticeChips += UpdateBalance;

        SyteNia.LanguageModule.Translate(addCashButtonText, AppStringKey.TransactionConstant_AddCash);
        // This listener only lasts until the first RegisterAddCashEvents call, which removes all
        // listeners and re-adds the one for the current mode.
        addCashButton.onClick.AddListener(RedirectOnAddCash);

        // Default Slider Behaviours
        minBuyInButton.onClick.AddListener(() => SetSliderValue(_minBuyIn));
        // The lambdas read the fields at click time, so each button follows the latest bounds
        // without being rewired.
        maxBuyInButton.onClick.AddListener(() => SetSliderValue(_maxBuyIn));

        _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI.SeatInfo.onUserSeated += OnUserSeated;
        onHandleTakeSeatResponse += HandleTakeSeatResponse;
    }

    /// <summary>
    /// Shows or hides the add-cash button from the cashier config flag alone.
    /// </summary>
    private void ToggleAddCashButton()
    {
        addCashButton.gameObject.SetActive(TableDataManager.GetCashierConfig().isAddCashEnabled);
    }

    /// <summary>
    /// Handles onUpdatePracticeChips after a claim. double.Parse throws on text it cannot read as a
    /// number. Setting isPracticeChipsClaimed makes later RegisterAddCashEvents calls and the 5008
    /// popup show the Claimed state.
    /// </summary>
    void UpdateBalance(string balance)
    {

        _balance = Extension.Taxonomy(
            double.Parse(balance),
            Conversions.CURRENCY.INTERNATIONAL
        );
        balanceAmountText.SetText(_balance);
        SyteNia.LanguageModule.Translate(addCashButtonText, AppStringKey.TransactionConstant_Claimed);
        addCashButton.interactable = false;
        TableDataManager.isPracticeChipsClaimed = true;
    }

    /// <summary>
    /// Reads the buy-in preferences once, only if settings are already loaded. Later changes arrive
    /// through OnBuyInPrefsUpdate.
    /// </summary>
    public void Start()
    {
        if (TableSettingsComponent.CurrentTableSettings != null)
        {
            _buyInPercentage = TableSettingsComponent.CurrentTableSettings.buyIn.buyInPercentage;
            _isDefaultBuyInAllowed = TableSettingsComponent.CurrentTableSettings.buyIn.isdefaultBuyinAllowed;
        }
    }

    private void OnDestroy()
    {
        onShowBuyinModal -= ShowBuyInModal;
        onShowTopupModal -= ShowTopupModal;
        onShowWaitlistModal -= ShowWaitListModal;
        onUpdatePracticeChips -= UpdateBalance;
        TableSettingsComponent.OnBuyInPreferenceUpdate -= OnBuyInPrefsUpdate;
        _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI.SeatInfo.onUserSeated -= OnUserSeated;
        // OnUpdateWaitingList is subscribed only while a waitlist modal is open. Removing it here
        // covers an instance destroyed while that modal is still shown. Removing a handler that is
        // not subscribed does nothing.
        _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI.SeatInfo.OnUpdateWaitingList -= OnUpdateWaitingList;
        onHandleTakeSeatResponse -= HandleTakeSeatResponse;
    }

    /// <summary>
    /// Keeps the default-buy-in inputs in step with the table settings screen, so the next
    /// ShowBuyInModal uses the new percentage.
    /// </summary>
    private void OnBuyInPrefsUpdate(TableSettingsComponent.BuyInPreferenceData buyInPreferenceData)
    {
        _buyInPercentage = buyInPreferenceData.buyInPercentage;
        _isDefaultBuyInAllowed = buyInPreferenceData.isdefaultBuyinAllowed;
    }

    /// <summary>
    /// Rebinds the add-cash button for the current game mode. All listeners are cleared first,
    /// including the one added in Awake, so repeated opens never stack handlers. In practice games
    /// the button claims chips and is disabled once chips are claimed. Otherwise it redirects to
    /// add cash.
    /// </summary>
    void RegisterAddCashEvents()
    {
        addCashButton.onClick.RemoveAllListeners();
        addCashButton.interactable = true;
        SyteNia.LanguageModule.ClearFromLanguageMap(addCashButtonText);
        if (TableDataManager.IsPracticeGame())
        {
            var isPracticeChipsClaimed = TableDataManager.isPracticeChipsClaimed;
            addCashButton.interactable = !isPracticeChipsClaimed;
            SyteNia.LanguageModule.Translate(addCashButtonText, isPracticeChipsClaimed ? AppStringKey.TransactionConstant_Claimed : AppStringKey.TransactionConstant_ClaimChips);
            addCashButton.onClick.AddListener(OnClaimChips);
        }
        else
        {
            SyteNia.LanguageModule.Translate(addCashButtonText, AppStringKey.TransactionConstant_AddCash);
            addCashButton.onClick.AddListener(RedirectOnAddCash);
        }
    }
    /// <summary>
    /// Sets only the add-cash label and returns the matching handler. It does not touch listeners
    /// or interactability.
    /// </summary>
    Action RegisterAddCashEvents(Button actionButton)
    {
        if (TableDataManager.IsPracticeGame())
        {
            var isPracticeChipsClaimed = TableDataManager.isPracticeChipsClaimed;
            SyteNia.LanguageModule.Translate(addCashButtonText, isPracticeChipsClaimed ? AppStringKey.TransactionConstant_Claimed : AppStringKey.TransactionConstant_ClaimChips);
            return OnClaimChips;
        }
        else
        {
            SyteNia.LanguageModule.Translate(addCashButtonText, AppStringKey.TransactionConstant_AddCash);
            return RedirectOnAddCash;
        }
    }

    void RedirectOnAddCash()
    {
        PlayButtonTapSound();
        _PROJECT_NEW.Scripts.LobbyUtils.LobbyRedirectionManager.RedirectOnAddCash();
    }

    private void OnClaimChips()
    {
        PlayButtonTapSound();
        _PROJECT_NEW.Scripts.LobbyUtils.LobbyApiRequestManager.ClaimPracticeChips();
    }

    /// <summary>
    /// Rounds to two decimals, so 123.456 becomes 123.46. It sets the slider and the text without
    /// notify, so OnSliderValueChanged and OnAmountEntered do not fire back. It also plays the tap
    /// sound, including when ShowBuyInModal calls it to set the default amount.
    /// </summary>
    void SetSliderValue(double value)
    {
        PlayButtonTapSound();
        _amount = (float)Math.Round(value, 2);
        minMaxAmountSlider.SetValueWithoutNotify(_amount);
        enterAmount.SetTextWithoutNotify(Extension.Taxonomy(_amount, Conversions.CURRENCY.INTERNATIONAL));
    }

    /// <summary>
    /// Sets the slider range. When min and max are within 0.0001, the slider is pinned instead. For
    /// example, min = max = 500 gives a range of 0..500, a value of 500 and no interaction, so the
    /// bar shows full at the only allowed amount. The labels are then refreshed from
    /// _minBuyIn/_maxBuyIn, not from these parameters, so callers must set the fields first.
    /// </summary>
    void SetSliderMinMaxValues(double min, double max)
    {
        float sliderMin = (float)min;
        float sliderMax = (float)max;

        minMaxAmountSlider.minValue = sliderMin;
        minMaxAmountSlider.maxValue = sliderMax;

        if (Math.Abs(min - max) < 0.0001)
        {
            minMaxAmountSlider.minValue = 0;
            minMaxAmountSlider.maxValue = sliderMax;
            // This assignment is not WithoutNotify, so OnSliderValueChanged runs if it is already
            // wired and updates the input text and _amount.
            minMaxAmountSlider.value = sliderMax;
            minMaxAmountSlider.interactable = false;
        }
        else
        {
            minMaxAmountSlider.interactable = true;
        }
        SetMinMaxBuyInText();
    }

    /// <summary>
    /// Copies the bounds into locals so each click lambda keeps the values from this call. The
    /// presets are min, midpoint and max. For example, 100 and 400 give 100, 250 and 400. Listeners
    /// are removed first so reopening the modal does not stack clicks.
    /// </summary>
    void SetButtonMinMaxValues()
    {
        double min = _minBuyIn, max = _maxBuyIn;
        Add1.onClick.RemoveAllListeners();
        Add2.onClick.RemoveAllListeners();
        Add3.onClick.RemoveAllListeners();

        Add1.GetComponentInChildren<TMP_Text>().SetText(Extension.Taxonomy(min, Conversions.CURRENCY.INTERNATIONAL));
        Add2.GetComponentInChildren<TMP_Text>().SetText(Extension.Taxonomy((max + min) / 2, Conversions.CURRENCY.INTERNATIONAL));
        Add3.GetComponentInChildren<TMP_Text>().SetText(Extension.Taxonomy(max, Conversions.CURRENCY.INTERNATIONAL));

        Add1.onClick.AddListener(() => OnPresetButtonClicked(min, Add1ButtonBorder));
        // The midpoint is computed in float for the click but in double for the label.
        // SetSliderValue then rounds it to two decimals.
        Add2.onClick.AddListener(() => OnPresetButtonClicked(((float)min + (float)max) / 2f, Add2ButtonBorder));
        Add3.onClick.AddListener(() => OnPresetButtonClicked(max, Add3ButtonBorder));
    }

    private void OnPresetButtonClicked(double value, GameObject border)
    {
        SetSliderValue(value);
        SelectPresetBorder(border);
    }

    /// <summary>
    /// Clears all three borders before enabling one, so at most one preset looks selected.
    /// </summary>
    private void SelectPresetBorder(GameObject selectedBorder)
    {
        ClearPresetBorderSelection();
        selectedBorder.SetActive(true);
    }

    private void ClearPresetBorderSelection()
    {
        Add1ButtonBorder.SetActive(false);
        Add2ButtonBorder.SetActive(false);
        Add3ButtonBorder.SetActive(false);
    }


    void ToggleLayout(bool toggleValue = true)
    {
        SetActiveModal(toggleValue);
    }

    /// <summary>
    /// With animations on, showing tweens the panel up to y = 0 and hiding snaps it to y = -900.
    /// With animations off, it always sits at y = 0.
    /// </summary>
    void ToggleTransition(bool toggleValue)
    {
        if (Data.Instance.enableAnimations)
        {
            if (toggleValue)
                layoutRectTransform.DOAnchorPosY(0f, AnimConstants.easeInSpeed).SetEase(Ease.InOutSine);
            else
                layoutRectTransform.anchoredPosition = new Vector2(0f, -900f);
        }
        else
        {
            layoutRectTransform.anchoredPosition = new Vector2(0f, 0f);
        }
    }

    /// <summary>
    /// Runs on every keystroke. Commas are stripped, and empty input falls back to the min. Other
    /// input is parsed and clamped, so with bounds 100..400, "1,000" gives 400 and "50" gives 100.
    /// The slider updates without notify, so the typed text is not reformatted while editing.
    /// </summary>
    void OnAmountEntered(string amount)
    {
        string trimmedAmount = amount.Replace(",", "");

        if (string.IsNullOrEmpty(trimmedAmount))
        {
            minMaxAmountSlider.SetValueWithoutNotify((float)_minBuyIn);
            _amount =  (float)_minBuyIn;
        }
        else
        {
            var amountField = Mathf.Clamp(StringUtility.TryParseFloat(trimmedAmount), (float)_minBuyIn, (float)_maxBuyIn);
            minMaxAmountSlider.SetValueWithoutNotify(amountField);
            _amount = amountField;
        }
    }

    /// <summary>
    /// Same clamp as OnAmountEntered, but it also strips through RemoveKLC. It is used on deselect
    /// to rewrite the field as a formatted, in-range amount.
    /// </summary>
    float ParseAndClampAmount(string input)
    {
        return Mathf.Clamp(StringUtility.TryParseFloat(input.Replace(",", "").RemoveKLC()), (float)_minBuyIn, (float)_maxBuyIn);
    }

    /// <summary>
    /// Passing true clears the title, which Hide does. Otherwise the title is translated with the
    /// key and args for the table type, and the layout is rebuilt so the header resizes to the new
    /// text.
    /// </summary>
    void SetTitleText(bool resetToEmpty = false)
    {
        if (resetToEmpty)
        {
            titleText.text = string.Empty;
            return;
        }

        object[] titleArgs = GetTitleArgs();
        SyteNia.LanguageModule.Translate(titleText.AsTextMeshMainTextComp(), GetTitleKey(), FontStyleKey.HEADING, false, titleArgs);
        titleText.transform.AsRectTransform().Rebuild();
    }
    /// <summary>
    /// Short-deck and KPoker titles take two arguments (big blind and game type). Others take three
    /// (small blind, big blind, game type). The count must match the key from GetTitleKey.
    /// </summary>
    object[] GetTitleArgs()
    {
        if (TableDataManager.IsShortDeck() || TableDataManager.IsKPoker)
        {
            return new object[]
            {
                Extension.Taxonomy(TableDataManager.GameBigBlind, Conversions.CURRENCY.INTERNATIONAL_SHORT),
                "(" + TableDataManager.GetGameTypeTitle() + ")"
            };
        }

        return new object[]
        {
            Extension.Taxonomy(TableDataManager.GameSmallBlind, Conversions.CURRENCY.INTERNATIONAL_SHORT),
            Extension.Taxonomy(TableDataManager.GameBigBlind, Conversions.CURRENCY.INTERNATIONAL_SHORT),
            "(" + TableDataManager.GetGameTypeTitle() + ")"
        };
    }
    /// <summary>
    /// KPoker is checked before short deck, so a table that is both gets the KPoker title.
    /// </summary>
    AppStringKey GetTitleKey()
    {
        if (TableDataManager.IsKPoker)
        {
            return AppStringKey.Common_KPokerTableNameWithBlinds;
        }
        if (TableDataManager.IsShortDeck())
        {
            return AppStringKey.Common_Texas6PlusTableNameWithBlinds;
        }
        return AppStringKey.Common_TableNameWithBlindsLabel;
    }
    /// <summary>
    /// Runs while the slider is dragged. It mirrors the value into the input text and into _amount.
    /// </summary>
    void OnSliderValueChanged(float value)
    {
        enterAmount.SetTextWithoutNotify(Extension.Taxonomy(value, Conversions.CURRENCY.INTERNATIONAL));
        _amount = value;
    }

    /// <summary>
    /// Goes through OnCloseClicked, so cancelling also releases a reservation or leaves the
    /// waitlist.
    /// </summary>
    public void OnCancelClicked()
    {
        PlayButtonTapSound();
        OnCloseClicked();
    }

    void PlayButtonTapSound()
    {
        _PROJECT_NEW.Scripts.Composition.Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }

    /// <summary>
    /// Subscribed only while the waitlist modal is open. A false update closes it.
    /// </summary>
    private void OnUpdateWaitingList(bool value)
    {
        if (!value) Hide();
    }

    /// <summary>
    /// Resets only the view: timer, title, balance text, preset borders and visibility. It leaves
    /// activeType unchanged, and it does not release a reservation or leave the waitlist. The close
    /// button and timer expiry reach this directly.
    /// </summary>
    public void Hide()
    {
        if (timer != null) timer.ResetTimer();
        SetTitleText(true);
        balanceAmountText.SetText("");
        ClearPresetBorderSelection();
        ToggleLayout(false);
        SetActiveModal(false);
        _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI.SeatInfo.OnUpdateWaitingList -= OnUpdateWaitingList;
    }

    /// <summary>
    /// Undoes the server side of the open flow before hiding. A buy-in releases the reserved seat
    /// and a waitlist entry is withdrawn with a zero amount. Top-up and None need no call.
    /// activeType is reset after Hide so the next close does nothing extra.
    /// </summary>
    private void OnCloseClicked()
    {
        switch (activeType)
        {
            case ModalType.BuyIn: _PROJECT_NEW.Scripts.TableEventHandlers.ReserveSeatHandler.ReserveSeat(_seatId, reserve: false);
                break;
            case ModalType.Waitlist: _PROJECT_NEW.Scripts.TableEventHandlers.WaitingListHandler.JoinWaitingList(false, 0m); break;
        }

        Hide();
        activeType = ModalType.None;
    }

    /// <summary>
    /// On focus, replaces the field text with _amount formatted through TaxonomyNoPrefix. The
    /// string argument is not used.
    /// </summary>
    void OnAmountSelected(string amount)
    {
        enterAmount.SetTextWithoutNotify(Extension.TaxonomyNoPrefix(_amount, Conversions.CURRENCY.INTERNATIONAL, false, false, "DEFAULT", false));
    }

    /// <summary>
    /// A failed password check returns before the tap sound and before any request, so the panel
    /// stays open for another try.
    /// </summary>
    public void OnBuyInButtonClicked()
    {
        // Password validation (BuyIn only, table-driven)
        if (TableDataManager.IsPasswordProtected && passwordProtectedTableInputHandler != null)
        {
            if (!passwordProtectedTableInputHandler.Validate())
            {
                // invalid password -> do not call buy in
                return;
            }
        }

        PlayButtonTapSound();
        // The join code is sent only on password-protected tables. Otherwise it is null.
        var joinCode = passwordProtectedTableInputHandler != null && TableDataManager.IsPasswordProtected
            ? passwordProtectedTableInputHandler.GetCode()
            : null;

        // The amount comes from the slider value, not from _amount.
        _PROJECT_NEW.Scripts.TableEventHandlers.TakeSeatHandler.TakeSeat(_seatId, (decimal)minMaxAmountSlider.value, joinCode);
        _PROJECT_NEW.Scripts.LobbyUtils.LobbyTrackEventManager.SeatSelected();
        _PROJECT_NEW.Scripts.LobbyUtils.LobbyTrackEventManager.Buyin((decimal)minMaxAmountSlider.value);

        // Without a password the panel closes at once. With one, the panel stays open because the
        // server reply may be a code error that must be shown in place.
        if (!TableDataManager.IsPasswordProtected)
        {
            // Existing behavior
            Hide();
            return;
        }

        // Password is protected -> keep panel open and wait for response.
        if (modalCanvasGroup != null) modalCanvasGroup.interactable = false;
        if (acceptButton != null) acceptButton.StartLoading();
    }

    /// <summary>
    /// Handles a seat reservation reply. When the seat is reserved, it sets up and opens the buy-in
    /// panel with a default amount and starts the reservation timer. When it is not reserved, it
    /// only closes an open panel. Any non-zero errorCode is then handled in both cases.
    /// </summary>
    public void ShowBuyInModal(ReserveSeatBean bean)
    {
        _PROJECT_NEW.Scripts.LobbyUtils.LobbyTrackEventManager.BuyInPopUpCounter();
        _balance = Extension.Taxonomy(bean.balance, Conversions.CURRENCY.INTERNATIONAL);
        _seatId = bean.seatId;
        CheckRestrictedState();

        _PROJECT_NEW.Scripts.LobbyUtils.LobbyTrackEventManager.BuyInModalClicked();
        if (bean.isReserved)
        {
            balanceAmountText.SetText(_balance);

            _minBuyIn = bean.minBuyin;
            _maxBuyIn = bean.maxBuyin;

            double defaultSliderValue = _maxBuyIn;

            // The default is a percentage of max, bounded below by min and above by max. For min
            // 100 and max 1000: 40% gives 400, 5% gives max(100, 50) = 100, and 150% gives 1500,
            // clamped to 1000. When the preference is off or the percentage is zero, the default
            // stays at max.
            if (_buyInPercentage != 0 && _isDefaultBuyInAllowed)
            {
                float defaultBBSliderValue = Mathf.Max((float)bean.minBuyin, (float)bean.maxBuyin * (_buyInPercentage / 100f));
                float minBuyInValue = (float)bean.minBuyin;
                defaultSliderValue = Mathf.Clamp((float)bean.maxBuyin, minBuyInValue, defaultBBSliderValue);

            }

            SetMinMaxBuyInText();
            Setup_BuyInModal();
            ToggleLayout(true);
            // Set after Setup_BuyInModal, because DisableAllComponents hides the password input.
            if (passwordProtectedTableInputHandler != null)
            {
                passwordProtectedTableInputHandler.SetVisible(TableDataManager.IsPasswordProtected);
            }
            // The range is set before the default value, so the default is not clamped against the
            // bounds from the previous opening.
            SetSliderMinMaxValues(bean.minBuyin, bean.maxBuyin);
            SetSliderValue(defaultSliderValue);
            SetButtonMinMaxValues();

            RegisterAddCashEvents();
            titleText.transform.AsRectTransform().Rebuild();

            // Runs the reservation countdown. On expiry the panel only hides.
            timer.StartTimer(bean.reserveTimer, OnTimerEnded);
        }
        else if (buyModalUIObjectContainer.activeSelf)
        {
            Hide();
        }

        // Runs even when the seat was not reserved, so a failed reservation still shows its error.
        if (bean.errorCode != 0)
        {
            HandleErrorCodes(bean.errorCode, bean.balance, bean.message);
        }
    }

    /// <summary>
    /// Only password tables wait for this reply, because other tables already hid in
    /// OnBuyInButtonClicked. Codes 6012, 6011 and 6013 keep the panel open so the user can retry.
    /// 6012 shows its error on the code input, and the other two show a notification. Any other
    /// reply closes the panel.
    /// </summary>
    public void HandleTakeSeatResponse(TakeSeatBean bean)
    {
        if (!TableDataManager.IsPasswordProtected)
            return;

        // Unlock UI after server validation.
        if (acceptButton != null) acceptButton.StopLoading();
        if (modalCanvasGroup != null) modalCanvasGroup.interactable = true;

        // Password-specific errors.
        if (bean.errorCode == 6012)
        {
            if (passwordProtectedTableInputHandler != null)
            {
                passwordProtectedTableInputHandler.ShowError(AppStringKey.TransactionComponent_InvitecodeError_6012);
            }
            return;
        }
        if (bean.errorCode == 6011)
        {
            _PROJECT_NEW.Overlays.NotificationHandler.ShowNotification(
                SyteNia.LanguageModule.GetTranslatedValue(AppStringKey.LABEL_NO_MATCHING_SEATS_FOUND),
                GenericNotificationComponent.NotificationType.Error);
            return;
        }
        if (bean.errorCode == 6013)
        {
            _PROJECT_NEW.Overlays.NotificationHandler.ShowNotification(
                SyteNia.LanguageModule.GetTranslatedValue(AppStringKey.TransactionComponent_InvitecodeRequiredError),
                GenericNotificationComponent.NotificationType.Error);
            return;
        }

        // Success (or other errors) -> behave like regular buy in.
        Hide();
    }

    /// <summary>
    /// The countdown expiry only hides the view and makes no release call.
    /// </summary>
    void OnTimerEnded()
    {
        Hide();
    }

    /// <summary>
    /// Unlocks first, because a previous password attempt may have left the canvas group locked
    /// with the spinner running.
    /// </summary>
    public void Setup_BuyInModal()
    {
        //unlock UI
        if (acceptButton != null) acceptButton.StopLoading();
        if (modalCanvasGroup != null) modalCanvasGroup.interactable = true;
        activeType = ModalType.BuyIn;
        DisableAllComponents();
        SetTitleText();

        Header.SetActive(true);
        timer.Show();
        timer.ResetTimer();
        BalanceComponent.SetActive(true);
        MinMaxSlider.SetActive(true);
        AddAmountInputField.SetActive(true);
        Buttons.SetActive(true);
        // Password tables hide the preferences shortcut. Its listeners were cleared in
        // DisableAllComponents, so adding one here does not stack.
        BuyInPreferences.SetActive(!TableDataManager.IsPasswordProtected);
        if (!TableDataManager.IsPasswordProtected)
            BuyInPreferences.GetComponent<Button>().onClick.AddListener(OnBuyInPrefCalled);
        ToggleAcceptAndCancelButtons(state: true);

        // Accept is enabled unless the table is in black hours.
        ToggleAcceptButton();
        SyteNia.LanguageModule.ClearFromLanguageMap(acceptButtonText);
        SyteNia.LanguageModule.Translate(acceptButtonText, AppStringKey.TransactionConstant_BuyIn);

        closeButton.gameObject.SetActive(true);
        // Old accept, slider and input listeners are removed before rewiring, so switching between
        // flows does not leave handlers from the previous one.
        acceptButton.RemoveAllListeners();
        minMaxAmountSlider.onValueChanged.RemoveAllListeners();

        acceptButton.AddListener(OnBuyInButtonClicked);
        minMaxAmountSlider.onValueChanged.AddListener(OnSliderValueChanged);
        enterAmount.onValueChanged.RemoveAllListeners();
        enterAmount.onSelect.RemoveAllListeners();
        enterAmount.onDeselect.RemoveAllListeners();
        enterAmount.onSubmit.RemoveAllListeners();
        enterAmount.onSelect.AddListener(OnAmountSelected);
        // On deselect, the amount is committed and the text is rewritten as the clamped, formatted
        // value.
        enterAmount.onDeselect.AddListener(e =>
        {
            OnAmountEntered(e);
            enterAmount.SetTextWithoutNotify(Extension.Taxonomy(ParseAndClampAmount(e), Conversions.CURRENCY.INTERNATIONAL));
        });
        enterAmount.onValueChanged.AddListener(OnAmountEntered);
        // Submitting the field (Enter) buys in, like the accept button.
        enterAmount.onSubmit.AddListener(e => OnBuyInButtonClicked());
        closeButton.onClick.AddListener(Hide);
    }

    /// <summary>
    /// IsBlackHours overrides the requested state and forces accept off.
    /// </summary>
    void ToggleAcceptButton(bool toggle = true)
    {
        if (TableDataManager.IsBlackHours())
        {
            toggle = false;
        }

        acceptButton.SetInteractable(toggle);
    }

    /// <summary>
    /// Shows the restricted-area notice when the state is banned. The text is replaced only when
    /// the config has a non-empty title. The null-conditional chain leaves the existing text when
    /// any part of the config is missing.
    /// </summary>
    void CheckRestrictedState()
    {
        var isStateBanned = TableDataManager.IsStateBanned();
        restrictedAreaContainer.SetActive(isStateBanned);

        //Get Ngs States dynamic text data
        string title = TableDataManager.AppStaticConfig?.RestrictedStateConfig?.ToastMsgData?.RestrictedMode
            ?.Title;
        if (!string.IsNullOrEmpty(title))
        {
            restrictedAreaText.SetText(title);
        }
    }
    /// <summary>
    /// OnCloseClicked releases the seat or leaves the waitlist and hides before redirecting.
    /// Redirecting to the buy-in preferences tab lets the user change the default amount.
    /// </summary>
    public void OnBuyInPrefCalled()
    {
        PlayButtonTapSound();
        OnCloseClicked();
        Hide();

        _PROJECT_NEW.Scripts.LobbyUtils.LobbyRedirectionManager.RedirectOnTableSettings(
                TableDataManager.GetTableSettingParams(
                _PROJECT_NEW.Scripts.LobbyUtils.Models.TableSettingsTabs.BuyInPreferences));
    }

    /// <summary>
    /// When the balance is below the min buy-in, the insufficient-balance screen is shown with
    /// activeType None. In all-in-fold games, the join callback runs with no modal. Otherwise the
    /// waitlist panel opens with max lowered to the balance.
    /// </summary>
    void ShowWaitListModal(UserBalanceBean userBalanceBean)
    {
        _balance = Extension.Taxonomy(userBalanceBean.balance, Conversions.CURRENCY.INTERNATIONAL);
        _minBuyIn = userBalanceBean.minBuyIn;
        _maxBuyIn = userBalanceBean.maxBuyIn;

        if (userBalanceBean.balance < _minBuyIn)
        {
            // Set to None first, so that Error5008_ShowInsufficientBalance skips freeing a seat
            // and closing from this screen makes no waitlist call.
            activeType = ModalType.None;
            Error5008_ShowInsufficientBalance();

            ToggleLayout();
        }
        else
        {
            if (TableDataManager.IsAllInFold())
            {
                _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI.SeatInfo.OnJoinWaitCallback?.Invoke();
            }
            else
            {
                // Removing before adding keeps a single subscription when the modal is reopened.
                _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI.SeatInfo.OnUpdateWaitingList -= OnUpdateWaitingList;
                _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI.SeatInfo.OnUpdateWaitingList += OnUpdateWaitingList;

                // Caps the max at the balance. With min 100, max 500 and balance 300, the range
                // becomes 100..300. With a balance of exactly 100, min equals max and the slider
                // is pinned.
                if (userBalanceBean.balance < _maxBuyIn)
                {
                    _maxBuyIn = userBalanceBean.balance;
                }

                balanceAmountText.SetText(_balance);
                Setup_WaitlistModal();
                ToggleLayout();
                // No default amount is set here, so the slider keeps whatever value the new range
                // leaves it.
                SetSliderMinMaxValues(_minBuyIn, _maxBuyIn);
                SetButtonMinMaxValues();

                RegisterAddCashEvents();
            }
        }
    }

    /// <summary>
    /// Same section layout as the buy-in flow, except there is no timer and no password input, and
    /// the preferences shortcut is always shown. Accept and Enter join the waitlist with the slider
    /// amount.
    /// </summary>
    public void Setup_WaitlistModal()
    {
        activeType = ModalType.Waitlist;
        DisableAllComponents();
        SetTitleText();

        Header.SetActive(true);
        BalanceComponent.SetActive(true);
        MinMaxSlider.SetActive(true);
        AddAmountInputField.SetActive(true);
        Buttons.SetActive(true);
        BuyInPreferences.SetActive(true);
        BuyInPreferences.GetComponent<Button>().onClick.AddListener(OnBuyInPrefCalled);
        ToggleAcceptAndCancelButtons(true);

        SyteNia.LanguageModule.ClearFromLanguageMap(acceptButtonText);
        SyteNia.LanguageModule.Translate(acceptButtonText, AppStringKey.Common_JoinWaitlist);

        acceptButton.RemoveAllListeners();
        acceptButton.AddListener(OnJoinWaitListClicked);

        closeButton.gameObject.SetActive(true);

        minMaxAmountSlider.onValueChanged.AddListener(OnSliderValueChanged);
        enterAmount.onValueChanged.RemoveAllListeners();
        enterAmount.onSelect.RemoveAllListeners();
        enterAmount.onDeselect.RemoveAllListeners();
        enterAmount.onSubmit.RemoveAllListeners();
        enterAmount.onSelect.AddListener(OnAmountSelected);
        enterAmount.onDeselect.AddListener(e =>
        {
            OnAmountEntered(e);
            enterAmount.SetTextWithoutNotify(Extension.Taxonomy(ParseAndClampAmount(e), Conversions.CURRENCY.INTERNATIONAL));
        });
        enterAmount.onValueChanged.AddListener(OnAmountEntered);
        enterAmount.onSubmit.AddListener(e => OnJoinWaitListClicked());
        closeButton.onClick.AddListener(Hide);
    }

    /// <summary>
    /// Joins the waitlist with the slider amount, then hides. OnUpdateWaitingList stays subscribed
    /// until Hide removes it.
    /// </summary>
    void OnJoinWaitListClicked()
    {
        PlayButtonTapSound();
        _PROJECT_NEW.Scripts.TableEventHandlers.WaitingListHandler.JoinWaitingList(true, (decimal)minMaxAmountSlider.value);
        PlayButtonTapSound();
        Hide();
    }

    /// <summary>
    /// activeType becomes Topup even when the load fails. When topupLoad is false, a popup appears
    /// only if the nullable errorCode has a value. Otherwise nothing is shown.
    /// </summary>
    public void ShowTopupModal(TopUpLoadBean bean)
    {
        activeType = ModalType.Topup;
        balanceAmountText.SetText(Extension.Taxonomy(bean.balance, Conversions.CURRENCY.INTERNATIONAL), true);

        if (bean.topupLoad)
        {
            _minBuyIn = bean.minbuyin;
            _maxBuyIn = bean.maxbuyin;
            SetMinMaxBuyInText();
            Setup_TopUpModal();
            ToggleLayout();
            SetSliderMinMaxValues(bean.minbuyin, bean.maxbuyin);
            SetButtonMinMaxValues();
            RegisterAddCashEvents();
        } else if (bean.errorCode != null)
        {
            ShowEmptyStateErrorPopUp(bean.errorCode.Value);
        }
    }

    /// <summary>
    /// Notifies unless the message is "success", compared case-insensitively through ToLower.
    /// </summary>
    void ShowTopupPrompt(string message = "")
    {
        if (!message.ToLower().Equals("success"))
        {
            _PROJECT_NEW.Overlays.NotificationHandler.ShowNotification(message, GenericNotificationComponent.NotificationType.None);
        }
    }

    /// <summary>
    /// Formats the labels from the fields, so _minBuyIn and _maxBuyIn must already hold the new
    /// bounds.
    /// </summary>
    void SetMinMaxBuyInText()
    {
        minBuyInText.SetText(Extension.Taxonomy(_minBuyIn, Conversions.CURRENCY.INTERNATIONAL), true);
        maxBuyInText.SetText(Extension.Taxonomy(_maxBuyIn, Conversions.CURRENCY.INTERNATIONAL), true);
    }


    /// <summary>
    /// Unlike buy-in and waitlist, this enables no timer, preset buttons or preferences shortcut.
    /// SetButtonMinMaxValues still wires the hidden presets. Accept and Enter both send the top-up.
    /// </summary>
    public void Setup_TopUpModal()
    {
        activeType = ModalType.Topup;
        DisableAllComponents();
        SetTitleText();

        Header.SetActive(true);
        BalanceComponent.SetActive(true);
        MinMaxSlider.SetActive(true);
        ToggleAcceptAndCancelButtons(true);
        AddAmountInputField.SetActive(true);

        SyteNia.LanguageModule.ClearFromLanguageMap(acceptButtonText);
        SyteNia.LanguageModule.Translate(acceptButtonText, AppStringKey.TransactionConstant_TopUp);
        closeButton.gameObject.SetActive(true);
        acceptButton.RemoveAllListeners();
        minMaxAmountSlider.onValueChanged.RemoveAllListeners();
        enterAmount.onValueChanged.RemoveAllListeners();
        enterAmount.onSelect.RemoveAllListeners();
        enterAmount.onDeselect.RemoveAllListeners();
        enterAmount.onSubmit.RemoveAllListeners();
        acceptButton.AddListener(OnTopUpClicked);

        minMaxAmountSlider.onValueChanged.AddListener(OnSliderValueChanged);

        enterAmount.onSelect.AddListener(OnAmountSelected);
        enterAmount.onDeselect.AddListener(e =>
        {
            OnAmountEntered(e);
            enterAmount.SetTextWithoutNotify(Extension.Taxonomy(ParseAndClampAmount(e), Conversions.CURRENCY.INTERNATIONAL));
        });
        enterAmount.onSubmit.AddListener(e => OnTopUpClicked());
        enterAmount.onValueChanged.AddListener(OnAmountEntered);
    }

    /// <summary>
    /// Sends the analytics event with the slider amount and table context, then requests the top-up
    /// with the same amount and hides.
    /// </summary>
    public void OnTopUpClicked()
    {
        PlayButtonTapSound();

        _PROJECT_NEW.Scripts.LobbyUtils.LobbyTrackEventManager.GameMenuTopUpClicked(new _PROJECT_NEW.Scripts.LobbyUtils.Models.GameMenuTopupClickedGAParams(
            minMaxAmountSlider.value, TableDataManager.IsFreeRollTourney(), TableDataManager.GameId, TableDataManager.IsTourney,
            TableDataManager.IsPracticeGame(), TableDataManager.IsPrivateTable(), TableDataManager.GameBigBlind.ToString(), TableDataManager.IsSng(), TableDataManager.NumberOfPlayers
        ));

        _PROJECT_NEW.Scripts.TableEventHandlers.TopUpHandler.TopUpRequest((decimal)minMaxAmountSlider.value);
        Hide();
    }

    /// <summary>
    /// Reformats _balance first, because the 5008 popup description inserts it. 500 and 5008 go to
    /// the popup, 102 and 103 use the inline error screen and show the panel, and 6011 and 6013
    /// raise notifications. Other codes are only logged.
    /// </summary>
    void HandleErrorCodes(int beanErrorCode, double balance,string message = null)
    {
        _balance = Extension.Taxonomy(
            balance,
            Conversions.CURRENCY.INTERNATIONAL
        );
        switch (beanErrorCode)
        {
            case 500:
            case 5008:
                ShowEmptyStateErrorPopUp(beanErrorCode);
                break;
            case 102: Error102_ShowSeatReserved(); ToggleLayout(true); break;
            case 103: Error103_ShowTableLimitExceeded(); ToggleLayout(true); break;
            case 6011:
                _PROJECT_NEW.Overlays.NotificationHandler.ShowNotification(
                    SyteNia.LanguageModule.GetTranslatedValue(AppStringKey.LABEL_NO_MATCHING_SEATS_FOUND),
                    GenericNotificationComponent.NotificationType.Error);
                break;
            case 6013:
                _PROJECT_NEW.Overlays.NotificationHandler.ShowNotification(
                    SyteNia.LanguageModule.GetTranslatedValue(AppStringKey.TransactionComponent_InvitecodeRequiredError),
                    GenericNotificationComponent.NotificationType.Error);
                break;
            default:
                _PROJECT_NEW.Scripts.UnityUtils.UnityLogger.Instance.Log($"Error code not handled: {beanErrorCode}");
                break;
        }
    }

    /// <summary>
    /// Does nothing for codes missing from the popup config dictionary. Both buttons default to
    /// hiding the popup. The switch fills in text keys and, for 5008 and 5014, replaces the primary
    /// action. Codes 503333 and those not listed use the config as stored.
    /// </summary>
    public void ShowEmptyStateErrorPopUp(int errorCode)
    {
        if (EmptyStatePopup.errorPopUpData.errorPopupConfigDict.ContainsKey(errorCode))
        {
            var errorPopupConfig = EmptyStatePopup.errorPopUpData.errorPopupConfigDict[errorCode];
            Action actionButtonClickSideFx = EmptyStatePopup.Hide;
            Action secondaryButtonClickSideFx = EmptyStatePopup.Hide;
            var appVarient = VGExtension.Extension.GetAppVarient();
            // int.Parse throws if GameId is not numeric.
            var gametype = Utils.StringUtility.GetGameTypeAndColor(int.Parse(TableDataManager.GameId),appVarient);
            switch (errorCode)
            {
                case 500:
                    errorPopupConfig.titleTextKey = GetTitleKey();
                    errorPopupConfig.titleParam = GetTitleArgs();
                    errorPopupConfig.descriptionTextKey = AppStringKey.GameEngine_GameSomethingWentWrong500;
                    errorPopupConfig.actionButton1.buttonTextKey = AppStringKey.TransactionConstant_OkLabel;
                    break;
                case 5008:
                    errorPopupConfig.titleTextKey = GetTitleKey();
                    errorPopupConfig.titleParam = GetTitleArgs();
                    errorPopupConfig.descriptionTitleTextKey = AppStringKey.GameEngine_GameReserveSeat5008;
                    errorPopupConfig.descriptionTextKey = AppStringKey.GameEngineMessages_Topup_BalanceLessThanMinBuyin;
                    errorPopupConfig.descriptionTextParam = new object[] { _balance };
                    // Practice games offer a chip claim in place of adding cash. The label shows
                    // Claimed once chips are claimed, but the action stays OnClaimChips.
                    if (TableDataManager.IsPracticeGame())
                    {
                        var isPracticeChipsClaimed = TableDataManager.isPracticeChipsClaimed;
                        errorPopupConfig.actionButton1.buttonTextKey = isPracticeChipsClaimed ? AppStringKey.TransactionConstant_Claimed : AppStringKey.TransactionConstant_ClaimChips;
                        actionButtonClickSideFx = OnClaimChips;
                    }
                    else
                    {
                        errorPopupConfig.actionButton1.buttonText = SyteNia.LanguageModule.GetTranslatedValue(AppStringKey.TransactionConstant_AddCash, "Add Cash");
                        errorPopupConfig.actionButton1.buttonTextKey = AppStringKey.TransactionConstant_AddCash;
                        actionButtonClickSideFx = RedirectOnAddCash;
                    }
                    break;
                case 5013:
                    errorPopupConfig.titleTextKey = AppStringKey.TransactionConstant_TopUp;
                    errorPopupConfig.descriptionTextKey = AppStringKey.GameEngine_GameTopup5013;
                    errorPopupConfig.actionButton1.buttonTextKey = AppStringKey.TransactionConstant_OkLabel;
                    break;
                case 5014:
                    errorPopupConfig.titleTextKey = AppStringKey.TransactionConstant_TopUp;
                    errorPopupConfig.descriptionTitleTextKey = AppStringKey.GameEngine_GameTopup5014;
                    errorPopupConfig.descriptionTextKey = AppStringKey.GameEngine_GameTopupDescription5014;
                    errorPopupConfig.actionButton1.buttonTextKey = AppStringKey.TransactionConstant_TopUp;
                    errorPopupConfig.secondaryActionButton.buttonTextKey = AppStringKey.TransactionConstant_CancelLabel;
                    errorPopupConfig.showSecondaryButton = true;
                    // The primary button asks the server to load top-up data again, which returns
                    // through onShowTopupModal.
                    actionButtonClickSideFx = OnShowTopupModal;
                    break;
                case 503333:
                    break;
                default:
                    break;
            }

            // Each button plays the tap sound before its action. The close button gets only the
            // sound.
            errorPopupConfig.actionButton1.onClickAction = CombineActions(() => PlayButtonTapSound(), actionButtonClickSideFx);
            // The secondary action is wired only when the config shows that button. Only case 5014
            // sets the flag here, and other codes keep their stored value.
            if (errorPopupConfig.showSecondaryButton)
                errorPopupConfig.secondaryActionButton.onClickAction = CombineActions(() => PlayButtonTapSound(), secondaryButtonClickSideFx);

            errorPopupConfig.onCloseButtonClick = CombineActions(() => PlayButtonTapSound());

            EmptyStatePopup.ShowEmptyStatePopup(errorPopupConfig, EmptyStatePopup.errorPopUpData.GetEmptyStateLottie(errorCode));
        }
    }
    private void OnShowTopupModal()
    {
        _PROJECT_NEW.Scripts.TableEventHandlers.TopUpLoadHandler.TopUpLoadRequest(true);
    }
    /// <summary>
    /// Returns one action that runs the given ones in order, skipping null entries.
    /// </summary>
    private Action CombineActions(params Action[] actions)
    {
        return () =>
        {
            foreach (var action in actions)
            {
                action?.Invoke();
            }
        };
    }

    /// <summary>
    /// Shows balance and error only; in the buy-in flow it also frees the seat locally.
    /// GetPlayerBySeatNo is called with _seatId minus one.
    /// </summary>
    void Error5008_ShowInsufficientBalance()
    {
        DisableAllComponents();
        SetTitleText();
        Header.SetActive(true);
        BalanceComponent.SetActive(true);
        balanceAmountText.SetText(_balance);

        ErrorText.SetActive(true);
        SyteNia.LanguageModule.ClearFromLanguageMap(errorText);
        SyteNia.LanguageModule.Translate(errorText, AppStringKey.GameEngine_GameReserveSeat5008, FontStyleKey.NONE);
        // The accept button becomes Cancel and runs OnCancelClicked, so it also goes through
        // OnCloseClicked.
        ToggleAcceptAndCancelButtons(true);
        acceptButton.RemoveAllListeners();
        acceptButton.AddListener(OnCancelClicked);
        SyteNia.LanguageModule.ClearFromLanguageMap(acceptButtonText);
        SyteNia.LanguageModule.Translate(acceptButtonText, AppStringKey.TransactionConstant_CancelLabel);
        RegisterAddCashEvents();
        if (activeType == ModalType.BuyIn)
            Players?.GetPlayerBySeatNo(_seatId - 1)?.SetPlayerState(_PROJECT_NEW.Components.Player_Component.PlayerComponent.PlayerState.Empty);
    }
    /// <summary>
    /// Replaces the panel with an error line and a Cancel button that plays the tap sound and then
    /// hides. The error text uses the EmptyHolder key.
    /// </summary>
    void Error103_ShowTableLimitExceeded()
    {
        DisableAllComponents();
        ErrorText.SetActive(true);
        ToggleAcceptAndCancelButtons(true);
        SyteNia.LanguageModule.ClearFromLanguageMap(acceptButtonText);
        SyteNia.LanguageModule.Translate(acceptButtonText, AppStringKey.TransactionConstant_CancelLabel);
        acceptButton.RemoveAllListeners();
        acceptButton.AddListener(PlayButtonTapSound);
        acceptButton.AddListener(Hide);
        SyteNia.LanguageModule.ClearFromLanguageMap(errorText);
        SyteNia.LanguageModule.Translate(errorText, AppStringKey.EmptyHolder, FontStyleKey.NONE);
    }

    /// <summary>
    /// Same screen as the table-limit error, with the seat-reserved message.
    /// </summary>
    void Error102_ShowSeatReserved()
    {
        DisableAllComponents();
        ErrorText.SetActive(true);
        ToggleAcceptAndCancelButtons(true);
        SyteNia.LanguageModule.ClearFromLanguageMap(acceptButtonText);
        SyteNia.LanguageModule.Translate(acceptButtonText, AppStringKey.TransactionConstant_CancelLabel);
        acceptButton.RemoveAllListeners();
        acceptButton.AddListener(PlayButtonTapSound);
        acceptButton.AddListener(Hide);
        SyteNia.LanguageModule.ClearFromLanguageMap(errorText);
        SyteNia.LanguageModule.Translate(errorText, AppStringKey.GameEngine_GameSeatReserved102, FontStyleKey.NONE);
    }

    /// <summary>
    /// Same screen again, with the something-went-wrong message.
    /// </summary>
    void Error500_ShowSomethingWentWrong()
    {
        DisableAllComponents();
        ErrorText.SetActive(true);
        ToggleAcceptAndCancelButtons(true);
        SyteNia.LanguageModule.ClearFromLanguageMap(acceptButtonText);
        SyteNia.LanguageModule.Translate(acceptButtonText, AppStringKey.TransactionConstant_CancelLabel);
        acceptButton.RemoveAllListeners();
        acceptButton.AddListener(PlayButtonTapSound);
        acceptButton.AddListener(Hide);
        SyteNia.LanguageModule.ClearFromLanguageMap(errorText);
        SyteNia.LanguageModule.Translate(errorText, AppStringKey.GameEngine_GameSomethingWentWrong500, FontStyleKey.NONE);
    }

    /// <summary>
    /// Compares the server message to one exact English sentence. When it matches, accept
    /// re-requests the top-up load with the override flag set to true. Otherwise accept only hides.
    /// The message is shown as raw text, with no translation key.
    /// </summary>
    void Topup_Error(string message)
    {
        var overRideTopUp = message == "Your previous request will be cancelled. Do you want to continue?";
        DisableAllComponents();
        ErrorText.SetActive(true);
        ToggleAcceptAndCancelButtons(true);
        acceptButton.RemoveAllListeners();
        acceptButton.AddListener(PlayButtonTapSound);
        acceptButton.AddListener(() =>
        {
            if (overRideTopUp)
            {
                _PROJECT_NEW.Scripts.TableEventHandlers.TopUpLoadHandler.TopUpLoadRequest(overRideTopUp);
            }
            else
            {
                Hide();
            }
        });

        SyteNia.LanguageModule.ClearFromLanguageMap(acceptButtonText);
        SyteNia.LanguageModule.Translate(acceptButtonText, AppStringKey.TransactionConstant_CancelLabel);
        SyteNia.LanguageModule.ClearFromLanguageMap(errorText);
        errorText.SetText(message);
    }

    /// <summary>
    /// Only state is used: it shows or hides the container that holds both buttons.
    /// </summary>
    private void ToggleAcceptAndCancelButtons(bool state = true, bool showAccept = true, bool showCancel = false)
    {
        AcceptAndCancel.SetActive(state);
    }

    private void RoundingAllCorner()
    {
    }

    void BottomRoundingCorner()
    {
    }

    /// <summary>
    /// The common reset that every Setup and error screen starts from. It hides every section and
    /// clears the preferences listeners so later AddListener calls do not stack. The password input
    /// is hidden too, so only the buy-in flow shows it again.
    /// </summary>
    private void DisableAllComponents()
    {
        Header.SetActive(false);
        timer.Hide();
        AutoTopupSlider.SetActive(false);
        BalanceComponent.SetActive(false);
        AddAmountInputField.SetActive(false);
        MinMaxSlider.SetActive(false);
        RangeSlider.SetActive(false);
        Buttons.SetActive(false);
        ErrorText.SetActive(false);
        BuyInPreferences.SetActive(false);
        BuyInPreferences.GetComponent<Button>().onClick.RemoveAllListeners();
        ToggleAcceptAndCancelButtons(false, false, false);
        closeButton.gameObject.SetActive(false);
        passwordProtectedTableInputHandler?.SetVisible(false);
    }

    /// <summary>
    /// Any seat event closes the panel, whatever the flag says.
    /// </summary>
    private void OnUserSeated(bool isUserSeated)
    {
        Hide();
    }
    /// <summary>
    /// Toggles both the container and the canvas, and reports the open state to RaiseScrollGuard.
    /// </summary>
    private void SetActiveModal(bool active)
    {
        buyModalUIObjectContainer.SetActive(active);
        if (canvas != null) canvas.enabled = active;
        if (active)
            InputUtil.RaiseScrollGuard.UpdatePanelState(true);
        else
            InputUtil.RaiseScrollGuard.UpdatePanelState(false);
    }
}
