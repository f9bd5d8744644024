/*
 * Declares HUD stat enums and interfaces whose settable properties hold skill score data, bulk
 * data, card type and selected user. Further properties hold callbacks for card state changes and
 * loaded data, so another object can hand all of these in.
 */
using _PROJECT_NEW.Scripts.SkillScoreStats;

public enum HUDStatType
{ None, VPIP, PFR, ThreeBet, FoldTo3Bet, CBet, FoldToCBet, Steal, Check_Raise, WSD, WTSD, AllIn, Fold, FTA, ATS }

public interface ISkillScoreCard
{
    SkillScoreCardType CardType { get; set; }
    System.Action<SkillScoreCardState> OnCardStateChanged { get; set; }
    string SelectedUserId { get; set; }
}

public interface ISkillScoreDataPojo
{
    SkillScoreDataPojo.Root SkillScoreDataPojo { get; set; }
}

public interface ISkillScoreBulkDataPojo
{
    SkillScoreBulkDataPojo.Root SkillScoreBulkDataPojo { get; set; }
}

public interface ISkillScoreDataLoaded
{
    System.Action<SkillScoreDataImplementation> SkillScoreDataLoadedCallback { get; set; }
    SkillScoreDataImplementation SkillScoreData { get; set; }
}

public enum HudStatsType
{
    GameStat, CareerStat, BadBeatCounter, AIC_ActionMultiplier
}
