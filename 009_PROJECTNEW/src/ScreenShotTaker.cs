/*
 * Saves PNG screenshots, either of the whole screen or of one UI panel, into the Downloads folder
 * under the user's profile. Files are named by local time to the second. The panel capture runs as
 * a coroutine through CoroutineHandler so it can wait until the frame has finished rendering
 * before reading pixels.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using CoroutineUtil;

public class ScreenShotTaker
{
    private static string GetDownloadPath()
    {
        return Path.Combine(System.Environment.GetFolderPath(
            System.Environment.SpecialFolder.UserProfile), "Downloads");
    }

    public static void TakeScreenshot()
    {
        string folder = GetDownloadPath();
        // Two captures in the same second get the same name, and the later one overwrites the
        // earlier.
        string fileName = "Screenshot_" + System.DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png";
        string fullPath = Path.Combine(folder, fileName);
        ScreenCapture.CaptureScreenshot(fullPath);
    }

    public static void TakePanelScreenshot(RectTransform targetPanel, System.Action callback = null)
    {
        CoroutineHandler.RunCoroutine(CapturePanel(targetPanel, callback));
    }

    private static IEnumerator CapturePanel(RectTransform targetPanel, System.Action callback)
    {
        // ReadPixels needs the frame to be fully rendered, hence waiting for its end.
        yield return new WaitForEndOfFrame();

        Canvas canvas = targetPanel.GetComponentInParent<Canvas>();
        // Screen-space overlay canvases convert to screen points with a null camera; other modes
        // use the canvas camera.
        Camera cam = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;

        Vector3[] corners = new Vector3[4];
        targetPanel.GetWorldCorners(corners);

        // corners[0] is bottom-left and corners[2] is top-right. For example, screen points
        // (100,50) and (500,350) give a 400×300 capture.
        Vector2 screenMin = RectTransformUtility.WorldToScreenPoint(cam, corners[0]);
        Vector2 screenMax = RectTransformUtility.WorldToScreenPoint(cam, corners[2]);

        float width = screenMax.x - screenMin.x;
        float height = screenMax.y - screenMin.y;

        // Casting to int truncates fractional sizes, so a 400.7-wide panel yields 400 pixels.
        Texture2D screenshot = new Texture2D((int)width, (int)height, TextureFormat.RGB24, false);
        screenshot.ReadPixels(new Rect(screenMin.x, screenMin.y, width, height), 0, 0);
        screenshot.Apply();

        string fileName = "Screenshot_" + System.DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png";
        File.WriteAllBytes(Path.Combine(GetDownloadPath(), fileName), screenshot.EncodeToPNG());

        callback?.Invoke();
        // The texture is destroyed after the callback to free its memory.
        UnityEngine.Object.Destroy(screenshot);
    }
}
