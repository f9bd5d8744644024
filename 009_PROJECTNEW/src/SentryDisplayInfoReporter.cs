using Kirurobo;
using Kirurobo.UniWindowController;
using PBLocalisationProvider.Utils;
using Sentry;
using Sentry.Unity;
using UnityEngine;
using _PROJECT_NEW.Scripts.Tournaments;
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
