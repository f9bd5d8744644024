/*
 * Shows responsible-gaming alerts for a blocked user, a poker break or a stake limit, and routes
 * their action buttons to a redirect. CheckResponsibleGaming decides which case applies from an
 * optional error code or the cached ResponsibleGamingData. ToggleResponsibleGamingAlert then shows
 * the one matching panel and records its code. For a poker break, GetTimeRemaining formats the
 * time left, and CheckForRevertButton sets the revert button from the revert count and the wait
 * before a revert is allowed. The action buttons send the recorded code with the redirect and then
 * close the alert.
 */
using System;
using System.Globalization;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.UnityUtils;
using SyteNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VGExtension;

public class ResponsibleGamingManager : MonoBehaviour
{
    [SerializeField] GameObject pokerBreakAlert;
    [SerializeField] GameObject stakeLimitAlert;
    [SerializeField] GameObject blockedUserAlert;
    
    [SerializeField] TextMeshProUGUI pokerBreakDaysLeftText;

    [SerializeField] Button alertBGButton;
    [SerializeField] Button pokerBreakAlertCloseButton;
    [SerializeField] Button stakeLimitAlertCloseButton;
    [SerializeField] Button userBlockAlertCloseButton;

    [SerializeField] Button stakeLimitOkayButton;

    [SerializeField] Button revertPokerBreakButton;
    [SerializeField] TextMeshProUGUI revertPokerBreakButtonText;

    [SerializeField] Button chatSupportButton;

    [SerializeField] Sprite buttonDisabledStateBgSprite;
    [SerializeField] Sprite buttonEnabledStateBgSprite;

    /// <summary>
    /// Every ToggleResponsibleGamingAlert call overwrites this value, including closing, which sets
    /// it to None.
    /// </summary>
    ResponsibleGamingErrorCode currentResponsibleGamingErrorCode;

    public string TEST_BadgeData;

    void OnEnable()
    {
        pokerBreakAlertCloseButton.onClick.AddListener(OnCloseAlertPanel);
        stakeLimitAlertCloseButton.onClick.AddListener(OnCloseAlertPanel);
        userBlockAlertCloseButton.onClick.AddListener(OnCloseAlertPanel);

        alertBGButton.onClick.AddListener(OnCloseAlertPanel);
        stakeLimitOkayButton.onClick.AddListener(OnCloseAlertPanel);

        revertPokerBreakButton.onClick.AddListener(OnClickResponsibleGamingActionButton);
        chatSupportButton.onClick.AddListener(OnClickResponsibleGamingActionButton);
    }

    void OnDisable()
    {
        pokerBreakAlertCloseButton.onClick.RemoveListener(OnCloseAlertPanel);
        stakeLimitAlertCloseButton.onClick.RemoveListener(OnCloseAlertPanel);
        userBlockAlertCloseButton.onClick.RemoveListener(OnCloseAlertPanel);

        alertBGButton.onClick.RemoveListener(OnCloseAlertPanel);
        stakeLimitOkayButton.onClick.RemoveListener(OnCloseAlertPanel);

        revertPokerBreakButton.onClick.RemoveListener(OnClickResponsibleGamingActionButton);
        chatSupportButton.onClick.RemoveListener(OnClickResponsibleGamingActionButton);
    }

    /// <summary>
    /// Returns true whenever a restriction applies, whether or not an alert is shown. Practice
    /// games always return false. The checks run in priority order: blocked user, then poker break,
    /// then stake limit. For example, an error code of StakeLimit still shows the blocked-user
    /// alert if the cached data has isUserBlocked set. A stake limit comes only from the error
    /// code, never from cached data.
    /// </summary>
    public bool CheckResponsibleGaming(int? errorCode = null, bool showUIAlert = true)
    {
        if (TableDataManager.IsPracticeGame()) return false;

        if (errorCode == (int)ResponsibleGamingErrorCode.BlockedUser
            || (TableDataManager.ResponsibleGamingData != null 
            && TableDataManager.ResponsibleGamingData.isUserBlocked))
        {
            if (showUIAlert)
            {
                ToggleResponsibleGamingAlert(true, ResponsibleGamingErrorCode.BlockedUser);
            }            
        }
        else if (errorCode == (int)ResponsibleGamingErrorCode.PokerBreak
            || (TableDataManager.ResponsibleGamingData != null
            && TableDataManager.ResponsibleGamingData.isPokerBreakActive))
        {
            if (showUIAlert)
            {
                ToggleResponsibleGamingAlert(true, ResponsibleGamingErrorCode.PokerBreak);
            }
        }
        else if (errorCode == (int)ResponsibleGamingErrorCode.StakeLimit)
        {
            if (showUIAlert)
            {
                ToggleResponsibleGamingAlert(true, ResponsibleGamingErrorCode.StakeLimit);
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    void ToggleResponsibleGamingAlert(bool value, ResponsibleGamingErrorCode errorCode  = ResponsibleGamingErrorCode.None)
    {
        currentResponsibleGamingErrorCode = errorCode;
        // Closing, or passing None, hides all three panels but leaves the backdrop button
        // untouched. OnCloseAlertPanel hides the backdrop separately.
        if (!value || errorCode == ResponsibleGamingErrorCode.None)
        {   
            pokerBreakAlert.SetActive(false);
            stakeLimitAlert.SetActive(false);
            blockedUserAlert.SetActive(false);
            return;
        }

        if (errorCode == ResponsibleGamingErrorCode.BlockedUser)
        {
            pokerBreakAlert.SetActive(false);
            stakeLimitAlert.SetActive(false);
            blockedUserAlert.SetActive(true);            
        }
        else if (errorCode == ResponsibleGamingErrorCode.PokerBreak)
        {
            // Without cached data there are no dates to show, so the backdrop is hidden and the
            // panels stay unchanged.
            if (TableDataManager.ResponsibleGamingData == null)
            {
                alertBGButton.gameObject.SetActive(false);
                return;
            }
            
            // Restores full opacity, since CheckForRevertButton may have dimmed this text on an
            // earlier showing.
            revertPokerBreakButtonText.color = Color.white;

            var pokerBreakEndTime = GetTimeRemaining(TableDataManager.ResponsibleGamingData.pokerBreakEndDate);
            
            LanguageModule.SetTMP_FontAssetForLanguage(pokerBreakDaysLeftText);
            pokerBreakDaysLeftText.SetText(pokerBreakEndTime);

           CheckForRevertButton();

            pokerBreakAlert.SetActive(true);
            stakeLimitAlert.SetActive(false);
            blockedUserAlert.SetActive(false);
        }
        else if (errorCode == ResponsibleGamingErrorCode.StakeLimit)
        {
            pokerBreakAlert.SetActive(false);
            stakeLimitAlert.SetActive(true);
            blockedUserAlert.SetActive(false);
        }

        alertBGButton.gameObject.SetActive(true);
    }

    void CheckForRevertButton()
    {
        // When the revert feature is off or not configured, or Extension.IsElveFen() is true, the
        // button keeps whatever state it already had.
        if (TableDataManager.AppStaticConfig == null ||
    TableDataManager.AppStaticConfig.ResponsibleGamingConfig == null ||
    TableDataManager.AppStaticConfig.ResponsibleGamingConfig.PokerBreakConfig == null ||
    !TableDataManager.AppStaticConfig.ResponsibleGamingConfig.PokerBreakConfig.IsPokerBreakRevertLimitEnabled||
    Extension.IsElveFen())
        {
            return;
        }

        // An empty string means revert is already allowed, because the date is blank, unparsable
        // or in the past.
        var revertButtonEnableTime =
            GetTimeRemaining(TableDataManager.ResponsibleGamingData.RevertAllowedAfter);


        // Below the revert limit and still waiting, the button is shown dimmed and disabled. At or
        // over the limit and still waiting, it is hidden. Once the wait is over, it is shown and
        // enabled whatever the count. If MaxPokerBreakRevertAllowed is null, both comparisons are
        // false. For example, a count of 1, a maximum of 2 and 5 hours left gives the dimmed
        // button.
        if (TableDataManager.ResponsibleGamingData.PokerBreakRevertCount <
            TableDataManager.AppStaticConfig?.ResponsibleGamingConfig?.PokerBreakConfig
                ?.MaxPokerBreakRevertAllowed && !string.IsNullOrEmpty(revertButtonEnableTime))
        {
            revertPokerBreakButton.gameObject.SetActive(true);
            revertPokerBreakButton.interactable = false;
            var color = revertPokerBreakButtonText.color;
            color.a = 0.4f;
            revertPokerBreakButtonText.color = color;
            return;
        }


        if (TableDataManager.ResponsibleGamingData.PokerBreakRevertCount >=
            TableDataManager.AppStaticConfig?.ResponsibleGamingConfig?.PokerBreakConfig
                ?.MaxPokerBreakRevertAllowed && !string.IsNullOrEmpty(revertButtonEnableTime))
        {
            revertPokerBreakButton.gameObject.SetActive(false);
            revertPokerBreakButton.interactable = false;
            return;
        }

        if (string.IsNullOrEmpty(revertButtonEnableTime))
        {
            revertPokerBreakButton.gameObject.SetActive(true);
            revertPokerBreakButton.interactable = true;
            return;
        }
    }

    public void OnCloseAlertPanel()
    {
        // The backdrop is hidden here because ToggleResponsibleGamingAlert(false) hides only the
        // panels.
        alertBGButton.gameObject.SetActive(false);
        ToggleResponsibleGamingAlert(false);
    }

    void OnClickResponsibleGamingActionButton()
    {        
        // The code is read before OnCloseAlertPanel runs, because that call resets it to None.
        LobbyRedirectionManager.RedirectOnResponsibleGaming(new ResponsibleGamingParams(currentResponsibleGamingErrorCode.ToString()));
        OnCloseAlertPanel();
    }

    /// <summary>
    /// Returns an empty string for blank, unparsable or past dates. Above one day, the time is
    /// rounded up to whole days for the translated text; otherwise it is shown as hours and
    /// minutes. For example, 90,000 s gives 2 days, 5,000 s gives "01h : 23m", and exactly 86,400 s
    /// gives "24h : 00m".
    /// </summary>
    string GetTimeRemaining(string endDate)
    {
        if (string.IsNullOrWhiteSpace(endDate)) return string.Empty;

        // AssumeUniversal reads a date with no zone as UTC, and AdjustToUniversal converts a date
        // with an offset to UTC, so the subtraction from UtcNow compares like with like.
        if (!DateTime.TryParse(endDate, null, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var gmtDate))
        {
            return string.Empty;
        }

        var currentUtcTime = DateTime.UtcNow;
        var timeLeft = gmtDate - currentUtcTime;

        if (timeLeft.TotalSeconds <= 0) return string.Empty;

        var balanceTimeInSeconds = Math.Max((int)Math.Round(timeLeft.TotalSeconds), 0);
        const int oneDayInSeconds = 24 * 60 * 60;

        if (balanceTimeInSeconds > oneDayInSeconds)
        {
            var days = Mathf.CeilToInt((float)balanceTimeInSeconds / oneDayInSeconds);
            return LanguageModule.GetTranslatedValue(AppStringKey.ResponsibleGaming_PokerBreakAlert_DescriptionDaysText, "Days", days);
        }

        var totalHours = balanceTimeInSeconds / 3600;
        var minutes = (balanceTimeInSeconds % 3600) / 60;

        return $"{totalHours:D2}h : {minutes:D2}m";
    }
}
