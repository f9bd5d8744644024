/*
 * Wires the table's overlay buttons (chat, game results, leaderboard, CGWC standings and options)
 * and exposes tournament controls for other components. Button listeners and the seat-change
 * subscription are added in OnEnable and removed in OnDisable. A seat change shows or hides the
 * options button, moves the chat button between the clock's parent and the options row, and passes
 * the state on to TableOptionsController. ApplyTableConfig, called from
 * TableMenuIcons.UpdateIcons, decides whether the game results and leaderboard buttons show.
 */
using _PROJECT_NEW.Components.Leaderboard;
using _PROJECT_NEW.ElveFen.Features.CGWC_Leaderboard.Scripts;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using ElveFen.Overlays;
using UnityEngine;
using UnityEngine.UI;

public class TableOverlayButtons : MonoBehaviour
{
    [SerializeField] private Button ChatButton;
    [SerializeField] private Button GameResultsButton;
    [SerializeField] private Button LeaderBoardButton;

    [SerializeField] private Button CGWCStandingsButton;
    [SerializeField] private Button OptionsButton;
    [SerializeField] private TableOptionsController tableOptionsController;
    /// <summary>
    /// Panels and anchors are resolved through TableScope on each access; the ?. forms give null
    /// when the component is missing.
    /// </summary>
    private GameResultsPanelComponent GameResultsPanel => TableScope.Require<GameResultsPanelComponent>();
    private LeaderboardPanelComponent LeaderboardPanel => TableScope.Require<LeaderboardPanelComponent>();
    private Transform ClockObjectTransform => TableScope.Require<PlayerTurnTimerClockUI>()?.ClockObjectTransform;
    private Transform CGWCPanelParent => TableScope.Require<CgwcPanelAnchor>()?.transform;

    [Header("Tournament")]
    [SerializeField] private Button dealButton;
    [SerializeField] private GameObject bubbleIcon;
    [SerializeField] private ToolTipListener bubbleIconToolTipListener;
    [SerializeField] private GameObject bubbleShieldIcon;

    [SerializeField] private Button lottieSkipButton;
    
    [SerializeField] private Button mysteryBountyDrawerButton;

    public Button DealButton => dealButton;
    public GameObject BubbleIcon => bubbleIcon;
    public ToolTipListener BubbleIconToolTipListener => bubbleIconToolTipListener;
    public GameObject BubbleShieldIcon => bubbleShieldIcon;
    public Button LottieSkipButton => lottieSkipButton;
    public Button MysteryBountyDrawerButton => mysteryBountyDrawerButton;

    private void Awake()
    {
        // Stays hidden until OnUserSeated reports that the player is seated.
        OptionsButton.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        ChatButton.onClick.AddListener(OnChatBtnClick);
        OptionsButton.onClick.AddListener(OnOptionsBtnClick);
        LeaderBoardButton.onClick.AddListener(OnLeaderBoardBtnClick);
        CGWCStandingsButton.onClick.AddListener(OnCGWCLeaderboardButtonClick);
        GameResultsButton.onClick.AddListener(OnGameResultsBtnClick);
        SeatInfo.onUserSeated += OnUserSeated;
    }

    private void OnDisable()
    {
        ChatButton.onClick.RemoveListener(OnChatBtnClick);
        OptionsButton.onClick.RemoveListener(OnOptionsBtnClick);
        LeaderBoardButton.onClick.RemoveListener(OnLeaderBoardBtnClick);
        CGWCStandingsButton.onClick.RemoveListener(OnCGWCLeaderboardButtonClick);
        GameResultsButton.onClick.RemoveListener(OnGameResultsBtnClick);
        SeatInfo.onUserSeated -= OnUserSeated;
    }

    private void PlayButtonTapSound()
    {
        Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }

    private void OnChatBtnClick()
    {
        PlayButtonTapSound();
        LobbyTrackEventManager.GameChatTemplateIconClicked(new GameChatTemplateIconClickedGAParam());
        
        // Check if the electron chat window is enabled
        if (TableDataManager.AppStaticConfig?.ChatConfig?.TableChatWindowEnabled == true)
        {
            // Reached only when the flag is exactly true. A missing AppStaticConfig or ChatConfig
            // makes the test false, which falls back to the in-table chat panel.
            OpenElectronChatWindow();
        }
        else
        {
            // Use traditional chat window
            OverlayAccess.Open(UIOverlayName.ChatPanel, (ChatPanelComponent panel) =>
            {
                panel.ShowChatPanel();
            });
        }
    }
    
    /// <summary>
    /// Opens the electron-based chat window with table positioning information.
    /// </summary>
    private void OpenElectronChatWindow()
    {
        // Get current window position and size from WindowController
        float tablePositionX = 0f;
        float tablePositionY = 0f; 
        float tableWidth = 0f;
        float tableHeight = 0f;
        
        // Without a WindowController, position and size stay zero and the request is still sent.
        if (WindowController.Instance != null)
        {
            var position = WindowController.Instance.GetWindowPosition();
            var size = WindowController.Instance.GetWindowSize();
            tablePositionX = position.x;
            tablePositionY = position.y;
            tableWidth = size.x;
            tableHeight = size.y;
        }
        
        var openChatData = new OpenTableChatWindowParams
        {
            RoomName = TableDataManager.RoomName,
            TablePositionX = tablePositionX,
            TablePositionY = tablePositionY,
            TableWidth = tableWidth,
            TableHeight = tableHeight
        };
        
        LobbyActionManager.SendOpenTableChatWindow(openChatData);
    }

    private void OnOptionsBtnClick()
    {
       // Tracking and the open request come before the tap sound. ShowOptionsPanel itself returns
       // early when no option toggle is visible.
       LobbyTrackEventManager.TableOptionMenuClicked();
       tableOptionsController.ShowOptionsPanel();
       PlayButtonTapSound();
    }

    private void OnLeaderBoardBtnClick()
    {
        PlayButtonTapSound();
        LobbyTrackEventManager.TableLeaderBoardClicked();
        // The second argument supplies this table's own leaderboard panel from TableScope; the
        // callback then shows it.
        OverlayAccess.Open(UIOverlayName.Leaderboard,
            () => LeaderboardPanel,
            (LeaderboardPanelComponent panel) =>
            {
                panel.Show();
            }); 
    }

    private void OnCGWCLeaderboardButtonClick()
    {
        PlayButtonTapSound();
        var panelParentTransform = CGWCPanelParent;
        // With no anchor in this table scope, the standings panel is not shown.
        if (panelParentTransform == null) return;
        CgwcLeaderboardPanel.ShowPanel(panelParentTransform);
    }

    private void OnGameResultsBtnClick()
    {
        PlayButtonTapSound();
        OverlayAccess.Open(UIOverlayName.GameResults,
            () => GameResultsPanel,
            (GameResultsPanelComponent panel) =>
            {
                panel.ShowWithCachedOrLoader();
            });
        // The profit and loss request goes out on every click, after the open request.
        UserProfitLossHandler.UserProfitLoss();
    }

    private void OnUserSeated(bool isSeated)
    {
        ToggleOptionsButton(isSeated);
        ChangeChatButtonPosition(isSeated);
        // Passes the seat state on, so the sit-out buttons (and auto rebuy on tourney tables) show
        // only for a seated player.
        tableOptionsController.ToggleSitOutButtons(isSeated);
    }

    private void ChangeChatButtonPosition(bool isSeated)
    {
        if (isSeated)
        {
            var objectTransform = ClockObjectTransform;
            // Without a clock transform the chat button stays where it is and is not activated
            // here.
            if (objectTransform == null)
                return;
            // When seated, chat is placed last under the clock's parent and forced active.
            ChatButton.transform.SetParent(objectTransform.parent);
            ChatButton.transform.SetAsLastSibling();
            ChatButton.gameObject.SetActive(true);
        }
        else
        {
            ChatButton.transform.SetParent(OptionsButton.transform.parent);
            // Put back just before the options button. Moved to the end first, as SetParent does
            // not move it when it is already a child there, so the options index is not shifted.
            ChatButton.transform.SetAsLastSibling();
            var index = OptionsButton.transform.GetSiblingIndex();
            ChatButton.transform.SetSiblingIndex(index);
        }
    }

    private void ToggleOptionsButton(bool isActive)
    {
        OptionsButton.gameObject.SetActive(isActive);
        // Unseating also closes an open options panel and resets its arrow.
        if (!isActive) tableOptionsController.HideOptionsPanel();
    }

    private void ToggleLeaderBoardButton(bool isActive)
    {
        if (LeaderBoardButton != null)
        {
            LeaderBoardButton.gameObject.SetActive(isActive);
        }
    }

    private void ToggleGameResultsButton(bool isActive)
    {
        // Hides the parent, so the button's whole container goes with it.
        GameResultsButton.transform.parent.gameObject.SetActive(isActive);
    }


    public void ApplyTableConfig()
    {
        // Only tourney tables hide game results; nothing here shows the button again for other
        // tables.
        if (TableDataManager.IsTourney)
        {
            ToggleGameResultsButton(false);
        }
        
        // The leaderboard is shown unless the game is practice or ListType is the string
        // Tournament, so this call can also show it again.
        ToggleLeaderBoardButton(!TableDataManager.IsPracticeGame() && TableDataManager.ListType != "Tournament");
    }
}
