/*
 * Shows a frames-per-second label that Init turns on or off and that refreshes about every half
 * second while it is visible.
 */
using TMPro;
using UnityEngine;

public class FPSDisplayManager : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI fpsText;
    private float timeElapsed = 0f;
    private float updateInterval = 0.5f;
    private float fps;
    private bool isShowFPS;

    public void Init(bool logsEnabled)
    {
        isShowFPS = logsEnabled;
        ToggleFPSText(isShowFPS);
    }

    private void ToggleFPSText(bool isActive)
    {
        fpsText.gameObject.SetActive(isActive);
    }

    private void Update()
    {
        // The H+F shortcut is checked only while the label is shown, so it can hide the label but
        // never show it again.
        if (isShowFPS && Input.GetKey(KeyCode.H) && Input.GetKeyDown(KeyCode.F))
        {
            isShowFPS = !isShowFPS;
            ToggleFPSText(isShowFPS);
        }

        if (!isShowFPS)
        {
            return;
        }

        timeElapsed += Time.unscaledDeltaTime;
        if (timeElapsed >= updateInterval)
        {
            // Reads the single latest frame rather than an average. For example, a 16.7 ms frame
            // gives 59.9, which is shown as 60.
            fps = 1.0f / Time.unscaledDeltaTime;
            if (fpsText != null)
            {
                fpsText.text = $"FPS: {Mathf.Ceil(fps)}";
            }
            timeElapsed = 0;
        }
    }
}
