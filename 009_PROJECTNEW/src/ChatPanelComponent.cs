/*
 * Drives the chat drawer, which slides in and out with DOTween. It sends typed or template
 * messages through ChatHandler and renders incoming ChatBeans as own, other or error rows under
 * chatContentParent. A reply context (copiedUser, copiedMsg) is set by showCopiedTextPanel from a
 * row's Reply button and attached to the next outgoing ChatData. That context is cleared by
 * hideCopiedTextPanel, which WriteMessageToPanel calls after every message it writes. The drawer
 * also hides the predefined-message strip, the other-options panel and the user-names list on open
 * and close, and keeps an empty-state panel in step with a count of rows written.
 */
using DG.Tweening;
using NorneVel.TableEvents.Model;
using System.Collections.Generic;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using SyteNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using ChatHandler = _PROJECT_NEW.Scripts.TableEventHandlers.ChatHandler;
using LobbyTrackEventManager = _PROJECT_NEW.Scripts.LobbyUtils.LobbyTrackEventManager;

public class ChatPanelComponent : MonoBehaviour
{
    #region Serialized Fields

    [SerializeField] private RectTransform chatBGRectTransform;

    [SerializeField] private Button messageEnterButton;

    [SerializeField] private TMP_InputField messageInputField;

    [SerializeField] private ScrollRect chatHistoryScroll;

    [SerializeField] private GameObject chatContentPrefab;
    
    [SerializeField] private GameObject othersChatContentPrefab;

    [SerializeField] private GameObject errorContentPrefab;

    [SerializeField] private Transform chatContentParent;

    [SerializeField] private Transform copiedMsgPanel;

    [SerializeField] private TextMeshProUGUI copiedMsgPanelUser;

    [SerializeField] private TextMeshProUGUI copiedMsgPanelMsg;
    
    [SerializeField] private Button copiedPanelCloseButton;

    [SerializeField] private PredefinedMsgComponent predefinedMsgComponent;

    [SerializeField] private OtherOptionsComponent otherOptionsComponent;
    
    [SerializeField] private UserNamesComponent userNamesComponent;
    
    

    #endregion


    #region Private Fields

    /// <summary>
    /// Holds error rows only, so RemoveErrorMessages can destroy them; user rows are not tracked
    /// here.
    /// </summary>
    private List<GameObject> errorChats = new List<GameObject>();

    /// <summary>
    /// Reply target: null until hideCopiedTextPanel first runs, empty string after it, and the
    /// quoted values after showCopiedTextPanel.
    /// </summary>
    private string copiedUser;
    private string copiedMsg;

    #endregion
    
    
    #region Constants

    private const float panelXPosition = 0f;
    
    /// <summary>
    /// Anchored X positions of chatBGRectTransform when closed and when open; ToggleChatBG tweens
    /// between them.
    /// </summary>
    public float closePanelPosition;
    public float openPanelPosition;
    
    // Empty state
    [Header("Empty State Panel")]
    [SerializeField] private GameObject emptyStatePanel;
    #endregion

    public UserNamesComponent UserNamesComponent => userNamesComponent;

    #region Monobehaviour Methods

    private void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy rather than in OnEnable/OnDisable, so the
        // event still reaches this panel while it is inactive.
        AppLevelEvents.OnTableCenterActivity += OnTableCenterActivity;
    }

    private void OnDestroy()
    {
        AppLevelEvents.OnTableCenterActivity -= OnTableCenterActivity;
    }

    private void OnTableCenterActivity()
    {
        HideChatPanel();
    }

    void Update()
    {
        // Return sends whatever is in the input field on any frame this component is active,
        // whether or not the field has focus; OnMessageEnter ignores blank text.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            OnMessageEnter();
        }
    }

    private void OnEnable()
    {
        messageEnterButton.onClick.AddListener(OnMessageEnter);
        copiedPanelCloseButton.onClick.AddListener(hideCopiedTextPanel);
        // Resets the history to normalized (0,0), the bottom of a vertical ScrollRect, each time
        // the panel is enabled.
        chatHistoryScroll.normalizedPosition = new Vector2(0, 0);
    }

    private void OnDisable()
    {
        messageEnterButton.onClick.RemoveListener(OnMessageEnter);
        copiedPanelCloseButton.onClick.RemoveListener(hideCopiedTextPanel);
    }

    #endregion


    #region Public Methods

    [Header("============ Test ===========")]
    public bool isError;


    public void OnMessageEnter()
    {
        PlayButtonTapSound();

        string message = messageInputField.text;
        // Refocus is requested before the blank check, so it happens on both branches.
        BringChatInputInFocus();
        
        // Whitespace-only text is dropped without sending. The field is not cleared here;
        // WriteUserMessage clears it when the user's own message comes back as a row.
        if (!string.IsNullOrWhiteSpace(message))
        {
            ChatData chatData = new ChatData();
            chatData.message = message;
            chatData.type = "TEXT";
            chatData.replyToMessageType = "TEXT";
            chatData.replyToUsername = copiedUser;
            chatData.replyToMessage = copiedMsg;
            chatData.voiceMessage = "";
            chatData.voiceDuration = 0;
            LobbyTrackEventManager.GameChatMessageSent(new GameChatMessageSentGAParams(message));
            ChatHandler.ChatRequest(chatData);
        }
    }
    
    public void BringChatInputInFocus()
    {
        // FocusInput runs 0.05 s later through Invoke rather than immediately; each call within
        // that window queues its own FocusInput.
        Invoke(nameof(FocusInput), 0.05f);
    }

    private void FocusInput()
    {
        messageInputField.ActivateInputField();
        messageInputField.Select();
    }
    
    /// <summary>
    /// Sends a template phrase the same way as OnMessageEnter, including any active reply context,
    /// but reports it as a template event and neither reads nor clears the input field.
    /// </summary>
    public void writePredefinedMsgs(string msg)
    {
        ChatData chatData = new ChatData();
        chatData.message = msg;
        chatData.type = "TEXT";
        chatData.replyToMessageType = "TEXT";
        chatData.replyToUsername = copiedUser;
        chatData.replyToMessage = copiedMsg;
        chatData.voiceMessage = "";
        chatData.voiceDuration = 0;
        LobbyTrackEventManager.GameChatTemplateSent(new GameChatTemplateSentGAParam(msg));
        ChatHandler.ChatRequest(chatData);
        BringChatInputInFocus();
    }


    public void WriteMessageToPanel(ChatBean chatBean)
    {
        // Rows whose messageId is 21 or 22, or whose errorCode is 6011, become error rows and
        // everything else a chat message. Error text comes from the localized table when locId
        // maps to a key, and otherwise from chatBean.message as received.
        if(!(chatBean.messageId is 21 or 22 || chatBean.errorCode == 6011))  
        {
            WriteUserMessage(chatBean);
        }
        else if(chatBean.locId != null && GameEngineLocalizationSupport.GameTableMessage.TryGetValue((int)chatBean.locId, out AppStringKey errorKey))
        {
            WriteErrorMessage(LanguageModule.GetTranslatedValue(errorKey));
        }else
        {
            WriteErrorMessage(chatBean.message);
        }
        
        // Because the reply context is cleared after every written row, a reply target that was
        // chosen but not yet sent is dropped as soon as any message arrives, from anyone.
        hideCopiedTextPanel();
        Invoke(nameof(ScrollMsgToTop), 0.05f);
    }

    /// <summary>
    /// Number of rows written since this component was created; RefreshEmptyState shows the
    /// empty-state panel only while it is 0 or less.
    /// </summary>
    private int runTimeChatCount = 0;

    /// <summary>
    /// Displays user's own or other's message in the chat panel
    /// </summary>
    private void WriteUserMessage(ChatBean chatBean)
    {
        // A row counts as the user's own when the sender equals TableDataManager.UserName or the
        // literal "You"; only own rows clear the input field.
        bool isOther = (chatBean.userName != TableDataManager.UserName && chatBean.userName != "You") ;
        GameObject chatContentObject = Instantiate(isOther? othersChatContentPrefab : chatContentPrefab, chatContentParent);

        chatContentObject.GetComponent<ChatContent>().SetMessage(chatBean);

        if (!string.IsNullOrEmpty(chatBean.replyToMessage))
        {
            chatContentObject.GetComponent<ChatContent>().SetCopiedMessage(chatBean.replyToUsername, chatBean.replyToMessage);
        }
        
        chatContentObject.SetActive(true);
        
        if(!isOther) 
            messageInputField.text = string.Empty;
        
        runTimeChatCount++;
        RefreshEmptyState();
    }

    /// <summary>
    /// Displays error MSgs to the users
    /// </summary>
    private void WriteErrorMessage(string message)
    {
        GameObject chatContentObject = Instantiate(errorContentPrefab, chatContentParent);
        TextMeshProUGUI tmp = chatContentObject.GetComponentInChildren<TextMeshProUGUI>();
        tmp.SetTMP_FontAssetForLanguage();
        tmp.SetText(message);

        chatContentObject.SetActive(true);
        // Tracked for RemoveErrorMessages. Unlike user rows, an error row always clears the input
        // field.
        errorChats.Add(chatContentObject);
        
        messageInputField.text = string.Empty;
        
        runTimeChatCount++;
        RefreshEmptyState();
    }

    private void ToggleChatBG(bool value = true)
    {
        if (value)
        {
            chatBGRectTransform.DOAnchorPosX(openPanelPosition, AnimConstants.DrawersInSpeed).SetEase(Ease.InOutSine);
        }
        else
        {
            // On close, the GameObject is deactivated only when the slide-out tween completes, so
            // HideChatPanel returns with the panel still active and animating.
            chatBGRectTransform.DOAnchorPosX(closePanelPosition, AnimConstants.DrawersOutSpeed).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }

    public void ScrollMsgToTop()
    {
        chatHistoryScroll.normalizedPosition = Vector2.zero;
    }

    public void ShowChatPanel()
    {
        hideCopiedTextPanel();
        predefinedMsgComponent.HidePanel();
        otherOptionsComponent.HidePanel();
        userNamesComponent.HidePanel();
        // Sub-panels are hidden first because ToggleButtonPanel(true) keeps the strip hidden while
        // the copied, user-names or options panel is active.
        gameObject.SetActive(true);
        ToggleChatBG();
        predefinedMsgComponent.ToggleButtonPanel(true);
        Invoke(nameof(ScrollMsgToTop), 0.05f);
        RefreshEmptyState();
        BringChatInputInFocus();
        InputUtil.RaiseScrollGuard.UpdatePanelState(true);
    }

    public void HideChatPanel(bool playButtonSound = false)
    {
        LobbyTrackEventManager.GameChatTemplateCollapse(new GameChatTemplateCollapseGAParam(""));
        hideCopiedTextPanel();
        predefinedMsgComponent.HidePanel();
        otherOptionsComponent.HidePanel();
        userNamesComponent.HidePanel();
        ToggleChatBG(false);
        
        if(playButtonSound)
            PlayButtonTapSound();
        InputUtil.RaiseScrollGuard.UpdatePanelState(false);

    }

    public void RemoveErrorMessages()
    {
        if (errorChats == null) return;
        
        foreach (GameObject chat in errorChats)
        {
            Destroy(chat);
        }

        errorChats.Clear();   
        
        RefreshEmptyState();
    }

    //----------------------copied text panel methods------------------------------//

    public void showCopiedTextPanel(string user, string msg)
    {
        // Stores the reply target while displaying it; the next OnMessageEnter or
        // writePredefinedMsgs copies these values into the outgoing ChatData.
        copiedMsgPanelUser.text = copiedUser = user;
        copiedMsgPanelMsg.text = copiedMsg = msg;
        copiedMsgPanel.gameObject.SetActive(true);
        // Hides the predefined strip while the reply quote is shown.
        predefinedMsgComponent.ToggleButtonPanel(false);
        BringChatInputInFocus();
    }


    private void hideCopiedTextPanel()
    {
        copiedUser = "";
        copiedMsg = "";
        // The copied panel is deactivated before ToggleButtonPanel(true), because that call checks
        // IsCopiedPanelActive; in the other order the strip would stay hidden.
        copiedMsgPanel.gameObject.SetActive(false);
        predefinedMsgComponent.ToggleButtonPanel(true);
    }

    public bool IsCopiedPanelActive()
    {
        return copiedMsgPanel.gameObject.activeInHierarchy;
    }
    
    private void PlayButtonTapSound()
    {
        Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }

    public void TagToUser(string userName)
    {
        // Flips the user-names list through TogglePanel, then replaces any existing input text
        // with "@", the name and a space.
        userNamesComponent.TogglePanel();
        messageInputField.text = "@" + userName + " ";
        messageInputField.ActivateInputField();
        messageInputField.caretPosition = userName.Length + 3;
    }
    
    private void RefreshEmptyState()
    {
        emptyStatePanel.SetActive(runTimeChatCount <= 0);
    }
    #endregion
}
