/*
 * Drives a player's HUD stats widget: it shows or hides the header, the power-up marker and the
 * player frame with its logo, and routes two button clicks to popups on the scoped AICController.
 * Button listeners are added in Start and removed in OnDestroy. SetIsCurrentPlayer stores a flag
 * that is passed with the power-up info tracking event. The info click also sends a tag-click
 * event, but only under the conditions checked in SendCTOnHudStatsTagClicked.
 */
using _PROJECT_NEW.AllInClub;
using _PROJECT_NEW.Scripts.LobbyUtils;
using UnityEngine;
using UnityEngine.UI;
using _PROJECT_NEW.Scripts.Composition;

public class AICHUDStats : MonoBehaviour
{
    [SerializeField] private GameObject hudStatsMemberHeader;
    [SerializeField] private GameObject hudStatsMemberPlayerFrame;
    [SerializeField] private GameObject hudStatsMemberLogo;
    [SerializeField] private GameObject powerUpActive;
    [SerializeField] private Button infoButton;
    [SerializeField] private Button powerUpInfoButton;

    /// <summary>
    /// Stays false until SetIsCurrentPlayer is called, and is read only when the power-up info
    /// click is tracked.
    /// </summary>
    private bool isSelfPlayer;

    private void Start()
    {
        infoButton.onClick.AddListener(OnInfoButtonClicked);
        powerUpInfoButton.onClick.AddListener(OnPowerUpInfoInfoButtonClicked);
    }

    private void OnDestroy()
    {
        infoButton.onClick.RemoveListener(OnInfoButtonClicked);
        powerUpInfoButton.onClick.RemoveListener(OnPowerUpInfoInfoButtonClicked);
    }

    private void OnInfoButtonClicked()
    {
        Scoped.Get<AICController>().ShowAICInfoPopup();
        SendCTOnHudStatsTagClicked();
    }

    private void OnPowerUpInfoInfoButtonClicked()
    {
        Scoped.Get<AICController>().ShowAICPowerUpInfoPopup();
        LobbyTrackEventManager.TableHudAicPowerUpInfoClicked(isSelfPlayer);
    }

    public void ToggleHudStatsMemberHeader(bool isActive)
    {
        hudStatsMemberHeader.SetActive(isActive);
    }
    
    public void TogglePowerUpActive(bool isActive)
    {
        powerUpActive.SetActive(isActive);
    }

    public void TogglePlayerFrame(bool isActive)
    {
        // The frame and the logo always share visibility.
        hudStatsMemberPlayerFrame.SetActive(isActive);
        hudStatsMemberLogo.SetActive(isActive);
    }
    
    public void SetIsCurrentPlayer(bool isCurrentPlayer)
    {
        isSelfPlayer = isCurrentPlayer;
    }

    private void SendCTOnHudStatsTagClicked()
    {
        // Nothing is sent when no HudStatsView is registered in the table scope.
        HudStatsView hudStatsView = TableScope.GetOrNull<HudStatsView>();
        if (hudStatsView != null)
        {
            // The selected user id is compared as a string with TableDataManager.UserId, so the
            // event fires only for the local user's own stats.
            if (hudStatsView.GetSelectHudStatsUserId().ToString() == TableDataManager.UserId)
            {
                if (!TableDataManager.AicMemberData.aicActiveMember)
                {
                    LobbyTrackEventManager.HudStatsTagClicked();
                }
            }
        }
    }
}
