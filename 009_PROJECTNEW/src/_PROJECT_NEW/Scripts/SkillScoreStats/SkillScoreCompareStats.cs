namespace _PROJECT_NEW.Scripts.SkillScoreStats
{
    using System.Collections;
    using _PROJECT_NEW.Scripts.SpecialPlayerTag;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using VGExtension;
    using Utils;

    /// <summary>
    /// Compare view: fills both player columns from the shared data dictionary, keyed by your user
    /// id and the selected opponent's id.
    /// </summary>
    public class SkillScoreCompareStats : SkillScoreStatsBase
    {
        [SerializeField] private SkillScorePayerData skillScoreYourPlayerData;
        [SerializeField] private SkillScorePayerData skillScoreOpponentPlayerData;
        [SerializeField] private TMP_Text yourNameText;
        [SerializeField] private TMP_Text yourLocationText;
        [SerializeField] private HorizontalLayoutGroup yourHorizontalLayout;
        [SerializeField] private TMP_Text opponentNameText;
        [SerializeField] private TMP_Text opponentLocationText;
        [SerializeField] private SkillScoreCompareItemContainer[] skillScoreItemContainers;
        [SerializeField] private SkillScoreCompareProgressContainer[] skillScoreCompareProgressContainers;
        [SerializeField] private GameObject selfPlayerSpecialTagObj;
        [SerializeField] private GameObject opponentPlayerSpecialTagObj;

        private string GetOpponentUserId()
        {
            return SkillScoreCardInterface.SelectedUserId;
        }

        /// <summary>
        /// Toggling the layout group off for one frame makes it recalculate after the name text and
        /// tag visibility have changed.
        /// </summary>
        private IEnumerator UpdateLayout()
        {
            yourHorizontalLayout.enabled = false;
            yield return new WaitForEndOfFrame();
            yourHorizontalLayout.enabled = true;
        }

        public override void SetScoreAndRank()
        {
            // Nothing is written unless both ids are present in the data, so a missing opponent
            // leaves the previous values on screen.
            if (GetSkillScoreData().ContainsKey(GetYourUserId()) && GetSkillScoreData().ContainsKey(GetOpponentUserId()))
            {
                // Falls back to avatar 1 when Image is empty or not an integer.
                int yourAvatarId = 1;

                if (int.TryParse(GetSkillScoreData()[GetYourUserId()].Image, out int value))
                    yourAvatarId = value;

                float yourScore = GetSkillScoreData()[GetYourUserId()].SkillScore;
                float yourRank = GetSkillScoreData()[GetYourUserId()].SkillScoreRank;

                int opponentAvatarId = 1;

                if (int.TryParse(GetSkillScoreData()[GetOpponentUserId()].Image, out int value1))
                    opponentAvatarId = value1;

                float opponentScore = GetSkillScoreData()[GetOpponentUserId()].SkillScore;
                float opponentRank = GetSkillScoreData()[GetOpponentUserId()].SkillScoreRank;

                // Strict comparison: on equal scores neither player gets the crown.
                skillScoreYourPlayerData.SetupData(yourAvatarId, yourScore, yourRank, yourScore > opponentScore);
                skillScoreOpponentPlayerData.SetupData(opponentAvatarId, opponentScore, opponentRank,
                    opponentScore > yourScore);
            }
        }

        public override void SetNameAndLocation()
        {
            if (GetSkillScoreData().ContainsKey(GetYourUserId()) && GetSkillScoreData().ContainsKey(GetOpponentUserId()))
            {
                yourNameText.text = GetSkillScoreData()[GetYourUserId()].UserName;
                yourLocationText.text = GetSkillScoreData()[GetYourUserId()].Location;
                IsShowPlayerSpecialTag(GetYourUserId(), selfPlayerSpecialTagObj);
                StartCoroutine(UpdateLayout());
                opponentNameText.text = GetSkillScoreData()[GetOpponentUserId()].UserName;
                opponentLocationText.text = GetSkillScoreData()[GetOpponentUserId()].Location;
                IsShowPlayerSpecialTag(GetOpponentUserId(), opponentPlayerSpecialTagObj);
            }
        }

        /// <summary>
        /// Slot order is fixed: 0 winnings, 1 played, 2 cashes, 3 won, 4 registration date, 5 final
        /// tables, 6 biggest score. The array needs at least seven entries or indexing throws.
        /// </summary>
        public override void SetItemContainersData()
        {
            if (!skillScoreItemContainers.IsNull()
                && skillScoreItemContainers.Length != 0
                && GetSkillScoreData().ContainsKey(GetYourUserId())
                && GetSkillScoreData().ContainsKey(GetOpponentUserId()))
            {
                var yourData = GetSkillScoreData()[GetYourUserId()];
                var opponentData = GetSkillScoreData()[GetOpponentUserId()];
                
                // Money-like values use taxonomy formatting; counts are plain numbers.
                string totalWinningsValue = GetValueOrNA(yourData.SkillScoreRank, yourData.TotalWinnings, true);
                string totalWinningsValue1 = GetValueOrNA(opponentData.SkillScoreRank, opponentData.TotalWinnings, true);
                skillScoreItemContainers[0].SetData(totalWinningsValue, totalWinningsValue1);

                string tournamentPlayedValue = GetValueOrNA(yourData.SkillScoreRank, yourData.TournamentPlayed);
                string tournamentPlayedValue1 = GetValueOrNA(opponentData.SkillScoreRank, opponentData.TournamentPlayed);
                skillScoreItemContainers[1].SetData(tournamentPlayedValue, tournamentPlayedValue1);

                string cashesValue = GetValueOrNA(yourData.SkillScoreRank, yourData.TournamentCashed);
                string cashesValue1 = GetValueOrNA(opponentData.SkillScoreRank, opponentData.TournamentCashed);
                skillScoreItemContainers[2].SetData(cashesValue, cashesValue1);

                string tournamentWonValue = GetValueOrNA(yourData.SkillScoreRank, yourData.TournamentWon);
                string tournamentWonValue1 = GetValueOrNA(opponentData.SkillScoreRank, opponentData.TournamentWon);
                skillScoreItemContainers[3].SetData(tournamentWonValue, tournamentWonValue1);

                // The registration date is not passed through GetValueOrNA, so it shows even when
                // the rank is zero.
                string registrationDateValue =
                    StringUtility.GetFormattedDate(GetSkillScoreData()[GetYourUserId()].RegDate);
                string registrationDateValue1 =
                    StringUtility.GetFormattedDate(GetSkillScoreData()[GetOpponentUserId()].RegDate);
                skillScoreItemContainers[4].SetData(registrationDateValue, registrationDateValue1);

                string finalTablesValue = GetValueOrNA(yourData.SkillScoreRank, yourData.FinalTables);
                string finalTablesValue1 = GetValueOrNA(opponentData.SkillScoreRank, opponentData.FinalTables);
                skillScoreItemContainers[5].SetData(finalTablesValue, finalTablesValue1);

                string biggestScoreValue = GetValueOrNA(yourData.SkillScoreRank, yourData.BiggestScore, true);
                string biggestScoreValue1 = GetValueOrNA(opponentData.SkillScoreRank, opponentData.BiggestScore, true);
                
                skillScoreItemContainers[6].SetData(biggestScoreValue, biggestScoreValue1);
            }
        }

        /// <summary>
        /// Seven progress containers in fixed order: ITM, ROI, tournaments played, cashes, final
        /// tables, first rank, biggest score. Every bar gets the same pair of skill ranks.
        /// </summary>
        public override void SetProgressContainersData()
        {
            if (!skillScoreCompareProgressContainers.IsNull()
                && skillScoreCompareProgressContainers.Length != 0
                && GetSkillScoreData().ContainsKey(GetYourUserId())
                && GetSkillScoreData().ContainsKey(GetOpponentUserId()))
            {
                float rank1 = GetSkillScoreData()[GetYourUserId()].SkillScoreRank;
                float rank2 = GetSkillScoreData()[GetOpponentUserId()].SkillScoreRank;
                
                float yourData = GetSkillScoreData()[GetYourUserId()].SkillScoreITM;
                float opponentPlayerData = GetSkillScoreData()[GetOpponentUserId()].SkillScoreITM;
                skillScoreCompareProgressContainers[0].SetProgressData(yourData, rank1, opponentPlayerData, rank2);

                float yourData1 = GetSkillScoreData()[GetYourUserId()].SkillScoreROI;
                float opponentPlayerData1 = GetSkillScoreData()[GetOpponentUserId()].SkillScoreROI;
                skillScoreCompareProgressContainers[1].SetProgressData(yourData1, rank1, opponentPlayerData1, rank2);

                float yourData2 = GetSkillScoreData()[GetYourUserId()].SkillScoreTournamentsPlayed;
                float opponentPlayerData2 = GetSkillScoreData()[GetOpponentUserId()].SkillScoreTournamentsPlayed;
                skillScoreCompareProgressContainers[2].SetProgressData(yourData2, rank1, opponentPlayerData2, rank2);

                float yourData3 = GetSkillScoreData()[GetYourUserId()].SkillScoreCashes;
                float opponentPlayerData3 = GetSkillScoreData()[GetOpponentUserId()].SkillScoreCashes;
                skillScoreCompareProgressContainers[3].SetProgressData(yourData3, rank1, opponentPlayerData3, rank2);

                float yourData4 = GetSkillScoreData()[GetYourUserId()].SkillScoreFT;
                float opponentPlayerData4 = GetSkillScoreData()[GetOpponentUserId()].SkillScoreFT;
                skillScoreCompareProgressContainers[4].SetProgressData(yourData4, rank1, opponentPlayerData4, rank2);

                float yourData5 = GetSkillScoreData()[GetYourUserId()].SkillScoreFirstRank;
                float opponentPlayerData5 = GetSkillScoreData()[GetOpponentUserId()].SkillScoreFirstRank;
                skillScoreCompareProgressContainers[5].SetProgressData(yourData5, rank1, opponentPlayerData5, rank2);

                float yourData6 = GetSkillScoreData()[GetYourUserId()].SkillScoreBiggestScore;
                float opponentPlayerData6 = GetSkillScoreData()[GetOpponentUserId()].SkillScoreBiggestScore;
                skillScoreCompareProgressContainers[6].SetProgressData(yourData6, rank1, opponentPlayerData6, rank2);
            }
        }

        /// <summary>
        /// Shows the badge only when a sprite exists for the user; the tag object needs an Image
        /// component.
        /// </summary>
        private void IsShowPlayerSpecialTag(string userId, GameObject tagObj)
        {
            var badgeSprite = SpecialPlayerTagManager.GetBadgeSprite(userId);

            if (badgeSprite)
            {
                tagObj.GetComponent<Image>().sprite = badgeSprite;
                tagObj.SetActive(true);
            }
            else
            {
                tagObj.SetActive(false);
            }
        }
    }
}
