// Stand-in for the Sentry SDK's Unity package: the Unity options (on the real SentryOptions) and the
// two configuration assets that adjust them at build time and at run time.
using UnityEngine;

namespace Sentry.Unity
{
    public class SentryUnityOptions : SentryOptions
    {
    }

    /// <summary>Options of the command-line tool that uploads debug symbols at build time.</summary>
    public class SentryCliOptions : ScriptableObject
    {
    }

    public abstract class SentryBuildTimeOptionsConfiguration : ScriptableObject
    {
        public abstract void Configure(SentryUnityOptions options, SentryCliOptions cliOptions);
    }

    public abstract class SentryRuntimeOptionsConfiguration : ScriptableObject
    {
        public abstract void Configure(SentryUnityOptions options);
    }
}
