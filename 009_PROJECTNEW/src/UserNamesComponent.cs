/*
 * Shows a panel of the table's players that alternates with the predefined-message button panel:
 * opening it fills the user slots from the game state's player list, and releasing the left mouse
 * button outside the user container closes it and shows the buttons again.
 */
using System.Collections.Generic;
using NorneVel.TableEvents.Model;
using UnityEngine;
using _PROJECT_NEW.Prefabs.Components;

public class UserNamesComponent : MonoBehaviour
{
    [SerializeField] private Transform usersContainer;
    /// <summary>
    /// Fixed pool of slots; extra players go unshown, and an empty pool keeps the panel from
    /// opening.
    /// </summary>
    [SerializeField] private List<ChatUserComponent> activeUsers = new List<ChatUserComponent>();
    [SerializeField] PredefinedMsgComponent predefinedMsgComponent;

    /// <summary>
    /// Unity runs Update only while this object is active, so this outside-click check applies only
    /// while the panel is open.
    /// </summary>
    private void Update() {
        if (Input.GetMouseButtonUp(0))
        {
            // Check if mouse is over panel
            Vector2 mousePosition = Input.mousePosition;
            bool mouseOverPanel = RectTransformUtility.RectangleContainsScreenPoint(
                usersContainer.GetComponent<RectTransform>(),
                mousePosition);

            // If mouse is not over the panel, hide the panel
            if (!mouseOverPanel)
            {
                HidePanel();
                predefinedMsgComponent.ToggleButtonPanel(true);
            }
        }
    }
    public void TogglePanel() {
        if (!gameObject.activeInHierarchy && activeUsers.Count > 0) {
            UpdateUserData();
            gameObject.SetActive(true);
        }
        else {
            gameObject.SetActive(false);
        }
        
        // Runs after the toggle, so the buttons are hidden exactly when the panel ended up open.
        predefinedMsgComponent.ToggleButtonPanel(!gameObject.activeInHierarchy);
    }

    public void UpdateUserPanelData() {
        if (gameObject.activeInHierarchy) {
            UpdateUserData();            
        }
    }

    private void UpdateUserData() {
        List<UserSeatBean> tableUserData = TableEventHandler.GameState.GetPlayerList();
        for (int i = 0; i < activeUsers.Count; i++)
        {
            // Slot i shows player i; with 4 slots and 2 players, slots 0–1 are filled and 2–3
            // hidden.
            if (i < tableUserData.Count) {
                activeUsers[i].SetData(tableUserData[i].avatarId, tableUserData[i].userName);
                activeUsers[i].ToggleUser(true);
            } else {
                activeUsers[i].ToggleUser(false);
            }
        }
    }

    /// <summary>
    /// Does not touch the button panel, unlike the outside-click path.
    /// </summary>
    public void HidePanel() {
        gameObject.SetActive(false);
    }
    public bool IsActive() {
        return gameObject.activeInHierarchy;
    }
}
