/*
 * Sets the Sentry environment at build time from CliArgs.GetAppEnvironment(), written with
 * ToString.
 */
using _PROJECT_NEW.Scripts.UnityUtils;
using Sentry;
using Sentry.Unity;
using UnityEngine;

[CreateAssetMenu(
    fileName = "Assets/Resources/Sentry/SentryBuildTimeConfiguration.asset",
    menuName = "Sentry/SentryBuildTimeConfiguration",
    order = 999)]
public class SentryBuildTimeConfiguration : SentryBuildTimeOptionsConfiguration
{
    public override void Configure(SentryUnityOptions options, SentryCliOptions cliOptions)
    {
        options!.Environment = CliArgs.GetAppEnvironment().ToString();
    }
}
