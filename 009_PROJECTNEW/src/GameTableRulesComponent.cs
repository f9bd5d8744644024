/*
 * Chooses at most one rules or info popup per call and opens and closes the matching panels.
 * ShowInfoPopupsBasedOnPriority walks a fixed order of features and bumps a per-user counter that
 * UpdateShowCount saves, so each popup stops once its counter reaches the configured cap. Some
 * popups are raised through AppLevelEvents.ShowPopupType, while the all-in-or-fold and must-show
 * panels are opened here. This component also answers that event for the EV cashout and must-show
 * types, and closes the EV cashout panel on OnTableCenterActivity.
 */
using _PROJECT_NEW.Scripts.Composition;
using UnityEngine;

public class GameTableRulesComponent : MonoBehaviour
{
    [SerializeField] private Transform allInFoldRules;

    [SerializeField] private Transform preFlopExtraTime;

    [SerializeField] private Transform transferWinnings;

    [SerializeField] private Transform evCashout;
    [SerializeField] private Transform mustShowInfo;

    /// <summary>
    /// Subscribed in Awake rather than OnEnable, so the handlers stay attached while the object is
    /// inactive and are removed only in OnDestroy.
    /// </summary>
    private void Awake()
    {
        AppLevelEvents.ShowPopupType += ShowInfoPopUpPanel;
        AppLevelEvents.OnTableCenterActivity += OnTableCenterActivityClose;
    }

    private void OnTableCenterActivityClose()
    {
        OnEvCashoutCloseClick();
    }

    public void ShowInfoPopupsBasedOnPriority()
    {
        // Without static config or loaded user prefs no counter can be read, so nothing is shown.
        if (TableDataManager.AppStaticConfig == null || UserPrefs.CurrentUserPrefData == null)
            return;

        // The order sets priority: K poker, offload chips, all-in-or-fold, no-limp, then
        // must-show. The first feature still under its cap wins and the method returns. With no
        // KPokerConfig the cap falls back to 2, so counts 0 and 1 show the popup and a count of 2
        // stops it.
        if (TableDataManager.IsKPoker &&
            UserPrefs.CurrentUserPrefData.kPokerInfoPopupCount < (TableDataManager.AppStaticConfig.KPokerConfig?.InfoPopupMaxCounter ?? 2))
        {
            // The count is raised and saved before the event fires.
            UserPrefs.CurrentUserPrefData.kPokerInfoPopupCount++;
            UpdateShowCount();
            AppLevelEvents.ShowPopupType?.Invoke(PopupHandlerType.KPokerInfo);
            return;
        }

        if (TableDataManager.IsOffloadChipsEnabled() && UserPrefs.CurrentUserPrefData.offloadChipsInfoPopupCount <
            TableDataManager.AppStaticConfig.ChipsOffloadConfig.ChipsInfoMaxCounter)
        {
            UserPrefs.CurrentUserPrefData.offloadChipsInfoPopupCount++;
            UpdateShowCount();
            AppLevelEvents.ShowPopupType?.Invoke(PopupHandlerType.OffloadChipsInfo);
            return;
        }

        if (TableDataManager.IsAllInFold() && TableDataManager.AppStaticConfig.AllinOrFoldGameConfig != null &&
            UserPrefs.CurrentUserPrefData.aofInfoPopupShownCount <
            TableDataManager.AppStaticConfig.AllinOrFoldGameConfig.MaxInfoPopUpCount)
        {
            ToggleAllInFoldRulesPanel(true);
            return;
        }

        if (!TableDataManager.IsTourney && TableDataManager.IsNoLimp &&
            UserPrefs.CurrentUserPrefData.noLimpInfoPopupCount < (TableDataManager.AppStaticConfig.NoLimpConfig?.NoLimpInfoPopupMaxCounter ?? 2))
        {
            UserPrefs.CurrentUserPrefData.noLimpInfoPopupCount++;
            UpdateShowCount();
            AppLevelEvents.ShowPopupType?.Invoke(PopupHandlerType.NoLimpInfo);
            return;
        }

        // Tourney tables, and tables without the must-show feature, end the chain here.
        if (TableDataManager.IsTourney || !TableDataManager.IsMustShowFeatureEnabled) return;
        // The cap is read through ?., so with no EvChopConfig the lifted comparison against null
        // is false and the panel is not shown.
        if (UserPrefs.CurrentUserPrefData.mustShowInfoPopupShowCount <
            TableDataManager.AppStaticConfig.EvChopConfig?.EVChopInfoPopupMaxCounter)
        {
            ToggleMustShowFeatureInfoPanel(true);
        }
    }

    /// <summary>
    /// Writes the whole CurrentUserPrefData back under TableDataManager.UserName, so each raised
    /// counter is stored right away.
    /// </summary>
    private void UpdateShowCount()
    {
        UserPrefs.SetUserPrefData(TableDataManager.UserName, UserPrefs.CurrentUserPrefData);
    }

    /// <summary>
    /// Only opening counts as a showing; closing just hides the panel and reports the closed state
    /// to InputUtil.RaiseScrollGuard.
    /// </summary>
    private void ToggleAllInFoldRulesPanel(bool isActive)
    {
        if (isActive)
        {
            UserPrefs.CurrentUserPrefData.aofInfoPopupShownCount++;
            UpdateShowCount();
        }

        allInFoldRules.gameObject.SetActive(isActive);
        InputUtil.RaiseScrollGuard.UpdatePanelState(isActive);
    }

    private void TogglePreFlopExtraTimePanel(bool isActive)
    {
        if (isActive)
        {
            UserPrefs.CurrentUserPrefData.timeBankInfoPopupCount++;
            UpdateShowCount();
        }

        preFlopExtraTime.gameObject.SetActive(isActive);
        InputUtil.RaiseScrollGuard.UpdatePanelState(isActive);
    }

    private void ToggleEVChopInfoPanel(bool isActive)
    {
        if (isActive)
        {
            UserPrefs.CurrentUserPrefData.evChopRulePopupCount++;
            UpdateShowCount();
        }

        evCashout.gameObject.SetActive(isActive);
        InputUtil.RaiseScrollGuard.UpdatePanelState(isActive);
    }

    private void ToggleTransferWinningsPanel(bool isActive)
    {
        if (isActive)
        {
            UserPrefs.CurrentUserPrefData.transferWinningsPopupCount++;
            UpdateShowCount();
        }

        transferWinnings.gameObject.SetActive(isActive);
        InputUtil.RaiseScrollGuard.UpdatePanelState(isActive);
    }

    private void ToggleEvCashoutPanel(bool isActive)
    {
        transferWinnings.gameObject.SetActive(isActive);
    }

    public void OnAllInFoldCloseClick()
    {
        ToggleAllInFoldRulesPanel(false);
        InputUtil.RaiseScrollGuard.UpdatePanelState(false);
    }

    public void OnPreFlopCloseClick()
    {
        TogglePreFlopExtraTimePanel(false);
        InputUtil.RaiseScrollGuard.UpdatePanelState(false);
    }

    public void OnTransferWiiningsCloseClick()
    {
        ToggleTransferWinningsPanel(false);
        InputUtil.RaiseScrollGuard.UpdatePanelState(false);
    }

    /// <summary>
    /// Also reached from OnTableCenterActivity with no sound; callers can pass true to play the tap
    /// sound first.
    /// </summary>
    public void OnEvCashoutCloseClick(bool playButtonSound = false)
    {
        if (playButtonSound)
        {
            PlayButtonTapSound();
        }

        ToggleEVChopInfoPanel(false);
        InputUtil.RaiseScrollGuard.UpdatePanelState(false);
    }

    public void OnClickMustShowInfoPanelCloseButton(bool playButtonSound = false)
    {
        if (playButtonSound)
        {
            PlayButtonTapSound();
        }

        ToggleMustShowFeatureInfoPanel(false);
        InputUtil.RaiseScrollGuard.UpdatePanelState(false);
    }

    private void ToggleMustShowFeatureInfoPanel(bool isActive)
    {
        if (isActive)
        {
            UserPrefs.CurrentUserPrefData.mustShowInfoPopupShowCount++;
            UpdateShowCount();
        }

        mustShowInfo.gameObject.SetActive(isActive);
        InputUtil.RaiseScrollGuard.UpdatePanelState(isActive);
    }

    /// <summary>
    /// Handles only EvCashOutInfo and MustShowInfo, opening one and hiding the other so the two
    /// never stack. Other popup types, including those raised above, pass through untouched.
    /// Opening a panel here does not raise evChopRulePopupCount or mustShowInfoPopupShowCount.
    /// </summary>
    private void ShowInfoPopUpPanel(PopupHandlerType type)
    {
        switch (type)
        {
            case PopupHandlerType.EvCashOutInfo:
                mustShowInfo.gameObject.SetActive(false);
                evCashout.gameObject.SetActive(true);
                InputUtil.RaiseScrollGuard.UpdatePanelState(true);
                break;
            case PopupHandlerType.MustShowInfo:
                evCashout.gameObject.SetActive(false);
                mustShowInfo.gameObject.SetActive(true);
                InputUtil.RaiseScrollGuard.UpdatePanelState(true);
                break;
        }
    }

    private void PlayButtonTapSound()
    {
        Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }
    
    /// <summary>
    /// Detaches the same two handlers added in Awake, so the static events hold no reference to a
    /// destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        AppLevelEvents.ShowPopupType -= ShowInfoPopUpPanel;
        AppLevelEvents.OnTableCenterActivity -= OnTableCenterActivityClose;
    }
}
