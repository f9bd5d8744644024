/*
 * Plays a timed, rank-dependent leaderboard result sequence on a UI overlay using DOTween. The
 * public entry waits 0.15 seconds and then chooses gold, silver, bronze or general-rank sprites.
 * It then snaps every element to a hidden start pose and tweens each one into place. The title
 * tween's completion callback starts the next stage: the first title and description shrink away,
 * a "WINNINGS" pair showing the stored points grows in, and the whole canvas group fades out and
 * is deactivated. The winnings string is kept in a field so the later stage can show it.
 * ShowWinningPoints is a separate fade-in and fade-out for a points label.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.EventSystems.EventTrigger;

public class LeaderboardWinnerAnimation : MonoBehaviour
{
    [SerializeField] private CanvasGroup leaderboardWinnerCanvasGroup;

    [SerializeField]
    private RectTransform leaderboardRankWinnerBGParent;
    [SerializeField]
    private TextMeshProUGUI titleText,
        descriptionText,
        winningPointsText;
    [SerializeField]
    private RectTransform rankWinnerStarBackground,
        rankWinnerStarIcon,
        generalRankWinnerStarIcon,
        rankWinnerLeaderboardIcon;

    [Header("Rank 1 - Gold")]
    [SerializeField]
    private Sprite leaderboardRank1WinnerBGParent;
    [SerializeField] private Sprite rank1StarBackground, rank1StarIcon, rank1LeaderboardIcon;

    [Header("Rank 2 - Silver")]
    [SerializeField]
    private Sprite leaderboardRank2WinnerBGParent;
    [SerializeField] private Sprite rank2StarBackground, rank2StarIcon, rank2LeaderboardIcon;

    [Header("Rank 3 - Bronze")]
    [SerializeField]
    private Sprite leaderboardRank3WinnerBGParent;
    [SerializeField] private Sprite rank3StarBackground, rank3StarIcon, rank3LeaderboardIcon;

    [Header("General Rank")]
    [SerializeField]
    private Sprite leaderboardGeneralRankWinnerBGParent;

    /// <summary>
    /// Start and end anchored positions for the tweened icons. The tweens move only Y, so each icon
    /// keeps the X of its start pose, for example -2.6 for the star background.
    /// </summary>
    private Vector2
        rankHolderBackgroundInitialPosition,
        rankStarIconInitialPosition,
        leaderboardIconInitialPosition,
        rankHolderBackgroundFinalPosition,
        rankStarIconFinalPosition,
        leaderboardIconFinalPosition,
        generalRankStarIconInitialPosition,
        generalRankStarIconFinalPosition;

    /// <summary>
    /// Set once the star icons' end positions have been read from the layout. Later runs reuse the
    /// cached values because each run moves the icons to their start spots first.
    /// </summary>
    private bool areStarIconFinalPositionsCached;
    /// <summary>
    /// Winnings passed to the first stage, kept until the WINNINGS stage shows them as "+{value}".
    /// </summary>
    private string winningPoints;
    public void StartLocalPlayerLeaderBoardWinnerAnimation(int rank, string winnings)
    {
        DOVirtual.DelayedCall(0.15f, () =>
        {
            StartWinnerAnimation(rank, winnings);
        });
    }

    /// <summary>
    /// Timeline from this call: the panel scales in over 0.5 s and the star background grows and
    /// rises from 0.15 s. The star icon spins, grows and rises from 0.25 s, and the leaderboard
    /// icon slides up from 0.65 s to 0.85 s. Title and description grow from 0.7 s to 1.1 s, when
    /// the title's callback starts the next stage.
    /// </summary>
    void StartWinnerAnimation(int rank, string winnings)
    {
        // Order matters here: sprites and the active star icon are chosen first, then the start
        // pose is applied. Applying the start pose also reads the end positions the tweens below
        // move towards.
        SetSpritesBasedOnRank(rank, winnings);
        SetDefaultValuesOfAnimationComponents();

        leaderboardRankWinnerBGParent.DOScale(1f, 0.5f);
        rankWinnerStarBackground.DOScale(1f, 0.5f).SetEase(Ease.OutSine).SetDelay(0.15f);
        rankWinnerStarBackground
            .DOAnchorPosY(rankHolderBackgroundFinalPosition.y, 0.6f)
            .SetEase(Ease.OutSine)
            .SetDelay(0.15f);

        // Ranks above 3 animate the plain star that SetSpritesBasedOnRank activated, because the
        // rank star is hidden in that case.
        if (rank > 3)
        {
            generalRankWinnerStarIcon
                .DORotate(Vector3.zero, 0.65f).SetEase(Ease.OutSine)
                .SetDelay(0.25f);
            generalRankWinnerStarIcon
                .DOScale(1f, 0.55f).SetEase(Ease.OutSine)
                .SetDelay(0.25f);

            generalRankWinnerStarIcon
                .DOAnchorPosY(generalRankStarIconFinalPosition.y, 0.65f)
                .SetEase(Ease.OutSine)
                .SetDelay(0.25f);
        }
        else
        {
            rankWinnerStarIcon
                .DORotate(Vector3.zero, 0.65f).SetEase(Ease.OutSine)
                .SetDelay(0.25f);
            rankWinnerStarIcon
                .DOScale(1f, 0.55f).SetEase(Ease.OutSine)
                .SetDelay(0.25f);

            rankWinnerStarIcon
                .DOAnchorPosY(rankStarIconFinalPosition.y, 0.65f)
                .SetEase(Ease.OutSine)
                .SetDelay(0.25f);
        }

        rankWinnerLeaderboardIcon
            .DOAnchorPosY(leaderboardIconFinalPosition.y, 0.2f)
            .SetDelay(0.65f);

        if (rank > 3)
        {
            // Example: rank 7 shows "YOU ARE" and "RANK 7!", while ranks 1 to 3 show the
            // congratulation pair.
            this.SetTitleDescription("YOU ARE", $"RANK {rank}!", 0.7f, 0.40f, OnTitleTextShowFinish);
        }
        else
        {
            this.SetTitleDescription("CONGRATULATIONS", "YOU WON!", 0.7f, 0.40f, OnTitleTextShowFinish);
        }
    }

    /// <summary>
    /// Null, empty or whitespace input shows nothing. Otherwise the label turns fully transparent
    /// at once, is activated, fades in over 0.4 s, holds for 3.7 s, fades out over 0.1 s and is
    /// deactivated, about 4.2 s in all. Input "50" displays "+50".
    /// </summary>
    public void ShowWinningPoints(string pointsAdded)
    {
       
        if (string.IsNullOrWhiteSpace(pointsAdded))
        {
            return;
        }

        winningPointsText.DOFade(0, 0);

        winningPointsText.gameObject.SetActive(true);
        winningPointsText.SetText($"+{pointsAdded}");

        winningPointsText.DOFade(1, 0.4f).OnComplete(() =>
        {
            winningPointsText.DOFade(0, 0.1f).SetDelay(3.7f).OnComplete(() =>
            {
                winningPointsText.gameObject.SetActive(false);
            });
        });
    }

    private void SetSpritesBasedOnRank(int rank, string winnings)
    {
        winningPoints = winnings;
        rankWinnerStarIcon.gameObject.SetActive(true);
        generalRankWinnerStarIcon.gameObject.SetActive(false);

        // Ranks 1 to 3 swap all four images. A rank of 0 or below matches no branch and keeps the
        // sprites from the previous run, with the rank star active.
        if (rank == 1)
        {
            // The panel sprite lives on the panel's first child, not on the panel itself, so the
            // hierarchy must keep that Image at child index 0.
            leaderboardRankWinnerBGParent.GetChild(0).GetComponent<Image>().sprite = leaderboardRank1WinnerBGParent;
            rankWinnerStarBackground.GetComponent<Image>().sprite = rank1StarBackground;
            rankWinnerStarIcon.GetComponent<Image>().sprite = rank1StarIcon;
            rankWinnerLeaderboardIcon.GetComponent<Image>().sprite = rank1LeaderboardIcon;
        }
        else if (rank == 2)
        {
            leaderboardRankWinnerBGParent.GetChild(0).GetComponent<Image>().sprite = leaderboardRank2WinnerBGParent;
            rankWinnerStarBackground.GetComponent<Image>().sprite = rank2StarBackground;
            rankWinnerStarIcon.GetComponent<Image>().sprite = rank2StarIcon;
            rankWinnerLeaderboardIcon.GetComponent<Image>().sprite = rank2LeaderboardIcon;
        }
        else if (rank == 3)
        {
            leaderboardRankWinnerBGParent.GetChild(0).GetComponent<Image>().sprite = leaderboardRank3WinnerBGParent;
            rankWinnerStarBackground.GetComponent<Image>().sprite = rank3StarBackground;
            rankWinnerStarIcon.GetComponent<Image>().sprite = rank3StarIcon;
            rankWinnerLeaderboardIcon.GetComponent<Image>().sprite = rank3LeaderboardIcon;
        }
        else if (rank > 3)
        {
            // The general rank reuses the gold star background and leaderboard icon behind its own
            // panel sprite, and shows the plain star instead of the rank star.
            leaderboardRankWinnerBGParent.GetChild(0).GetComponent<Image>().sprite = leaderboardGeneralRankWinnerBGParent;
            rankWinnerStarBackground.GetComponent<Image>().sprite = rank1StarBackground;
            rankWinnerLeaderboardIcon.GetComponent<Image>().sprite = rank1LeaderboardIcon;

            rankWinnerStarIcon.gameObject.SetActive(false);
            generalRankWinnerStarIcon.gameObject.SetActive(true);
        }
    }

    private void SetDefaultValuesOfAnimationComponents()
    {
        // The star background and leaderboard icon end positions are read fresh on every run. Each
        // run therefore relies on the previous run's tweens having finished at those positions.
        rankHolderBackgroundFinalPosition = rankWinnerStarBackground.anchoredPosition;
        rankHolderBackgroundInitialPosition = new Vector2(-2.6f, -20f);
        rankWinnerStarBackground.anchoredPosition = rankHolderBackgroundInitialPosition;

        // This must run before the star icons are moved to their start positions below, so that
        // the first read captures the layout positions.
        CacheStarIconFinalPositions();

        rankStarIconInitialPosition = new Vector2(-2.6f, -23f);
        rankWinnerStarIcon.anchoredPosition = rankStarIconInitialPosition;

        generalRankStarIconInitialPosition = new Vector2(-2.6f, -23f);
        generalRankWinnerStarIcon.anchoredPosition = generalRankStarIconInitialPosition;

        leaderboardIconFinalPosition = rankWinnerLeaderboardIcon.anchoredPosition;
        leaderboardIconInitialPosition = new Vector2(1.85f, -28f);
        rankWinnerLeaderboardIcon.anchoredPosition = leaderboardIconInitialPosition;


        // Texts start at zero scale so that SetTitleDescription can grow them in.
        titleText.GetComponent<RectTransform>().localScale = Vector3.zero;
        descriptionText.GetComponent<RectTransform>().localScale = Vector3.zero;
        titleText.gameObject.SetActive(true);
        descriptionText.gameObject.SetActive(true);
        leaderboardRankWinnerBGParent.localScale = Vector3.zero;
        leaderboardRankWinnerBGParent.gameObject.SetActive(true);

        rankWinnerStarBackground.localScale = Vector3.zero;

        rankWinnerStarIcon.localScale = Vector3.zero;
        // Starting at 90 degrees about Z makes the later DORotate to zero a quarter-turn spin
        // while the icon scales in.
        rankWinnerStarIcon.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));

        generalRankWinnerStarIcon.localScale = Vector3.zero;
        generalRankWinnerStarIcon.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));

        // Brings back the overlay that StopWinnerAnimation faded out and deactivated.
        leaderboardWinnerCanvasGroup.gameObject.SetActive(true);
        leaderboardWinnerCanvasGroup.alpha = 1;
    }

    private void CacheStarIconFinalPositions()
    {
        if (areStarIconFinalPositionsCached)
        {
            return;
        }

        rankStarIconFinalPosition = rankWinnerStarIcon.anchoredPosition;
        generalRankStarIconFinalPosition = generalRankWinnerStarIcon.anchoredPosition;
        areStarIconFinalPositionsCached = true;
    }

    /// <summary>
    /// After a 1 s hold, both texts shrink over 0.1 s, ending at 2.2 s on the StartWinnerAnimation
    /// timeline. Only the description's completion starts the WINNINGS pair, which grows in by 2.4
    /// s and then calls StopWinnerAnimation.
    /// </summary>
    void OnTitleTextShowFinish()
    {
        titleText.GetComponent<RectTransform>().DOScale(0, 0.1f).SetDelay(1f);

        descriptionText.GetComponent<RectTransform>().DOScale(0, 0.1f).SetDelay(1f).OnComplete(() =>
        {
            SetTitleDescription("WINNINGS", $"+{winningPoints}", 0.1f, 0.1f, StopWinnerAnimation);
        });
    }


    /// <summary>
    /// Holds for 1.4 s, then fades the whole group over 0.5 s and deactivates it, so the sequence
    /// ends about 4.3 s after StartWinnerAnimation.
    /// </summary>
    void StopWinnerAnimation()
    {
        leaderboardWinnerCanvasGroup.DOFade(0, 0.5f).SetDelay(1.4f).OnComplete(() =>
        {
            leaderboardWinnerCanvasGroup.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Only the title tween carries the callback. The description uses the same delay and duration,
    /// so both finish together.
    /// </summary>
    void SetTitleDescription(string title, string description, float waitBeforeStart, float completionTime, System.Action callback)
    {
        titleText.SetText(title);
        descriptionText.SetText(description);
        titleText.GetComponent<RectTransform>().DOScale(1, completionTime).SetDelay(waitBeforeStart).OnComplete(() =>
        {
            callback?.Invoke();
        });
        descriptionText.GetComponent<RectTransform>().DOScale(1, completionTime).SetDelay(waitBeforeStart);
    }
}
