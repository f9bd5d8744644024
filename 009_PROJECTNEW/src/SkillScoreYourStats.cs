/*
 * Fills the player's own face of the stats card from the skill-score dictionary supplied by
 * SkillScoreStatsBase, looked up by GetYourUserId(). Each of the four overrides fills one part of
 * the card: score and rank, name and location, seven stat texts, and seven progress bars. Each
 * override first checks that the user id is in the dictionary and changes nothing if it is not.
 * Name and location also trigger a layout refresh and the special-player badge check.
 */
using System.Collections;
using _PROJECT_NEW.Scripts.SpecialPlayerTag;
using DTT.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using SyteNia;
using TMPro;
using _PROJECT_NEW.Scripts.SkillScoreStats;
using VGExtension;


public class SkillScoreYourStats : SkillScoreStatsBase
{
    [SerializeField] private SkillScorePayerData skillScoreYourPayerData;
    [SerializeField] private TMP_Text yourNameText;
    [SerializeField] private TMP_Text yourLocationText;
    [SerializeField] private HorizontalLayoutGroup horizontalLayoutGroup;
    [SerializeField] private SkillScoreYourItemContainer[] yourItemContainers;
    [SerializeField] private SkillScoreYourProgressContainer[] yourProgressContainers;
    [SerializeField] private GameObject specialPlayerTagObj;
    
    /// <summary>
    /// Disabling the layout group until the end of the frame and re-enabling it makes the name and
    /// location row fit its new text widths.
    /// </summary>
    private IEnumerator UpdateLayout()
    {
        horizontalLayoutGroup.enabled = false;
        yield return new WaitForEndOfFrame();
        horizontalLayoutGroup.enabled = true;
    }

    public override void SetScoreAndRank()
    {
        if (GetSkillScoreData().ContainsKey(GetYourUserId()))
        {
            // The image id falls back to 1 when Image is not an integer: "7" gives 7, while an
            // empty string gives 1.
            var imageId = 1;
            if (int.TryParse(GetSkillScoreData()[GetYourUserId()].Image, out var id))
            {
                imageId = id;
            }
            var score = GetSkillScoreData()[GetYourUserId()].SkillScore;
            var rank = GetSkillScoreData()[GetYourUserId()].SkillScoreRank;
            skillScoreYourPayerData.SetupData(imageId, score, rank, false);
        }
    }

    public override void SetNameAndLocation()
    {
        if (GetSkillScoreData().ContainsKey(GetYourUserId()))
        {
            yourNameText.text = GetSkillScoreData()[GetYourUserId()].UserName;
            yourLocationText.text = GetSkillScoreData()[GetYourUserId()].Location;
            StartCoroutine(UpdateLayout());
            IsShowSpecialPlayerTag();
        }
    }

    /// <summary>
    /// The container indexes are fixed: 0 winnings, 1 played, 2 cashed, 3 won, 4 registration date,
    /// 5 final tables, 6 biggest score. At least seven containers are needed. Every value except
    /// the date goes through GetValueOrNA with the rank; the date is formatted directly.
    /// </summary>
    public override void SetItemContainersData()
    {
        if (!yourItemContainers.IsNull() && yourItemContainers.Length != 0 && GetSkillScoreData().ContainsKey(GetYourUserId()))
        {
            var data = GetSkillScoreData()[GetYourUserId()];
            var winningString = GetValueOrNA(data.SkillScoreRank, data.TotalWinnings, true,false,false);
            yourItemContainers[0].SetData(winningString);
            var playedString = GetValueOrNA(data.SkillScoreRank, data.TournamentPlayed, false, false, false);
            yourItemContainers[1].SetData(playedString);
            var cashedString = GetValueOrNA(data.SkillScoreRank, data.TournamentCashed, false, false, false);
            yourItemContainers[2].SetData(cashedString);
            var wonString = GetValueOrNA(data.SkillScoreRank, data.TournamentWon, false, false, false);
            yourItemContainers[3].SetData(wonString);
            var dateString = StringUtility.GetFormattedDate(GetSkillScoreData()[GetYourUserId()].RegDate);
            yourItemContainers[4].SetData(dateString);
            var finalTableString = GetValueOrNA(data.SkillScoreRank, data.FinalTables, false, false, false);
            yourItemContainers[5].SetData(finalTableString);
            var biggestScoreString = GetValueOrNA(data.SkillScoreRank, data.BiggestScore, true, false, false);
            yourItemContainers[6].SetData(biggestScoreString); 
        }
    }

    /// <summary>
    /// Each of the seven progress containers gets one metric paired with the same overall
    /// SkillScoreRank. The order is 0 ITM, 1 ROI, 2 tournaments played, 3 cashes, 4 final tables, 5
    /// first places, 6 biggest score.
    /// </summary>
    public override void SetProgressContainersData()
    {
        if (!yourItemContainers.IsNull() && yourItemContainers.Length != 0 && GetSkillScoreData().ContainsKey(GetYourUserId()))
        { 
            var rank = GetSkillScoreData()[GetYourUserId()].SkillScoreRank;
            var itm = GetSkillScoreData()[GetYourUserId()].SkillScoreITM;
            var roi = GetSkillScoreData()[GetYourUserId()].SkillScoreROI;
            var turnamentsPlayed = GetSkillScoreData()[GetYourUserId()].SkillScoreTournamentsPlayed;
            var cashes = GetSkillScoreData()[GetYourUserId()].SkillScoreCashes;
            var ft = GetSkillScoreData()[GetYourUserId()].SkillScoreFT;
            var firstRank = GetSkillScoreData()[GetYourUserId()].SkillScoreFirstRank;
            var biggestScore = GetSkillScoreData()[GetYourUserId()].SkillScoreBiggestScore;
            yourProgressContainers[0].SetProgressData(itm, rank);
            yourProgressContainers[1].SetProgressData(roi, rank);
            yourProgressContainers[2].SetProgressData(turnamentsPlayed, rank);
            yourProgressContainers[3].SetProgressData(cashes, rank);
            yourProgressContainers[4].SetProgressData(ft, rank);
            yourProgressContainers[5].SetProgressData(firstRank, rank);
            yourProgressContainers[6].SetProgressData(biggestScore, rank);
        }
    }

    /// <summary>
    /// A Unity Object tests false when it is null or destroyed, so the tag shows only when a badge
    /// sprite exists for this user and is hidden otherwise. The tag object needs an Image
    /// component.
    /// </summary>
    private void IsShowSpecialPlayerTag()
    {
        var sprite = SpecialPlayerTagManager.GetBadgeSprite(GetYourUserId());
        if (sprite)
        {
          specialPlayerTagObj.GetComponent<Image>().sprite = sprite;
          specialPlayerTagObj.SetActive(true);
          return;
        }
        specialPlayerTagObj.SetActive(false);
    }
}
