/*
 * Supplies in-window title bar buttons for when the custom title bar library is not loaded. Start
 * turns these fallback buttons on only if CustomTitlebarCore.isDLLLoaded is false. Turning them on
 * rescales the menu canvas, moves the settings and layouts popups and wires the click handlers.
 * Turning them off strips every listener. The settings and layouts panels are mutually exclusive.
 * ShowMenu maps menu requests onto the same click handlers. The seated event is forwarded to the
 * settings controller's leave button. ApplyTableConfig reports lobby and deposit visibility to
 * TitlebarHandler.
 */
using CustomTitlebar;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Params;
using _PROJECT_NEW.Scripts.UnityUtils;
using DG.Tweening;
using PBClient;
using NorneVel;
using NorneVel.TableEvents.Model;
using Sentry;
using UnityEngine;
using UnityEngine.UI;

public class TitlebarFallbackMenu : MonoBehaviour
{
    [SerializeField]
    private Button addCashButton;

    [SerializeField]
    private Button layoutButton;

    [SerializeField]
    private Button settingsButton;

    [SerializeField]
    private Button lobbyButton;

    /// <summary>
    /// The GameObject fields control visibility, while the matching Button fields only carry the
    /// click listeners.
    /// </summary>
    [SerializeField]
    private GameObject addCashButtonGO;

    [SerializeField]
    private GameObject layoutButtonGO;

    [SerializeField]
    private GameObject settingsButtonGO;

    [SerializeField]
    private GameObject lobbyButtonGO;

    /// <summary>
    /// Anchored positions applied to the two popups only in fallback mode, so they line up under
    /// the fallback buttons.
    /// </summary>
    private readonly Vector2 layoutsPosition = new (-60, -35);
    private readonly Vector2 settingsPosition = new (-83, -35);

    /// <summary>
    /// Each access resolves again through TableScope.Require; nothing is cached, so every call
    /// reflects the current table scope.
    /// </summary>
    private TableSettingsController Settings => TableScope.Require<TableSettingsController>();
    private TableLayoutsController Layouts => TableScope.Require<TableLayoutsController>();
    private RectTransform SettingsPopup => (RectTransform)Settings.transform;
    private RectTransform LayoutsPopup => (RectTransform)Layouts.transform;
    /// <summary>
    /// Passing true lets the lookup find a CanvasScaler on an inactive parent as well.
    /// </summary>
    private CanvasScaler MenuCanvasScaler => Settings.GetComponentInParent<CanvasScaler>(true);

    private void OnEnable()
    {
        // The seated event is subscribed here and unsubscribed in OnDisable, so this handler is
        // attached only while the menu is enabled.
        SeatInfo.onUserSeated += OnUserSeated;
    }

    private void OnDisable()
    {
        SeatInfo.onUserSeated -= OnUserSeated;
    }

    private void OnUserSeated(bool isSeated)
    {
        // A seated user gets the leave button unblocked; an unseated one gets the blocker shown.
        Settings?.ToggleLeaveButton(isSeated);
    }

    #region initialize
    void Start()
    {
        UnityLogger.Instance.Log($">>> IS DLLL {CustomTitlebarCore.isDLLLoaded}", false);
        // For example, when the library is loaded, the argument is false and every fallback button
        // is turned off.
        ToggleFallbackButtons(!CustomTitlebarCore.isDLLLoaded);
    }

    public void ShowMenu(GameModal.MenuType type)
    {
        // Requests are ignored until table settings exist, which also keeps HideMenu from running
        // too early.
        if (TableSettingsComponent.CurrentTableSettings == null)
            return;

        switch (type)
        {
            case GameModal.MenuType.None:
                HideMenu();
                break;

            case GameModal.MenuType.Settings:
                OnSettingBtnClick();
                break;

            case GameModal.MenuType.Layout:
                OnLayoutsBtnClick();
                break;

            case GameModal.MenuType.Options:
                break;

            case GameModal.MenuType.Lobby:
                OnLobbyBtnClick();
                break;

            default:
                break;
        }
    }

    #endregion

    #region OnClick

    private void PlayButtonTapSound()
    {
        Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }

    public void OnSettingBtnClick()
    {
        PlayButtonTapSound();

        // A click on the already open settings panel closes it. Otherwise the layouts panel is
        // closed first, so only one panel is ever open.
        if (Settings.gameObject.activeSelf)
        {
            Settings.TogglePanel(false);
        }
        else
        {
            Layouts.TogglePanel(false);
            Settings.TogglePanel(true);
        }
    }

    public void OnLayoutsBtnClick()
    {
        PlayButtonTapSound();

        if (Layouts.gameObject.activeSelf)
        {
            Layouts.TogglePanel(false);
        }
        else
        {
            Settings.TogglePanel(false);
            Layouts.TogglePanel(true);
        }
    }

    public void OnLobbyBtnClick()
    {
        PlayButtonTapSound();

        // The table window is sent back before the lobby is opened or focused.
        WindowController.Instance.SendToBack();

        if (TableDataManager.IsTourney)
        {
            TourneyTablePropertiesBean tourneyData = TableDataManager.TourneyTableProperties;

            // For example, if the name is "" and the description is "Daily", the title passed on
            // is "- Daily".
            string lobbyWindowTitle = LobbyWindowTitle(tourneyData.tourneyName,
                tourneyData.tournamentDesc);

            LobbyRedirectionManager.RedirectOnTournamentLobby(new TournamentLobbyRedirectionParams(
                TableDataManager.ListType,
                tourneyData.tourneyLobbyAddress,
                tourneyData.tournamentId,
                tourneyData.tourneyLobbyName,
                "- " + lobbyWindowTitle));
        }
        else
        {
            // Cash tables have no tournament lobby, so the main lobby is focused instead.
            LobbyActionManager.FocusLobby();
        }
    }

    static string LobbyWindowTitle(string tourneyName, string tournamentDesc)
    {
        return !string.IsNullOrEmpty(tourneyName) ? tourneyName : tournamentDesc;
    }

    private void OnAddCashBtnClick()
    {
        PlayButtonTapSound();

        LobbyRedirectionManager.RedirectOnAddCash(null);
        // Here the redirect is issued before the window is sent back, the reverse of the lobby
        // click.
        WindowController.Instance.SendToBack();
    }

    #endregion

    #region Menu Toggle Callbacks
    public void HideMenu()
    {
        Layouts.TogglePanel(false);
        Settings.TogglePanel(false);
    }
    #endregion

    #region Fallback Toggle Buttons

    public void ToggleFallbackButtons(bool isActive)
    {
        // The non-short-circuit & evaluates both operands. Add cash appears only when the cashier
        // config enables it and fallback mode is on.
        addCashButtonGO.SetActive(TableDataManager.GetCashierConfig().isAddCashEnabled & isActive);
        layoutButtonGO.SetActive(isActive);
        settingsButtonGO.SetActive(isActive);

        if (isActive)
        {
            CanvasScaler menuCanvasScaler = MenuCanvasScaler;
            menuCanvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            // Scales the menu from an 820 by 600 reference, so the popup offsets below are in that
            // reference space.
            menuCanvasScaler.referenceResolution = new Vector2(820, 600);

            // Adjust based on layout of the buttons
            SettingsPopup.anchoredPosition = settingsPosition;
            LayoutsPopup.anchoredPosition = layoutsPosition;

            // Removing each listener before adding it keeps repeated calls from stacking duplicate
            // handlers.
            addCashButton.onClick.RemoveListener(OnAddCashBtnClick);
            addCashButton.onClick.AddListener(OnAddCashBtnClick);

            layoutButton.onClick.RemoveListener(OnLayoutsBtnClick);
            layoutButton.onClick.AddListener(OnLayoutsBtnClick);

            settingsButton.onClick.RemoveListener(OnSettingBtnClick);
            settingsButton.onClick.AddListener(OnSettingBtnClick);
        }
        else
        {
            // RemoveAllListeners also clears the lobby button and any listeners attached from
            // elsewhere.
            lobbyButton.onClick.RemoveAllListeners();
            addCashButton.onClick.RemoveAllListeners();
            layoutButton.onClick.RemoveAllListeners();
            settingsButton.onClick.RemoveAllListeners();
        }
    }

    public void ApplyTableConfig()
    {
        // The lobby button is turned on only for tournaments; this method never turns it off.
        if (TableDataManager.IsTourney)
        {
            ToggleLobbyButton(true);
        }

        ToggleAddCashButton(TableDataManager.GetCashierConfig().isAddCashEnabled);
    }

    void ToggleLobbyButton(bool isActive)
    {
        // The title bar handler is always told; the fallback object is changed only when the
        // library is absent.
        TitlebarHandler.OnToggleButton(TitlebarButton.Lobby, isActive);

        if (!CustomTitlebarCore.isDLLLoaded)
        {
            lobbyButtonGO.SetActive(isActive);

            // The lobby listener is rewired even when isActive is false, so a hidden lobby button
            // still holds a handler.
            lobbyButton.onClick.RemoveListener(OnLobbyBtnClick);
            lobbyButton.onClick.AddListener(OnLobbyBtnClick);
        }
    }

    private void ToggleAddCashButton(bool toggleValue)
    {
        TitlebarHandler.OnToggleButton(TitlebarButton.Deposit, toggleValue);
    }

    #endregion
}
