using NorneVel.TableEvents.Model;
using _PROJECT_NEW.Scripts.UnityUtils;

namespace _PROJECT_NEW.ElveFen.Features.MinVPIP.Scripts
{
    /// <summary>
    /// Read access to the current table's Min VPIP rule, sourced from the room-properties snapshot.
    /// </summary>
    public static class MinVPIPState
    {
        public static float MinVpipPercent { get; private set; }
        public static int HandCountThreshold { get; private set; }
        public static int BanInterval { get; private set; }

        public static bool IsFeatureEnabled;

        /// <summary>
        /// True once the rule is on and the player has played at least the hand-count threshold.
        /// </summary>
        public static bool HasClearedHandCount(int handsPlayed)
        {
            return IsFeatureEnabled &&
                   handsPlayed >= HandCountThreshold;
        }

        /// <summary>
        /// Called when the room properties arrive.
        /// </summary>
        public static void Apply(RoomPropertiesBean roomProperties)
        {
            MinVpipPercent = roomProperties?.sessionVPIPPercentage ?? 0f;
            HandCountThreshold = roomProperties?.sessionVPIPHandCountThreshold ?? 0;
            // Every field falls back to off or zero when the snapshot or a value is missing.
            IsFeatureEnabled = roomProperties?.isSessionMinVPIPEnabledWithBanInterval ?? false;
            BanInterval = roomProperties?.sessionMinVPIPBanInterval ?? 0;
        }

        /// <summary>
        /// Called on leave table so the rule values don't carry over to the next table.
        /// </summary>
        public static void Reset()
        {
            MinVpipPercent = 0f;
            HandCountThreshold = 0;
            BanInterval = 0;
        }

        // "{n} hours {m} minutes", with singular unit names for a value of 1.
        // Where only one unit remains the other is dropped, so a 31-minute ban
        // reads "31 minutes" rather than "0 hours 31 minutes".
        public static string FormatBanRemaining(long banRemainingSeconds)
        {
            // Zero or negative time gives empty text, the same as a missing ban time.
            if (banRemainingSeconds <= 0)
            {
                return string.Empty;
            }

            // Example: 5430 seconds gives 1 hour and 30 minutes; the leftover 30 seconds are
            // dropped.
            var hours = (int)(banRemainingSeconds / SecondsPerHour);
            var minutes = (int)(banRemainingSeconds % SecondsPerHour / SecondsPerMinute);

            // Under a minute remaining would otherwise render as the nonsensical "0 minutes".
            if (hours == 0 && minutes == 0) minutes = 1;

            if (hours == 0) return FormatUnit(minutes, MinuteKey(minutes));
            if (minutes == 0) return FormatUnit(hours, HourKey(hours));

            return FormatUnit(hours, HourKey(hours)) + " " + FormatUnit(minutes, MinuteKey(minutes));
        }

        private static string FormatUnit(int value, AppStringKey unitKey)
        {
            // The unit name is looked up at call time, so it follows the current language.
            var unit = SyteNia.LanguageModule.GetTranslatedValue(unitKey, "");
            return $"{value} {unit}";
        }

        private static AppStringKey HourKey(int hours)
        {
            return hours == 1 ? AppStringKey.AppStaticConfig_MinVPIPConfig_JoinPopup_HourText : AppStringKey.AppStaticConfig_MinVPIPConfig_JoinPopup_HoursText;
        }

        private static AppStringKey MinuteKey(int minutes)
        {
            return minutes == 1 ? AppStringKey.AppStaticConfig_MinVPIPConfig_JoinPopup_MinText : AppStringKey.AppStaticConfig_MinVPIPConfig_JoinPopup_MinsText;
        }

        /// <summary>
        /// Deferred formatter so the text is translated when the popup is shown rather than when it was built.
        /// </summary>
        public sealed class BanRemainingText
        {
            private readonly long _seconds;

            public BanRemainingText(long seconds)
            {
                _seconds = seconds;
            }

            public override string ToString()
            {
                return FormatBanRemaining(_seconds);
            }
        }

        private const long SecondsPerHour = 3600L;
        private const long SecondsPerMinute = 60L;
    }
}
