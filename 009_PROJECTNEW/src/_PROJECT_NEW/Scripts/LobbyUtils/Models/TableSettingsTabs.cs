/*
 * Settings tabs numbered from Themes = 0 to Sounds = 5 in declaration order.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models 
{
    public enum TableSettingsTabs 
    {
        Themes = 0,
        Avatars,
        GameSettings,
        BuyInPreferences,
        BettingOptions,
        Sounds
    }
}
