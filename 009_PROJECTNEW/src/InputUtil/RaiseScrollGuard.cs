namespace InputUtil
{
    /// <summary>
    /// Process-wide reference counter that reports whether any Raise panel is currently
    /// visible. The mouse-wheel input poller consults IsBlocked before pulsing wheel
    /// events into listeners.
    /// </summary>
    public static class RaiseScrollGuard
    {
        private static int _count;

        public static bool IsBlocked => _count > 0;

        /// <summary>
        /// Every call with true must be matched by one call with false. With two panels open the
        /// count is 2, and the wheel stays blocked until both report hidden.
        /// </summary>
        public static void UpdatePanelState(bool isVisible)
        {
            if (isVisible)
            {
                _count++;
                return;
            }

            // Never let the counter wrap below zero; that would permanently disable
            // the guard for the rest of the process lifetime.
            if (_count > 0)
            {
                _count--;
            }
        }

        /// <summary>
        /// Resets the counter to zero.
        /// </summary>
        public static void ResetCounter()
        {
            // Drops any opens still counted, so panels still visible no longer block the wheel.
            _count = 0;
        }
    }
}
