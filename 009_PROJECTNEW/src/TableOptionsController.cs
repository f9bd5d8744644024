/*
 * Drives the seated player's table options panel, which holds straddle, run it twice, auto
 * offload, auto rebuy and three sit-out toggles. Clicks reach the handlers through onValueChanged
 * listeners added in OnEnable and removed in OnDisable. Each handler plays a tap sound, some also
 * log a tracking event, and each sends its request through a handler class. Outside callers set
 * toggle state through the Update… methods, which use SetIsOnWithoutNotify so reflecting state
 * never echoes back as a new request. ShowOptionsPanel opens the panel and aligns it to the
 * options button.
 */
using System;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TableOptionsController : MonoBehaviour
{
    [SerializeField] private Toggle straddleButton;
    [SerializeField] private Toggle runItTwiceButton;
    [SerializeField] private Toggle autoOffloadButton;
    [SerializeField] private Toggle autoRebuyButton;
    [SerializeField] private Toggle sitOutButton;
    [SerializeField] private Toggle sitOutAllTablesNextHand;
    [SerializeField] private Toggle sitOutAllTablesNextBB;
    [SerializeField] private Image buttonArrowImage;
    [SerializeField] private RectTransform panelRectTransform;
    [SerializeField] private RectTransform optionsButtonRect;
    [SerializeField] private RectTransform panelArrowRect;
    [SerializeField] private RectTransform closingLayerRect; 

    /// <summary>
    /// Starts with a no-op so it is never null when invoked. Awake adds UpdateSitoutToggle and
    /// OnDestroy removes it.
    /// </summary>
    public System.Action<bool> UpdateSitout = a => {};

    /// <summary>
    /// Run it twice is not part of this check, so a table showing only that toggle never opens the
    /// panel.
    /// </summary>
    public bool CanShowOptionsPanel => 
        straddleButton.gameObject.activeSelf ||
        autoOffloadButton.gameObject.activeSelf ||
        autoRebuyButton.gameObject.activeSelf ||
        sitOutButton.gameObject.activeSelf ||
        sitOutAllTablesNextHand.gameObject.activeSelf ||
        sitOutAllTablesNextBB.gameObject.activeSelf;

    private void Awake()
    {
        UpdateSitout += UpdateSitoutToggle;
        // Subscribed for the whole lifetime, in Awake and OnDestroy, so seat changes reset the
        // toggles even while the panel object is inactive.
        SeatInfo.onUserSeated += DisableSitoutToggle;
        // Auto-offload starts hidden.
        autoOffloadButton?.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        UpdateSitout -= UpdateSitoutToggle;
        SeatInfo.onUserSeated -= DisableSitoutToggle;
    }

    private void OnEnable()
    {
        // Listeners exist only while the panel is active. OnDisable removes the same handlers, so
        // reopening does not add duplicates.
        straddleButton.onValueChanged.AddListener(OnStraddleBtnClick);
        runItTwiceButton.onValueChanged.AddListener(OnRunItTwiceBtnClick);
        autoOffloadButton.onValueChanged.AddListener(OnAutoOffloadBtnClick);
        autoRebuyButton.onValueChanged.AddListener(OnAutoRebuyButtonClick);
        sitOutButton.onValueChanged.AddListener(OnSitOutBtnClick);
        sitOutAllTablesNextHand.onValueChanged.AddListener(OnSitOutAllTablesNextHandBtnClick);
        sitOutAllTablesNextBB.onValueChanged.AddListener(OnSitOutAllTablesNextBBBtnClick);
    }

    public void UpdateSitoutToggle(bool isOn)
    {
        // Set without notify, so reflecting state here does not call OnSitOutBtnClick and send a
        // sit-out request again.
        sitOutButton.SetIsOnWithoutNotify(isOn);
    }
    
    public void UpdateSitOutAllTablesNextHandToggle(bool isOn)
    {
        sitOutAllTablesNextHand.SetIsOnWithoutNotify(isOn);
    }
    
    public void UpdateSitOutAllTablesNextBBToggle(bool isOn)
    {
        sitOutAllTablesNextBB.SetIsOnWithoutNotify(isOn);
    }
    
    /// <summary>
    /// Runs on every seat change, seated or not, and ignores the isSeated argument. Every toggle
    /// except run it twice is cleared silently.
    /// </summary>
    private void DisableSitoutToggle(bool isSeated)
    {
        sitOutButton.SetIsOnWithoutNotify(false);
        sitOutAllTablesNextHand.SetIsOnWithoutNotify(false);
        sitOutAllTablesNextBB.SetIsOnWithoutNotify(false);
        straddleButton.SetIsOnWithoutNotify(false);
        autoOffloadButton.SetIsOnWithoutNotify(false);
        autoRebuyButton.SetIsOnWithoutNotify(false);
    }

    public void UpdateSitoutTournamentToggle(bool isOn)
    {
    }

    public void UpdateSitoutAllToggle(bool isOn)
    {
    }
    
    private void OnDisable()
    {
        straddleButton.onValueChanged.RemoveListener(OnStraddleBtnClick);
        runItTwiceButton.onValueChanged.RemoveListener(OnRunItTwiceBtnClick);
        autoOffloadButton.onValueChanged.RemoveListener(OnAutoOffloadBtnClick);
        autoRebuyButton.onValueChanged.RemoveListener(OnAutoRebuyButtonClick);
        sitOutButton.onValueChanged.RemoveListener(OnSitOutBtnClick);
        sitOutAllTablesNextHand.onValueChanged.RemoveListener(OnSitOutAllTablesNextHandBtnClick);
        sitOutAllTablesNextBB.onValueChanged.RemoveListener(OnSitOutAllTablesNextBBBtnClick);
    }

    public void ShowOptionsPanel()
    {
        // Returns when every option toggle counted above is hidden, leaving the arrow and the
        // panel untouched.
        if (!CanShowOptionsPanel) return;
        
        // Flipping the arrow vertically marks the menu as open; HideOptionsPanel restores scale
        // one.
        buttonArrowImage.transform.localScale = new Vector3(1, -1, 1);
        
        // Auto offload is re-read from the shared GameState flag each time the panel opens, so the
        // toggle matches a value set elsewhere, including by OnAutoOffloadBtnClick.
        autoOffloadButton.SetIsOnWithoutNotify(_PROJECT_NEW.Prefabs.Components.TableEventHandler.GameState.IsAutoBuyoutEnabled);
        gameObject.SetActive(true);
        // Alignment runs after activation. The shift is relative, so a panel that is already
        // aligned gets a zero delta.
        AlignArrowToOptionsButton();
    }

    private void AlignArrowToOptionsButton()
    {
        // Any missing reference skips alignment. The closing layer is optional and is checked on
        // its own below.
        if (optionsButtonRect == null || panelArrowRect == null || panelRectTransform == null) return;

        var buttonPosition = optionsButtonRect.TransformPoint(optionsButtonRect.rect.center).y;
        var panelArrowPosition = panelArrowRect.TransformPoint(panelArrowRect.rect.center).y;
        // Only the vertical gap is applied. With the button centre at y 300 and the arrow centre
        // at y 260, the panel moves up 40 and the closing layer moves down 40.
        var newPosition = new Vector3(0, buttonPosition - panelArrowPosition, 0);
        panelRectTransform.position += newPosition;
        if(closingLayerRect != null) closingLayerRect.position -= newPosition;
    }

    public void HideOptionsPanel()
    {
        buttonArrowImage.transform.localScale = Vector3.one;
        gameObject.SetActive(false);
    }
    public void ShowStraddleAndRITOptions(bool showStraddle, bool showRunItTwice)
    {        
        ToggleStraddleButton(showStraddle);
        ToggleRunItTwiceButton(showRunItTwice);
    }
    
    public void UpdateTournamentOptions()
    {
        // Tournament tables hide both straddle and run it twice.
        ShowStraddleAndRITOptions(false, false);
    }

    public void ToggleStraddleButton(bool isActive)
    {
        if (straddleButton != null && straddleButton.gameObject != null)
        {
            straddleButton.gameObject.SetActive(isActive);
        }
    }
        
    public void UpdateStraddleToggle(bool isOn)
    {
        straddleButton.SetIsOnWithoutNotify(isOn);
    }

    public void ToggleRunItTwiceButton(bool isActive)
    {
        if (runItTwiceButton != null && runItTwiceButton.gameObject != null)
        {
            runItTwiceButton.gameObject.SetActive(isActive);
        }
    }
    
    public void UpdateRunItTwiceBtnToggle(bool isOn)
    {
        runItTwiceButton.SetIsOnWithoutNotify(isOn);
    }

    public void ToggleSitOutButtons(bool isActive)
    {
        sitOutButton.gameObject.SetActive(isActive);
        sitOutAllTablesNextHand.gameObject.SetActive(isActive);
        sitOutAllTablesNextBB.gameObject.SetActive(isActive);
        // Auto rebuy follows the sit-out buttons only on tourney tables; elsewhere its visibility
        // is left as it was.
        if (TableDataManager.IsTourney)
        {
            ToggleAutoRebuyButton(isActive);
        }
    }

    public void ToggleSitOutTournamentButton(bool isActive)
    {
    }

    public void ToggleAutoRebuyButton(bool isActive)
    {
        // Shown only when it is requested and TableDataManager.IsRebuyAllowed is also true; either
        // being false hides it.
        autoRebuyButton.gameObject.SetActive(isActive && TableDataManager.IsRebuyAllowed);
    }

    public void ToggleSitOutAllButton(bool isActive)
    {
    }
    
    private void PlayButtonTapSound()
    {
        Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }
    
    private void OnStraddleBtnClick(bool isSelected)
    {
        PlayButtonTapSound();
        StraddleHandler.Straddle(isSelected, true);
    }

    private void OnRunItTwiceBtnClick(bool isSelected)
    {
        PlayButtonTapSound();
        LobbyTrackEventManager.RitClicked();
        RunItTwiceHandler.RunItTwiceRequest(isSelected);
    }
    
    private void OnAutoOffloadBtnClick(bool isSelected)
    {
        PlayButtonTapSound();
        // The shared flag is set before the request is sent, so the next ShowOptionsPanel shows
        // this choice.
        _PROJECT_NEW.Prefabs.Components.TableEventHandler.GameState.IsAutoBuyoutEnabled = isSelected;
        OffloadChipsHandler.OffloadUserChips(isSelected);
    }
    
    private void OnSitOutBtnClick(bool isSelected)
    {
        PlayButtonTapSound();
        LobbyTrackEventManager.SitOutNextHandClikced();
        SitOutHandler.SitOut(isSelected, SitoutType.SitOut);
    }
    
    private void OnSitOutTournamentBtnClick(bool isSelected)
    {
        PlayButtonTapSound();
        SitOutHandler.SitOut(isSelected,SitoutType.TournamentSitOut);
    }
    
    private void OnSitOutAllTablesNextHandBtnClick(bool isSelected)
    {
        PlayButtonTapSound();
        LobbyTrackEventManager.SitOutAllTablesNextHandClicked();
        SitOutHandler.SitOut(isSelected, SitoutType.SitOutAllTablesNextHand);
    }
    
    private void OnSitOutAllTablesNextBBBtnClick(bool isSelected)
    {
        PlayButtonTapSound();
        LobbyTrackEventManager.SitOutAllTablesNextBBClicked();
        SitOutHandler.SitOut(isSelected, SitoutType.SitOutAllTablesNextBB);
    }

    /// <summary>
    /// Static, so it can be called without a panel instance. It only clears the single-table
    /// sit-out through SitOutHandler and leaves every toggle as it is.
    /// </summary>
    public static void ResetSitOutOptions()
    {
        SitOutHandler.SitOut(false, SitoutType.SitOut);
    }

    public void OnAutoRebuyButtonClick(bool isSelected)
    {
        PlayButtonTapSound();
        // When enabling and the responsible gaming check returns true, the toggle is reverted
        // silently and no rebuy request or tracking event is sent.
        if (isSelected && ScriptReferenceManager.Instance.ResponsibleGamingManager.CheckResponsibleGaming())
        {
            autoRebuyButton.SetIsOnWithoutNotify(false);
            return;
        }
        // The tourney name and description are read with ?., so a missing TourneyTableProperties
        // sends nulls instead of throwing.
        LobbyTrackEventManager.AutoReBuyClicked(new AutoRebuyGAParam(
            TableDataManager.TourneyEntryFee, 
            TableDataManager.TourneyTableProperties?.tourneyName, 
            TableDataManager.TourneyTableProperties?.tournamentDesc));
        ReBuyHandler.ReBuyRequest(isSelected, false, true, 0);
    }

    public void UpdateAutoRebuyToggle(bool isSelected)
    {
        autoRebuyButton.SetIsOnWithoutNotify(isSelected);
    }

    private void OnSitOutAllBtnClick(bool isSelected)
    {
        PlayButtonTapSound();
        SitOutHandler.SitOut(isSelected, SitoutType.SitOutAllTables);
    }
}
