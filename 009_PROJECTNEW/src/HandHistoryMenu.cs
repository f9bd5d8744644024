/*
 * Drives the table's hand-history corner: two buttons that hand off to the lobby (hand history or
 * dealer chat) and a hover panel that pops out to offer both when the dealer chat feature is
 * enabled. A click plays a tap sound, closes the panel, brings the Electron window forward,
 * redirects the lobby with parameters from TableDataManager and sends the table window back. After
 * table init, dealer chat nudges (a wider info panel, a timed tooltip and a dot) appear until
 * per-user preferences record that the user has clicked the dealer chat button. Tweens and a
 * scheduled Invoke share the tooltip and panel transforms, so each show or hide kills the running
 * tween first.
 */
using DG.Tweening;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VGExtension;
using PelvaTec.Util;
using Composition = _PROJECT_NEW.Scripts.Composition;
using LobbyUtils = _PROJECT_NEW.Scripts.LobbyUtils;
using UnityUtils = _PROJECT_NEW.Scripts.UnityUtils;

public class HandHistoryMenu : MonoBehaviour
{
    /// <summary>
    /// Preferred widths for the info panel's LayoutElement. The wider one is applied while the user
    /// has not yet clicked the dealer chat button. The default one is restored by that click.
    /// </summary>
    private const float defaultWOfHandHistoryInfoPanel = 114.51f;
    private const float firstTimeCaseWOfHandHistoryInfoPanel = 141.23f;
    /// <summary>
    /// Seconds before the Invoke scheduled in CheckDealerChatIndication hides the intro tooltip
    /// again.
    /// </summary>
    private const float dealerChatIntroTooltipDuration = 4f;
    
    /// <summary>
    /// Enabled only while the hover panel is open through the trigger enter, and disabled again on
    /// trigger exit.
    /// </summary>
    [SerializeField] private MouseInRectUtil mouseInRangeUtil;
    [SerializeField] private Button HandHistoryButton;
    [SerializeField] private Button DealerChatButton;
    [Header("Dealer Chat")]
    [SerializeField] private GameObject dealerChatDotIndicationObject;
    [SerializeField] private GameObject dealerChatNewIndicationObejct;
    [SerializeField] private GameObject dealerButtonHighlightObject;
    [SerializeField] private GameObject handHistoryButtonHighlightObject;
    [SerializeField] private RectTransform dealerChatToolTipIndication;
    [Header("Hand History Trigger")]
    [SerializeField] private LayoutElement handHistoryInfoMainPanelLE;
    [SerializeField] private RectTransform handHistoryPanelRectTransform;

    private void OnEnable()
    {
        HandHistoryButton.onClick.AddListener(OnHandHistoryBtnClick);
        DealerChatButton.onClick.AddListener(OnDealerChatButtonClick);
    }

    private void OnDisable()
    {
        HandHistoryButton.onClick.RemoveListener(OnHandHistoryBtnClick);
        DealerChatButton.onClick.RemoveListener(OnDealerChatButtonClick);
        
        // Cancels the pending tooltip hide and any running scale tweens so no callback runs while
        // the component is disabled. Both objects are then deactivated so they start hidden when
        // the component is enabled again.
        CancelInvoke(nameof(HideDealerChatToolTipIndication));
        dealerChatToolTipIndication.DOKill();
        handHistoryPanelRectTransform.DOKill();
        
        if (dealerChatToolTipIndication != null)
            dealerChatToolTipIndication.gameObject.SetActive(false);
        if (handHistoryPanelRectTransform != null)
            handHistoryPanelRectTransform.gameObject.SetActive(false);
    }

    private void PlayButtonTapSound()
    {
        Composition.Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }
    /// <summary>
    /// Triggered on clicking the Hand History button
    /// </summary>
    private void OnHandHistoryBtnClick()
    {
        PlayButtonTapSound();
        // Closes the hover panel before leaving for the lobby. The close does nothing when the
        // dealer chat feature is disabled.
        OnHandHistoryPanelTriggerExit();
        CustomTitlebar.TitlebarHandler.BringElectronWindowToFront();
        LobbyUtils.LobbyRedirectionManager.RedirectOnHandHistory(TableDataManager.GetHandHistoryParams());
        WindowController.Instance.SendToBack();
    }

    private void OnDealerChatButtonClick()
    {
        PlayButtonTapSound();
        // The click counts as discovering the feature, so CheckDealerChatIndication stops showing
        // nudges on later tables. The width reset and the hidden new marker undo the first-time
        // layout straight away.
        SaveDealerChatButtonKnown();
        if (!Extension.IsElveFen())
        {
            dealerChatNewIndicationObejct.SetActive(false);
            SetHandHistoryInfoPanelLayout(defaultWOfHandHistoryInfoPanel);
        }
        OnHandHistoryPanelTriggerExit();
        CustomTitlebar.TitlebarHandler.BringElectronWindowToFront();
        LobbyUtils.LobbyRedirectionManager.RedirectOnDealerChat(TableDataManager.GetDealerChatParams());
        WindowController.Instance.SendToBack();
    }
    
    private void CheckDealerChatIndication()
    {
        // Nudges run only when the feature is enabled, the static config asks for nudges, the user
        // has preference data and has not yet clicked the dealer chat button. Any failing check
        // leaves the UI untouched.
        if (!TableDataManager.IsDealerChatFeatureEnabled())
            return;
        var dealerChatConfig = TableDataManager.AppStaticConfig?.DealerChatConfig;
        if (dealerChatConfig == null || !dealerChatConfig.showNudges)
            return;

        var prefData = UserPrefs.GetUserPrefData(TableDataManager.UserName);
        if (prefData == null)
            return;
        
        if (prefData.isDealerChatfeatureKnown)
            return;
        
        // Tracks whether any nudge was shown so the dot appears only with the wider panel or the
        // tooltip. For example, with Extension.IsElveFen() true and the hover already known,
        // nothing is shown and the dot stays hidden.
        bool isNudgeIndicationVisible = false;
        if (!Extension.IsElveFen())
        {
            SetHandHistoryInfoPanelLayout(firstTimeCaseWOfHandHistoryInfoPanel);
            isNudgeIndicationVisible = true;
        }
        if (!prefData.isDealerChatHoverKnown)
        {
            ToggleDealerChatToolTipIndication();
            isNudgeIndicationVisible = true;
        }

        if (isNudgeIndicationVisible)
        {
            UpdateDealerChatDotIndicatorVisibility(true);
        }

        // Scheduled whenever the guards pass, even if no tooltip was shown; the hide then just
        // scales an inactive tooltip to zero. Opening the panel earlier hides the tooltip and
        // cancels this call.
        Invoke(nameof(HideDealerChatToolTipIndication), dealerChatIntroTooltipDuration);
    }

    private void UpdateDealerChatDotIndicatorVisibility(bool isActive)
    {
        if (dealerChatDotIndicationObject != null)
            dealerChatDotIndicationObject.SetActive(isActive);
        else
            UnityUtils.UnityLogger.Instance.Log("dealerChatDotIndicationObject is null");
    }

    private void SetHandHistoryInfoPanelLayout(float width)
    {
        if (handHistoryInfoMainPanelLE != null)
            handHistoryInfoMainPanelLE.preferredWidth = width;
        else
            UnityUtils.UnityLogger.Instance.Log("handHistoryInfoMainPanelLE is null");
    }

    private void HideDealerChatToolTipIndication()
    {
        ToggleDealerChatToolTipIndication(false);
    }
    
    /// <summary>
    /// Kills the running scale tween first so a show and a hide never fight over the scale. Showing
    /// scales to one from the current scale. Hiding also cancels the pending timed hide and
    /// deactivates the object only when the shrink tween completes.
    /// </summary>
    private void ToggleDealerChatToolTipIndication(bool toggleValue = true)
    {
        dealerChatToolTipIndication.DOKill();
        if (toggleValue)
        {
            dealerChatToolTipIndication.gameObject.SetActive(true);
            dealerChatToolTipIndication.DOScale(Vector3.one, AnimConstants.easeInSpeed);
        }
        else
        {
            CancelInvoke(nameof(HideDealerChatToolTipIndication));
            dealerChatToolTipIndication.DOScale(Vector3.zero, AnimConstants.easeInSpeed).OnComplete(() =>
            {
                dealerChatToolTipIndication.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Opening or closing the panel always clears both nudges, the dot and the tooltip. Opening
    /// also records that the user has hovered, turns off both button highlights and pops the panel
    /// in from scale zero. Closing deactivates the panel at once, with no tween.
    /// </summary>
    private void ToggleHandHistoryPanelTrigger(bool toggleValue = true)
    {
        handHistoryPanelRectTransform.DOKill();
        UpdateDealerChatDotIndicatorVisibility(false);
        ToggleDealerChatToolTipIndication(false);
        if (toggleValue)
        {
            SaveDealerChatHoveKnown();
            dealerButtonHighlightObject.SetActive(false);
            handHistoryButtonHighlightObject.SetActive(false);
            handHistoryPanelRectTransform.localScale = Vector3.zero;
            handHistoryPanelRectTransform.gameObject.SetActive(true);
            handHistoryPanelRectTransform.DOScale(Vector3.one, AnimConstants.easeInSpeed);
        }
        else
        {
            handHistoryPanelRectTransform.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Read-modify-write on the user's preferences. It writes back only when data exists and the
    /// flag is still false, so repeated hovers after the first cause no further writes.
    /// </summary>
    private void SaveDealerChatHoveKnown()
    {
        var prefUserData = UserPrefs.GetUserPrefData(TableDataManager.UserName);
        if (prefUserData == null || prefUserData.isDealerChatHoverKnown)
            return;
        
        prefUserData.isDealerChatHoverKnown = true;
        UserPrefs.SetUserPrefData(TableDataManager.UserName, prefUserData);
    }
    
    /// <summary>
    /// Same pattern as the hover flag, for the flag that CheckDealerChatIndication uses to stop all
    /// nudges.
    /// </summary>
    private void SaveDealerChatButtonKnown()
    {
        var prefUserData = UserPrefs.GetUserPrefData(TableDataManager.UserName);
        if (prefUserData == null || prefUserData.isDealerChatfeatureKnown)
            return;
        
        prefUserData.isDealerChatfeatureKnown = true;
        UserPrefs.SetUserPrefData(TableDataManager.UserName, prefUserData);
    }
    
    #region Public Methods
    
    public void OnPostTableInit()
    {
        CheckDealerChatIndication();
    }

    /// <summary>
    /// Repositions the panel only on tourney tables; UpdateHandHistoryTooltipPosition checks the
    /// same condition again.
    /// </summary>
    public void ApplyTableConfig()
    {
        if(TableDataManager.IsTourney)
            UpdateHandHistoryTooltipPosition();
    }

    /// <summary>
    /// Called with reports from mouseInRangeUtil. Leaving the info area closes the panel; staying
    /// inside does nothing.
    /// </summary>
    public void OnMouseInRectHandHistoryMainInfo(bool inRect)
    {
        if (inRect) 
            return;
        ToggleHandHistoryPanelTrigger(false);
    }

    /// <summary>
    /// Click path used when dealer chat is disabled. With the feature enabled, the hover panel
    /// handles interaction and this returns immediately.
    /// </summary>
    public void OnHandHistoryBtnPointerClick()
    {
        if (TableDataManager.IsDealerChatFeatureEnabled())
            return;
        PlayButtonTapSound();
        OnHandHistoryBtnClick();
    }

    /// <summary>
    /// Opening and closing through the trigger happen only when dealer chat is enabled.
    /// </summary>
    public void OnHandHistoryPanelTriggerEnter()
    {
        if (!TableDataManager.IsDealerChatFeatureEnabled())
            return;
        mouseInRangeUtil.enabled = true;
        ToggleHandHistoryPanelTrigger();
    }

    public void OnHandHistoryPanelTriggerExit()
    {
        if (!TableDataManager.IsDealerChatFeatureEnabled())
            return;
        mouseInRangeUtil.enabled = false;
        ToggleHandHistoryPanelTrigger(false);
    }

    private void UpdateHandHistoryTooltipPosition()
    {
        if (handHistoryPanelRectTransform == null || !TableDataManager.IsTourney)
        {
            return;
        }

        // The button's grandparent is the container whose width sets the shift. Any missing link
        // in the chain leaves positions unchanged.
        var buttonContainer = HandHistoryButton?.transform?.parent?.parent?.AsRectTransform();
        
        if (buttonContainer == null)
        {
            return;
        }

        // Example: a container 120 wide gives moveXBy 116. The panel's second child moves to x =
        // 116 and the panel itself to x = -116, with both y values kept. The panel must have at
        // least two children for GetChild(1).
        var moveXBy = buttonContainer.sizeDelta.x - 4f;
        var toggleButton = handHistoryPanelRectTransform.GetChild(1)?.AsRectTransform();
        
        if (toggleButton != null)
        {
            toggleButton.anchoredPosition = new Vector2(moveXBy, toggleButton.anchoredPosition.y);
        }

        handHistoryPanelRectTransform.anchoredPosition = new Vector2(-moveXBy, handHistoryPanelRectTransform.anchoredPosition.y);
    }

    #endregion
}
