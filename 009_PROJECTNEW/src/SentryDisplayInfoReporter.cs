/*
 * Static entry points for reporting monitors and window state changes; both method bodies are
 * empty, so calls do nothing.
 */
using Kirurobo;
using static Kirurobo.UniWindowController;
using Sentry;
using Sentry.Unity;
using UnityEngine;
using _PROJECT_NEW.Scripts.UnityUtils;

public static class SentryDisplayInfoReporter
{
    public static void ReportConnectedMonitors()
    {

    }


    public static void ReportWindowStateChange(WindowStateEventType type)
    {

    }
}
