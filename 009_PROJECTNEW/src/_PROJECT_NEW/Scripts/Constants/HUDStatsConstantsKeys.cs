namespace _PROJECT_NEW.Scripts.Constants
{
/// <summary>
/// Localization keys that match the constants in HUDStatsConstants by member name.
/// </summary>
public static class HUDStatsConstantsKeys
{
    public const AppStringKey Description_VPIP = AppStringKey.HUD_Description_VPIP;

    public const AppStringKey Description_PFR = AppStringKey.HUD_Description_PFR;

    public const AppStringKey Description_Steal = AppStringKey.HUD_Description_Steal;

    public const AppStringKey Description_CheckRaise = AppStringKey.HUD_Description_CheckRaise;

    /// <summary>
    /// This key and FoldToThreeBet's have no "Description_" part in their names, unlike the others.
    /// </summary>
    public const AppStringKey Description_ThreeBet = AppStringKey.HUD_ThreeBet;

    public const AppStringKey Description_FoldToThreeBet = AppStringKey.HUD_FoldToThreeBet;

    public const AppStringKey Description_Cbet = AppStringKey.HUD_Description_CBet;
    
    public const AppStringKey Description_FoldToCbet = AppStringKey.HUD_Description_FoldToCbet;

    public const AppStringKey Description_WSD = AppStringKey.HUD_Description_WSD;

    public const AppStringKey Description_WTSD = AppStringKey.HUD_Description_WTSD;
}
}
