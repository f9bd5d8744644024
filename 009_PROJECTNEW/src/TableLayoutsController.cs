/*
 * Menu panel for arranging table windows: tile, cascade, full size and standard layout. Start
 * writes platform shortcut labels, button listeners are attached in OnEnable and removed in
 * OnDisable, and ToggleLayoutsPanel shows or hides the panel with its canvas. The click handlers
 * are public static, so they run without an instance, and each sends its request by a different
 * route: tile through the IPC bridge on the main thread, cascade through LobbyActionManager, full
 * size through TitlebarHandler and standard through WindowController.
 */
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Scripts.BridgeUtils;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using CustomTitlebar;
using NorneVel.Models;
using PimDeWitte.UnityMainThreadDispatcher;

using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TableLayoutsController:TableMenuLayoutBase
{
    [SerializeField] private Button tileTablesButton;
    [SerializeField] private TextMeshProUGUI tileTablesCommandText;

    [SerializeField] private Button cascadeTablesButton;
    [SerializeField] private TextMeshProUGUI cascadeTablesCommandText;
    
    [SerializeField] private Button fullSizeButton;
    [SerializeField] private TextMeshProUGUI fullSizeCommandText;
    
    [SerializeField] private Button standardButton;
    [SerializeField] private TextMeshProUGUI standardCommandText;

    private void Start()
    {
        var os = Application.platform;

        // Platforms other than macOS and Windows keep the label text set on the prefab.
        if (os.Equals(RuntimePlatform.OSXEditor) || os.Equals(RuntimePlatform.OSXPlayer))
        {
            tileTablesCommandText.text = "⌘ T";
            cascadeTablesCommandText.text = "⌘ C";
            fullSizeCommandText.text = "⌘ F";
            standardCommandText.text = "⌘ S";
        }
        else if (os.Equals(RuntimePlatform.WindowsEditor) || os.Equals(RuntimePlatform.WindowsPlayer))
        {
            tileTablesCommandText.text = "Ctrl+T";
            cascadeTablesCommandText.text = "Ctrl+C";
            fullSizeCommandText.text = "Ctrl+F";
            standardCommandText.text = "Ctrl+S";
        }
    }

    private void OnEnable()
    {
        tileTablesButton.onClick.AddListener(OnTileTablesBtnClick);
        cascadeTablesButton.onClick.AddListener(OnCascadeTablesBtnClick);
        fullSizeButton.onClick.AddListener(OnFullSizeBtnClick);
        standardButton.onClick.AddListener(OnStandardBtnClick);
    }
    private void OnDisable()
    {
        tileTablesButton.onClick.RemoveListener(OnTileTablesBtnClick);
        cascadeTablesButton.onClick.RemoveListener(OnCascadeTablesBtnClick);
        fullSizeButton.onClick.RemoveListener(OnFullSizeBtnClick);
        standardButton.onClick.RemoveListener(OnStandardBtnClick);
    }
    
    private static void PlayButtonTapSound()
    {
        Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }
    
    public void ToggleLayoutsPanel(bool isActive)
    {
        // Showing enables the canvas, then activates the object directly or, when the custom
        // titlebar DLL is loaded, through UIHelper.ToggleElementAtCursor; AdjustPosition runs
        // after activation. Hiding turns off both canvas and object.
        if (isActive)
        {
            mCanvas.enabled = true;
            if (!CustomTitlebarCore.isDLLLoaded)
            {
                gameObject.SetActive(true);
            }
            else
            {
                UnityEngine.UI.UIHelper.ToggleElementAtCursor(gameObject, true);
            }
            AdjustPosition();
        }
        else
        {
            mCanvas.enabled = false;
            gameObject.SetActive(false);
        }
    }

    public static void OnTileTablesBtnClick()
    {
        PlayButtonTapSound();
        SendTileTableRequest();
    }
    

    /// <summary>
    /// force defaults to true; when true the tile choice is tracked through LobbyTrackEventManager,
    /// and the flag is also carried in the request itself.
    /// </summary>
    public static void SendTileTableRequest(bool force=true)
    {
        // The body runs through UnityMainThreadDispatcher, so the WindowController queries and the
        // bridge send happen on Unity's main thread whichever thread calls this.
        UnityMainThreadDispatcher.Dispatch(() => {
            var tablePosition = WindowController.Instance.GetTablePosition();

            Vector2 displaySize = new Vector2();
            Vector2 displayOffset = new Vector2();

            int menuHeight = 0;
            
            // Fills the size and offset of the monitor the table is on; only the size goes into
            // the request.
            WindowController.Instance.GetMonitorRect(WindowController.Instance.GetCurrentDisplayNumber(), out displaySize, out displayOffset);

            menuHeight = 28;
            
            // The request carries the room name, monitor width and height truncated to int, the
            // table position, the Tile type, whether the monitor is primary, menu height 28 and
            // force; the remaining numeric arguments are zeros.
            TableLayoutRequest layoutRequest =
 new TableLayoutRequest(GameState.RoomConnectionParams.RoomName, (int) displaySize.x,
                (int) displaySize.y, tablePosition, NorneVel.Models.IPCBridgeEvents.TableLayoutType.Tile, 0,WindowController.Instance.IsPrimary(), 0,0, menuHeight,
                force);
 
            if (force)
            {
             
                LobbyTrackEventManager.TableTileOption();
            }
            
            BridgeEventManager.SendTableLayoutRequest(layoutRequest);
        });
    }

    public static void OnCascadeTablesBtnClick()
    {
        PlayButtonTapSound();
        // Cascade uses the lobby-side table position and goes to LobbyActionManager rather than
        // the bridge.
        var tablePosition = WindowController.Instance.GetTablePositionLobby();

        LobbyActionManager.UpdateTableLayout(new TableLayoutParams(TableLayout.Cascade, tablePosition));
    }

    public static void OnFullSizeBtnClick()
    {
        PlayButtonTapSound();
        TitlebarHandler.OnMaximizeButtonClick();
    }


    public static void OnStandardBtnClick()
    {
        // Standard layout is applied locally by WindowController; no bridge request or tracking
        // event is sent.
        PlayButtonTapSound();
        var tablePosition = WindowController.Instance.GetTablePositionLobby();
        WindowController.Instance.ApplyStandardLayout();

    }
    
}
