/*
 * Re-exposes eight AppStringKey members under a HUD stats name so callers can reach them through
 * this class. Each is a const, so its value is copied into every place that reads it when that
 * code compiles; code in another assembly keeps the old value until it is rebuilt if AppStringKey
 * is renumbered.
 */
namespace _PROJECT_NEW.Scripts.Constants
{
/// <summary>
/// Every entry maps to the ThreeBet_ActionMultiplier key of the same name.
/// </summary>
public static class HUDStatsActionMultiplier_AIC
{
    public const AppStringKey ThreeBet_ActionMultiplier_Rewards = AppStringKey.ThreeBet_ActionMultiplier_Rewards;

    public const AppStringKey ThreeBet_ActionMultiplier_Targets = AppStringKey.ThreeBet_ActionMultiplier_Targets;

    public const AppStringKey ThreeBet_ActionMultiplier_Projected = AppStringKey.ThreeBet_ActionMultiplier_Projected;

    public const AppStringKey ThreeBet_ActionMultiplier_StatsResetInfo = AppStringKey.ThreeBet_ActionMultiplier_StatsResetInfo;

    public const AppStringKey ThreeBet_ActionMultiplier_PreviousWeek = AppStringKey.ThreeBet_ActionMultiplier_PreviousWeek;

    public const AppStringKey ThreeBet_ActionMultiplier_CurrentWeek = AppStringKey.ThreeBet_ActionMultiplier_CurrentWeek;

    public const AppStringKey ThreeBet_ActionMultiplier_RakeWeight = AppStringKey.ThreeBet_ActionMultiplier_RakeWeight;

    public const AppStringKey ThreeBet_ActionMultiplier_Override = AppStringKey.ThreeBet_ActionMultiplier_Override;
}
}
