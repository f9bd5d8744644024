using System;

namespace _PROJECT_NEW.Scripts.Composition
{
    /// <summary>
    /// Resolves a service from the table scope, falling back when the scope holds none.
    /// </summary>
    public static class Scoped
    {
        /// <summary>
        /// Prefers the instance in the table scope, then the app-wide singleton.
        /// </summary>
        public static T Get<T>() where T : GenericMonoSingleton<T>
        {
            return TableScoped<T>.TryGet(out var scoped) ? scoped : GenericMonoSingleton<T>.Instance;
        }

        /// <summary>
        /// The fallback runs only when the scope has nothing, so any cost it has is paid only then.
        /// </summary>
        public static T Get<T>(Func<T> fallback) where T : class
        {
            return TableScoped<T>.TryGet(out var scoped) ? scoped : fallback();
        }
    }
}
