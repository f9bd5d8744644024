namespace _PROJECT_NEW.Scripts.Constants
{
/// <summary>
/// Every entry maps to a shared HUD_Common key, so changing the text of one of those keys also
/// changes it wherever else that key is used.
/// </summary>
public static class HUDStatsActionMultiplier_AIC
{
    public const AppStringKey ThreeBet_ActionMultiplier_Rewards = AppStringKey.HUD_Common_Rewards;

    public const AppStringKey ThreeBet_ActionMultiplier_Targets = AppStringKey.HUD_Common_Targets;

    public const AppStringKey ThreeBet_ActionMultiplier_Projected = AppStringKey.HUD_Common_Projected;

    public const AppStringKey ThreeBet_ActionMultiplier_StatsResetInfo = AppStringKey.HUD_Common_StatsResetInfo;

    public const AppStringKey ThreeBet_ActionMultiplier_PreviousWeek = AppStringKey.HUD_Common_PreviousWeek;

    public const AppStringKey ThreeBet_ActionMultiplier_CurrentWeek = AppStringKey.HUD_Common_CurrentWeek;

    /// <summary>
    /// The member name says RakeWeight, but it maps to the HUD_Common_RAK key.
    /// </summary>
    public const AppStringKey ThreeBet_ActionMultiplier_RakeWeight = AppStringKey.HUD_Common_RAK;

    public const AppStringKey ThreeBet_ActionMultiplier_Override = AppStringKey.HUD_Common_Override;
}
}
