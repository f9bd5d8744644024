/*
 * Drives the seated player's action controls at a poker table: waitlist and find-a-seat,
 * pre-action toggles, the live fold/check/call/raise panel with its bet slider, typed amount and
 * preset bet buttons, all-in-or-fold variants, straddle and rabbit buttons, join-now and
 * play-next-game panels, and a small toast. Awake and OnDestroy handle static table-settings and
 * seat events, while OnEnable and OnDisable wire the button listeners. Server turn data enters
 * through ShowPlayerActionPanel and ShowAdvanceActionPanel; taps leave through static handlers
 * such as UserActionHandler, after which HidePlayerActionPanel resets the panel.
 */
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NorneVel.TableEvents.Enums;
using NorneVel.TableEvents.Model;
using SyteNia;
using Sirenix.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VGExtension;
using _PROJECT_NEW.Components.EVCashout;
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Overlays;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Scripts.Composition;
using static _PROJECT_NEW.Scripts.Composition.Scoped;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.State;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using _PROJECT_NEW.Scripts.UnityUtils;

/// <summary>
/// Every serialized reference is assigned in the inspector. The slider, the raise input field and
/// the raise button text are kept in step through _isSliderChangedByScript, so code-driven slider
/// moves stay silent while user drags play a sound.
/// </summary>
public class PlayerButtonsController : MonoBehaviour
{
    // Constants
    const int decimalPlacesForBB = 1;
    /// <summary>
    /// Two decimal places when stacks are shown as cash amounts.
    /// </summary>
    const int decimalPlacesForCash = 2;
    /// <summary>
    /// Multiplies the blind chosen in GetStepSize. At 1 the slider step equals exactly one small or
    /// big blind.
    /// </summary>
    public const float raiseStepMultiplier = 1;
    const float findSeatLoaderEaseSpeed = 0.5f;
    /// <summary>
    /// Passed as bbDisplayScale to TaxonomyNoPrefix for most amounts on this panel. OnFocusLost
    /// passes "DEFAULT" instead when it rewrites a valid typed value.
    /// </summary>
    const string bbDisplayValue = "25%";
    /// <summary>
    /// Anchored Y that the toast tweens to when shown. Hiding snaps it back to -60, so each new
    /// show slides up from the same start.
    /// </summary>
    const float playerActionAreaToastYPos = 28f;

    [Header("Player Action Area Toast")]
    [SerializeField] RectTransform playerActionAreaToastRect;
    [SerializeField] TextMeshProUGUI playerActionAreaToastText;


    [Header("JoinWaitList")]
    [SerializeField] Transform joinWaitListPanel;
    [SerializeField] Toggle joinWaitListBtn;
    [SerializeField] ButtonSpriteStateUI joinWaitListButtonSpriteState;
    [SerializeField] Button findMeASeatBtn;
    [SerializeField] TextMeshProUGUI waitMessage;
    [SerializeField] GameObject findMeSeatTextObject;
    [SerializeField] LoaderManager findMeSeatLoader;

    [Header("AdvanceActions")]
    [SerializeField] Transform advanceActionPanel;
    [SerializeField] Toggle advanceActionCallAnyBtn;
    [SerializeField] Toggle advanceActionCheckBtn;
    [SerializeField] Toggle advanceActionCfBtn;
    [SerializeField] Toggle advanceActionCallXBtn;
    [SerializeField] TextMeshProUGUI callXValue;

    [Header("PlayerActions")]
    [SerializeField] Transform playerActionPanel;
    [SerializeField] Button raiseBtn;
    [SerializeField] Button checkBtn;
    [SerializeField] Button callBtn;
    [SerializeField] Button foldBtn;

    [SerializeField] Button[] multiplierButtons;
    /// <summary>
    /// Inspector defaults. Awake copies this array reference into currentMultipliers.
    /// SetRaiseMultiplierOptions later swaps in computed absolute bet amounts, one per button at
    /// the same index.
    /// </summary>
    [SerializeField] float[] multipliers = new float[] { 2, 2.5f, 3, 4 };

    [SerializeField] Transform raisePanel;
    [SerializeField] Transform sliderAndMultipliersPanel;
    [SerializeField] TMP_InputField raiseValue;
    [SerializeField] TextMeshProUGUI raiseButtonText;
    [SerializeField] TextMeshProUGUI raiseButtonValue;
    [SerializeField] TextMeshProUGUI callButtonValue;
    [SerializeField] StepOnlySlider raiseSlider;
    [SerializeField] Button raisePlusBtn;
    [SerializeField] Button raiseMinusBtn;

    [Header("Rabbit and Straddle Panel")]
    [SerializeField] Transform rabbitStraddlePanel;
    [SerializeField] Button straddleBtn;
    [SerializeField] Button rabbitBtn;

    [Header("JoinNow")]
    [SerializeField] Transform joinNowPanel;
    [SerializeField] Button joinNowBtn;

    [Header("PlayNextGame")]
    [SerializeField] Transform playNextGamePanel;
    [SerializeField] Toggle playNextGameBtn;
    [SerializeField] ButtonSpriteStateUI playNextGameButtonSpriteState;
    [SerializeField] TextMeshProUGUI waitingForBlindMsg;

    /// <summary>
    /// Filled in Awake by SetupMultiplierTexts with one label per multiplierButtons entry at the
    /// same index. Its length also sizes the preset amount array built in ShowPlayerActionPanel.
    /// </summary>
    TextMeshProUGUI[] multiplierTexts;

    [Header("AllInFold")]
    [SerializeField] Transform AOFPanel;
    [SerializeField] Button aofAllInBtn;
    [SerializeField] Button aofFoldBtn;
    [SerializeField] Transform advanceActionAOFPanel;
    [SerializeField] Toggle advanceActionAOFFoldBtn;
    [SerializeField] Toggle advanceActionAOFAllInBtn;

    [SerializeField] PlayersComponent playersComponent;
    public InteractiveRITUI InteractiveUI;
    public EVCashoutComponent EVCashoutComponent;

    [SerializeField] List<ToggleImageSpriteHandler> toggleBGSpriteHandlers;

    float _callValue = 0;
    /// <summary>
    /// Values the preset buttons write into the slider. OnMultiplierBtnClick reads them by button
    /// index.
    /// </summary>
    float[] currentMultipliers;
    SoundComponent _soundComponent;
    /// <summary>
    /// Read when the waitlist toggle is selected. It starts from the table settings in Start (false
    /// if none are loaded) and is replaced by each OnBuyInPreferenceUpdate event.
    /// </summary>
    bool isdefaultBuyinAllowed;

    /// <summary>
    /// Last amount shown on the Call X toggle. It is kept so ConvertStacks can reformat it when the
    /// stack display changes.
    /// </summary>
    double _advanceCallAmount;
    /// <summary>
    /// Last amount shown on the call button, kept for the same re-render in ConvertStacks.
    /// </summary>
    double _callButtonValue;

    /// <summary>
    /// One cached wait object is reused by every debounce run: the one second the find-a-seat
    /// button stays disabled.
    /// </summary>
    private WaitForSeconds debounceTimeForFindMeSeat = new WaitForSeconds(1f);
    /// <summary>
    /// Non-null while a debounce run is active. OnFindMeASeatBtnClick ignores clicks until
    /// DebounceFindMeSeat clears it.
    /// </summary>
    Coroutine findMeSeatDebounceCoroutine = null;
    private Vector3 findSeatLoaderRot = new Vector3(0, 0, -360);
    /// <summary>
    /// How long the straddle button stays up after ToggleStraddlePanel(true) before
    /// WaitToHideStraddle hides it.
    /// </summary>
    private readonly WaitForSeconds _durationToShowStraddleButton = new (2.7f);

    /// <summary>
    /// Set to true just before code assigns the slider value. OnRaiseSliderValueChange reads it to
    /// skip the drag sound, then resets it to false.
    /// </summary>
    private bool _isSliderChangedByScript = false;

    [SerializeField] private Sprite foldButtonSprite;
    [SerializeField] private Sprite checkButtonSprite;

    public const int MaxWaitlistsReachedErrorCode = 6038; // Max waitlists reached error code

    /// <summary>
    /// The static events are subscribed in Awake rather than OnEnable, so settings and seat updates
    /// still arrive while the panel is disabled. OnDestroy removes them because static events would
    /// otherwise keep pointing at a destroyed component.
    /// </summary>
    void Awake()
    {
        TableSettingsComponent.OnBettingOptionsUpdate += OnBettingOptionsUpdate;
        TableSettingsComponent.OnBuyInPreferenceUpdate += SetBuyInPreference;
        TableSettingsComponent.OnTourneyBettingOptionsUpdate += OnTourneyBettingOptionsUpdate;
        _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI.SeatInfo.onUserSeated += HideWaitListPanel;
        _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI.SeatInfo.OnJoinWaitCallback += OnJoinWait;
        currentMultipliers = multipliers;
        // Must run before any turn arrives, because ShowPlayerActionPanel and
        // SetRaiseMultiplierOptions index into multiplierTexts.
        SetupMultiplierTexts();
    }

    private void OnDestroy()
    {
        TableSettingsComponent.OnBettingOptionsUpdate -= OnBettingOptionsUpdate;
        TableSettingsComponent.OnBuyInPreferenceUpdate -= SetBuyInPreference;
        TableSettingsComponent.OnTourneyBettingOptionsUpdate -= OnTourneyBettingOptionsUpdate;
        _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI.SeatInfo.OnJoinWaitCallback -= OnJoinWait;
        _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI.SeatInfo.onUserSeated -= HideWaitListPanel;
    }

    void Start()
    {
        // Cached once here and used by the fold, check, call, raise and all-in buttons. Other
        // paths look SoundComponent up again through Scoped.Get on each call.
        _soundComponent = Scoped.Get<SoundComponent>();
        isdefaultBuyinAllowed = TableSettingsComponent.CurrentTableSettings != null &&
                                TableSettingsComponent.CurrentTableSettings.buyIn.isdefaultBuyinAllowed;
    }

    private void SetBuyInPreference(TableSettingsComponent.BuyInPreferenceData buyInPreferenceData)
    {
        isdefaultBuyinAllowed = buyInPreferenceData.isdefaultBuyinAllowed;
    }

    /// <summary>
    /// Cash-table path. A tournament table returns early and takes its step from
    /// OnTourneyBettingOptionsUpdate instead. Both paths only recompute the slider step.
    /// </summary>
    private void OnBettingOptionsUpdate(TableSettingsComponent.BettingOptionsData bettingOptionsData)
    {
        if (bettingOptionsData == null || TableDataManager.LobbyId == LobbyId.Tournament)
        {
            return;
        }

        raiseSlider.SetStepSize(GetStepSize());
    }

    /// <summary>
    /// Mirror of OnBettingOptionsUpdate that acts only when the lobby is a tournament.
    /// </summary>
    private void OnTourneyBettingOptionsUpdate(TableSettingsComponent.TournamentBettingOptions bettingOptionsData)
    {
        if (bettingOptionsData == null || TableDataManager.LobbyId != LobbyId.Tournament)
        {
            return;
        }

        raiseSlider.SetStepSize(GetStepSize());
    }

    /// <summary>
    /// Chooses the slider step. Small blind if the table is not short deck and the settings ask for
    /// small-blind bet sizing; big blind otherwise. With blinds 0.5/1 and the small-blind setting
    /// on, the step is 0.5; a short-deck table gets 1.
    /// </summary>
    private float GetStepSize()
    {
        return ((!TableDataManager.IsShortDeck() && TableSettingsComponent.CurrentTableSettings.IsSmallBlindBetSize())
            ? TableDataManager.GameSmallBlind
            : TableDataManager.GameBigBlind) * raiseStepMultiplier;
    }

    /// <summary>
    /// Actions to perform after till request is made
    /// </summary>
    IEnumerator DebounceFindMeSeat()
    {
        // Locks the button and swaps its label for the loader for the debounce period.
        findMeASeatBtn.interactable = false;
        findMeSeatTextObject.SetActive(false);
        findMeSeatLoader.IsShowLoader(true);

        yield return debounceTimeForFindMeSeat;

        // Cleared before the button is re-enabled, so the next click can start a new run.
        findMeSeatDebounceCoroutine = null;
        findMeASeatBtn.interactable = true;
        findMeSeatTextObject.SetActive(true);
        findMeSeatLoader.IsShowLoader(false);
    }

    /// <summary>
    /// Listeners exist only while the component is enabled. The submit handler and the multiplier
    /// handlers are lambdas with no stored reference, so OnDisable removes them with
    /// RemoveAllListeners.
    /// </summary>
    private void OnEnable()
    {
        joinWaitListBtn.onValueChanged.AddListener(OnJoinWaitListBtnClick);
        findMeASeatBtn.onClick.AddListener(OnFindMeASeatBtnClick);
        advanceActionCallAnyBtn.onValueChanged.AddListener(AdvanceAction_OnCallAnyClicked);
        advanceActionCheckBtn.onValueChanged.AddListener(AdvanceAction_OnCheckClicked);
        advanceActionCfBtn.onValueChanged.AddListener(AdvanceAction_OnCFClicked);
        advanceActionCallXBtn.onValueChanged.AddListener(AdvanceAction_OnCallXClicked);
        advanceActionAOFFoldBtn.onValueChanged.AddListener(AdvanceActionAOF_OnFoldClicked);
        advanceActionAOFAllInBtn.onValueChanged.AddListener(AdvanceActionAOF_OnAllInClicked);
        raiseBtn.onClick.AddListener(OnRaiseBtnClick);
        checkBtn.onClick.AddListener(OnCheckBtnClick);
        callBtn.onClick.AddListener(OnCallBtnClick);
        foldBtn.onClick.AddListener(OnFoldBtnClick);
        raiseValue.onValueChanged.AddListener(OnRaiseValueChanged);
        raiseValue.onDeselect.AddListener(OnFocusLost);
        raiseValue.onSubmit.AddListener(a => { OnRaiseValueSubmit(); });

        for (int i = 0; i < multiplierButtons.Length; i++)
        {
            // Copies the loop variable so each closure keeps its own index. Capturing i directly
            // would leave every button seeing multiplierButtons.Length once the loop ends.
            int index = i;
            multiplierButtons[i].onClick.AddListener(() => OnMultiplierBtnClick(index));
        }
        raiseSlider.onValueChanged.AddListener(OnRaiseSliderValueChanged);
        raisePlusBtn.onClick.AddListener(OnRaisePlusBtnClick);
        raiseMinusBtn.onClick.AddListener(OnRaiseMinusBtnClick);
        straddleBtn.onClick.AddListener(OnStraddleBtnClick);
        joinNowBtn.onClick.AddListener(OnJoinNowBtnClick);
        playNextGameBtn.onValueChanged.AddListener(OnPlayNextGameBtnClick);
        rabbitBtn.onClick.AddListener(OnRabbitButtonClicked);
        aofAllInBtn.onClick.AddListener(OnAofAllInBtnClick);
        aofFoldBtn.onClick.AddListener(OnAofFoldBtnClick);

        // Re-renders displayed amounts whenever the app-wide stack display changes.
        AppLevelEvents.OnStackChange +=ConvertStacks;
    }

    private void OnDisable()
    {
        AppLevelEvents.OnStackChange -=ConvertStacks;
        joinWaitListBtn.onValueChanged.RemoveListener(OnJoinWaitListBtnClick);
        findMeASeatBtn.onClick.RemoveListener(OnFindMeASeatBtnClick);
        advanceActionCallAnyBtn.onValueChanged.RemoveListener(AdvanceAction_OnCallAnyClicked);
        advanceActionCheckBtn.onValueChanged.RemoveListener(AdvanceAction_OnCheckClicked);
        advanceActionCfBtn.onValueChanged.RemoveListener(AdvanceAction_OnCFClicked);
        advanceActionCallXBtn.onValueChanged.RemoveListener(AdvanceAction_OnCallXClicked);
        advanceActionAOFFoldBtn.onValueChanged.RemoveListener(AdvanceActionAOF_OnFoldClicked);
        advanceActionAOFAllInBtn.onValueChanged.RemoveListener(AdvanceActionAOF_OnAllInClicked);
        raiseBtn.onClick.RemoveListener(OnRaiseBtnClick);
        checkBtn.onClick.RemoveListener(OnCheckBtnClick);
        callBtn.onClick.RemoveListener(OnCallBtnClick);
        foldBtn.onClick.RemoveListener(OnFoldBtnClick);
        raiseValue.onValueChanged.RemoveListener(OnRaiseValueChanged);
        // The submit listener is an anonymous lambda, so it can only be removed by clearing all
        // listeners.
        raiseValue.onSubmit.RemoveAllListeners();
        raiseValue.onDeselect.RemoveListener(OnFocusLost);
        for (var i = 0; i < multiplierButtons.Length; i++)
        {
            multiplierButtons[i].onClick.RemoveAllListeners();
        }
        raiseSlider.onValueChanged.RemoveListener(OnRaiseSliderValueChanged);
        raisePlusBtn.onClick.RemoveListener(OnRaisePlusBtnClick);
        raiseMinusBtn.onClick.RemoveListener(OnRaiseMinusBtnClick);
        straddleBtn.onClick.RemoveListener(OnStraddleBtnClick);
        joinNowBtn.onClick.RemoveListener(OnJoinNowBtnClick);
        playNextGameBtn.onValueChanged.RemoveListener(OnPlayNextGameBtnClick);
        rabbitBtn.onClick.RemoveListener(OnRabbitButtonClicked);
        aofAllInBtn.onClick.RemoveListener(OnAofAllInBtnClick);
        aofFoldBtn.onClick.RemoveListener(OnAofFoldBtnClick);
    }

    void OnRaiseValueChanged(string a)
    {
        OnRaiseValueChange();
    }

    void OnRaiseSliderValueChanged(float a)
    {
        OnRaiseSliderValueChange();
    }

    /// <summary>
    /// Refreshes amounts already on screen after a stack display change, reusing the stored call
    /// values and the current slider value.
    /// </summary>
    private void ConvertStacks()
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null. The
        // handler returns instead of touching destroyed UI.
        if (this == null)
        {
            return;
        }

        SetAdvanceActionCallAmount(_advanceCallAmount);
        // The refresh calls OnRaiseSliderValueChange directly. The flag makes that call skip the
        // slider sound; the call itself consumes the flag.
        _isSliderChangedByScript = true;
        OnRaiseSliderValueChange();
        callButtonValue.text = _callButtonValue.TaxonomyNoPrefix(bbDisplayScale: bbDisplayValue);
    }

    #region VISUALS

    /// <summary>
    /// Each multiplier button is expected to carry a TextMeshProUGUI in its children. The label
    /// array lines up index-for-index with the buttons.
    /// </summary>
    void SetupMultiplierTexts()
    {
        multiplierTexts = new TextMeshProUGUI[multiplierButtons.Length];
        for (int i = 0; i < multiplierButtons.Length; i++)
        {
            multiplierTexts[i] = multiplierButtons[i].GetComponentInChildren<TextMeshProUGUI>();
        }
    }

    void UpdateMultipliers(float[] newMultipliers)
    {
        currentMultipliers = newMultipliers;
    }

    private void PlayButtonTapSound()
    {
        Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }

    /// <summary>
    /// Handles the waitlist toggle. During black hours the toggle is turned back off without
    /// notify, so this handler does not re-enter, and the restricted-mode toast is shown.
    /// </summary>
    void OnJoinWaitListBtnClick(bool isSelected)
    {
        if (TableDataManager.IsBlackHours())
        {
            joinWaitListBtn.SetIsOnWithoutNotify(false);
            ShowBlackHourToast();
            return;
        }

        LobbyTrackEventManager.JoinWaitListClicked(new BaseExtendedGAParams());
        HandleJoinWaitListBtnSelect(isSelected);
        PlayButtonTapSound();
        // Selecting with default buy-in disallowed, or on an all-in-or-fold table, does not join.
        // It requests the user balance and reverts both toggle and sprite to unselected. Every
        // other case passes the toggle state to JoinWaitingList.
        if ((!isdefaultBuyinAllowed || TableDataManager.IsAllInFold()) && isSelected)
        {
            UserBalanceHandler.GetUserBalance();
            HandleJoinWaitListBtnSelect(false);
            joinWaitListBtn.SetIsOnWithoutNotify(false);
        }
        else
        {
            WaitingListHandler.JoinWaitingList(isSelected);
        }
    }

    /// <summary>
    /// Raised from the seat UI. It sends the inverse of the toggle's current state, so an
    /// unselected toggle requests a join and a selected one requests a leave.
    /// </summary>
    private void OnJoinWait()
    {
        WaitingListHandler.JoinWaitingList(!joinWaitListBtn.isOn);
    }

    /// <summary>
    /// The toast appears only when every link in the config chain is present and the title is
    /// non-empty. The 4 is passed as the notification duration argument.
    /// </summary>
    private void ShowBlackHourToast()
    {
        var message = TableDataManager.AppStaticConfig?.RestrictedStateConfig?.ToastMsgData?.RestrictedMode?.Title;
        if (!string.IsNullOrEmpty(message))
        {
            Scoped.Get<GenericNotificationComponent>().Show(message, GenericNotificationComponent.NotificationType.Maintenance, 4);
        }
    }

    void HandleJoinWaitListBtnSelect(bool isSelected)
    {
        joinWaitListButtonSpriteState.ToggleSelect(isSelected);
    }

    /// <summary>
    /// Checks run in a fixed order: a running debounce, black hours, the tap sound, then the
    /// responsible-gaming check, where true stops the request. The debounce starts before the
    /// similar-table request is sent.
    /// </summary>
    void OnFindMeASeatBtnClick()
    {
        if (findMeSeatDebounceCoroutine != null)
        {
            return;
        }
        if (TableDataManager.IsBlackHours())
        {
            ShowBlackHourToast();
            return;
        }

        PlayButtonTapSound();

        if (GenericMonoSingleton<ScriptReferenceManager>.Instance.ResponsibleGamingManager.CheckResponsibleGaming(0, true))
        {
            return;
        }

        findMeSeatDebounceCoroutine = StartCoroutine(DebounceFindMeSeat());
        LobbyTrackEventManager.JoinSimilarClicked();
        LobbyTrackEventManager.FindMeASeatClicked();
        JoinSimilarTableHandler.JoinSimilarTable(null);
    }

    /// <summary>
    /// A disabled button gets grey text (0.48 per channel) and stops being interactable; an enabled
    /// one gets white text and becomes interactable. The hidden flag deactivates the whole button.
    /// The font asset is reapplied on each call for the current language.
    /// </summary>
    void UpdateMultiplierText(int index, string value, bool isHidden = false, bool isDisabled = false)
    {
        multiplierTexts[index].SetTMP_FontAssetForLanguage();
        multiplierTexts[index].text = value;
        if (isDisabled)
        {
            multiplierTexts[index].color = new Color(0.48f, 0.48f, 0.48f);
            multiplierButtons[index].interactable = false;
        }
        else
        {
            multiplierTexts[index].color = Color.white;
            multiplierButtons[index].interactable = true;
        }
        multiplierButtons[index].gameObject.SetActive(!isHidden);
    }

    private void ApplyUniformSize()
    {
        StartCoroutine(ApplyUniformSize_Coroutine());
    }

    /// <summary>
    /// Gives all preset labels one font size. Auto-sizing is enabled and meshes rebuilt, one frame
    /// passes, then the smallest resulting size is applied to every label with auto-sizing off.
    /// Sizes 24, 20 and 22 all become 20.
    /// </summary>
    IEnumerator ApplyUniformSize_Coroutine()
    {
        foreach (var text in multiplierTexts)
        {
            if (text)
            {
                text.enableAutoSizing = true;
                //1 frame to let Text calculating it's max size
                text.ForceMeshUpdate();
            }
        }
        //waiting for 1 frame
        yield return null;

        var minimumFontSize = float.MaxValue;
        foreach (var text in multiplierTexts)
        {
            if (text)
            {
                text.ForceMeshUpdate();
                if (text.fontSize < minimumFontSize)
                {
                    minimumFontSize = text.fontSize;
                }
            }
        }

        // If every label reference is missing, no size was read. The labels are left unchanged.
        if (minimumFontSize == float.MaxValue)
        {
            yield break;
        }

        foreach (var text in multiplierTexts)
        {
            if (text)
            {
                text.enableAutoSizing = false;
                text.fontSize = minimumFontSize;
                text.ForceMeshUpdate();
            }
        }
    }

    #endregion

    #region ADVANCE ACTION

    /// <summary>
    /// -1 tells the handler to clear any selected pre-action.
    /// </summary>
    private void AdvanceActionUnSelect()
    {
        UserAdvanceActionHandler.UserAdvanceAction(-1);
    }

    /// <summary>
    /// Every pre-action toggle follows one pattern: play a tap sound, log the enum name, then send
    /// that action's id when checked or -1 when unchecked.
    /// </summary>
    private void AdvanceAction_OnCFClicked(bool isSelected)
    {
        PlayButtonTapSound();
        LobbyTrackEventManager.PreActionButtonClicked(new PreActionButtonClickedGAParams(nameof(AdvanceActionId.CheckAndFold)));
        if (isSelected)
        {
            UserAdvanceActionHandler.UserAdvanceAction((int)AdvanceActionId.CheckAndFold);
        }
        else
        {
            AdvanceActionUnSelect();
        }
    }

    private void AdvanceAction_OnCallXClicked(bool isSelected)
    {
        PlayButtonTapSound();
        LobbyTrackEventManager.PreActionButtonClicked(new PreActionButtonClickedGAParams(nameof(AdvanceActionId.Call)));
        if (isSelected)
        {
            UserAdvanceActionHandler.UserAdvanceAction((int)AdvanceActionId.Call);
        }
        else
        {
            AdvanceActionUnSelect();
        }
    }

    /// <summary>
    /// Stores the amount for ConvertStacks. It clears the label's previous language mapping before
    /// translating again, so the new amount replaces the old one.
    /// </summary>
    private void SetAdvanceActionCallAmount(double amount)
    {
        _advanceCallAmount = amount;
        var displayValue = amount.TaxonomyNoPrefix(bbDisplayScale: bbDisplayValue);
        callXValue.ClearFromLanguageMap();
        callXValue.Translate(AppStringKey.Common_CallWithAmount,FontStyleKey.Regular,false,displayValue);
    }

    private void AdvanceAction_OnCheckClicked(bool isSelected)
    {
        PlayButtonTapSound();
        LobbyTrackEventManager.PreActionButtonClicked(new PreActionButtonClickedGAParams(nameof(AdvanceActionId.Check)));
        if (isSelected)
        {
            UserAdvanceActionHandler.UserAdvanceAction((int)AdvanceActionId.Check);
        }
        else
        {
            AdvanceActionUnSelect();
        }
    }

    private void AdvanceAction_OnCallAnyClicked(bool isSelected)
    {
        PlayButtonTapSound();
        LobbyTrackEventManager.PreActionButtonClicked(new PreActionButtonClickedGAParams(nameof(AdvanceActionId.CallAny)));
        if (isSelected)
        {
            UserAdvanceActionHandler.UserAdvanceAction((int)AdvanceActionId.CallAny);
        }
        else
        {
            AdvanceActionUnSelect();
        }
    }

    /// <summary>
    /// All-in-or-fold variants use the same pattern with the Fold and AllIn ids.
    /// </summary>
    private void AdvanceActionAOF_OnFoldClicked(bool isSelected)
    {
        PlayButtonTapSound();
        LobbyTrackEventManager.PreActionButtonClicked(new PreActionButtonClickedGAParams(nameof(AdvanceActionId.Fold)));
        if (isSelected)
        {
            UserAdvanceActionHandler.UserAdvanceAction((int)AdvanceActionId.Fold);
        }
        else
        {
            AdvanceActionUnSelect();
        }
    }

    private void AdvanceActionAOF_OnAllInClicked(bool isSelected)
    {
        PlayButtonTapSound();
        LobbyTrackEventManager.PreActionButtonClicked(new PreActionButtonClickedGAParams(nameof(AdvanceActionId.AllIn)));
        if (isSelected)
        {
            UserAdvanceActionHandler.UserAdvanceAction((int)AdvanceActionId.AllIn);
        }
        else
        {
            AdvanceActionUnSelect();
        }
    }

    #endregion

    #region HANDLE CALL HAND

    /// <summary>
    /// The slider value is the only amount sent. Typed input reaches it through OnRaiseValueChange
    /// and preset buttons through OnMultiplierBtnClick. The scroll guard counter is reset after
    /// each raise.
    /// </summary>
    void OnRaiseBtnClick()
    {
        _soundComponent.PlayAudioClip(SoundType.PlayerBetSound);
        LobbyTrackEventManager.GameBetRaiseClicked(new GameBetRaiseClickedGAParams(raiseSlider.value));
        UserActionHandler.UserAction(ActionId.Raise, raiseSlider.value);
        UnityLogger.Instance.Log($"[User Action] Raise: {raiseSlider.value}");
        HidePlayerActionPanel();
        InputUtil.RaiseScrollGuard.ResetCounter();
    }

    /// <summary>
    /// Check sends no amount. Tracking reuses the bet/raise event with the current slider value.
    /// </summary>
    void OnCheckBtnClick()
    {
        _soundComponent.PlayAudioClip(SoundType.PlayerCheckSound);
        LobbyTrackEventManager.GameBetRaiseClicked(new GameBetRaiseClickedGAParams(raiseSlider.value));
        UserActionHandler.UserAction(ActionId.Check, null);
        UnityLogger.Instance.Log($"[User Action] Check: {raiseSlider.value}");
        HidePlayerActionPanel();
    }

    /// <summary>
    /// Popup callback for the check option. It skips the sound and tracking because the fold tap
    /// already played one.
    /// </summary>
    private void OnCheckBtnClickByPopUp()
    {
        UserActionHandler.UserAction(ActionId.Check, null);
        UnityLogger.Instance.Log($"[User Action] Check: {raiseSlider.value}");
        HidePlayerActionPanel();
    }

    void OnCallBtnClick()
    {
        _soundComponent.PlayAudioClip(SoundType.PlayerBetSound);
        UserActionHandler.UserAction(ActionId.Call, null);
        UnityLogger.Instance.Log("[User Action] Call");
        HidePlayerActionPanel();
    }

    /// <summary>
    /// When check is possible, folding first asks for confirmation: ConfirmFold runs on confirm and
    /// OnCheckBtnClickByPopUp on the alternate button. Otherwise the fold is sent straight away.
    /// The fold sound plays in both cases.
    /// </summary>
    void OnFoldBtnClick()
    {
        _soundComponent.PlayAudioClip(SoundType.PlayerFoldSound);
        if (checkBtn.isActiveAndEnabled)
        {
            PopupManager.ShowPopUp(PopupManager.GetFoldAlertPopupData(), null, null,
                ConfirmFold, OnCheckBtnClickByPopUp, false, true, true, true, true, false, foldButtonSprite, checkButtonSprite);
        }
        else
        {
            UserActionHandler.UserAction(ActionId.Fold, null);
            UnityLogger.Instance.Log("[User Action] Fold");
            HidePlayerActionPanel();
        }
    }

    void OnAofAllInBtnClick()
    {
        _soundComponent.PlayAudioClip(SoundType.PlayerAllInSound);
        UserActionHandler.UserAction(ActionId.AllIn, null);
        HidePlayerActionPanel();
    }

    void OnAofFoldBtnClick()
    {
        _soundComponent.PlayAudioClip(SoundType.PlayerFoldDealerSound);
        UserActionHandler.UserAction(ActionId.Fold, null);
        HidePlayerActionPanel();
    }

    /// <summary>
    /// Sends the fold, closes the confirmation popup, then hides the action panel.
    /// </summary>
    public void ConfirmFold()
    {
        UserActionHandler.UserAction(ActionId.Fold, null);
        PopupManager.HidePopUp();
        HidePlayerActionPanel();
    }

    public void CancelFold()
    {
        PopupManager.HidePopUp();
    }

    /// <summary>
    /// Moves the slider to the stored preset amount. The slider listener then updates the input and
    /// raise button text; the drag sound plays because the script flag is not set here.
    /// </summary>
    public void OnMultiplierBtnClick(int multiplierIndex)
    {
        var multiplierValue = currentMultipliers[multiplierIndex];
        UnityLogger.Instance.Log($"Bet Value Clicked {multiplierValue}");
        raiseSlider.value = multiplierValue;
    }

    void OnRaisePlusBtnClick()
    {
        raiseSlider.Increase();
    }

    void OnRaiseMinusBtnClick()
    {
        raiseSlider.Decrease();
    }

    /// <summary>
    /// Both wheel handlers ask ShouldScrollUpIncrease. When it returns false, wheel up decreases
    /// and wheel down increases.
    /// </summary>
    public void OnMouseWheelUp()
    {
        var scrollUp = ShouldScrollUpIncrease();
        UnityLogger.Instance.Log(
            $"[PlayerButtonsController] OnMouseWheelUp: shouldScrollUpIncrease={scrollUp} -> {(scrollUp ? "Increase" : "Decrease")}");
        if (scrollUp)
        {
            raiseSlider.Increase();
        }
        else
        {
            raiseSlider.Decrease();
        }
    }

    public void OnMouseWheelDown()
    {
        var scrollUp = ShouldScrollUpIncrease();
        UnityLogger.Instance.Log(
            $"[PlayerButtonsController] OnMouseWheelDown: shouldScrollUpIncrease={scrollUp} -> {(scrollUp ? "Decrease" : "Increase")}");
        if (scrollUp)
        {
            raiseSlider.Decrease();
        }
        else
        {
            raiseSlider.Increase();
        }
    }

    /// <summary>
    /// Returns true (wheel up increases) unless the app-level feature is enabled. Then the table's
    /// game setting decides, and a missing setting counts as true.
    /// </summary>
    private bool ShouldScrollUpIncrease()
    {
        // 앱 레벨 스위치가 꺼져 있으면 기존 방향(위로 스크롤 = Increase) 유지
        if (TableDataManager.AppStaticConfig?.ScrollWheelBetSizeConfig is not { IsFeatureEnabled: true })
        {
            UnityLogger.Instance.Log(
                $"[PlayerButtonsController] ShouldScrollUpIncrease: scrollWheelBetSizeConfig.isFeatureEnabled=false -> normal direction");
            return true;
        }

        var scrollUpIncrease = TableSettingsComponent.CurrentTableSettings?.game?.scrollUpIncrease ?? true;
        UnityLogger.Instance.Log(
            $"[PlayerButtonsController] ShouldScrollUpIncrease: isFeatureEnabled=true, game.scrollUpIncrease={scrollUpIncrease}");
        return scrollUpIncrease;
    }

    /// <summary>
    /// Sends a straddle request with true and false arguments after logging the click.
    /// </summary>
    void OnStraddleBtnClick()
    {
        PlayButtonTapSound();
        LobbyTrackEventManager.StraddleClicked(new StraddleClickedGAParams("true"));
        StraddleHandler.Straddle(true, false);
    }

    /// <summary>
    /// A zero or negative seat balance opens the rebuy flow. Otherwise sit-out options are cleared,
    /// auto sit-out is turned off and the join-now panel is hidden.
    /// </summary>
    void OnJoinNowBtnClick()
    {
        PlayButtonTapSound();

        if (GameState.GetCurrentPlayerInfoBalance() <= 0)
        {
            ShowRebuyPopUp();
        }
        else
        {
            TableOptionsController.ResetSitOutOptions();
            GameState.IsCurrentPlayerAutoSitOut = false;
            ToggleJoinNowPanel(false);
        }
    }

    /// <summary>
    /// Tournaments never show this popup. On the other branch shown here, accept tops up the seat
    /// and the decline action leaves the seat; each then closes the popup.
    /// </summary>
    public void ShowRebuyPopUp()
    {
        if (TableDataManager.IsTourney)
        {
            return;
        }
        if (Extension.IsElveFen())
        {
            PopupManager.ShowPopUp(PopupManager.GetRebuyPopupDataInCP(),
                () =>
                {
                    TopUpLoadHandler.TopUpLoadRequest();
                    PopupManager.HidePopUp();
                },
                null,
                () =>
                {
                    LeaveSeatHandler.LeaveSeat();
                    PopupManager.HidePopUp();
                }
            );
            return;
        }

        // Rebuy tops up the seat. Add cash is offered only when the cashier enables it: practice
        // games claim chips, others redirect to add cash, and both show join-now again. The third
        // action leaves the seat.
        var popupData = PopupManager.GetRebuyPopupData();
        var rebuyRequestHandler = new Action(() =>
        {
            TopUpLoadHandler.TopUpLoadRequest();
            PopupManager.HidePopUp();
        });

        var addCashRequestHandler = TableDataManager.GetCashierConfig().isAddCashEnabled
            ? TableDataManager.IsPracticeGame()
                ? (Action)(() =>
                {
                    LobbyApiRequestManager.ClaimPracticeChips();
                    ToggleJoinNowPanel(true);
                    PopupManager.HidePopUp();
                })
                : () =>
                {
                    LobbyRedirectionManager.RedirectOnAddCash();
                    ToggleJoinNowPanel(true);
                    PopupManager.HidePopUp();
                }
            : null;
        var upGradeTable = new Action(() =>
        {
            LeaveSeatHandler.LeaveSeat();
            PopupManager.HidePopUp();
        });
        // The final argument is true on real-money tables. In practice games it is true only until
        // practice chips have been claimed.
        PopupManager.ShowPopUp(popupData, rebuyRequestHandler, addCashRequestHandler, upGradeTable,
            null, false, true, TableDataManager.IsPracticeGame() ? !TableDataManager.isPracticeChipsClaimed : true);
    }

    /// <summary>
    /// Sends the auto post big blind choice. The "waiting for blind" message is visible only while
    /// the toggle is off.
    /// </summary>
    void OnPlayNextGameBtnClick(bool isSelected)
    {
        PlayButtonTapSound();
        LobbyTrackEventManager.PlayNextGame(new PlayNextGameGAParam(isSelected));
        HandlePlayNextGameBtnSelect(isSelected);
        AutoPostBBHandler.AutoPostBb(isSelected);
    }

    void HandlePlayNextGameBtnSelect(bool isSelected)
    {
        playNextGameButtonSpriteState.ToggleSelect(isSelected);
        waitingForBlindMsg.gameObject.SetActive(!isSelected);
    }

    void OnRabbitButtonClicked()
    {
        PlayButtonTapSound();
        LobbyTrackEventManager.RabbitClicked();
        RabbitRunCardsHandler.RabbitRunRequest();
    }

    #endregion

    #region SLIDER VALUE UPDATE

    /// <summary>
    /// When the value already equals the slider's, only the input text is refreshed, cut at the
    /// first '&lt;' so text after it is dropped. Otherwise the script flag is set and the slider is
    /// moved, and its listener redraws the text.
    /// </summary>
    public void UpdateSliderValue(float newValue)
    {
        if (newValue == raiseSlider.value)
        {
            raiseValue.SetTextWithoutNotify(
                raiseSlider.value.TaxonomyNoPrefix(bbDisplayScale: bbDisplayValue).Split('<')[0]);
        }
        else
        {
            _isSliderChangedByScript = true;
            raiseSlider.value = newValue;
        }
    }

    /// <summary>
    /// Re-validates the input when it loses focus; "All-In" text is left as is. A value in big
    /// blinds becomes chips: 2.5 typed with a big blind of 2 gives 5. Unparsable text parses as 0.
    /// </summary>
    public void OnFocusLost(string value)
    {
        if(value == "All-In")
            return;

        float.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture,out var betValue);
        if(TableDataManager.IsShowStackInBB())
            betValue *= TableDataManager.GameBigBlind;

        // A valid amount is rewritten from the slider value, or shown as All-In at max. Below the
        // minimum with the slider already at min, the text is reset to min. Otherwise the slider
        // moves to min and its listener redraws the text.
        if (betValue >= raiseSlider.minValue)
        {
            var displayValue = IsMaxValue()
                ? "All-In"
                : raiseSlider.value.TaxonomyNoPrefix(bbDisplayScale: "DEFAULT");
            raiseValue.SetTextWithoutNotify(displayValue.Split('<')[0]);
        }
        else if (raiseSlider.value == raiseSlider.minValue)
        {
            raiseValue.SetTextWithoutNotify(
                raiseSlider.minValue.TaxonomyNoPrefix(bbDisplayScale: bbDisplayValue)
                    .Split('<')[0]);
        }
        else
        {
            _isSliderChangedByScript = true;
            raiseSlider.value = raiseSlider.minValue;
        }
    }

    /// <summary>
    /// Central refresher after any slider change. It plays the drag sound only for user moves, then
    /// updates the input field and the raise button.
    /// </summary>
    void OnRaiseSliderValueChange()
    {
        if (!_isSliderChangedByScript)
        {
            Scoped.Get<SoundComponent>().PlayAudioIfNotPlaying(SoundType.BetRaiseSlider);
        }
        else
        {
            _isSliderChangedByScript = false;
        }

        bool isMaxValue = IsMaxValue();

        UnityLogger.Instance.Log($"<Raise> min: {raiseSlider.minValue}, max: {raiseSlider.maxValue}, currentVal: {raiseSlider.value}, isMaxValue: {isMaxValue}");
        var displayValue = isMaxValue ? "All-In" : raiseSlider.value.TaxonomyNoPrefix(bbDisplayScale: bbDisplayValue);
        // Leaves the input alone while the user is typing, so keystrokes are not overwritten
        // mid-entry.
        if (!raiseValue.isFocused)
        {
            raiseValue.SetTextWithoutNotify(displayValue.Split('<')[0]);
        }

        // At max the button switches to All-In. Below max the raise button shows the formatted
        // amount, and the Bet/Raise label stays visible.
        if (isMaxValue)
        {
            SetCTAToAllIn();
        }
        else
        {
            raiseButtonValue.text = displayValue;
        }

        raiseButtonText.gameObject.SetActive(!isMaxValue);
    }

    /// <summary>
    /// Deactivating the field prevents editing the All-In text until the slider moves back below
    /// max.
    /// </summary>
    private void SetCTAToAllIn()
    {
        raiseValue.SetTextWithoutNotify("All-In");
        raiseValue.DeactivateInputField();
        raiseButtonText.gameObject.SetActive(false);
        raiseButtonValue.text = "All-In";
    }

    /// <summary>
    /// Runs on each edit of the input. It trims decimals, parses, converts big blinds to chips,
    /// then clamps into the slider range. With min 2 and max 50, typing 80 sets 50 and typing 1
    /// sets 2.
    /// </summary>
    void OnRaiseValueChange()
    {
        var decimalPlaces = TableDataManager.IsShowStackInBB() ? decimalPlacesForBB : decimalPlacesForCash;
        raiseValue.text = raiseValue.text.ClampDecimalPlaces(decimalPlaces);
        float.TryParse(raiseValue.text, NumberStyles.Any, CultureInfo.InvariantCulture,out var betValue);
        if(TableDataManager.IsShowStackInBB())
            betValue *= TableDataManager.GameBigBlind;

        if (betValue >= raiseSlider.minValue)
        {
            betValue = betValue > raiseSlider.maxValue ? raiseSlider.maxValue : betValue;
            _isSliderChangedByScript = true;
            raiseSlider.value = betValue;
        }
        else if(betValue < raiseSlider.minValue)
        {
            _isSliderChangedByScript = true;
            raiseSlider.value = raiseSlider.minValue;
        }
    }

    /// <summary>
    /// Submitting raises only while the field still has focus.
    /// </summary>
    void OnRaiseValueSubmit()
    {
        if (raiseValue.isFocused)
        {
            OnRaiseBtnClick();
        }
    }

    void SetWaitMessage(string msg)
    {
        waitMessage.text = msg;
    }

    void ToggleRabbitStraddlePanel(bool toggleValue)
    {
        // If we try to deactivate it, check if opposite option is available,
        // If so, then keep it active
        if (!toggleValue)
        {
            if (straddleBtn.gameObject.activeInHierarchy || rabbitBtn.gameObject.activeInHierarchy)
            {
                toggleValue = true;
            }
        }

        rabbitStraddlePanel.gameObject.SetActive(toggleValue);
    }

    /// <summary>
    /// Truncates slider value, stack and slider max to two decimals (not rounding), then reports
    /// all-in when the value reaches both stack and max. 49.999, 49.995 and 49.99 all become 49.99,
    /// so the result is true. No current player gives false.
    /// </summary>
    private bool IsMaxValue()
    {
        PlayerComponent playerComponent = playersComponent.GetCurrentPlayerComponent();
        if(playerComponent == null)
            return false;

        // Truncate to 2 decimal places.
        decimal raiseValue = (decimal)(raiseSlider.value);
        decimal currentPlayerChips = (decimal)playerComponent.UserSeatBalance;
        decimal maxSliderValue = (decimal)raiseSlider.maxValue;
        
        raiseValue = Math.Truncate(raiseValue * 100) / 100;
        currentPlayerChips = Math.Truncate(currentPlayerChips * 100) / 100;
        maxSliderValue = Math.Truncate(maxSliderValue * 100) / 100;

        if ((raiseValue >= currentPlayerChips) && (raiseValue >= maxSliderValue))
        {
            return true;
        }

        return false;
    }

    #endregion


    #region PLAYER AREA TOAST

    /// <summary>
    /// Showing activates the parent, then tweens to the target Y; with animations off the duration
    /// is 0, so it jumps. Hiding kills running tweens first, so a pending slide cannot move the
    /// rect after it is reset to -60.
    /// </summary>
    void TogglePlayerAreaToast(bool toggleValue = true)
    {
        if (toggleValue)
        {
            playerActionAreaToastRect.parent.gameObject.SetActive(true);
            float easeSpeed = Data.Instance.enableAnimations ? AnimConstants.easeInSpeed : 0f;
            playerActionAreaToastRect.DOAnchorPosY(playerActionAreaToastYPos, easeSpeed);
        }
        else
        {
            playerActionAreaToastRect.DOKill();
            playerActionAreaToastRect.parent.gameObject.SetActive(false);
            playerActionAreaToastRect.anchoredPosition = new Vector2(playerActionAreaToastRect.anchoredPosition.x, -60f);
        }
    }

    /// <summary>
    /// Cancels any pending timed hide, so a scheduled call does not fire after a manual hide.
    /// </summary>
    public void HidePlayerAreaToast()
    {
        CancelInvoke(nameof(HidePlayerAreaToast));
        TogglePlayerAreaToast(false);
    }

    /// <summary>
    /// A duration of -1 keeps the toast up until HidePlayerAreaToast is called. Any other value
    /// schedules the hide after that many seconds.
    /// </summary>
    public void ShowPlayerAreaToast(string message, int duration = -1)
    {
        playerActionAreaToastText.text = message;
        TogglePlayerAreaToast();
        if (duration != -1)
        {
            Invoke(nameof(HidePlayerAreaToast), duration);
        }
    }


    #endregion


    #region SHOWN FROM PRESHOWDOWN SCENARIO

    /// <summary>
    /// Hides every pre-action toggle and both pre-action panels, then clears selections and
    /// refreshes their background sprites.
    /// </summary>
    public void HideAdvanceActionPanel()
    {
        advanceActionCfBtn.gameObject.SetActive(false);
        advanceActionCallXBtn.gameObject.SetActive(false);
        advanceActionCheckBtn.gameObject.SetActive(false);
        advanceActionCallAnyBtn.gameObject.SetActive(false);
        advanceActionPanel.gameObject.SetActive(false);
        advanceActionAOFPanel.gameObject.SetActive(false);
        ResetAdvanceActionCheckBtn();
    }

    /// <summary>
    /// Hides play-next-game and join-now first, since pre-actions replace them.
    /// </summary>
    public void ShowAdvanceActionPanel(UserTurnOptions userTurnOptions)
    {
        HidePlayNextGamePanel();
        ToggleJoinNowPanel(false);
        // When all-in fold, it uses different widget options contained in AOF panel
        if (TableDataManager.IsAllInFold() is true)
        {
            advanceActionAOFPanel.gameObject.SetActive(true);
            advanceActionAOFFoldBtn.gameObject.SetActive(userTurnOptions.Seven == null); // Call/Fold not null -> hide
            advanceActionAOFAllInBtn.gameObject.SetActive(userTurnOptions.Six == null); // Always Show not null -> hide
        }
        else
        {
            advanceActionPanel.gameObject.SetActive(true);
            // Show Call/Fold Checkbox
            advanceActionCfBtn.gameObject.SetActive(
                userTurnOptions.Eight == null || userTurnOptions.Seven == null);

            // Show Call X checkbox
            var callValue = userTurnOptions.Four is IConvertible convertible ? Convert.ToDouble(convertible) : 0d;
            if (callValue > 0)
            {
                SetAdvanceActionCallAmount(callValue);
                advanceActionCallXBtn.gameObject.SetActive(true);
                if (advanceActionCheckBtn.gameObject.activeSelf)
                {
                    advanceActionCheckBtn.gameObject.SetActive(false);
                }
            }
            else
            {
                advanceActionCheckBtn.gameObject.SetActive(userTurnOptions.Three == null);
            }

            advanceActionCallAnyBtn.gameObject.SetActive(userTurnOptions.Nine == null);
        }
    }

    /// <summary>
    /// The waitlist panel is hidden only when the current player is playing. The play-next-game
    /// panel is always hidden.
    /// </summary>
    public void HidePreTableHandPartButtons()
    {
        HideWaitListPanel(GameState.IsCurrentPlayerPlaying());
        HidePlayNextGamePanel();
    }

    public void UpdateAdvanceActionSelection(AdvanceActionId advanceActionId)
    {
        // Unselect everything except in case of service resume (current state will be wait for players resume)
        advanceActionCfBtn.SetIsOnWithoutNotify(false);
        advanceActionCallXBtn.SetIsOnWithoutNotify(false);
        advanceActionCheckBtn.SetIsOnWithoutNotify(false);
        advanceActionCallAnyBtn.SetIsOnWithoutNotify(false);
        advanceActionAOFFoldBtn.SetIsOnWithoutNotify(false);
        advanceActionAOFAllInBtn.SetIsOnWithoutNotify(false);

        switch (advanceActionId)
        {
            case AdvanceActionId.CheckAndFold:
                advanceActionCfBtn.SetIsOnWithoutNotify(true);
                break;
            case AdvanceActionId.Call:
                advanceActionCallXBtn.SetIsOnWithoutNotify(true);
                break;
            case AdvanceActionId.Check:
                advanceActionCheckBtn.SetIsOnWithoutNotify(true);
                break;
            case AdvanceActionId.CallAny:
                advanceActionCallAnyBtn.SetIsOnWithoutNotify(true);
                break;
            case AdvanceActionId.Fold:
                advanceActionAOFFoldBtn.SetIsOnWithoutNotify(true);
                break;
            case AdvanceActionId.AllIn:
                advanceActionAOFAllInBtn.SetIsOnWithoutNotify(true);
                break;
        }
        UpdateAdvanceActionBgSprite();
    }

    public void UpdateAdvanceActionBgSprite()
    {
        foreach (var toggle in toggleBGSpriteHandlers)
        {
            toggle.UpdateSprite();
        }
    }

    #endregion


    #region HANDLE OTHER USER ACTIONS

    /// <summary>
    /// Order matters. Selection is cleared, then all-in-or-fold tables get the AOF panel, forced
    /// no-limp gets its own panel, and an already visible panel returns so repeat turn messages do
    /// not reset the slider. Otherwise call, fold, check and raise are configured.
    /// </summary>
    public void ShowPlayerActionPanel(UserTurnBean userTurnBean)
    {
        try
        {
            EventSystem.current.SetSelectedGameObject(null);
            if (TableDataManager.IsAllInFold() is true)
            {
                ShowAOFPanel(userTurnBean);
                if (playNextGamePanel.gameObject.activeSelf)
                {
                    HidePlayNextGamePanel();
                }

                return;
            }

            if (userTurnBean.noLimpForcedAction is true)
            {
                ShowNoLimpPanel(userTurnBean);
                return;
            }

            if (playerActionPanel.gameObject.activeSelf && playerActionPanel.gameObject.activeInHierarchy)
            {
                return;
            }

            // Sized to the label count and filled by SetRaiseMultiplierOptions with one amount per
            // preset button.
            var newMultipliers = new float[multiplierTexts.Length];
            var userTurnOptions = userTurnBean.userTurnOptions;
            // The call button is shown only when Four is a non-empty JArray, using its first
            // element. In this method nothing hides it otherwise; HidePlayerActionPanel turns it
            // off.
            var list = userTurnOptions.Four as JArray;
            if (list != null && list.Count > 0)
            {
                callBtn.gameObject.SetActive(true);
                _callButtonValue = (double)list[0];
                var callAmount = callBtn.transform.Find("value");
                if (callAmount)
                {
                    var valueText = callAmount.GetComponent<TextMeshProUGUI>();
                    if (valueText)
                    {
                        valueText.SetText(_callButtonValue.TaxonomyNoPrefix(bbDisplayScale: bbDisplayValue));
                    }
                }
            }

            foldBtn.gameObject.SetActive(userTurnOptions.Seven == null);
            checkBtn.gameObject.SetActive(userTurnOptions.Three == null);
            if (userTurnOptions.Seven == null)
            {
                ToggleJoinNowPanel(false);
            }

            // Five gives the minimum and an optional maximum; a single element makes both equal.
            // [2, 40] gives a slider from 2 to 40, and [10] fixes it at 10. The slider starts at
            // its minimum.
            if (userTurnOptions.Five != null && userTurnOptions.Five.Count > 0)
            {
                var minAmt = (float)userTurnOptions.Five[0];
                var maxAmt = userTurnOptions.Five.Count == 2 ? (float)userTurnOptions.Five[1] : (float)userTurnOptions.Five[0];
                raiseSlider.Init(minAmt, maxAmt, GetStepSize());
                UpdateSliderValue(raiseSlider.minValue);
                ToggleRaisePanel(true);

                // If the minimum already counts as all-in, the slider and presets are hidden and
                // the button reads All-In.
                var isMaxValue = IsMaxValue();
                sliderAndMultipliersPanel.gameObject.SetActive(!isMaxValue);
                raiseButtonText.ClearFromLanguageMap();
                if (isMaxValue)
                {
                    SetCTAToAllIn();
                }
                else
                {
                    // A true showBetTag gives the Raise label; false or missing gives Bet.
                    if (userTurnBean.showBetTag != null)
                    {
                        raiseButtonText.Translate(userTurnBean.showBetTag.Value ? AppStringKey.Common_RaiseLabel : AppStringKey.Common_BetLabel);
                    }
                    else
                    {
                        raiseButtonText.Translate(AppStringKey.Common_BetLabel);
                    }

                    SetRaiseMultiplierOptions(userTurnBean, newMultipliers, list);
                }
            }
            else
            {
                ToggleRaisePanel(false);
            }

            HidePlayNextGamePanel();
        }
        catch (Exception e)
        {
            GameUtils.SendException(e);
        }
        finally
        {
            // Runs after early returns and caught exceptions too. On tables that are not
            // all-in-or-fold, the action panel becomes visible even if setup failed partway.
            if (TableDataManager.IsAllInFold() is not true)
            {
                playerActionPanel.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Builds the preset bet amounts. Sizes come from tournament or cash settings; the player's
    /// seat balance caps or disables options. Nothing is built when there is no current player
    /// component.
    /// </summary>
    private void SetRaiseMultiplierOptions(UserTurnBean userTurnBean, float[] newMultipliers, JArray list)
    {
        var playerComponent = playersComponent.GetCurrentPlayerComponent();
        if (playerComponent != null)
        {
            var userChipsIncludingCurrentBet = playerComponent.UserSeatBalance;
            var openingBetSize = TableDataManager.IsTourney
                ? TableSettingsComponent.CurrentTableSettings.tournamentBettingOptions?.openingBetSize
                : TableSettingsComponent.CurrentTableSettings.bettingOptions?.openingBetSize;
            var normalBetSize = TableDataManager.IsTourney
                ? TableSettingsComponent.CurrentTableSettings.tournamentBettingOptions?.normalBetSize
                : TableSettingsComponent.CurrentTableSettings.bettingOptions?.normalBetSize;
            const string maxKey = "Max";
            var maxLocalisedText = LanguageModule.GetTranslatedValue(AppStringKey.TransactionComponent_Max, maxKey);
            var allInLocalisedText = LanguageModule.GetTranslatedValue(AppStringKey.Common_AllInLabel, "All-In");
            var potLocalisedText = LanguageModule.GetTranslatedValue(AppStringKey.Common_PotWithoutParamLabel, "Pot");
            var potValue = userTurnBean.totalPot;

            #region Bet Calculation Initialization

            /// <summary>
            /// When this flag is true, we will be using the rounded up/down multiplier value
            /// to calculate the bet value.
            /// </summary>
            bool useServerBetOptions = TableDataManager.AppStaticConfig?.BetPotRaiseConfig?.useServerBetOptionsCash ?? false;
            // On tournaments the tournament flag replaces the cash flag, and missing config counts
            // as false.
            if (TableDataManager.IsTourney)
            {
                useServerBetOptions =
                    TableDataManager.AppStaticConfig?.BetPotRaiseConfig?.useServerBetOptionsTournament == true;
            }

            /// <summary>
            /// When this flag is true, we will be using the direct bet values.
            /// </summary>
            var useDirectBetValue = useServerBetOptions
                                    && userTurnBean.showOpeningBetSizeOptions != null
                                    && userTurnBean.potRaiseValue > 0;

            /// <summary>
            /// When this flag is true, we will be using the normal multiplier bet value.
            /// </summary>
            var useServerBetOptionsV2 = TableDataManager.AppStaticConfig?.BetPotRaiseConfig?.useServerBetOptionsCashV2 ?? false;
            if (TableDataManager.IsTourney)
            {
                useServerBetOptionsV2 =
                    TableDataManager.AppStaticConfig?.BetPotRaiseConfig?.useServerBetOptionsTournamentV2 == true;
            }

            // V2 needs its flag plus a positive pot and server call and value amounts. Any missing
            // field falls back to the older calculation.
            var useServerBetDataV2 = useServerBetOptionsV2
                && userTurnBean.showOpeningBetSizeOptions != null
                && userTurnBean.potAmount > 0
                && userTurnBean.callAmount != null
                && userTurnBean.valueAmount != null;

            bool isOpeningBetSizeOptionUsed;
            const bool postflopBigBlind = false;

            // With usable server data, the server's opening flag picks the option set, and
            // non-opening turns use potRaiseValue as the pot when present. Without it, opening
            // sizes apply whenever a call amount is listed or the street is preflop.
            if (useDirectBetValue || useServerBetDataV2)
            {
                if (userTurnBean.showOpeningBetSizeOptions.Value)
                {
                    // Opening bet size -> show opening bet size options
                    isOpeningBetSizeOptionUsed = true;
                }
                else
                {
                    // Post-flop big blind -> show normal bet size options using 'potRaiseValue'
                    isOpeningBetSizeOptionUsed = postflopBigBlind;
                    potValue = userTurnBean.potRaiseValue ?? potValue;
                }
            }
            else
            {
                isOpeningBetSizeOptionUsed = list is { Count: > 0 } || GameState.IsPreFlop();
            }
            #endregion

            if (isOpeningBetSizeOptionUsed == true)
            {
                // Each option is parsed after removing "%" and "X"; unparsable text gives 0.
                // "Max", or the last option on PLO, uses slider max. Others multiply roundMaxBet
                // and truncate: "2.5X" with roundMaxBet 4 gives 10.
                openingBetSize?.ForEach((raiseOption, index) =>
                {
                    // if raiseOption.value contains "%" or "X" remove it 
                    _ = decimal.TryParse(raiseOption.value.Replace("%", "").Replace("X", ""), NumberStyles.Any, CultureInfo.InvariantCulture,out decimal raiseOptionValue);
                    var raisePotOption = openingBetSize.Count() == index + 1 && TableDataManager.IsPlo();
                    var defaultMultiplier = raiseOption.value;

                    double raise;
                    if (raisePotOption || raiseOption.value.Equals(maxKey, StringComparison.OrdinalIgnoreCase))
                    {
                        raise = raiseSlider.maxValue;
                        defaultMultiplier = maxLocalisedText;
                    }
                    else
                    {
                        // To continue with previous logic in case this flag is off
                        raise = (double)(raiseOptionValue * userTurnBean.roundMaxBet).Truncate(2);
                    }

                    var raiseRounded = (float)Math.Round(raise, 2);
                    var roundedUserChipsIncludingCurrentBet = (float)Math.Round(userChipsIncludingCurrentBet, 2);
                    var disable = !raisePotOption && (!IsValidRaiseValue(raiseRounded) || raiseRounded > roundedUserChipsIncludingCurrentBet);
                    if (raisePotOption)
                    {
                        // On PLO the last option is relabelled All-In when it reaches the stack,
                        // Pot otherwise.
                        defaultMultiplier = raiseRounded >= roundedUserChipsIncludingCurrentBet ? allInLocalisedText : potLocalisedText;
                    }

                    newMultipliers[index] = raiseRounded;
                    UpdateMultiplierText(index, defaultMultiplier, disable);
                });
            }
            else
            {
                // Normal options are pot percentages. On the older path 50 with a pot of 12 gives
                // 6.
                normalBetSize?.ForEach((betOption, index) =>
                {
                    _ = decimal.TryParse(betOption.value.Replace("%", "").Replace("X", ""), NumberStyles.Any, CultureInfo.InvariantCulture,out decimal raiseOptionValue);
                    var raisePotOption = normalBetSize.Count() == index + 1 && TableDataManager.IsPlo();
                    var defaultMultiplier = betOption.value;

                    double raise;
                    if (raisePotOption || betOption.value.Equals(maxKey, StringComparison.OrdinalIgnoreCase))
                    {
                        raise = raiseSlider.maxValue;
                        defaultMultiplier = maxLocalisedText;
                    }
                    else if (useServerBetDataV2)
                    {
                        // New bet logic based on v2 server data
                        ///
                        /// Term Definition:
                        ///- Raise Amount(Bet Amount) = Value coming from the server
                        /// E.g. 50% for half pot
                        ///- Raise Value = Pot Value + Call Amount + Raise Amount
                        ///
                        /// E.g.
                        /// Pot: 2, To Call: 1, Raise Amount (for 50% pot): 1
                        /// Hence, Raise Size: 2 + 1 + ((2+1)*(1/2)) = 4.5
                        ///
                        raise = (double)Math.Round((raiseOptionValue / 100.0m) * (userTurnBean.potAmount.Value + userTurnBean.callAmount.Value) +
                                                    userTurnBean.valueAmount.Value, 2);
                    }
                    else
                    {
                        // To continue with previous logic in case this flag is off
                        raise = (double)(raiseOptionValue * potValue / 100).Truncate(2);
                    }

                    var raiseRounded = (float)Math.Round(raise, 2);
                    var roundedUserChipsIncludingCurrentBet = (float)Math.Round(userChipsIncludingCurrentBet, 2);
                    // An amount at or above the stack is capped to the stack, and the PLO last
                    // option then reads All-In. It is then also capped at slider max.
                    var disable = raiseRounded >= roundedUserChipsIncludingCurrentBet;
                    if (disable)
                    {
                        raiseRounded = roundedUserChipsIncludingCurrentBet;
                    }

                    if (raiseRounded > raiseSlider.maxValue)
                    {
                        raiseRounded = raiseSlider.maxValue;
                    }

                    newMultipliers[index] = raiseRounded;
                    if (raisePotOption)
                    {
                        defaultMultiplier = disable ? allInLocalisedText : potLocalisedText;
                    }

                    // Disable multiplier if it is less than min bet.
                    disable = raiseRounded < raiseSlider.minValue;

                    UpdateMultiplierText(index, defaultMultiplier, false, disable);
                });
            }
            // From here on, preset clicks use these absolute amounts instead of the inspector
            // factors.
            UpdateMultipliers(newMultipliers);

            // Equalises label sizes after the texts change, since labels of different lengths
            // would otherwise auto-size differently.
            ApplyUniformSize();
        }
        else
        {
            UnityLogger.Instance.Log($"Action button hidden PlayerComponent null in ShowPlayerActionPanel for user: {TableDataManager.UserName}");
        }
    }

    /// <summary>
    /// Inclusive check against both slider bounds.
    /// </summary>
    private bool IsValidRaiseValue(float raiseValue)
    {
        return raiseValue >= raiseSlider.minValue && raiseValue <= raiseSlider.maxValue;
    }

    /// <summary>
    /// Forced no-limp turn. Call and check are hidden, and the slider is fixed at Five[0] with the
    /// slider and presets hidden. The button reads All-In or Pot according to noLimpAllIn.
    /// </summary>
    private void ShowNoLimpPanel(UserTurnBean userTurnBean)
    {
        var userTurnOptions = userTurnBean.userTurnOptions;
        callBtn.gameObject.SetActive(false);
        checkBtn.gameObject.SetActive(false);
        foldBtn.gameObject.SetActive(userTurnOptions.Seven == null);
        if (userTurnOptions.Seven == null)
        {
            ToggleJoinNowPanel(false);
        }

        if (userTurnOptions.Five != null && userTurnOptions.Five.Count > 0)
        {
            var minAmt = (float)userTurnOptions.Five[0];
            raiseSlider.Init(minAmt, minAmt, GetStepSize());
            UpdateSliderValue(minAmt);
            ToggleRaisePanel(true);
            sliderAndMultipliersPanel.gameObject.SetActive(false);
            raiseButtonText.ClearFromLanguageMap();
            raiseButtonText.gameObject.SetActive(true);
            raiseButtonText.Translate(userTurnBean.noLimpAllIn == true
                ? AppStringKey.Common_AllInLabel : AppStringKey.Common_PotWithoutParamLabel);
            raiseButtonValue.text =
                minAmt.TaxonomyNoPrefix(bbDisplayScale: bbDisplayValue);
        }
        else
        {
            ToggleRaisePanel(false);
        }

        HidePlayNextGamePanel();
    }

    /// <summary>
    /// All-in-or-fold turn. Fold visibility follows Seven and all-in visibility follows Six.
    /// </summary>
    private void ShowAOFPanel(UserTurnBean userTurnBean)
    {
        var userTurnOptions = userTurnBean.userTurnOptions;
        AOFPanel.gameObject.SetActive(true);
        aofFoldBtn.gameObject.SetActive(userTurnOptions.Seven == null);
        aofAllInBtn.gameObject.SetActive(userTurnOptions.Six == null);
    }

    /// <summary>
    /// Clears only toggles that are on, without notify, so no unselect request is sent, then
    /// refreshes their sprites.
    /// </summary>
    public void ResetAdvanceActionCheckBtn()
    {
        var allToggles = new[]
        {
            advanceActionCheckBtn, advanceActionCfBtn, advanceActionCallAnyBtn, advanceActionCallXBtn,
            advanceActionAOFFoldBtn, advanceActionAOFAllInBtn
        };
        foreach (var toggle in allToggles)
        {
            if (toggle.isOn)
            {
                toggle.SetIsOnWithoutNotify(false);
            }
        }
        UpdateAdvanceActionBgSprite();
    }

    #endregion

    public void HidePlayerActionPanel()
    {
        // If hiding because of backend message (ex: Pot LImit changed, bet size hardcoded to 0
        if(PopupManager.CurrentPopupType == PopupType.FoldAlert)
            PopupManager.HidePopUp();
        
        // The call amount text is emptied so a stale value is not shown on the next turn. Closing
        // the raise panel also resets the slider to 0 through ToggleRaisePanel.
        callBtn.gameObject.SetActive(false);
        callBtn.transform.Find("value").GetComponent<TextMeshProUGUI>().text = "";
        ToggleRaisePanel(false);
        foldBtn.gameObject.SetActive(false);
        checkBtn.gameObject.SetActive(false);
        playerActionPanel.gameObject.SetActive(false);
        AOFPanel.gameObject.SetActive(false);
        // Notifies other listeners once every action button is gone.
        AppLevelEvents.OnHideActionButtonPanel?.Invoke();
    }

    IEnumerator WaitToHideStraddle()
    {
        yield return _durationToShowStraddleButton;
        ToggleStraddlePanel(false);
    }

    /// <summary>
    /// Showing the straddle button also keeps the shared rabbit/straddle panel active and schedules
    /// an auto-hide after 2.7 seconds.
    /// </summary>
    public void ToggleStraddlePanel(bool isActive)
    {
        straddleBtn.gameObject.SetActive(isActive);
        ToggleRabbitStraddlePanel(isActive);
        if (isActive)
        {
            StartCoroutine(WaitToHideStraddle());
        }
    }

    /// <summary>
    /// Join-now and play-next-game are exclusive: showing join-now hides play-next-game.
    /// </summary>
    public void ToggleJoinNowPanel(bool isActive)
    {
        joinNowPanel.gameObject.SetActive(isActive);
        if (isActive && playNextGamePanel.gameObject.activeSelf)
        {
            playNextGamePanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing while join-now is visible. Only a true argument checks the toggle; false leaves
    /// the toggle state as it was, though the sprite and message follow the argument.
    /// </summary>
    public void ShowPlayNextGamePanel(bool isChecked = false)
    {
        if (joinNowPanel.gameObject.activeInHierarchy)
        {
            return;
        }

        if (isChecked)
        {
            playNextGameBtn.SetIsOnWithoutNotify(true);
        }

        playNextGamePanel.gameObject.SetActive(true);
        HandlePlayNextGameBtnSelect(isChecked);
    }

    /// <summary>
    /// Unchecks without notify so no auto post big blind request is sent.
    /// </summary>
    public void HidePlayNextGamePanel()
    {
        playNextGameBtn.SetIsOnWithoutNotify(false);
        playNextGamePanel.gameObject.SetActive(false);
    }

    public void ToggleRabbitPanel(bool isActive)
    {
        rabbitBtn.gameObject.SetActive(isActive);
        ToggleRabbitStraddlePanel(isActive);
    }

    /// <summary>
    /// Closing first moves the slider to 0 through UpdateSliderValue, so the next turn starts from
    /// a reset value.
    /// </summary>
    void ToggleRaisePanel(bool isActive)
    {
        if (!isActive)
        {
            UpdateSliderValue(0);
        }
        raisePanel.gameObject.SetActive(isActive);
        raiseBtn.gameObject.SetActive(isActive);
        sliderAndMultipliersPanel.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// The two upgrade errors show a translated notice and stop. Max waitlists shows a notice and
    /// reverts the toggle. Any other code refreshes panel visibility, the toggle state and the wait
    /// message.
    /// </summary>
    public void HandleJoinWaitingList(JoinWaitListBean joinWaitListBean)
    {
        switch (joinWaitListBean.errorCode)
        {
            case (int)WaitingList.UPGRADE_ERROR:
            case (int)WaitingList.UPGRADE_OTHER_SCREEN:
                var error = joinWaitListBean.errorCode switch
                {
                    (int)WaitingList.UPGRADE_ERROR => AppStringKey.UPGRADE_ERROR_TABLE,
                    (int)WaitingList.UPGRADE_OTHER_SCREEN => AppStringKey.UPGRADE_OTHER_SCREEN,
                    _ => throw new ArgumentOutOfRangeException()
                };

                NotificationHandler.ShowNotification(LanguageModule.GetTranslatedValue(error));
                return;
            case MaxWaitlistsReachedErrorCode:
                NotificationHandler.ShowNotification(LanguageModule.GetTranslatedValue(AppStringKey.SpectatorGuard_MaxWaitlistsReached));
                joinWaitListBtn.SetIsOnWithoutNotify(false);
                HandleJoinWaitListBtnSelect(false);
                break;
            default:
                // The panel is shown only when the server allows it and the table is not password
                // protected. The join toggle itself is hidden when the fast-track button applies.
                var canSeeJoinWaitingOption = joinWaitListBean.showJoinWaitListButton && !TableDataManager.IsPasswordProtected;
                joinWaitListPanel.gameObject.SetActive(canSeeJoinWaitingOption);
                joinWaitListBtn.gameObject.SetActive(!joinWaitListBean.showFastTrackButton);
                _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI.SeatInfo.OnUpdateWaitingList?.Invoke(joinWaitListBean.showJoinWaitListButton);
                if (joinWaitListBean.showJoinWaitListButton)
                {
                    joinWaitListBtn.SetIsOnWithoutNotify(joinWaitListBean.userJoinedWaitingList);
                    waitMessage.ClearFromLanguageMap();
                    // A positive position shows the user's place in line. Otherwise a positive
                    // list size shows the count with the singular or plural word. Otherwise the
                    // message is blank.
                    if (joinWaitListBean.userPosition > 0)
                    {
                        waitMessage.Translate(AppStringKey.Common_JoinWaitListMsg1, FontStyleKey.Regular, false, Utils.StringUtility.ToPosition(joinWaitListBean.userPosition));
                    }
                    else if (joinWaitListBean.waitListSize > 0)
                    {
                        var playerAppString = joinWaitListBean.waitListSize > 1 ? LanguageModule.GetTranslatedValue(AppStringKey.Common_PlayersLabel, "Players") : LanguageModule.GetTranslatedValue(AppStringKey.Common_PlayerLabel, "Player");
                        waitMessage.Translate(AppStringKey.Common_JoinWaitListMsg2, FontStyleKey.Regular, false, joinWaitListBean.waitListSize, playerAppString);
                    }
                    else
                    {
                        waitMessage.SetText(string.Empty);
                    }
                    HandleJoinWaitListBtnSelect(joinWaitListBean.userJoinedWaitingList);
                }
                break;
        }
    }

    /// <summary>
    /// Only a seated user hides the waitlist panel; false leaves it as it is.
    /// </summary>
    private void HideWaitListPanel(bool isUserSeated)
    {
        if (isUserSeated)
        {
            joinWaitListPanel.gameObject.SetActive(false);
        }
    }
}
