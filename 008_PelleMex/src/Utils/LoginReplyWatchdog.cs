using System;
using System.Timers;

namespace PelleMex.Utils
{
    /// <summary>
    /// Detects a login request whose reply never arrived.
    ///
    /// Arm when a login attempt starts and disarm once it resolves. If the timer
    /// elapses first, the retry callback runs until the retry budget is spent,
    /// then the give-up callback runs once.
    ///
    /// The generation counter only has to invalidate ticks that were already
    /// queued on the pool when an arm is cancelled.
    /// </summary>
    public sealed class LoginReplyWatchdog : IDisposable
    {
        private readonly int _maxRetries;
        private readonly Action<int> _onRetry;
        private readonly Action _onGiveUp;
        private readonly Timer _timer;
        private readonly object _lock = new();

        /// <summary>
        /// Each Arm takes a new number; a tick fires only while _armedGeneration still equals it,
        /// so ticks queued before a Disarm are ignored; a running timer marks ticks queued before a re-Arm.
        /// </summary>
        private int _generation;
        private int _armedGeneration = -1;
        private int _timeouts;
        private bool _disposed;

        /// <param name="timeoutMs">How long to wait for the reply before retrying.</param>
        /// <param name="maxRetries">Retries attempted before giving up.</param>
        /// <param name="onRetry">Invoked with the attempt number (1-based).</param>
        /// <param name="onGiveUp">Invoked once, after the retry budget is spent.</param>
        public LoginReplyWatchdog(int timeoutMs, int maxRetries, Action<int> onRetry, Action onGiveUp)
        {
            _maxRetries = maxRetries;
            _onRetry = onRetry;
            _onGiveUp = onGiveUp;
            // One-shot: each Arm gives at most one tick, and a new countdown needs another Arm.
            _timer = new Timer(timeoutMs) { AutoReset = false };
            _timer.Elapsed += OnElapsed;
        }

        /// <summary>Starts (or restarts) the countdown for the current login attempt.</summary>
        public void Arm()
        {
            lock (_lock)
            {
                if (_disposed) return;
                _armedGeneration = ++_generation;
                // Stop then Start restarts the full timeout rather than continuing the old one.
                _timer.Stop();
                _timer.Start();
            }
        }

        /// <summary>
        /// The attempt resolved — either a retry superseded it or a final reply
        /// arrived. Safe to call when not armed.
        /// </summary>
        public void Disarm()
        {
            lock (_lock)
            {
                if (_disposed) return;
                _armedGeneration = -1;
                _timer.Stop();
            }
        }

        /// <summary>Clears the retry budget so a new login session gets a fresh one.</summary>
        public void ResetBudget()
        {
            // Arming again does not reset the count, so the budget spans every attempt until this
            // is called.
            lock (_lock) _timeouts = 0;
        }

        public void Dispose()
        {
            lock (_lock)
            {
                if (_disposed) return;
                _disposed = true;
                _armedGeneration = -1;
                _timer.Stop();
                _timer.Elapsed -= OnElapsed;
                _timer.Dispose();
            }
        }

        private void OnElapsed(object? sender, ElapsedEventArgs e)
        {
            int attempt;
            lock (_lock)
            {
                // A one-shot tick clears Enabled before raising Elapsed, so a tick seen while the
                // timer is running again belongs to an earlier arm.
                if (_disposed || _armedGeneration != _generation || _timer.Enabled) return;
                _armedGeneration = -1;
                // _timeouts is claimed under the lock so two racing ticks get distinct attempt
                // numbers.
                attempt = ++_timeouts;
            }

            // Callbacks run outside the lock so they can call Arm or Disarm without deadlocking.
            // With maxRetries 3, timeouts 1-3 retry, timeout 4 gives up, and any later timeout
            // does nothing.
            if (attempt <= _maxRetries)
            {
                _onRetry(attempt);
            }
            else if (attempt == _maxRetries + 1)
            {
                _onGiveUp();
            }
        }
    }
}
