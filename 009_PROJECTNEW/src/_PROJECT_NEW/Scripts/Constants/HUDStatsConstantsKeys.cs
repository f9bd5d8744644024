/*
 * Gives each of the ten HUD stat descriptions an AppStringKey, using the same member names as the
 * English texts in HUDStatsConstants, so either form can be picked by one name.
 */
namespace _PROJECT_NEW.Scripts.Constants
{
/// <summary>
/// Values are inlined where read at compile time, so renumbering AppStringKey needs dependent code
/// rebuilt; the key names differ from these member names, e.g. Description_VPIP holds
/// HudStatsConstant_InfoPanel_DescriptionVpip.
/// </summary>
public static class HUDStatsConstantsKeys
{
    public const AppStringKey Description_VPIP = AppStringKey.HudStatsConstant_InfoPanel_DescriptionVpip;

    public const AppStringKey Description_PFR = AppStringKey.HudStatsConstant_InfoPanel_DescriptionPfr;

    public const AppStringKey Description_Steal = AppStringKey.HudStatsConstant_InfoPanel_DescriptionSteal;

    public const AppStringKey Description_CheckRaise = AppStringKey.HudStatsConstant_InfoPanel_DescriptionCheckRaise;

    public const AppStringKey Description_ThreeBet = AppStringKey.HudStatsConstant_InfoPanel_DescriptionThreeBet;

    public const AppStringKey Description_FoldToThreeBet = AppStringKey.HudStatsConstant_InfoPanel_DescriptionFoldToThreeBet;

    public const AppStringKey Description_Cbet = AppStringKey.HudStatsConstant_InfoPanel_DescriptionCbet;
    
    public const AppStringKey Description_FoldToCbet = AppStringKey.HudStatsConstant_InfoPanel_DescriptionFoldToCbet;

    public const AppStringKey Description_WSD = AppStringKey.HudStatsConstant_InfoPanel_DescriptionWsd;

    public const AppStringKey Description_WTSD = AppStringKey.HudStatsConstant_InfoPanel_DescriptionWtsd;
}
}
