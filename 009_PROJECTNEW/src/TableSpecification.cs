/*
 * Plain data handed to the specification panel. TableSpecification holds one SpecsInfoData per
 * table feature. Each SpecsInfoData gives the enabled state, the top-part title and description
 * entries (only lists of three or fewer are displayed), an optional bottom description key, the
 * feature name key and an icon URL.
 */
using System.Collections.Generic;

public class TableSpecification
{
    public SpecsInfoData AntiBanking;
    public SpecsInfoData CGWC;
    public SpecsInfoData Offload;
    public SpecsInfoData RIT;
    public SpecsInfoData MustShow;
    public SpecsInfoData Ante;
    public SpecsInfoData Straddle;
    public SpecsInfoData Anonymous;
    public SpecsInfoData BombPot;
    public SpecsInfoData Splash;
    public SpecsInfoData EvCashout;
    public SpecsInfoData NoLimp;
    public SpecsInfoData KPoker;
    public SpecsInfoData DynamicRakeBattleCap;
    public SpecsInfoData MinVPIP;
}


public class SpecsInfoData
{
    public bool IsFeatureEnabled;
    public List<SpecsTopPartLayout> TopPartLayout;
    public AppStringKey BottomPartDescription;
    public AppStringKey FeatureName;
    public string IconUrl;
}

public class SpecsTopPartLayout
{
    public AppStringKey Title;
    public SpecsDescription Description;
}
