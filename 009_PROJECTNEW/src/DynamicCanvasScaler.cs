/*
 * Sets the canvas scale factor to screen DPI divided by referenceDPI; for example, 144 over 96
 * gives 1.5. Update recomputes it whenever scale times reference no longer matches Screen.dpi.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasScaler))]
[ExecuteInEditMode]
public class DynamicCanvasScaler : MonoBehaviour
{
    private CanvasScaler canvasScaler;

    public float referenceDPI = 96f;

    private void Start()
    {
        canvasScaler = GetComponent<CanvasScaler>();
        UpdateScaleFactor();
    }

    private void UpdateScaleFactor()
    {
        // Zero, negative, NaN or infinite DPI, or a non-positive reference, leaves the previous
        // scale in place.
        if (canvasScaler == null || !IsUsableDpi(Screen.dpi) || referenceDPI <= 0f)
        {
            return;
        }

        canvasScaler.scaleFactor = Screen.dpi / referenceDPI;
    }

    private static bool IsUsableDpi(float dpi)
    {
        return dpi > 0f && !float.IsNaN(dpi) && !float.IsInfinity(dpi);
    }

    private void Update()
    {
        if (canvasScaler == null || !IsUsableDpi(Screen.dpi))
        {
            return;
        }

        if (!Mathf.Approximately(Screen.dpi, canvasScaler.scaleFactor * referenceDPI))
        {
            UpdateScaleFactor();
        }
    }
}
