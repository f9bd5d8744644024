/*
 * Renders the attached camera into an off-screen RenderTexture sized at screen size times
 * renderScale, then detaches it in OnPostRender and blits it to the screen. OnPreRender rebuilds
 * the texture whenever the computed size changes, after checking it against 16 and
 * SystemInfo.maxTextureSize. On failure it keeps any previous texture, logs details once per
 * failure streak and updates Sentry scope tags at most once per second. A successful creation
 * resets both the log flag and the throttle.
 */
using Sentry;
using UnityEngine;
using _PROJECT_NEW.Scripts.UnityUtils;

/// <summary>
/// Renders this camera at a scaled resolution using an intermediate RenderTexture,
/// then blits the result to the backbuffer.
///
/// SETUP: Add this component to the same GameObject as the Camera to manage.
/// </summary>
[RequireComponent(typeof(Camera))]
[DisallowMultipleComponent]
public class CameraRenderScale : MonoBehaviour
{
    /// <summary>
    /// Multiplier on screen resolution; at 2 on a 1920x1080 screen the texture is 3840x2160.
    /// </summary>
    [Range(1f, 4f)]
    public float renderScale = 2f;

    private const float FailureReportIntervalSeconds = 1f;

    private Camera _cam;
    private RenderTexture _rt;
    /// <summary>
    /// Suppresses repeat failure logs until a texture is created successfully again.
    /// </summary>
    private bool _createErrorLogged;
    /// <summary>
    /// A value of -1 means no failure has been reported yet, so the first failure always gets
    /// through the throttle.
    /// </summary>
    private float _lastFailureReportTime = -1f;

    void OnEnable()
    {
        _cam = GetComponent<Camera>();
    }

    void OnDisable()
    {
        // The camera is detached before release so that it does not keep a texture that is about
        // to be destroyed.
        if (_cam != null)
            _cam.targetTexture = null;

        ReleaseRT();
    }

    void OnPreRender()
    {
        int w = Mathf.RoundToInt(Screen.width  * renderScale);
        int h = Mathf.RoundToInt(Screen.height * renderScale);

        // The texture is rebuilt only when the size changes, for example after a window resize or
        // a renderScale edit.
        if (_rt == null || _rt.width != w || _rt.height != h)
        {
            // Mirrors Unity's RenderTexture.Create size preconditions: lower bound 16,
            // upper bound = SystemInfo.maxTextureSize.
            int maxTextureSize = SystemInfo.maxTextureSize;
            bool invalidSize   = w < 16 || h < 16 || w > maxTextureSize || h > maxTextureSize;

            if (invalidSize)
            {
                LogRtFailureOnce(w, h, maxTextureSize, "invalid size");
                // For example, 20000x8 with a max of 16384 is reported as "oversized" with
                // alsoUndersized true, while 8x8 is only "undersized".
                string status = (w > maxTextureSize || h > maxTextureSize) ? "oversized" : "undersized";
                ReportFailureStateThrottled(w, h, status, alsoUndersized: (w > maxTextureSize || h > maxTextureSize) && (w < 16 || h < 16));
            }
            else
            {
                // Colour is ARGB32 with a 24-bit depth buffer; bilinear filtering smooths the
                // downscale when blitting to a smaller screen.
                RenderTexture candidate = new RenderTexture(w, h, 24, RenderTextureFormat.ARGB32);
                candidate.filterMode     = FilterMode.Bilinear;
                candidate.antiAliasing   = 1;
                candidate.name           = "CameraRenderScale_RT";

                if (candidate.Create())
                {
                    // The old texture is released only after the new one is created, so a failed
                    // creation leaves the previous texture in use.
                    ReleaseRT();
                    _rt = candidate;
                    _createErrorLogged = false;
                    _lastFailureReportTime = -1f;
                    ReportRenderState(w, h, "ok");
                }
                else
                {
                    // Destroy is not allowed outside play mode, so edit mode uses
                    // DestroyImmediate.
                    if (Application.isPlaying)
                        Destroy(candidate);
                    else
                        DestroyImmediate(candidate);

                    LogRtFailureOnce(w, h, maxTextureSize, "Create() returned false");
                    ReportFailureStateThrottled(w, h, "create_failed");
                }
            }
        }

        // Redirect rendering to the scaled texture
        if (_rt != null)
            _cam.targetTexture = _rt;
    }

    private void LogRtFailureOnce(int w, int h, int maxTextureSize, string reason)
    {
        if (_createErrorLogged)
            return;

        _createErrorLogged = true;
        string msg = $"CameraRenderScale: RenderTexture unavailable ({reason}) | Requested: {w}x{h}\n" +
                     $"Screen: {Screen.width}x{Screen.height} | Render Scale: {renderScale} | GPU: {SystemInfo.graphicsDeviceName}\n" +
                     $"Graphics API: {SystemInfo.graphicsDeviceType} | Max Texture Size: {maxTextureSize} | Graphics Memory: {SystemInfo.graphicsMemorySize} MB";
        UnityLogger.Instance.Log(msg, true);
        UnityLogger.Instance.Error("CameraRenderScale: Error on creating Render Texture ", true);
    }

    private void ReportFailureStateThrottled(int w, int h, string status, bool alsoUndersized = false)
    {
        float now = Time.unscaledTime;
        // For example, failures at 10.0 s and 10.4 s report only the first, and a failure at 11.1
        // s reports again.
        if (_lastFailureReportTime >= 0f && now - _lastFailureReportTime < FailureReportIntervalSeconds)
            return;

        _lastFailureReportTime = now;
        ReportRenderState(w, h, status, alsoUndersized);
    }

    private static void ReportRenderState(int requestedWidth, int requestedHeight, string status, bool alsoUndersized = false)
    {
        // Tags set on the scope stay attached to later Sentry events and overwrite earlier values
        // under the same keys.
        SentrySdk.ConfigureScope(scope =>
        {
            scope.SetTag("render_scale.screen_size", Screen.width + "x" + Screen.height);
            scope.SetTag("render_scale.requested_size", requestedWidth + "x" + requestedHeight);
            scope.SetTag("render_scale.rt_status", status);
            scope.SetTag("render_scale.also_undersized", alsoUndersized ? "true" : "false");
            // Invariant culture keeps a dot as the decimal separator whatever the machine locale
            // is.
            scope.SetTag("session.table_uptime_seconds", Time.time.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return;
        });
    }

    void OnPostRender()
    {
        if (_rt == null || !_rt.IsCreated())
            return;

        // The camera is detached and the active target cleared so that Blit with a null
        // destination writes to the backbuffer; OnPreRender reattaches the texture next frame.
        _cam.targetTexture = null;
        RenderTexture.active = null;
        Graphics.Blit(_rt, null);
    }

    void ReleaseRT()
    {
        if (_rt == null)
            return;

        // Release frees the GPU memory and Destroy then removes the texture object itself.
        _rt.Release();

        if (Application.isPlaying)
            Destroy(_rt);
        else
            DestroyImmediate(_rt);

        _rt = null;
    }
}
