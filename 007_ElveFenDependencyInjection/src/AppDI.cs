/*
 * Holds the app-wide root resolver and forwards static Resolve calls to it; Resolve throws
 * NullReferenceException while no root is set.
 */
namespace ElveFen.DependencyInjection
{
    public static class AppDI
    {
        public static IDIResolver Root { get; private set; }

        public static T Resolve<T>()
        {
            return Root.Resolve<T>();
        }

        internal static void SetRoot(IDIResolver resolver)
        {
            Root = resolver;
        }

        internal static void ClearRoot(IDIResolver resolver)
        {
            // Clears only for the current root, so destroying a stale root scope cannot unset a
            // newer one.
            if (Root == resolver)
            {
                Root = null;
            }
        }
    }
}
