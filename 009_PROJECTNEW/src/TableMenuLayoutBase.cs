/*
 * Base for table pop-up menus that are shown and hidden together with their own canvas and kept
 * horizontally inside the screen. Update closes the menu on any left mouse release.
 * TogglePanel(true) enables the canvas and activates the object, through UIHelper at the cursor
 * when the custom titlebar DLL is loaded. Only after that does it call AdjustPosition, so the
 * measurement sees the activated panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class TableMenuLayoutBase : MonoBehaviour
{
    [SerializeField] private float edgeOffset = 16;
    [Header("Auto adjust")]
    [SerializeField] protected RectTransform contentPanelRect;
    [SerializeField] protected Canvas mCanvas;

    protected virtual void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            TogglePanel(false);
        }
    }

    public virtual void TogglePanel(bool isActive)
    {
        if (isActive)
        {
            mCanvas.enabled = true;
            if (!CustomTitlebar.CustomTitlebarCore.isDLLLoaded)
                this.gameObject.SetActive(true);
            else
                UIHelper.ToggleElementAtCursor(this.gameObject, true);
            
            AdjustPosition();
        }
        else
        {
            mCanvas.enabled = false;
            this.gameObject.SetActive(false);
        }
    }

    public virtual void AdjustPosition()
    {
        // Rebuilds layouts first so the corners read below match the panel's current size.
        Canvas.ForceUpdateCanvases();

        Vector3[] panelCornerPoints = new Vector3[4];
        contentPanelRect.GetWorldCorners(panelCornerPoints);

        float canvasScreenWidth = Screen.width;
        Vector3 moveDirection = Vector3.zero;

        // Corner 0 is bottom-left and corner 2 is top-right. The left check runs second and wins
        // if both edges overflow. With a screen of 1000 and an offset of 16, a right edge at 1050
        // gives -66, and a left edge at 4 gives +12.
        if (panelCornerPoints[2].x > canvasScreenWidth - edgeOffset) moveDirection.x = (canvasScreenWidth - edgeOffset) - panelCornerPoints[2].x;
        if (panelCornerPoints[0].x < edgeOffset) moveDirection.x = edgeOffset - panelCornerPoints[0].x;

        contentPanelRect.position += moveDirection;
    }
}
