using System;
using System.Collections.Generic;
using System.Linq;
using Sentry;
using Sentry.Protocol;

namespace PelleMex.Utils
{
    /// <summary>
    /// Decides which SentryEvents are known SFS transport noise that the connector's application code recovers.
    /// Used as <c>SentryOptions.BeforeSend</c>; returning <c>null</c> drops the event.
    ///
    /// Narrow by design: a task fault that is not purely network, or rides a non-unobserved mechanism, still reports.
    /// </summary>
    public static class SentryNoiseFilter
    {
        public const string UnobservedTaskMechanism = "UnobservedTaskException";

        /// <summary>
        /// Returns <c>null</c> for filtered noise so the SDK drops the event; otherwise returns the event unchanged.
        /// </summary>
        public static SentryEvent? Filter(SentryEvent evt)
        {
            return IsUnobservedNetworkNoise(evt) ? null : evt;
        }

        public static bool IsUnobservedNetworkNoise(SentryEvent evt)
        {
            // Only faults reported through the unobserved-task mechanism are candidates, so the
            // same exceptions raised through other mechanisms are still reported.
            var unobserved = evt.SentryExceptions?.Any(e => e.Mechanism?.Type == UnobservedTaskMechanism) == true;
            return unobserved && IsNetworkOnly(evt.Exception);
        }

        /// <summary>
        /// True when every leaf failure in the task is a transient network/transport error.
        /// A task can fail several ways at once (TimeoutException, OperationCanceledException, ...), so one
        /// unexpected failure keeps the whole event reported.
        /// </summary>
        public static bool IsNetworkOnly(Exception? exception)
        {
            if (exception == null)
                return false;

            var failures = Failures(exception).ToList();
            // An empty list (an AggregateException with nothing inside is not expanded) counts as
            // not network-only.
            return failures.Count > 0 && failures.All(IsNetworkFailure);
        }

        private static IEnumerable<Exception> Failures(Exception exception)
        {
            // Nested aggregates are flattened recursively so that every leaf is judged on its own.
            if (exception is AggregateException aggregate && aggregate.InnerExceptions.Count > 0)
                return aggregate.InnerExceptions.SelectMany(Failures);

            return [exception];
        }

        private static bool IsNetworkFailure(Exception exception)
        {
            // The InnerException chain is walked, so a wrapper whose cause is a socket error,
            // cancellation or timeout also counts.
            for (var current = exception; current != null; current = current.InnerException)
            {
                if (current is System.Net.Sockets.SocketException
                    || current is OperationCanceledException
                    || current is TimeoutException)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
