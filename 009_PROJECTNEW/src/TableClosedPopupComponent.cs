using _PROJECT_NEW.Managers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Table closed" popup. Once the table is gone there is nothing left to play, so its button
/// closes this table window.
/// </summary>
public class TableClosedPopupComponent : MonoBehaviour
{
    [SerializeField] private GameObject popUpObj;
    [SerializeField] private Button closeButton;

    private void Awake()
    {
        closeButton.onClick.AddListener(OnCloseClick);
    }

    private void OnDestroy()
    {
        closeButton.onClick.RemoveListener(OnCloseClick);
    }

    public void TogglePopup(bool isActive)
    {
        gameObject.SetActive(true);
        popUpObj.SetActive(isActive);
    }

    private void OnCloseClick()
    {
        TogglePopup(false);
        QuitManager.Quit();
    }
}
