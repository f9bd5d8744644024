/*
 * Intercepts application quit through Application.wantsToQuit. When the user isn't seated,
 * QuitManager.Quit is called directly. When seated, a window-close confirmation popup is shown and
 * the quit is cancelled, until ConfirmQuit sets the static isQuitting flag and quits again. The
 * seated state follows SeatInfo.onUserSeated.
 */
using _PROJECT_NEW.Managers;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts.UnityUtils;
using UnityEngine;

public class WindowCloseConfirmation : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by all instances and still set when the follow-up quit request
    /// reaches WantsToQuit.
    /// </summary>
    public static bool isQuitting = false;
    public bool isUserSeated = false;

    private bool WantsToQuit()
    {
        UnityLogger.Instance.Log($"{nameof(WindowCloseConfirmation)}: User wants to quit, user seated: {isUserSeated}, quitting? {isQuitting}", true);
        if (isUserSeated == false)
        {
            // Execution continues past this call, so the value returned below still depends on
            // isQuitting.
            QuitManager.Quit();
        }

        if (isQuitting == false)
        {
            PopupManager.ShowPopUp(PopupManager.GetWindowClosePopupData(), ConfirmQuit, null, CancelQuit, null, true, true, true, true, true, false, null, null, false);
            // Returning false cancels the quit that Unity was processing.
            return false;
        }

        return true;
    }

    private void OnEnable()
    {
        // Subscribed only while enabled and removed in OnDisable.
        Application.wantsToQuit += WantsToQuit;
        SeatInfo.onUserSeated += OnUserSeated;
    }

    private void OnUserSeated(bool pIsUserSeated)
    {
        isUserSeated = pIsUserSeated;
    }

    private void OnDisable()
    {
        Application.wantsToQuit -= WantsToQuit;
        SeatInfo.onUserSeated -= OnUserSeated;
    }

    public void ConfirmQuit()
    {
        UnityLogger.Instance.Log("QuitConfirmation: User close the table", true);
        // Set before quitting so the resulting wantsToQuit callback returns true instead of
        // showing the popup again.
        isQuitting = true;
        PopupManager.HidePopUp();
        QuitManager.Quit();
    }

    public void CancelQuit()
    {
        PopupManager.HidePopUp();
    }
}
