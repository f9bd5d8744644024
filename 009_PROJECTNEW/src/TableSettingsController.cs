/*
 * Runs the table menu's settings panel. On start it sets the keyboard shortcut hints for macOS or
 * Windows. While enabled it wires three buttons: settings, theme and leave seat. Settings and
 * theme both open the table settings screen through redirection, each on a different tab. Leave
 * seat opens a confirmation popup: confirming leaves the seat and hides the popup, while
 * cancelling only hides it. Other code can use two public toggles to hide the leave button's
 * parent panel or to show the blocker image.
 */
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.LobbyUtils.Params;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TableSettingsController : TableMenuLayoutBase
{
    [SerializeField]
    private Button tableSettingsButton;

    [SerializeField]
    private TextMeshProUGUI tableSettingsCommandText;

    [SerializeField]
    private Button tableThemeButton;

    [SerializeField]
    private TextMeshProUGUI tableThemeCommandText;

    [SerializeField]
    private Button leaveSeatButton;

    [SerializeField]
    private Image leaveButtonBlocker;

    #region Initialize

    private void Start()
    {
        RuntimePlatform runtimePlatform = Application.platform;
        // Only the macOS and Windows editors and players are matched, so on any other platform
        // both hint texts keep the values set in the scene.
        if (runtimePlatform.Equals(RuntimePlatform.OSXEditor) || runtimePlatform.Equals(RuntimePlatform.OSXPlayer))
        {
            tableSettingsCommandText.text = "⌘ ,";
            tableThemeCommandText.text = "⌘ K";
        }
        else if (runtimePlatform.Equals(RuntimePlatform.WindowsEditor) || runtimePlatform.Equals(RuntimePlatform.WindowsPlayer))
        {
            tableSettingsCommandText.text = "Ctrl+,";
            tableThemeCommandText.text = "Ctrl+K";
        }
    }

    #endregion

    #region Event listeners
    private void OnEnable()
    {
        // Listeners are added here and removed in OnDisable, so disabling and re-enabling the
        // object never registers a handler twice.
        tableSettingsButton.onClick.AddListener(OnTableSettingsBtnClick);
        tableThemeButton.onClick.AddListener(OnTableThemeBtnClick);
        leaveSeatButton.onClick.AddListener(OnLeaveSeatBtnClick);
    }
    private void OnDisable()
    {
        tableSettingsButton.onClick.RemoveListener(OnTableSettingsBtnClick);
        tableThemeButton.onClick.RemoveListener(OnTableThemeBtnClick);
        leaveSeatButton.onClick.RemoveListener(OnLeaveSeatBtnClick);
    }

    private void PlayButtonTapSound()
    {
        Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }

    public void OnTableSettingsBtnClick()
    {
        PlayButtonTapSound();
        // Only the settings click records a tracking event; the theme click skips it.
        LobbyTrackEventManager.TableSettingsClicked();
        LobbyRedirectionManager.RedirectOnTableSettings(TableDataManager.GetTableSettingParams(TableSettingsTabs.GameSettings));
    }

    public void OnTableThemeBtnClick()
    {
        PlayButtonTapSound();
        LobbyRedirectionManager.RedirectOnTableSettings(TableDataManager.GetTableSettingParams(TableSettingsTabs.Themes));
    }

    /// <summary>
    /// Being static, it reaches the sound component through Scoped directly rather than through the
    /// instance helper.
    /// </summary>
    public static void OnLeaveSeatBtnClick()
    {
        Scoped.Get<SoundComponent>().PlayButtonTapSound();
        LobbyTrackEventManager.LeaveSeatPopUp();
        // The two static popup actions below are the confirm and cancel callbacks; the remaining
        // flags are passed through unchanged.
        PopupManager.ShowPopUp(PopupManager.GetLeaveSeatPopupData(), ConfirmLeaveSeat, null, CancelLeaveSeat, null, false, true, true, true, true, false, null, null, false);
    }

    public void ToggleLeaveButtonPanel(bool isActive)
    {
        // Toggles the button's parent object, so everything under that parent is shown or hidden
        // along with it.
        leaveSeatButton.transform.parent.gameObject.SetActive(isActive);
    }

    #endregion

    #region Popup Actions
    private static void ConfirmLeaveSeat()
    {
        // The seat is left first, and the popup is hidden only after that call returns.
        LeaveSeatHandler.LeaveSeat();
        PopupManager.HidePopUp();
    }

    private static void CancelLeaveSeat()
    {
        PopupManager.HidePopUp();
    }

    public void ToggleLeaveButton(bool isActive)
    {
        // The logic is inverted: the blocker is shown when isActive is false and hidden when it is
        // true.
        leaveButtonBlocker.gameObject.SetActive(!isActive);
    }
    #endregion
}
