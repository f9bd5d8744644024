/*
 * Static access point to the window title-bar helpers on the same GameObject. It caches the macOS
 * and Windows components in Awake and clears the static reference on destroy. ValidateTtile
 * re-sends the stored title with forceUpdate false when a title is present.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class GameWindowToolBarHandler : MonoBehaviour
{
    private string prevRequestedTitle;
    
    private MacWindowToolBar macWindowTool;
    private WinWindowToolBar winWindowToolBar;
    public static GameWindowToolBarHandler gameWindowToolBarHandler;

    private void Awake()
    {
        // If several instances exist, the last one to run Awake is the one held here.
        gameWindowToolBarHandler = this;
        SetRef();
    }

    private void OnDestroy()
    {
        gameWindowToolBarHandler = null;
    }

    private void SetRef()
    {
        macWindowTool = GetComponent<MacWindowToolBar>();
        winWindowToolBar = GetComponent<WinWindowToolBar>();
    }
    
    public void SetTitle(string title, bool forceUpdate = false)
    {
        
    }

    public void ValidateTtile()
    {
        if (string.IsNullOrEmpty(prevRequestedTitle))
            return;
        
        SetTitle(prevRequestedTitle, false);
    }
}
