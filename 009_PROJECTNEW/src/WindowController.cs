/*
 * Implements IWindowFocus for standalone builds on top of Kirurobo's UniWindowController, covering
 * window position and size, monitor queries, stacking order and focus. Awake registers the first
 * instance as Instance. Outside the editor, Awake also enables running in the background and takes
 * UniWindowController.current, and Start then locks the content aspect ratio to 820:600 with a
 * 560×410 minimum. In the editor uniwinc stays null, so the methods that use it rely on a player
 * build.
 */
using ElveFen.Contracts;
using FraudComp;
using Kirurobo;
using NorneVel.Models;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using UnityEngine;

public class WindowController : MonoBehaviour, IWindowFocus
{
    private UniWindowController uniwinc;

    /// <summary>
    /// Assigned by the first Awake only; later instances neither replace it nor destroy themselves.
    /// </summary>
    public static WindowController Instance;

    void Awake()
    {
        if (Instance == null)
            Instance = this;

        if (Application.isEditor)
        {
            return;
        }

        // Keeps the app updating while its window is unfocused.
        Application.runInBackground = true;
        Initialize();
    }

    void Initialize()
    {
        uniwinc = UniWindowController.current;
    }

    private void Start()
    {
        if (Application.isEditor)
        {
            return;
        }
        
        
        // 820/600 is about 1.367 and 560/410 is about 1.366, so the minimum size keeps nearly the
        // same ratio.
        uniwinc.SetContentAspectRatio(820f, 600f);
        uniwinc.SetContentMinSize(560f, 410f);
    }

    public void ShouldFitToMonitor(bool shouldFit)
    {
        uniwinc.shouldFitMonitor = shouldFit;
    }

    public void MoveWindowToTop()
    {
        uniwinc.isTopmost = true;
    }

    public void OnStateChanged()
    {
    }

    public void SetWindowPosition(float x, float y)
    {
        uniwinc.windowPosition = new Vector2(x, y);
    }

    public float GetMonitorY()
    {
        // Always returns 0.
        return 0;
    }
    
    public void SetWindowSize(float x, float y)
    {
        uniwinc.windowSize = new Vector2(x, y);
    }

    public Vector2 GetWindowPosition()
    {
        return uniwinc.windowPosition;
    }

    public Vector2 GetWindowSize()
    {
        return uniwinc.windowSize;
    }

    public void GetMonitorRect(int monitorIndex, out Vector2 dimensions, out Vector2 offset)
    {
        var monitorRect = uniwinc.GetMonitorRect(monitorIndex);
        dimensions = new Vector2(monitorRect.width, monitorRect.height);
        offset = new Vector2(monitorRect.x, monitorRect.y);
    }

    public Vector2 GetClientSize()
    {
        return uniwinc.clientSize;
    }

    public Vector2 GetCursorPositionInWindow()
    {
        // Unity's mouse position in the game view, with the origin at bottom-left, unlike the
        // library's screen cursor position below.
        return Input.mousePosition;
    }

    public Vector2 GetCursorPositionOnScreen()
    {
        return uniwinc.cursorPosition;
    }

    public void MoveWindowToBottom()
    {
        uniwinc.isBottommost = true;
    }

    public void IsForceWindowedMode(bool state)
    {
        uniwinc.forceWindowed = state;
    }

    public void SendToBack()
    {
    }

    public void Focus()
    {
        // Bringing the window to the front is skipped while the fraud component marks the session
        // suspicious.
        if (FraudHandlingComp.fraudHandlingComp.IsFraudSuspicious)
        {
            return;
        }

        uniwinc.OrderFront();
    }

    public int GetCurrentDisplayNumber()
    {
        return uniwinc.GetCurrentMonitorIndex();
    }

    public int GetCurrentDisplayFixedNumber()
    {
        return uniwinc.GetCurrentMonitorFixedIndex();
    }

    public TablePositionLobby GetTablePositionLobby()
    {
        Vector2 position = GetWindowPosition();
        // Passes the float window position and the primary-monitor flag; the two zeros are passed
        // as given.
        return new TablePositionLobby(position.x, position.y, IsPrimary(), 0, 0);
    }
    
    public TablePosition GetTablePosition()
    {
        Vector2 position = GetWindowPosition();
        // The window position is truncated to ints and paired with the current room name.
        return new TablePosition(TableDataManager.RoomName, (int)position.x, (int)position.y, 
            0, 0, IsPrimary(),  false);
    }

    public bool IsPrimary()
    {
        // Primary means the fixed monitor index is 0.
        return (GetCurrentDisplayFixedNumber() == 0);
    }

    public void SetSizeAndPosition(Vector2 size, Vector2 position)
    {
        // Only macOS applies anything: size first, then position, then the aspect-ratio and
        // minimum-size constraints again. The Windows player and every other platform leave the
        // window unchanged.
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            {
                SetWindowSize(size.x, size.y);
                SetWindowPosition(position.x, position.y);
                uniwinc.SetContentAspectRatio(820f, 600f);
                uniwinc.SetContentMinSize(560f, 410f);
                break;
            }
            case RuntimePlatform.WindowsPlayer:
                break;
            default:
                return;
        }
    }

    private void SetStandardSizeWindows()
    {
    }

    public void ApplyStandardLayout()
    {
        // macOS sets an 820×628 window; on Windows SetStandardSizeWindows does nothing, and other
        // platforms fall through untouched.
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
                SetWindowSize(820f, 628f);
                break;
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
                SetStandardSizeWindows();
                return;
        }
    }
}
