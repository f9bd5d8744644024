/*
 * Options panel with three chat toggles (mute spectator, hide chat bubbles, mute all chats) backed
 * by a ChatSettings value from UserPrefs. On enable it loads the settings for
 * TableDataManager.UserName, or defaults when there are none, and copies them into the toggles
 * before subscribing, so the initial copy saves nothing. Each toggle change saves the settings and
 * broadcasts them to all tables. Changes made to UserPrefs elsewhere are pulled back in through
 * OnUserPrefDataChanged. While the panel is active, a mouse release outside it closes it.
 */
using NorneVel.TableEvents.Model;
using UnityEngine;
using UnityEngine.UI;

using _PROJECT_NEW.Scripts.BridgeUtils;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.Models;

public class OtherOptionsComponent : MonoBehaviour
{
    [SerializeField] private Toggle MuteSpectator;
    [SerializeField] private Toggle HideChatBubbles;
    [SerializeField] private Toggle MuteAllChats;
    [SerializeField] private PredefinedMsgComponent predefinedMsgComponent;
    [SerializeField] private RectTransform panelRectTransform;
    
    private ChatSettings chatSettings;

    #region Monobehaviour Methods

    private void OnEnable()
    {
        FetchChatSettingsFromUserPrefs();
        UpdateToggleFromChatSettings();
        SubscribeToggleEvents();
        UserPrefs.OnUserPrefDataChanged += UpdateChatSettingsFromPrefs;
    }

    private void FetchChatSettingsFromUserPrefs()
    {
        var userPrefData = UserPrefs.GetUserPrefData(TableDataManager.UserName);
        // With no pref record, default ChatSettings are used; they are stored only after the first
        // toggle change.
        chatSettings = userPrefData != null ? userPrefData.chatSettings : new ChatSettings();
    }

    private void OnDisable()
    {
        UnsubscribeToggleEvents();
        UserPrefs.OnUserPrefDataChanged -= UpdateChatSettingsFromPrefs;
    }
    
    private void SubscribeToggleEvents()
    {
        MuteSpectator.onValueChanged.AddListener(OnMuteSpectatorChat);
        HideChatBubbles.onValueChanged.AddListener(OnHideChatBubbles);
        MuteAllChats.onValueChanged.AddListener(OnMuteAllChats);
    }

    private void UnsubscribeToggleEvents()
    {
        MuteSpectator.onValueChanged.RemoveListener(OnMuteSpectatorChat);
        HideChatBubbles.onValueChanged.RemoveListener(OnHideChatBubbles);
        MuteAllChats.onValueChanged.RemoveListener(OnMuteAllChats);
    }

    private void UpdateChatSettingsFromPrefs()
    {
        var currentUserPrefData = UserPrefs.CurrentUserPrefData;
        // Skips the refresh when there is no current record or when its settings equal the local
        // copy.
        if (currentUserPrefData == null || currentUserPrefData.chatSettings.Equals(chatSettings))
            return;
        
        chatSettings = currentUserPrefData.chatSettings;
        
        // Setting Toggle.isOn fires onValueChanged, so the handlers are detached while the toggles
        // are rewritten. Otherwise each changed toggle would save and broadcast the settings it
        // had just received.
        UnsubscribeToggleEvents();
        
        UpdateToggleFromChatSettings();
        
        SubscribeToggleEvents();
    }

    private void UpdateToggleFromChatSettings()
    {
        MuteSpectator.isOn = chatSettings.muteSpectator;
        HideChatBubbles.isOn = chatSettings.hideChatBubbles;
        MuteAllChats.isOn = chatSettings.muteAllChats;
    }

    private void Update()
    {
        // Check if the mouse button is released
        if (Input.GetMouseButtonUp(0))
        {
            Vector2 mousePosition = Input.mousePosition;

            // Check if the click occurred outside the panel's RectTransform
            if (!RectTransformUtility.RectangleContainsScreenPoint(panelRectTransform, mousePosition))
            {
                HidePanel();
            }
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Show/Hide other options from the chat
    /// </summary>
    public void TogglePanel()
    {
        PlayButtonTapSound();
        // Passes the state from before the flip: opening from inactive passes false, which hides
        // the predefined strip.
        predefinedMsgComponent.ToggleButtonPanel(gameObject.activeInHierarchy);
        gameObject.SetActive(!gameObject.activeInHierarchy);
    }

    public void OnMuteSpectatorChat(bool isSelected)
    {
        PlayButtonTapSound();
        // Each toggle writes only its own field, then saves the whole settings value.
        chatSettings.muteSpectator = isSelected;
        UpdateChatSettings();
    }
    
    public void OnHideChatBubbles(bool isSelected)
    {
        PlayButtonTapSound();
        chatSettings.hideChatBubbles = isSelected;
        UpdateChatSettings();
    }
    
    public void OnMuteAllChats(bool isSelected)
    {
        PlayButtonTapSound();
        chatSettings.muteAllChats = isSelected;
        UpdateChatSettings();
    }

    private void UpdateChatSettings()
    {
        // Saves under the name in CurrentUserPrefData, or the table user name when there are no
        // prefs yet, and then sends the settings to every table.
        UserPrefs.UpdateChatSettings(UserPrefs.CurrentUserPrefData?.userName ?? TableDataManager.UserName, chatSettings);
        BridgeEventManager.SendChatSettingsToAllTables();
    }

    public bool IsActive()
    {
        return gameObject.activeInHierarchy;
    }

    public void OnCancelClick()
    {
        HidePanel();
    }

    public void HidePanel()
    {
        // Deactivated before ToggleButtonPanel(true), which will not show the strip while this
        // panel is still active.
        gameObject.SetActive(false);
        predefinedMsgComponent.ToggleButtonPanel(true);
    }
    
    private void PlayButtonTapSound()
    {
        Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }
    
    #endregion
}
