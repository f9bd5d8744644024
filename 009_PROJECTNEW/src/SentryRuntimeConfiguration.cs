/*
 * Configures Sentry at runtime. It sets the environment, a fixed release and version tags, and a
 * before-send filter that drops raw-input noise and early not-responding events.
 */
using _PROJECT_NEW.Scripts.UnityUtils;
using Sentry.Unity;
using UnityEngine;

[CreateAssetMenu(
    fileName = "Assets/Resources/Sentry/SentryRuntimeConfiguration.asset",
    menuName = "Sentry/SentryRuntimeConfiguration",
    order = 999)]
public class SentryRuntimeConfiguration : SentryRuntimeOptionsConfiguration
{
    [SerializeField, Range(5f, 30f)] private float anrSuppressionThreshold = 10f;

    public override void Configure(SentryUnityOptions options)
    {
        options!.Environment = CliArgs.GetAppEnvironment().ToString();
        options.Release = "2.6.0";
        options.DefaultTags["app_version_latest"] = "2.6.0";
        options.DefaultTags["app_version_unity"] = Application.version;
        // Returning null drops the event. An ANR is kept only once realtimeSinceStartup reaches
        // the threshold: with the default 10 s, one at 6 s is dropped and one at 12 s is sent.
        options.SetBeforeSend((sentryEvent, _) =>
        {
            var message = sentryEvent.Message?.Formatted ?? sentryEvent.Message?.Message;
            if (message != null)
            {
                if (message.StartsWith("<Raw Input>") || message.Contains("Failed to get raw input data"))
                    return null;
            }

            if (message != null && message.Contains("ApplicationNotRespondingException") &&
                Time.realtimeSinceStartup < anrSuppressionThreshold)
                return null;

            return sentryEvent;
        });
    }
}
