/*
 * Hands a TableSpecification to one SpecificationItemPrefab per feature, then adds values that
 * come from TableDataManager. SetSpecificationData stores the specification and fills each row,
 * while splash data arrives separately through SetSplashSpecificationData.
 * SetSpecificationHighlightedFeatures adds pot-threshold tooltips to the EV cashout and RIT rows
 * and builds the RIT bottom description from the RIT type. While enabled, the component listens
 * for dynamic rake config changes and re-renders the dynamic rake battle cap row only when its
 * enabled state flips.
 */
using UnityEngine;
using GameUtilities;
using NorneVel.TableEvents.Enums;
using SyteNia;

public class TableSpecificationComponent : MonoBehaviour
{
    [SerializeField] private SpecificationItemPrefab antibanking;
    [SerializeField] private SpecificationItemPrefab cgwc;
    [SerializeField] private SpecificationItemPrefab offload;
    [SerializeField] private SpecificationItemPrefab rit;
    [SerializeField] private SpecificationItemPrefab straddle;
    [SerializeField] private SpecificationItemPrefab mustShow;
    [SerializeField] private SpecificationItemPrefab ante;
    [SerializeField] private SpecificationItemPrefab bombPot;
    [SerializeField] private SpecificationItemPrefab splash;
    [SerializeField] private SpecificationItemPrefab evCashout;
    [SerializeField] private SpecificationItemPrefab noLimp;
    [SerializeField] private SpecificationItemPrefab kPoker;
    [SerializeField] private SpecificationItemPrefab dynamicRakeBattleCap;
    [SerializeField] private SpecificationItemPrefab minVPIP;
    /// <summary>
    /// Kept from the last SetSpecificationData call so the dynamic rake handler can update the
    /// stored data and re-render that one row. It is null until that first call.
    /// </summary>
    private TableSpecification _tableSpecification;
    private void OnEnable()
    {
        AppLevelEvents.OnReceivedDynamicRakeConfigType += OnReceivedDynamicRakeConfigType;
        // Called once right away, so a config change that happened while the component was
        // disabled is picked up on enable.
        OnReceivedDynamicRakeConfigType(TableDataManager.DynamicRakeConfigType);
    }
    private void OnDisable()
    {
        AppLevelEvents.OnReceivedDynamicRakeConfigType -= OnReceivedDynamicRakeConfigType;
    }
    private void OnReceivedDynamicRakeConfigType(DynamicRakeConfigType dynamicRakeConfigType)
    {
        if (_tableSpecification?.DynamicRakeBattleCap == null)
            return;

        var newEnabled = TableDataManager.IsDynamicRakeBattleCapEnabled();
        // The row is rebuilt only when the enabled state from TableDataManager differs from the
        // stored one. The stored data is updated first so that SetFeatureSpecificationData sees
        // the new value; a change from false to true shows the row and fills it.
        if (newEnabled != _tableSpecification.DynamicRakeBattleCap.IsFeatureEnabled)
        {
            _tableSpecification.DynamicRakeBattleCap.IsFeatureEnabled = newEnabled;
            dynamicRakeBattleCap.SetFeatureSpecificationData(_tableSpecification.DynamicRakeBattleCap);
        }
    }
    public void SetSpecificationData(TableSpecification tableSpecification)
    {
        // tableSpecification must not be null. Any field may be null, and that row then keeps its
        // current state. Splash is not applied here.
        _tableSpecification = tableSpecification;
        antibanking.SetFeatureSpecificationData(tableSpecification.AntiBanking);
        cgwc.SetFeatureSpecificationData(tableSpecification.CGWC);
        offload.SetFeatureSpecificationData(tableSpecification.Offload);
        rit.SetFeatureSpecificationData(tableSpecification.RIT);
        straddle.SetFeatureSpecificationData(tableSpecification.Straddle);
        mustShow.SetFeatureSpecificationData(tableSpecification.MustShow);
        bombPot.SetFeatureSpecificationData(tableSpecification.BombPot);
        evCashout.SetFeatureSpecificationData(tableSpecification.EvCashout);
        ante.SetFeatureSpecificationData(tableSpecification.Ante);
        noLimp.SetFeatureSpecificationData(tableSpecification.NoLimp);
        kPoker.SetFeatureSpecificationData(tableSpecification.KPoker);
        dynamicRakeBattleCap.SetFeatureSpecificationData(tableSpecification.DynamicRakeBattleCap);
        minVPIP.SetFeatureSpecificationData(tableSpecification.MinVPIP);

        // Only an enabled ante row gets the big-ante icon check.
        if (tableSpecification.Ante?.IsFeatureEnabled == true)
        {
            CheckAndUpdateForBigAnte();
        }
    }

    private void CheckAndUpdateForBigAnte()
    {
        // AnteSpecIconHandler is optional on the ante row, and without it nothing happens. The
        // icon update is deferred until the static config has loaded.
        var anteHandler = ante.GetComponent<AnteSpecIconHandler>();
        if (anteHandler != null)
        {
            AppStaticConfigDependentAction.ExecuteWhenLoaded(anteHandler.UpdateAnteIcon);
        }
    }

    public void SetSplashSpecificationData(SpecsInfoData specsInfoData)
    {
        splash.SetFeatureSpecificationData(specsInfoData);
    }

    public void SetSpecificationHighlightedFeatures()
    {
        // EV cashout uses tooltip slot 1 for the minimum pot and slot 2 for the upper threshold,
        // while RIT uses slots 2 and 3. The values are cast to float because the tooltip format
        // argument is a float.
        SetupTopPart1ToolTip(evCashout, AppStringKey.AppStaticConfig_EvcashoutConfig_TableSpecInfo_MinPotToolTipText,
            (float)TableDataManager.GetMinPotEvChopBB());

        // Upper-threshold tooltips are added only when they apply. Otherwise that slot's listener
        // keeps its earlier active state, because the tooltip setters only ever switch it on.
        if (TableDataManager.IsUpperThresholdPotEVChopApplicable())
        {
            SetupTopPart2ToolTip(evCashout, AppStringKey.AppStaticConfig_EvcashoutConfig_TableSpecInfo_UpperThresholdToolTipText,
                (float)TableDataManager.GetUpperThresholdPotEVChopBB());
        }

        SetupTopPart2ToolTip(rit, AppStringKey.AppStaticConfig_RitMultipleTimes_TableSpecInfo_MinPotToolTipText, (float)TableDataManager.GetMinPotRitBB());

        if (TableDataManager.IsUpperThresholdPotRITApplicable())
        {
            SetupTopPart3ToolTip(rit, AppStringKey.AppStaticConfig_RitMultipleTimes_TableSpecInfo_UpperThresholdToolTipText,
                (float)TableDataManager.GetUpperThresholdPotRITBB());
        }

        // The RunOnce type shows the interactive description built from the allowed options, and
        // the two compulsory types show a fixed translated text. Any other value leaves the RIT
        // description unchanged.
        switch (TableDataManager.GetRitType())
        {
            case InteractiveRITOption.RunOnce:

                SetBottomIRITDescription();

                break;
            case InteractiveRITOption.RunItTwice:
                var runItTwice = LanguageModule.GetTranslatedValue(AppStringKey.AppStaticConfig_RitMultipleTimes_TableSpecInfo_RITCompulsoryTwiceDescription);
                rit.SetBottomPartDescription(runItTwice);
                break;
            case InteractiveRITOption.RunItTwicePlusOne:
                var runItTwiceAuto = LanguageModule.GetTranslatedValue(AppStringKey.AppStaticConfig_RitMultipleTimes_TableSpecInfo_RITCompulsoryTwicePlusOneDescription);
                rit.SetBottomPartDescription(runItTwiceAuto);

                break;
        }
    }
    
    /// <summary>
    /// Builds the RIT bottom text in three blocks: the start text, one description per allowed
    /// interactive option, and the end text. A null InteractiveRitOptions counts as all three
    /// options being allowed.
    /// </summary>
    private void SetBottomIRITDescription()
    {
        var ritText = string.Empty;
        
        if (TableDataManager.InteractiveRitOptions == null || TableDataManager
                .InteractiveRitOptions.Contains((int)InteractiveRITOption.RunOnce))
        {
            ritText = LanguageModule.GetTranslatedValue(AppStringKey.AppStaticConfig_RitMultipleTimes_TableSpecInfo_InteractiveRITOnceDescription) ?? "";
        }

        if (TableDataManager.InteractiveRitOptions == null || TableDataManager.InteractiveRitOptions.Contains((int)InteractiveRITOption.RunItTwice))
        {
            if (!string.IsNullOrEmpty(ritText))
            {
                // A small transparent "0" on its own line works as a vertical spacer in
                // TextMeshPro rich text. It is added only between entries and never before the
                // first one.
                ritText += "\n<size=10><color=#FFFFFF00>0</color></size>\n";
            }
            var displayText = LanguageModule.GetTranslatedValue(AppStringKey.AppStaticConfig_RitMultipleTimes_TableSpecInfo_InteractiveRITTwiceDescription);
            ritText += displayText;
        }

        if (TableDataManager.InteractiveRitOptions == null || TableDataManager.InteractiveRitOptions.Contains((int)InteractiveRITOption.RunItTwicePlusOne))
        {
            if (!string.IsNullOrEmpty(ritText))
            {
                ritText += "\n<size=10><color=#FFFFFF00>0</color></size>\n";
            }
            var displayText = LanguageModule.GetTranslatedValue(AppStringKey.AppStaticConfig_RitMultipleTimes_TableSpecInfo_InteractiveRITTwicePlusOneDescription);
            ritText += displayText;
        }

        // The end text gets a literal English suffix. The suffix is "once" unless the options list
        // exists, lacks RunOnce and has exactly two entries: [RunItTwice, RunItTwicePlusOne] gives
        // "it twice", while [RunItTwice] alone still gives "once".
        var layoutOnceElseBoth = LanguageModule.GetTranslatedValue(AppStringKey.AppStaticConfig_RitMultipleTimes_TableSpecInfo_InteractiveRITEndDescription) + "once";

        if (TableDataManager.InteractiveRitOptions != null && !TableDataManager.InteractiveRitOptions.Contains((int)InteractiveRITOption.RunOnce) && TableDataManager.InteractiveRitOptions.Count == 2)
        {
            layoutOnceElseBoth = LanguageModule.GetTranslatedValue(AppStringKey.AppStaticConfig_RitMultipleTimes_TableSpecInfo_InteractiveRITEndDescription)+ "it twice";
        }
        
        var displayTextLayout = LanguageModule.GetTranslatedValue(AppStringKey.AppStaticConfig_RitMultipleTimes_TableSpecInfo_InteractiveRITStartDescription);

        // For options [RunOnce, RunItTwice] the result is: start, spacer, once text, spacer, twice
        // text, spacer, end text plus "once".
        var bottomDescription = displayTextLayout + "\n<size=10><color=#FFFFFF00>0</color></size>\n" + 
                                ritText + "\n<size=10><color=#FFFFFF00>0</color></size>\n" + 
                                layoutOnceElseBoth;
        
        rit.SetBottomPartDescription(bottomDescription);
    }

    /// <summary>
    /// These thin wrappers only choose the tooltip slot. The float is passed to the translation as
    /// its format argument.
    /// </summary>
    private void SetupTopPart1ToolTip(SpecificationItemPrefab specificationItem, AppStringKey tooltipText,
        float minPotValueInBB)
    {
        specificationItem.SetTopPart1ToolTipText(tooltipText, minPotValueInBB);
    }

    private void SetupTopPart2ToolTip(SpecificationItemPrefab specificationItem, AppStringKey tooltipText,
        float minPotValueInBB)
    {
        specificationItem.SetTopPart2ToolTipText(tooltipText, minPotValueInBB);
    }

    private void SetupTopPart3ToolTip(SpecificationItemPrefab specificationItem, AppStringKey tooltipText,
        float minPotValueInBB)
    {
        specificationItem.SetTopPart3ToolTipText(tooltipText, minPotValueInBB);
    }
}
