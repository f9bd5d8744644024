/*
 * Displays one leaderboard row, either as a recycled scroll-list element or as a standalone self
 * row that accepts data only when flagged as the self user. Both paths go through the nested UI
 * reference, which sets background, name, rank badge, score and trend widgets from a single
 * SkillScoreUserVO. Rank drives the look: 1 loads an avatar and a labelled score, 2 and 3 get
 * silver and bronze sprites, and 0 counts as no rank and can show a no-data panel.
 */
using dynamicscroll;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using _PROJECT_NEW.ElveFen.Utility.SkillScoreBoard;


public class CPSkillScoreLeaderboardItem : DynamicScrollObject<SkillScoreUserVO>
{
    /// <summary>
    /// Gates SetSelfPlayerData; list rows leave it off.
    /// </summary>
    [SerializeField]
    private bool isSelfUser;
    [SerializeField]
    private CPSkillScoreLeaderboardUIReference ui;
    public override void UpdateScrollObject(SkillScoreUserVO item, int index)
    {
        base.UpdateScrollObject(item, index);
        // List rows never pass the self flag, so they use the entry's own username and a
        // rank-based background.
        ui.SetData(item);
    }
    public void SetSelfPlayerData(SkillScoreUserVO item)
    {
        // On a non-self row this call does nothing.
        if (!isSelfUser) return;
        ui.SetData(item, isSelfUser);
    }

    #region UI Reference
    /// <summary>
    /// Serializable so the same field set can be used on its own, as the leaderboard's top-player
    /// header does.
    /// </summary>
    [System.Serializable]
    public class CPSkillScoreLeaderboardUIReference
    {

        [Header("User Info")]
        [SerializeField] private Image avatarImage;

        [SerializeField] private TMP_Text nameText;

        [Header("Rank")]
        [SerializeField] private TMP_Text top3RankText;
        [SerializeField] private Image top3RankImage;
        [SerializeField] private Sprite silverRankSprite;
        [SerializeField] private Sprite bronzeRankSprite;
        [SerializeField] private TMP_Text normalRankText;
        [SerializeField] private StatsUI rankStatUI;

        [Header("Score")]
        [SerializeField] private TMP_Text scoreText;
        [SerializeField] private StatsUI scoreStatUI;

        [Header("Background")]
        [SerializeField] private Image bgImage;
        [SerializeField] private Sprite silverBg;
        [SerializeField] private Sprite bronzeBg;
        [SerializeField] private Sprite otherUserBg;
        [SerializeField] private Sprite selfUserBg;

        [Header("Self User")]
        public GameObject selfUserNoDataPanel;

        public void SetData(SkillScoreUserVO item, bool isSelfUser = false)
        {
            // A null item leaves the row showing its previous data.
            if (item == null) return;

            SetBackground(item.Rank, isSelfUser);
            // Self rows show the locally stored user name instead of the one in the entry.
            SetName(isSelfUser ?  TableDataManager.UserName : item.Username);
            SetRank(item.Rank, item.RankJump);
            SetScore(item.Score, item.ScoreJump, item.Rank == 1);

            // The panel is hidden first, so only rank 0 rows end up showing it.
            SetActiveNoDataPanel(false);

            // Rank 0 is treated as unranked. A rank 0 entry shows the no-data panel only when a
            // selfUserBg sprite is assigned.
            if (item.Rank == 0)
            {
                if (selfUserBg)
                    SetActiveNoDataPanel(true);
            }
            else if (item.Rank == 1)
            {
                // Only rank 1 loads an avatar; other rows keep the image they already had.
                SetAvatar(item.AvatarImg);
            }
        }

        private void SetName(string value)
        {
            if (nameText != null)
                nameText.text = value ?? string.Empty;
        }

        private void SetScore(int score, int scoreJump, bool isTopPlayer)
        {
            if (scoreText != null)
            {
                // A score of zero or less shows "NA". For example, a top player with 1520 gets
                // "Skill Score: 1520" with the number in white, and a normal row gets just "1520".
                if(isTopPlayer)
                    scoreText.text = "Skill Score: <color=#FFFFFF>" + (score > 0 ? score.ToString() : "NA") + "</color>";
                else
                    scoreText.text = score > 0 ? score.ToString() : "NA";
            }

            // The first argument tells the trend widget whether a real score exists.
            scoreStatUI.Init(score > 0, scoreJump);
        }

        private void SetRank(int rank, int rankJump)
        {
            // Rank 0 or below shows "NA" in both rank texts.
            string rankText = rank > 0 ? rank.ToString() : "NA";

            if (top3RankText != null)
                top3RankText.text = rankText;

            if (normalRankText != null)
                normalRankText.text = rankText;

            // Only ranks 2 and 3 count as badge ranks; rank 1 goes through the normal text.
            bool isTop3 = rank == 2 || rank == 3;

            if (top3RankImage != null)
                top3RankImage.gameObject.SetActive(isTop3);

            // The normal text shows for ranks 0 and up other than 2 and 3. For example, rank 0
            // shows "NA", rank 5 shows "5", and a negative rank hides it.
            if (normalRankText != null)
                normalRankText.enabled = !isTop3 && rank >= 0;

            if (top3RankText != null)
                top3RankText.enableVertexGradient = rank == 3;

            if (isTop3 && top3RankImage != null)
            {
                top3RankImage.sprite = (rank == 2) ? silverRankSprite : bronzeRankSprite;
            }

            rankStatUI.Init(rank > 0, rankJump);
        }

        private void SetBackground(int rank, bool isSelfUser)
        {
            if (bgImage == null) return;

            // A self row always gets selfUserBg whatever its rank. Other rows get silver for 2,
            // bronze for 3, and otherUserBg for everything else, including rank 1.
            bgImage.sprite = !isSelfUser ? rank switch
            {
                3 => bronzeBg,
                2 => silverBg,
                _ => otherUserBg
            } : selfUserBg;
        }

        private void SetAvatar(string avatarImg)
        {
            if (avatarImage == null) return;

            // A non-numeric avatar value falls back to id 1.
            if (!int.TryParse(avatarImg, out int id))
            {
                id = 1;
            }

            // The callback checks both the returned sprite and the Image again before assigning.
            PlayerAvatarStore.GetAvatar(id, sprite =>
            {
                if (sprite != null && avatarImage != null)
                    avatarImage.sprite = sprite;
            });
        }

        public void SetActiveNoDataPanel(bool active)
        {
            // Tolerates an unassigned panel.
            selfUserNoDataPanel?.SetActive(active);
        }
    }
    #endregion
}
