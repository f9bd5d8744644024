/*
 * Drives the RIT panels at the table. ShowUI picks a panel from the option list in an
 * InteractiveRITOptionsBean: the creator panel with run buttons, or the respondent panel with
 * accept and reject. Each button click sends the chosen InteractiveRITOption to
 * InteractiveRitHandler.ProcessOptions and then hides the panels and the countdown.
 * ToggleInfoToast and ShowRITMessage turn table messages, including an optional JSON payload, into
 * localized toasts. A static ShowPopupType event opens at most one info popup at a time. Listeners
 * are attached in Awake and detached in OnDestroy.
 */
using System;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using _PROJECT_NEW.Scripts.UnityUtils;
using JetBrains.Annotations;
using Newtonsoft.Json;
using NorneVel.TableEvents.Enums;
using NorneVel.TableEvents.Model;
using SyteNia;
using UnityEngine;
using UnityEngine.UI;

public class InteractiveRITUI : MonoBehaviour
{
    [SerializeField] private GameObject creatorUI;
    [SerializeField] private GameObject respondantUI;
    [SerializeField] private Button acceptBtn;
    [SerializeField] private Button rejectBtn;

    /// <summary>
    /// The third button maps to RunItTwicePlusOne, not to a separate "thrice" option.
    /// </summary>
    [SerializeField] private Button ritOnce;
    [SerializeField] private Button ritTwice;
    [SerializeField] private Button ritThrice;

    /// <summary>
    /// ritIcon is passed as the toast icon when a proposal message arrives with a countdown.
    /// </summary>
    [SerializeField] private Sprite ritIcon;
    [SerializeField] private Sprite ritPlusOneIcon;
    [SerializeField] private Sprite ritPlusTwoIcon;

    /// <summary>
    /// The parent of this image is the whole timer panel shown and hidden by ToggleRitTimerUI. Its
    /// sprite is swapped for each role.
    /// </summary>
    [SerializeField] private Image ritImageInTimerUI;
    [SerializeField] private Sprite ritPlusOneTimer;
    [SerializeField] private Sprite ritPlusTwoTimer;
    [SerializeField] private Sprite interactiveRitTimer;
    [SerializeField] private ActionWaitTimer actionWaitTimer;
    [SerializeField] private Transform canvas;
    /// <summary>
    /// Holds the one live popup instance, so ShowRitInfoPopup can return early while it exists.
    /// Unity's null check also treats a destroyed popup as null, which lets a new one open later.
    /// </summary>
    private GameObject _ritInfoPopup;
    private RITInfoPopup rITInfoPopupComponent;
    public GameObject RIT_Info_Popup_Prefab;
    public GameObject RIT_Info_PopupType_Prefab;
    void Awake()
    {
        acceptBtn.onClick.AddListener(OnAcceptBtnClick);
        rejectBtn.onClick.AddListener(OnRejectClick);

        ritOnce.onClick.AddListener(onRITOnceClick);
        ritTwice.onClick.AddListener(OnRitTwiceClick);
        ritThrice.onClick.AddListener(OnRitThriceClick);
        // This is a static event, so the handler must be removed in OnDestroy. Otherwise the event
        // would still call into a destroyed component.
        AppLevelEvents.ShowPopupType += ShowRitInfoPopup;
    }

    /// <summary>
    /// The choice is sent before the panels are hidden. The creator handlers close creatorUI, and
    /// the respondent handlers below close respondantUI.
    /// </summary>
    private void OnRitThriceClick()
    {
        InteractiveRitHandler.ProcessOptions(InteractiveRITOption.RunItTwicePlusOne);
        ToggleRitTimerUI(false);
        creatorUI.SetActive(false);
        actionWaitTimer.HideTimer();
    }

    private void OnRitTwiceClick()
    {
        InteractiveRitHandler.ProcessOptions(InteractiveRITOption.RunItTwice);
        ToggleRitTimerUI(false);
        creatorUI.SetActive(false);
        actionWaitTimer.HideTimer();
    }

    private void onRITOnceClick()
    {
        InteractiveRitHandler.ProcessOptions(InteractiveRITOption.RunOnce);
        ToggleRitTimerUI(false);
        creatorUI.SetActive(false);
        actionWaitTimer.HideTimer();
    }

    private void OnRejectClick()
    {
        InteractiveRitHandler.ProcessOptions(InteractiveRITOption.Reject);
        ToggleRitTimerUI(false);
        respondantUI.SetActive(false);
        actionWaitTimer.HideTimer();
    }

    private void OnAcceptBtnClick()
    {
        InteractiveRitHandler.ProcessOptions(InteractiveRITOption.Accept);
        ToggleRitTimerUI(false);
        respondantUI.SetActive(false);
        actionWaitTimer.HideTimer();
    }

    private void UpdateAllButtons(bool status)
    {
        ritOnce.gameObject.SetActive(status);
        ritTwice.gameObject.SetActive(status);
        ritThrice.gameObject.SetActive(status);
    }
    /// <summary>
    /// Every button is first turned on and then hidden if its option is missing. Without this
    /// reset, a button hidden in an earlier round would stay hidden. For example, options [RunOnce,
    /// RunItTwice] leave only ritThrice hidden.
    /// </summary>
    private void ShowCreatorUI(InteractiveRITOptionsBean ritData)
    {
        creatorUI.SetActive(true);
        UpdateAllButtons(true);
        if (!ritData.ritOptions.Contains(InteractiveRITOption.RunOnce))
        {
            ritOnce.gameObject.SetActive(false);
        }

        if (!ritData.ritOptions.Contains(InteractiveRITOption.RunItTwice))
        {
            ritTwice.gameObject.SetActive(false);
        }

        if (!ritData.ritOptions.Contains(InteractiveRITOption.RunItTwicePlusOne))
        {
            ritThrice.gameObject.SetActive(false);
        }

        // On timeout the callback only closes the panels and the timer panel. No option is sent to
        // InteractiveRitHandler.
        actionWaitTimer.ShowTimer(ritData.ritTimer, () =>
        {
            ToggleRitTimerUI(false);
            creatorUI.SetActive(false);
            respondantUI.SetActive(false);
        });
        ritImageInTimerUI.sprite = interactiveRitTimer;
    }

    private void ShowrespondantUI(InteractiveRITOptionsBean ritData)
    {
        respondantUI.SetActive(true);
        // The plus-two timer sprite is the default. It is replaced by the plus-one sprite only
        // when the previous selection was RunItTwice.
        ritImageInTimerUI.sprite = ritPlusTwoTimer;

        if (ritData.lastRitOptionSelected == InteractiveRITOption.RunItTwice)
        {
            ritImageInTimerUI.sprite = ritPlusOneTimer;
        }

        actionWaitTimer.ShowTimer(ritData.ritTimer, () =>
        {
            ToggleRitTimerUI(false);
            creatorUI.SetActive(false);
            respondantUI.SetActive(false);
        });
    }

    private void OnDestroy()
    {
        acceptBtn.onClick.RemoveListener(OnAcceptBtnClick);
        rejectBtn.onClick.RemoveListener(OnRejectClick);

        ritOnce.onClick.RemoveListener(onRITOnceClick);
        ritTwice.onClick.RemoveListener(OnRitTwiceClick);
        ritThrice.onClick.RemoveListener(OnRitThriceClick);
        AppLevelEvents.ShowPopupType -= ShowRitInfoPopup;
        // Clears all panels and the timer so nothing stays visible after the component is
        // destroyed.
        ResetUI();
    }

    private void ResetUI()
    {
        ToggleRitTimerUI(false);
        creatorUI.SetActive(false);
        respondantUI.SetActive(false);
        actionWaitTimer.HideTimer();
    }

    /// <summary>
    /// Takes one of three paths. Without data, it shows a plain proposal toast. With data but no
    /// action, it shows a proposal toast with a countdown. With an action, it shows an outcome
    /// toast.
    /// </summary>
    public void ShowRITMessage(InteractiveRITMessageBean ritData)
    {
        if (ritData.data == null)
        {
            // The player name is the first space-separated word of the message, so "P1 wants
            // to..." gives "P1". This branch is outside the try, so message must not be null here.
            string playerName = ritData.message.Split(' ')[0];
            // A null action makes ConstructRITTableMessage take its proposal branch. runId 0 is
            // ignored on that path.
            string infoToastRitMessage = ConstructRITTableMessage(null, playerName, 0, ritData.messageID);
            Scoped.Get<InfoToastComponent>().ShowAnimatedToastInfoText(infoToastRitMessage);
            return;
        }

        // A JSON parse failure, or a null message in the branches below, is caught and logged, and
        // no toast is shown.
        try
        {
            RITMessageData ritMessageData =
                JsonConvert.DeserializeObject<RITMessageData>(ritData.data);

            // For a proposal, the name still comes from the message text rather than the JSON
            // playerName. ritTimer is shown next to the toast as a number.
            if (!ritMessageData.action.HasValue)
            {
                string playerName = ritData.message.Split(' ')[0];
                string infoToastRitMessage = ConstructRITTableMessage(ritMessageData.action, playerName, ritMessageData.runId, ritData.messageID);
                
                Scoped.Get<InfoToastComponent>().SetToastInfoTextWithTimer(infoToastRitMessage, ritMessageData.ritTimer.ToString(),ritIcon);
            }
            else if (ritMessageData.action.HasValue)
            {
                bool isAction = ritMessageData.action.Value;
                string infoToastMessage = ConstructRITTableMessage(ritMessageData.action,ritMessageData.playerName, ritMessageData.runId, ritData.messageID);

                // A false action always shows a toast. A true action shows one only for runId 1 or
                // 2. Any other runId shows nothing, and ConstructRITTableMessage would return an
                // empty string for it anyway.
                switch (isAction)
                {
                    case false:
                        Scoped.Get<InfoToastComponent>().ShowAnimatedToastInfoText(infoToastMessage);
                        break;
                    
                    case true when ritMessageData.runId == 1:
                        Scoped.Get<InfoToastComponent>().ShowAnimatedToastInfoText(infoToastMessage);
                        break;
                    
                    default:
                        if (ritMessageData.runId == 2)
                        {
                            Scoped.Get<InfoToastComponent>().ShowAnimatedToastInfoText(infoToastMessage);
                        }
                        break;
                }
            }
        }
        catch
        {
            UnityLogger.Instance.Log("rit data invalid ", false);
        }
    }

    /// <summary>
    /// Builds the toast text from translated keys. A null action or a null name gives the "sent
    /// proposal" text. A false action gives, by messageID, a receiver-timeout text, a
    /// creator-cancel text without a name, or a declined-request text. A true action with runId 1
    /// or 2 gives a declined text for run-it or run-it-twice. Any other case returns an empty
    /// string.
    /// </summary>
    private string ConstructRITTableMessage(bool? action, [CanBeNull] string playerName, int runId, GameMessages messageID)
    {
        string messageToReturn = string.Empty;
        if (!action.HasValue || playerName == null)
        {
            messageToReturn = $"{playerName} {LanguageModule.GetTranslatedValue(AppStringKey.rit_sent_proposal)}";
        }
        else if (action.HasValue && !action.Value)
        {
            if (messageID == GameMessages.INTERACTIVE_RIT_RECEIVER_TIME_FINISHED)
            {
                messageToReturn = $"{playerName} {LanguageModule.GetTranslatedValue(AppStringKey.rit_is_timed_out)}";
            }
            else if (messageID == GameMessages.INTERACTIVE_RIT_CREATOR_TIME_FINISHED)
            {
                messageToReturn = $"{LanguageModule.GetTranslatedValue(AppStringKey.rit_is_cancelled)}";
            }
            else
            {
                messageToReturn = $"{playerName} {LanguageModule.GetTranslatedValue(AppStringKey.rit_has_declined)} {LanguageModule.GetTranslatedValue(AppStringKey.rit_request).ToLowerInvariant()}";
            }
        }
        else if (action.HasValue && action.Value && runId == 1)
        {
            messageToReturn = $"{playerName} {LanguageModule.GetTranslatedValue(AppStringKey.rit_has_declined)} {LanguageModule.GetTranslatedValue(AppStringKey.rit_to_run_it).ToLowerInvariant()}";
        }
        else if (action.HasValue && action.Value && runId == 2)
        {
            messageToReturn = $"{playerName} {LanguageModule.GetTranslatedValue(AppStringKey.rit_has_declined)} {LanguageModule.GetTranslatedValue(AppStringKey.rit_to_run_it_twice).ToLowerInvariant()}";
        }

        return messageToReturn;
    }

    /// <summary>
    /// A null option list is ignored. The timer panel is shown before a panel is picked. Any run
    /// option wins over Accept and Reject. If the list holds none of these, only the timer panel
    /// appears.
    /// </summary>
    public void ShowUI(InteractiveRITOptionsBean ritData)
    {
        if (ritData.ritOptions == null)
        {
            return;
        }

        ToggleRitTimerUI(true);

        if (ritData.ritOptions.Contains(InteractiveRITOption.RunOnce) || ritData.ritOptions.Contains(InteractiveRITOption.RunItTwice) || ritData.ritOptions.Contains(InteractiveRITOption.RunItTwicePlusOne))
        {
            ShowCreatorUI(ritData);
        }
        else if (ritData.ritOptions.Contains(InteractiveRITOption.Accept) || ritData.ritOptions.Contains(InteractiveRITOption.Reject))
        {
            ShowrespondantUI(ritData);
        }
    }

    /// <summary>
    /// A null bean is ignored. An empty message, or isShowMessage set to false, hides the toast.
    /// Otherwise the fields are copied into an InteractiveRITMessageBean and passed to
    /// ShowRITMessage.
    /// </summary>
    public void ToggleInfoToast(MessageBean messageBean)
    {
        if (messageBean == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(messageBean.message) || !messageBean.isShowMessage)
        {
            Scoped.Get<InfoToastComponent>().DisableToastInfoText();
        }
        else
        {
            InteractiveRITMessageBean interactiveMessage = new InteractiveRITMessageBean()
            {
                messageID = messageBean.messageID,
                isShowMessage = messageBean.isShowMessage,
                message = messageBean.message,
                data = messageBean.data,
            };
            ShowRITMessage(interactiveMessage);
        }
    }

    private void ToggleRitTimerUI(bool state)
    {
        ritImageInTimerUI.transform.parent.gameObject.SetActive(state);
    }

    /// <summary>
    /// Reacts only to PopupHandlerType.RitInfo and skips the request while a popup already exists.
    /// If the needed prefab is unassigned, it returns without creating anything.
    /// </summary>
    private void ShowRitInfoPopup(PopupHandlerType type)
    {
        if (type == PopupHandlerType.RitInfo)
        {
            if (_ritInfoPopup != null)
            {
                return;
            }
            // When the config, the cash-feature config and its flag are all present and the RIT
            // type is RunOnce, the info popup also receives the bottom-sheet config. RunOnce
            // without the flag gets the same prefab with no data. Every other type gets the type
            // prefab and is told the type.
            if (TableDataManager.AppStaticConfig != null
            && TableDataManager.AppStaticConfig.NewCashFeaturesConfig != null
            && TableDataManager.AppStaticConfig.NewCashFeaturesConfig.NewCashFeatureFlag
            && TableDataManager.GetRitType() == InteractiveRITOption.RunOnce)
            {
                if (RIT_Info_Popup_Prefab == null)
                {
                    return;
                }
                _ritInfoPopup = Instantiate(RIT_Info_Popup_Prefab, canvas);
                if (_ritInfoPopup != null)
                {
                    rITInfoPopupComponent = _ritInfoPopup.GetComponent<RITInfoPopup>();
                    rITInfoPopupComponent.SetBottomSheetData(TableDataManager.AppStaticConfig.RitBottomSheetInfoConfig);
                }
            }
            else if (TableDataManager.GetRitType() == InteractiveRITOption.RunOnce)
            {
                if (RIT_Info_Popup_Prefab == null)
                {
                    return;
                }
                _ritInfoPopup = Instantiate(RIT_Info_Popup_Prefab, canvas);
            }
            else
            {
                if (RIT_Info_PopupType_Prefab == null)
                {
                    return;
                }
                _ritInfoPopup = Instantiate(RIT_Info_PopupType_Prefab, canvas);
                _ritInfoPopup.GetComponent<RITInfoPopupType>().SetRITInfoPopupType(TableDataManager.GetRitType());
            }
        }
    }
}

/// <summary>
/// The JSON payload read by ShowRITMessage. A null action marks a proposal. runId 1 or 2 selects
/// which declined text is shown, and ritTimer is the countdown shown in the proposal toast.
/// </summary>
public class RITMessageData
{
    public int ritTimer { get; set; }
    public int runId { get; set; }
    public bool? action{ get; set; }
    [CanBeNull] public string playerName { get; set; }
}
