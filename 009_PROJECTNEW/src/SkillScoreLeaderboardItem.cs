/*
 * One leaderboard row. The dynamic scroll calls UpdateScrollObject whenever it reuses the row, and
 * the leaderboard also calls SetData directly for its unranked-player row. SetData writes the
 * texts, then passes rank and jump values to helpers that toggle the arrows, the medal image and
 * the background.
 */
using _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels;
using dynamicscroll;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Recycled row. Every field is rewritten on each update; the prize is cleared when the new
/// prize is empty.
/// </summary>
public class SkillScoreLeaderboardItem : DynamicScrollObject<PoyUser>
{
    [SerializeField] private TMP_Text top3RankText;
    [SerializeField] private Image top3RankImage;
    [SerializeField] private GameObject rankUpGameObject;
    [SerializeField] private GameObject rankDownGameObject;
    [SerializeField] private TMP_Text normalRankText;
    [SerializeField] private TMP_Text nameText;
    [SerializeField] private TMP_Text locationText;
    [SerializeField] private TMP_Text scoreText;
    [SerializeField] private GameObject scoreUpGameObject;
    [SerializeField] private GameObject scoreDownGameObject;
    [SerializeField] private TMP_Text prizeText;
    [SerializeField] private Image bgImage;
    [SerializeField] private Sprite silverRankSprite;
    [SerializeField] private Sprite bronzeRankSprite;
    [SerializeField] private Sprite silverBg;
    [SerializeField] private Sprite bronzeBg;
    [SerializeField] private Sprite normalBg;

    public override void UpdateScrollObject(PoyUser item, int index)
    {
        base.UpdateScrollObject(item, index);
        SetData(item);
    }

    public void SetData(PoyUser item)
    {
        // A rank of 0 or below shows "NA" in both rank texts; this is how the unranked current
        // player appears.
        top3RankText.text = item.Rank > 0 ? $"{item.Rank}" : "NA";
        normalRankText.text = item.Rank > 0 ? $"{item.Rank}" : "NA";
        nameText.text = item.Username;
        locationText.text = item.Location;
        if (!string.IsNullOrEmpty(item.Prize))
        {
            prizeText.text = $"{item.Prize}";
        }
        else
        {
            prizeText.text = string.Empty;
        }

        // All four helpers below run on every update, so no state from the row's previous user
        // survives.
        scoreText.text = $"{item.Points}";
        SetRankUpDownIcon(item.RankJump);
        SetRankTextColorAndBg(item.Rank);
        SetBackgroundBg(item.Rank);
        SetScoreUpDownIcon(item.ScoreJump);
    }

    private void SetRankUpDownIcon(int rankJump)
    {
        // A positive jump shows the up arrow and a negative one the down arrow; zero hides both.
        rankUpGameObject.SetActive(rankJump > 0);
        rankDownGameObject.SetActive(rankJump < 0);
    }

    /// <summary>
    /// Only ranks 2 and 3 get the medal image (silver for 2, bronze for 3) and hide the plain
    /// number; rank 1 shows plain text. The vertex gradient is turned on only for rank 3.
    /// </summary>
    private void SetRankTextColorAndBg(int rank)
    {
        top3RankText.enableVertexGradient = rank == 3;
        var top3RankVisible = rank is 2 or 3;
        top3RankImage.gameObject.SetActive(top3RankVisible);
        normalRankText.gameObject.SetActive(!top3RankVisible);
        if (top3RankVisible)
        {
            top3RankImage.sprite = rank == 2 ? silverRankSprite : bronzeRankSprite;
        }
    }

    /// <summary>
    /// Backgrounds follow the same split: ranks 2 and 3 get their own sprites, and rank 1 uses
    /// normalBg like every other rank.
    /// </summary>
    private void SetBackgroundBg(int rank)
    {
        var sprite = rank switch
        {
            2 => silverBg,
            3 => bronzeBg,
            _ => normalBg
        };
        bgImage.sprite = sprite;
    }

    private void SetScoreUpDownIcon(int scoreJump)
    {
        scoreUpGameObject.SetActive(scoreJump > 0);
        scoreDownGameObject.SetActive(scoreJump < 0);
    }
}
