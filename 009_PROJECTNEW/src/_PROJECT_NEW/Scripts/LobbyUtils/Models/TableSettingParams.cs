/*
 * Defines the params for opening table settings on a tab with an optional current theme, and for
 * update messages tagged stack or theme. Because ThemeParams is a BaseParams, ToDictionary emits
 * CurrentTheme as a sub-dictionary, or as null when no theme is given.
 */
using JetBrains.Annotations;

namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class ThemeParams : BaseParams
    {
        public string BackCard { get; set; }
        public string FrontCard { get; set; }
        public string TableTheme { get; set; }

        public ThemeParams(string tableTheme, string frontCard, string backCard)
        {
            TableTheme = tableTheme;
            FrontCard = frontCard;
            BackCard = backCard;
        }
    }

    public class TableSettingParams : BaseParams
    {
        public TableSettingsTabs TabId { get; set; }

        public string ListType { get; set; }

        public bool ThemeChangeAllowed { get; set; }
        [CanBeNull] public ThemeParams CurrentTheme { get; set; }

        public TableSettingParams(TableSettingsTabs tabId, string listType, bool themeChangeAllowed,
            [CanBeNull] ThemeParams currentTheme)
        {
            TabId = tabId;
            ListType = listType;
            ThemeChangeAllowed = themeChangeAllowed;
            CurrentTheme = currentTheme;
        }
    }

    /// <summary>
    /// String tags that TableSettingsUpdateParams writes into Type to tell its two kinds of update
    /// apart.
    /// </summary>
    public class TableSettingsUpdateType
    {
        public const string stack = "stack";
        public const string theme = "theme";
        
    }
    public class TableSettingsUpdateParams : BaseParams
    {
        /// <summary>
        /// Each constructor sets this to stack or theme.
        /// </summary>
        public string Type { get; set; }
        public string ThemeKey { get; set; }
        public bool IsTourney { get; set; }
        public bool ShowStackInBb { get; set; }
        
        //Table Stack Update Event
        public TableSettingsUpdateParams(bool isTourney, bool showStackInBb)
        {
            // ThemeKey stays null in a stack update, yet ToDictionary still emits it.
            Type = TableSettingsUpdateType.stack;
            IsTourney = isTourney;
            ShowStackInBb = showStackInBb;
        }
        //Table Theme Update Event
        public TableSettingsUpdateParams(string themeKey)
        {
            // IsTourney and ShowStackInBb stay false in a theme update and are still emitted, so a
            // reader has to check Type before trusting them.
            Type = TableSettingsUpdateType.theme;
            ThemeKey = themeKey;
        }
    }
}
