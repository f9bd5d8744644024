/*
 * Fills a comparison card for the local player against the opponent whose id comes from
 * SkillScoreCardInterface.SelectedUserId, reading both players' records from the dictionary
 * returned by GetSkillScoreData. SkillScoreStatsBase.SetData calls the four overrides in this
 * order: score and rank, name and location, text rows, then progress bars. Each override first
 * checks that both ids are keys in the dictionary and otherwise changes nothing, so a missing
 * record leaves the card's previous contents on screen. Rows and bars are filled by fixed index,
 * so the serialized order of their arrays decides which statistic lands where.
 */
namespace _PROJECT_NEW.Scripts.SkillScoreStats
{
    using System.Collections;
    using _PROJECT_NEW.Scripts.SpecialPlayerTag;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using VGExtension;
    using Utils;

    public class SkillScoreCompareStats : SkillScoreStatsBase
    {
        /// <summary>
        /// One avatar, score and rank panel per side; the crown goes to whichever side has the
        /// strictly higher score.
        /// </summary>
        [SerializeField] private SkillScorePayerData skillScoreYourPlayerData;
        [SerializeField] private SkillScorePayerData skillScoreOpponentPlayerData;
        [SerializeField] private TMP_Text yourNameText;
        [SerializeField] private TMP_Text yourLocationText;
        [SerializeField] private HorizontalLayoutGroup yourHorizontalLayout;
        [SerializeField] private TMP_Text opponentNameText;
        [SerializeField] private TMP_Text opponentLocationText;
        /// <summary>
        /// Text rows filled by index 0 to 6 in SetItemContainersData: total winnings, tournaments
        /// played, cashes, tournaments won, registration date, final tables, biggest score.
        /// </summary>
        [SerializeField] private SkillScoreCompareItemContainer[] skillScoreItemContainers;
        /// <summary>
        /// Bar pairs filled by index 0 to 6 in SetProgressContainersData from SkillScoreITM,
        /// SkillScoreROI, SkillScoreTournamentsPlayed, SkillScoreCashes, SkillScoreFT,
        /// SkillScoreFirstRank and SkillScoreBiggestScore.
        /// </summary>
        [SerializeField] private SkillScoreCompareProgressContainer[] skillScoreCompareProgressContainers;
        [SerializeField] private GameObject selfPlayerSpecialTagObj;
        [SerializeField] private GameObject opponentPlayerSpecialTagObj;

        /// <summary>
        /// The opponent id is read from the card interface on every call rather than cached, unlike
        /// the local id in the base class.
        /// </summary>
        private string GetOpponentUserId()
        {
            return SkillScoreCardInterface.SelectedUserId;
        }

        /// <summary>
        /// Turns the local player's horizontal layout off until the end of the frame and then back
        /// on, so it recalculates its children after the name, location and badge have changed.
        /// </summary>
        private IEnumerator UpdateLayout()
        {
            yourHorizontalLayout.enabled = false;
            yield return new WaitForEndOfFrame();
            yourHorizontalLayout.enabled = true;
        }

        public override void SetScoreAndRank()
        {
            if (GetSkillScoreData().ContainsKey(GetYourUserId()) && GetSkillScoreData().ContainsKey(GetOpponentUserId()))
            {
                // Falls back to avatar id 1 when Image is null or not an integer string; for
                // example "7" gives 7, while "abc" gives 1.
                int yourAvatarId = 1;

                if (int.TryParse(GetSkillScoreData()[GetYourUserId()].Image, out int parsedYourAvatarId))
                    yourAvatarId = parsedYourAvatarId;

                float yourScore = GetSkillScoreData()[GetYourUserId()].SkillScore;
                float yourRank = GetSkillScoreData()[GetYourUserId()].SkillScoreRank;

                int opponentAvatarId = 1;

                if (int.TryParse(GetSkillScoreData()[GetOpponentUserId()].Image, out int parsedOpponentAvatarId))
                    opponentAvatarId = parsedOpponentAvatarId;

                float opponentScore = GetSkillScoreData()[GetOpponentUserId()].SkillScore;
                float opponentRank = GetSkillScoreData()[GetOpponentUserId()].SkillScoreRank;

                // Crowns use a strict comparison: scores 850 and 720 crown only the local player,
                // and equal scores crown neither side.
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
                // The badge is shown or hidden before the layout coroutine starts, so the
                // end-of-frame refresh includes the tag's new state.
                IsShowPlayerSpecialTag(GetYourUserId(), selfPlayerSpecialTagObj);
                StartCoroutine(UpdateLayout());
                opponentNameText.text = GetSkillScoreData()[GetOpponentUserId()].UserName;
                opponentLocationText.text = GetSkillScoreData()[GetOpponentUserId()].Location;
                IsShowPlayerSpecialTag(GetOpponentUserId(), opponentPlayerSpecialTagObj);
            }
        }

        public override void SetItemContainersData()
        {
            // Requires a non-null, non-empty array and both records; the index accesses below
            // expect seven entries.
            if (!skillScoreItemContainers.IsNull()
                && skillScoreItemContainers.Length != 0
                && GetSkillScoreData().ContainsKey(GetYourUserId())
                && GetSkillScoreData().ContainsKey(GetOpponentUserId()))
            {
                var yourData = GetSkillScoreData()[GetYourUserId()];
                var opponentData = GetSkillScoreData()[GetOpponentUserId()];
                
                // Winnings and biggest score pass useTaxonomy, so they are formatted by the
                // Taxonomy extension, while counts use plain ToString; a side with rank 0 and a
                // value of 0 or less shows "-".
                string yourTotalWinnings = GetValueOrNA(yourData.SkillScoreRank, yourData.TotalWinnings, true);
                string opponentTotalWinnings = GetValueOrNA(opponentData.SkillScoreRank, opponentData.TotalWinnings, true);
                skillScoreItemContainers[0].SetData(yourTotalWinnings, opponentTotalWinnings);

                string yourTournamentsPlayed = GetValueOrNA(yourData.SkillScoreRank, yourData.TournamentPlayed);
                string opponentTournamentsPlayed = GetValueOrNA(opponentData.SkillScoreRank, opponentData.TournamentPlayed);
                skillScoreItemContainers[1].SetData(yourTournamentsPlayed, opponentTournamentsPlayed);

                string yourCashes = GetValueOrNA(yourData.SkillScoreRank, yourData.TournamentCashed);
                string opponentCashes = GetValueOrNA(opponentData.SkillScoreRank, opponentData.TournamentCashed);
                skillScoreItemContainers[2].SetData(yourCashes, opponentCashes);

                string yourTournamentsWon = GetValueOrNA(yourData.SkillScoreRank, yourData.TournamentWon);
                string opponentTournamentsWon = GetValueOrNA(opponentData.SkillScoreRank, opponentData.TournamentWon);
                skillScoreItemContainers[3].SetData(yourTournamentsWon, opponentTournamentsWon);

                // Registration date is the only row that does not go through GetValueOrNA, so it
                // is formatted by StringUtility.GetFormattedDate even for unranked players.
                string yourRegistrationDate =
                    StringUtility.GetFormattedDate(GetSkillScoreData()[GetYourUserId()].RegDate);
                string opponentRegistrationDate =
                    StringUtility.GetFormattedDate(GetSkillScoreData()[GetOpponentUserId()].RegDate);
                skillScoreItemContainers[4].SetData(yourRegistrationDate, opponentRegistrationDate);

                string yourFinalTables = GetValueOrNA(yourData.SkillScoreRank, yourData.FinalTables);
                string opponentFinalTables = GetValueOrNA(opponentData.SkillScoreRank, opponentData.FinalTables);
                skillScoreItemContainers[5].SetData(yourFinalTables, opponentFinalTables);

                string yourBiggestScore = GetValueOrNA(yourData.SkillScoreRank, yourData.BiggestScore, true);
                string opponentBiggestScore = GetValueOrNA(opponentData.SkillScoreRank, opponentData.BiggestScore, true);
                
                skillScoreItemContainers[6].SetData(yourBiggestScore, opponentBiggestScore);
            }
        }

        public override void SetProgressContainersData()
        {
            if (!skillScoreCompareProgressContainers.IsNull()
                && skillScoreCompareProgressContainers.Length != 0
                && GetSkillScoreData().ContainsKey(GetYourUserId())
                && GetSkillScoreData().ContainsKey(GetOpponentUserId()))
            {
                // Every bar pair receives both players' ranks; SkillScoreSetPlayerProgress shows
                // "-" instead of the number on a side whose rank is 0.
                float yourRank = GetSkillScoreData()[GetYourUserId()].SkillScoreRank;
                float opponentRank = GetSkillScoreData()[GetOpponentUserId()].SkillScoreRank;
                
                float yourItm = GetSkillScoreData()[GetYourUserId()].SkillScoreITM;
                float opponentItm = GetSkillScoreData()[GetOpponentUserId()].SkillScoreITM;
                skillScoreCompareProgressContainers[0].SetProgressData(yourItm, yourRank, opponentItm, opponentRank);

                float yourRoi = GetSkillScoreData()[GetYourUserId()].SkillScoreROI;
                float opponentRoi = GetSkillScoreData()[GetOpponentUserId()].SkillScoreROI;
                skillScoreCompareProgressContainers[1].SetProgressData(yourRoi, yourRank, opponentRoi, opponentRank);

                float yourTournamentsPlayed = GetSkillScoreData()[GetYourUserId()].SkillScoreTournamentsPlayed;
                float opponentTournamentsPlayed = GetSkillScoreData()[GetOpponentUserId()].SkillScoreTournamentsPlayed;
                skillScoreCompareProgressContainers[2].SetProgressData(yourTournamentsPlayed, yourRank, opponentTournamentsPlayed, opponentRank);

                float yourCashes = GetSkillScoreData()[GetYourUserId()].SkillScoreCashes;
                float opponentCashes = GetSkillScoreData()[GetOpponentUserId()].SkillScoreCashes;
                skillScoreCompareProgressContainers[3].SetProgressData(yourCashes, yourRank, opponentCashes, opponentRank);

                float yourFinalTables = GetSkillScoreData()[GetYourUserId()].SkillScoreFT;
                float opponentFinalTables = GetSkillScoreData()[GetOpponentUserId()].SkillScoreFT;
                skillScoreCompareProgressContainers[4].SetProgressData(yourFinalTables, yourRank, opponentFinalTables, opponentRank);

                float yourFirstRanks = GetSkillScoreData()[GetYourUserId()].SkillScoreFirstRank;
                float opponentFirstRanks = GetSkillScoreData()[GetOpponentUserId()].SkillScoreFirstRank;
                skillScoreCompareProgressContainers[5].SetProgressData(yourFirstRanks, yourRank, opponentFirstRanks, opponentRank);

                float yourBiggestScore = GetSkillScoreData()[GetYourUserId()].SkillScoreBiggestScore;
                float opponentBiggestScore = GetSkillScoreData()[GetOpponentUserId()].SkillScoreBiggestScore;
                skillScoreCompareProgressContainers[6].SetProgressData(yourBiggestScore, yourRank, opponentBiggestScore, opponentRank);
            }
        }

        /// <summary>
        /// Shows tagObj with the badge sprite for userId when SpecialPlayerTagManager returns one,
        /// and hides it otherwise; tagObj needs an Image component for the sprite to be set.
        /// </summary>
        private void IsShowPlayerSpecialTag(string userId, GameObject tagObj)
        {
            var badgeSprite = SpecialPlayerTagManager.GetBadgeSprite(userId);

            // Unity's bool conversion treats a null or destroyed sprite as false.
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
