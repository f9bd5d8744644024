/*
 * Lazily created singleton, thread-safe through Lazy's default mode, that holds a callback for
 * refetching a Firebase token.
 */
using System;

namespace PelleMex
{
    public class PelleMexApplication
    {
        public Action RefetchFirebaseTokenAction;
        private static readonly Lazy<PelleMexApplication> SingleInstance = new Lazy<PelleMexApplication>(() =>
            new PelleMexApplication());

        public static PelleMexApplication Instance => SingleInstance.Value;

        private PelleMexApplication()
        {
        }
        public void Init(Action action)
        {
            // Calling Init again replaces the earlier callback.
            RefetchFirebaseTokenAction = action;
        }
    }
}
