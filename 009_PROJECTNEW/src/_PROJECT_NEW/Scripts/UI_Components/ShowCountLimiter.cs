/*
 * Caps how often something is shown per user by reading and writing a counter in the current
 * UserPrefData through caller-supplied delegates and saving it under TableDataManager.UserName.
 */
using System;
using _PROJECT_NEW.Scripts.UnityUtils;

namespace _PROJECT_NEW.Scripts.UI_Components
{
    public class ShowCountLimiter
    {
        private const int DefaultMaxShowCount = 2;

        private readonly Func<UserPrefs.UserPrefData, int> _readShownCount;
        private readonly Action<UserPrefs.UserPrefData, int> _writeShownCount;
        private readonly Func<int?> _readMaxShowCount;

        public ShowCountLimiter(
            Func<UserPrefs.UserPrefData, int> readShownCount,
            Action<UserPrefs.UserPrefData, int> writeShownCount,
            Func<int?> readMaxShowCount)
        {
            _readShownCount = readShownCount;
            _writeShownCount = writeShownCount;
            _readMaxShowCount = readMaxShowCount;
        }

        /// <summary>
        /// Returns false without writing when there is no prefs data or the count has reached the
        /// max (2 when the max delegate or its result is null). E.g. with max 2, counts 0 and 1
        /// pass and become 1 and 2, then 2 fails.
        /// </summary>
        public bool TryConsumeShow()
        {
            var currentUserPrefData = UserPrefs.CurrentUserPrefData;
            if (currentUserPrefData == null) return false;

            var maxShowCount = _readMaxShowCount?.Invoke() ?? DefaultMaxShowCount;
            var shownCount = _readShownCount.Invoke(currentUserPrefData);

            if (shownCount >= maxShowCount) return false;

            _writeShownCount.Invoke(currentUserPrefData, shownCount + 1);
            UserPrefs.SetUserPrefData(TableDataManager.UserName, currentUserPrefData);
            return true;
        }
    }
}
