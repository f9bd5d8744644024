/*
 * Drives the animated leaderboard icon on a table. It shows the player's rank, plays rank-up or
 * rank-down arrow sequences when the rank changes, runs a countdown timer, and plays a rank-1
 * winner celebration with a prize pool and a nudge. Rank updates enter through
 * UpdateRankOnLeaderboardIcon, which acts only while the user is seated. A rank change moves the
 * icons outward for the old rank, runs an arrow coroutine, pops the new rank in the center, then
 * moves the icons inward using the new rank's layout and sprites. The fields myLastRank,
 * rankDifference and isRankShiftAnimationInPlay carry state across these chained tween callbacks
 * and are reset when the seat event reports the user leaving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using ElveFen.Localisation;
using DG.Tweening;
using NorneVel;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Icon and sprite references are assigned in the Inspector; Awake reads positions from them, so
/// each RectTransform it touches must be assigned before the component wakes.
/// </summary>
public class LeaderBoardGamification : MonoBehaviour
{
    /// <summary>
    /// Duration in seconds of the tooltip scale tween; at 0.05 the tooltip appears almost at once
    /// on hover.
    /// </summary>
    private const float rankToolTipScaleEaseSpeed = 0.05f;
    [SerializeField] private TextMeshProUGUI rankToolTipText;
    [SerializeField] private TextMeshProUGUI rankText;
    [SerializeField] private RectTransform rankToolTipRectTransform;
    [SerializeField] private RectTransform starIcon;
    [SerializeField] private RectTransform leaderboardBaseIcon;
    [SerializeField] private RectTransform rankTextParent;
    [SerializeField] private RectTransform leaderboardIconBG;
    
    [SerializeField] private Image leaderboardRankUpBG;
    [SerializeField] private RectTransform rankUpGlowIcon;
    [SerializeField] private List<RectTransform> rankUpIconsList;
    
    [SerializeField] private Image leaderboardRankDownBG;
    [SerializeField] private RectTransform rankDownGlowIcon;
    [SerializeField] private List<RectTransform> rankDownIconsList;

    [SerializeField] private TextMeshProUGUI leaderboardIconCenterRankText;
    [SerializeField] private RectTransform leaderboardRank1Holder;
    [SerializeField] private Image leaderboardRank1AvatarIcon;
    [SerializeField] private Sprite rank1WinnerDefaultAvatar;
    [SerializeField] private Sprite leaderboardIconBgDefaultSprite;
    [SerializeField] private LeaderboardTimerProgress leaderboardTimerProgress;
    [SerializeField] private LeaderboardIconRank leaderboardIconRank;
    [SerializeField] private LeaderboardIconNudge leaderboardIconGenericNudge;
    
    [SerializeField] private RectTransform prizePoolAnimationParentTransform;
    [SerializeField] private LeaderboardPrizePoolAnimation leaderboardPrizePoolAnimationPrefab;
    [SerializeField] private LeaderboardIconNudge leaderboardIconRank1WinnerNudge;
    [SerializeField] private RectTransform top3WinnerStarIcon;
    [SerializeField] private RectTransform top3WinnerLeaderboardIconBase;
    
    [Header("Rank 1 - Gold")]
    [SerializeField] private Sprite rank1StarBackground;
    [SerializeField] private Sprite rank1StarIcon;
    [SerializeField] private Sprite rank1LeaderboardIcon;
    
    [Header("Rank 2 - Silver")]
    [SerializeField] private Sprite rank2StarBackground;
    [SerializeField] private Sprite rank2StarIcon;
    [SerializeField] private Sprite rank2LeaderboardIcon;
    
    [Header("Rank 3 - Bronze")]
    [SerializeField] private Sprite rank3StarBackground;
    [SerializeField] private Sprite rank3StarIcon;
    [SerializeField] private Sprite rank3LeaderboardIcon;
    
    /// <summary>
    /// Fixed positions the arrow and glow icons are snapped back to after each flight; up icons
    /// start below the center and fly upward, down icons start above it and fly downward.
    /// </summary>
    private Vector2 rankUpIconsInitialPosition = new(0, -87);
    private Vector2 rankDownIconsInitialPosition = new(0, 77.4f);
    /// <summary>
    /// Outward resting positions used while the rank text or arrows play; the inward animation
    /// works from the *InitPos values captured in Awake instead.
    /// </summary>
    private Vector2 starIconFinalPosition = new(1.5f, 60.6f);
    private Vector2 leaderboardBaseIconFinalPosition = new(2.1f,-61.8f);
    private Vector2 top3StarIconFinalPosition = new(1.2f, 84.3f);
    private Vector2 top3LeaderboardBaseIconFinalPosition = new(2.1f,-79.20f);
    
    /// <summary>
    /// Read from the scene layout in Awake before the icons are moved outward; they are the
    /// reference point for every inward move.
    /// </summary>
    private Vector2 starIconInitPos;
    private Vector2 leaderBoardIconBaseInitPos;
    private Vector2 top3WinnerStarIconInitPos;
    private Vector2 top3WinnerLeaderBoardIconBaseInitPos;
    
    /// <summary>
    /// -1 means no previous rank is known, and ShowRankNudgeOnLeaderboardIcon skips its nudge in
    /// that case; it is set only when a shift follows an earlier rank.
    /// </summary>
    private int rankDifference = -1;

    /// <summary>
    /// Winner animations are pushed here as deferred actions instead of running at once.
    /// </summary>
    public PendingStackHandler PendingStackHandler { get; private set; } = new();

    /// <summary>
    /// Null until the first rank arrives after seating, and set back to null when the user leaves;
    /// the "is &lt;= 3" checks are false for null, so a missing rank uses the non-top-3 layout.
    /// </summary>
    private int? myLastRank;
    /// <summary>
    /// While true, UpdateRankOnLeaderboardIcon drops incoming ranks without recording them; it is
    /// cleared at the end of the inward move that closes the shift sequence, or when the user
    /// leaves the seat.
    /// </summary>
    private bool isRankShiftAnimationInPlay;
    /// <summary>
    /// Guards against restarting the timer animation; the completion callback handed to the timer
    /// clears it.
    /// </summary>
    private bool isLeaderboardIconTimerStarted;
    /// <summary>
    /// Set by the seat event; rank updates are ignored while this is false.
    /// </summary>
    private bool isUserSeatedOnTable;
    
    private void Awake()
    {
        // Must run before any tween so the layout positions are captured before they are
        // overwritten.
        SetupLeaderBoardIconsInitialPosition();
    }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means a disabled component gets no seat
        // events and re-enabling does not attach a second handler.
        SeatInfo.onUserSeated += OnUserTakeOrLeaveSeat;
    }

    private void OnDisable()
    {
        SeatInfo.onUserSeated -= OnUserTakeOrLeaveSeat;
    }
    
    private void OnUserTakeOrLeaveSeat(bool value)
    {
        // Stored for both values so UpdateRankOnLeaderboardIcon can gate on it; the reset below
        // runs only when the user leaves and the leaderboard is enabled.
        isUserSeatedOnTable = value;
        
        if (!value)
        {
            if (TableDataManager.IsLeaderboardEnabled())
            {
                // Shrinks the small rank text with no callback; the icon reset below runs at once,
                // not after the shrink.
                HideLeaderBoardNormalRankAnimation();
                
                // For a top-3 last rank the top-3 icons were in use, so positions snap back
                // outward and the default background is restored before the ordinary icons move
                // inward to a neutral state.
                if(myLastRank is <= 3)
                {
                    starIcon.anchoredPosition = starIconFinalPosition;
                    leaderboardBaseIcon.anchoredPosition = leaderboardBaseIconFinalPosition;
                    
                    top3WinnerStarIcon.anchoredPosition = top3StarIconFinalPosition;
                    top3WinnerLeaderboardIconBase.anchoredPosition = top3LeaderboardBaseIconFinalPosition;
                    
                    leaderboardIconBG.GetComponent<Image>().sprite = leaderboardIconBgDefaultSprite;
                    MoveLeaderboardIconsInwardForOtherThanTop3Rank(null);
                }

                // Clearing this state makes the next seat behave like a first rank: no nudge,
                // since rankDifference is -1, and the arrow-up branch if a shift animation is
                // allowed, because myLastRank has no value.
                leaderboardIconRank.ResetCurrentRank();
                
                myLastRank = null;
                rankDifference = -1;
                isRankShiftAnimationInPlay = false;
            }
        }
    }

    /// <summary>
    /// Reads the current layout positions first, then moves every icon to its outward position and
    /// hides both rank texts, so the icon starts outward until ShowLeaderBoardIcon or a rank shift
    /// moves it inward.
    /// </summary>
    private void SetupLeaderBoardIconsInitialPosition()
    {
        starIconInitPos = starIcon.anchoredPosition;
        leaderBoardIconBaseInitPos = leaderboardBaseIcon.anchoredPosition;
        
        top3WinnerStarIconInitPos = top3WinnerStarIcon.anchoredPosition;
        top3WinnerLeaderBoardIconBaseInitPos = top3WinnerLeaderboardIconBase.anchoredPosition;
        
        starIcon.anchoredPosition = starIconFinalPosition;
        leaderboardBaseIcon.anchoredPosition = leaderboardBaseIconFinalPosition;
        
        top3WinnerStarIcon.anchoredPosition = top3StarIconFinalPosition;
        top3WinnerLeaderboardIconBase.anchoredPosition = top3LeaderboardBaseIconFinalPosition;
        
        leaderboardIconCenterRankText.gameObject.SetActive(false);
        rankTextParent.gameObject.SetActive(false);
        
        starIcon.gameObject.SetActive(true);
        leaderboardBaseIcon.gameObject.SetActive(true);
        
        top3WinnerStarIcon.gameObject.SetActive(true);
        top3WinnerLeaderboardIconBase.gameObject.SetActive(true);
        
        // Also puts the arrow and glow icons at their start positions with full scale, ready for
        // the first arrow sequence.
        ResetRankUpIcons();
        ResetRankDownIcons();
    }

    public void ShowLeaderBoardIcon()
    {
        // With no rank yet, myLastRank ?? 0 selects the default background and the non-top-3
        // icons.
        ShowMoveIconsInwardAnimationBasedOnRank(null);
    }

    public void SetLeaderboardPrizePool(CentrifugeLBWinners centrifugeLBWinners)
    {
        // The push happens under the handler's lock; the action runs later, when the stack is
        // drained, so the activity check is made at that time, not now.
        lock (PendingStackHandler.StackExecutionLock)
        {
            PendingStackHandler.PendingActionsOnStack.Push(() =>
            {
                if (gameObject.activeInHierarchy)
                {
                    SetLeaderboardIconForWinnerAnimation(centrifugeLBWinners);
                }
            });
        }
    }

    private void SetLeaderboardIconForWinnerAnimation(CentrifugeLBWinners centrifugeLBWinners)
    {
        // Walks the winners and stops at the entry whose R equals 1; an empty list leaves winner
        // null and nothing is shown.
        WinnerDetails winner = null;
        
        foreach (var x in centrifugeLBWinners.WinnersList)
        {
            winner = x.Value;
            if (winner.R == 1)
                break;
        }

        if (winner == null)
            return;
        
        // Spawned under the parent and reset to unit scale and zero anchored position, so the
        // prefab's own transform values do not offset it; it is destroyed at the end of the
        // sequence.
        var prizePoolAnimation = Instantiate(leaderboardPrizePoolAnimationPrefab, prizePoolAnimationParentTransform);
        prizePoolAnimation.GetComponent<RectTransform>().localScale = Vector3.one;
        prizePoolAnimation.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;

        // Everything after this waits for the avatar lookup callback; a null sprite falls back to
        // the default rank-1 avatar.
        PlayerAvatarStore.GetAvatar(winner.AvatarDetails.AvatarImg, sprite =>
        {
            if (sprite == null)
            {
                leaderboardRank1AvatarIcon.sprite = rank1WinnerDefaultAvatar;
            }
            else
            {
                leaderboardRank1AvatarIcon.sprite = sprite;
            }

            // The background shrinks out before the rank-1 holder grows in, so the two are not
            // shown at full size together.
            leaderboardIconBG.DOScale(0, 0.2f).SetEase(Ease.OutSine).OnComplete(() =>
            {
                leaderboardRank1Holder.DOScale(1, 0.3f).SetEase(Ease.OutSine);
            });
            
            prizePoolAnimation.ShowPrizePoolAnimation(centrifugeLBWinners);

            // Parses P with the invariant culture, allowing thousands separators, and truncates to
            // two decimals instead of rounding: "1,234.567" becomes 123456.7, then 123456, then
            // 1234.56, shown as "1234.56". An unparseable P makes decimal.Parse throw a
            // FormatException inside the callback.
            var truncated = Math.Truncate(decimal.Parse(winner.P, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture) * 100) / 100;
            string formattedDecimal = truncated.ToString("F2", CultureInfo.InvariantCulture);
            leaderboardIconRank1WinnerNudge.ShowLeaderboardIconNudge(winner.Username+" "+
                                                                     SyteNia.LanguageModule.GetTranslatedValue(LeaderboardUiAppStringKeyValues.LeaderboardCongratulations), 
                formattedDecimal, LeaderboardIconConfig.LeaderboardNudgeRank1AmountColor, 5);
            
            // After Rank1WinnerHolderToFrontDuration, the holder and the background swap back in
            // reverse order and the prize pool instance is destroyed.
            DOVirtual.DelayedCall(LeaderboardIconConfig.Rank1WinnerHolderToFrontDuration, () =>
            {
                leaderboardRank1Holder.DOScale(0, 0.3f).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    leaderboardIconBG.DOScale(1, 0.2f).SetEase(Ease.OutSine);
                });
                
                Destroy(prizePoolAnimation.gameObject);
            });
        });
    }

    /// <summary>
    /// Does nothing when the object is inactive or a timer animation is already running; both
    /// durations are in seconds, so a window of 3600 s that began 900 s ago passes 3600 and 900.
    /// </summary>
    public void SetTimerOnLeaderboardIcon(DateTime startTime, DateTime endTime)
    {
        if (!gameObject.activeInHierarchy)
            return;
        
        var startToEndDifference = (float)(endTime - startTime).TotalSeconds;
        // Elapsed time is measured against DateTime.UtcNow, so startTime must be in UTC for this
        // difference to be right.
        var startToNowDifference = (float)(DateTime.UtcNow - startTime).TotalSeconds;
        
        if (!isLeaderboardIconTimerStarted)
        {
            leaderboardTimerProgress.StartLeaderboardTimerAnimation(
                startToEndDifference, 
                startToNowDifference, 
                1f,
                () =>
                {
                    // Reset by the timer's completion callback so a later call can start a new
                    // timer.
                    isLeaderboardIconTimerStarted = false;
                });
            isLeaderboardIconTimerStarted = true;
        }
    }

    public void OnPointerEnter(BaseEventData eventData)
    {
        // The tooltip text stays empty until SetRankText has translated it, so hovering before the
        // first rank shows nothing.
        if (string.IsNullOrEmpty(rankToolTipText.text))
            return;
        
        HandleRankToolTip(true);
    }

    public void OnPointerExit(BaseEventData eventData)
    {
        HandleRankToolTip(false);
    }

    private void HandleRankToolTip(bool show)
    {
        // Killing the running tween first lets a quick enter then exit reverse the scale from its
        // current value, so two tweens do not fight over it.
        rankToolTipRectTransform.DOKill();
        rankToolTipRectTransform.DOScale(show ? Vector3.one : Vector3.zero, rankToolTipScaleEaseSpeed).SetEase(Ease.Linear);
    }
    
    private void ShowLeaderBoardNormalRankAnimation()
    {
        // Ends a shift sequence for a non-top-3 rank, and is also used once for the very first
        // rank when no shift animation plays.
        isRankShiftAnimationInPlay = false;
        leaderboardTimerProgress.ShowLeaderBoardIconTimer();
    }

    private void ShowRankNudgeOnLeaderboardIcon(string title, string description, Color color, float delay)
    {
        // Skipped for a first rank, where no difference exists yet.
        if (rankDifference != -1)
        {
            DOVirtual.DelayedCall(delay, () =>
            {
                leaderboardIconGenericNudge.ShowLeaderboardIconNudge(title, description, color, 3);
            });
        }
    }

    private void HideLeaderBoardNormalRankAnimation(Action callback = null)
    {
        // Forces full scale first so the shrink always starts from the same size; the callback
        // runs only when the shrink completes.
        rankTextParent.localScale = Vector3.one;
        rankTextParent.DOScale(Vector3.zero, LeaderboardIconConfig.RankTextScaleTime).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            callback?.Invoke();
        });
    }
    
    private void StartArrowUpAnimation()
    {
        // The background fades in over 0.25 s while the glow slides up 82.2 units; the coroutine
        // starts only when the glow tween completes.
        leaderboardRankUpBG.color = ColorConstants.ZeroAlphaWhiteColor;
        leaderboardRankUpBG.DOFade(1, 0.25f);

        rankUpGlowIcon.DOAnchorPosY(rankUpGlowIcon.anchoredPosition.y + 82.2f, LeaderboardIconConfig.ArrowGlowAnimationDuration, false).OnComplete(StartArrowUpAnimationCoroutine);
    }
    
    private void StartArrowUpAnimationCoroutine()
    {
        // Unity cannot start a coroutine on an inactive GameObject, and the object may have been
        // deactivated while the glow tween ran, so the sequence stops here.
        if (!gameObject.activeInHierarchy)
            return;
        
        StartCoroutine(ArrowUpCoroutine());
    }

    private IEnumerator ArrowUpCoroutine()
    {
        yield return new WaitForSeconds(LeaderboardIconConfig.ArrowGlowAnimationDuration);
        
        // A second glow move of another 82.2 units, not awaited before the pause below.
        rankUpGlowIcon.DOAnchorPosY(rankUpGlowIcon.anchoredPosition.y + 82.2f, LeaderboardIconConfig.ArrowIconGlowHideDuration, false);

        yield return new WaitForSeconds(LeaderboardIconConfig.ArrowGlowHideToIconShowDelay);
        
        // Launches the icons one after another, each flying 164.4 units up and snapping back to
        // its start on completion, cycling through the list until the summed delays reach
        // ArrowIconActiveDuration. With a duration of 1.0, a delay of 0.25 and three icons,
        // indices 0, 1, 2, 0 launch and iconIndex ends at 1.
        var iconIndex = 0;
        var time = 0f;
        while (time < LeaderboardIconConfig.ArrowIconActiveDuration)
        {
            // Copies the index so each completion callback resets its own icon; iconIndex keeps
            // changing after the callback is created.
            var index = iconIndex;
            rankUpIconsList[iconIndex].DOAnchorPosY(rankUpIconsList[iconIndex].anchoredPosition.y + 164.4f, LeaderboardIconConfig.ArrowIconScaleSize, false).OnComplete(() =>
            {
                rankUpIconsList[index].anchoredPosition = rankUpIconsInitialPosition; 
            });
            iconIndex++;
            
            yield return new WaitForSeconds(LeaderboardIconConfig.ArrowIconActiveNextElementDelay);

            time += LeaderboardIconConfig.ArrowIconActiveNextElementDelay;
            if (iconIndex == rankUpIconsList.Count)
            {
                iconIndex = 0;
            }
        }
        
        // The icon at the final iconIndex plays the finish: a full rise, a slight drop back, then
        // a scale to zero, after which all icons are reset and the center rank is shown.
        rankUpIconsList[iconIndex].DOAnchorPosY(rankUpIconsList[iconIndex].anchoredPosition.y + LeaderboardIconConfig.ArrowIconFullUpByYPos, LeaderboardIconConfig.ArrowIconHideFullHideTime).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            rankUpIconsList[iconIndex].DOAnchorPosY(rankUpIconsList[iconIndex].anchoredPosition.y - LeaderboardIconConfig.ArrowIconSlightBackByYPos, LeaderboardIconConfig.ArrowIconBackToNormalDuration).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                rankUpIconsList[iconIndex].DOScale(0, LeaderboardIconConfig.ArrowIconScaleDuration).OnComplete(() =>
                {
                    ResetRankUpIcons();
                    ShowCenterRankOnLeaderboardIcon(() =>
                        {
                            // Runs inside ShowCenterRankOnLeaderboardIcon once the rank text
                            // settles: the up background fades after a delay and the move-up nudge
                            // shows the rank count, so a move from rank 10 to rank 4 reads "6
                            // RANKS!".
                            leaderboardRankUpBG.DOFade(0, 0.3f)
                                .SetDelay(LeaderboardIconConfig.ArrowLineBackgroundShowDelay);
                            ShowRankNudgeOnLeaderboardIcon(SyteNia.LanguageModule.GetTranslatedValue(LeaderboardUiAppStringKeyValues.LeaderboardMoveUp),
                                                           rankDifference + " RANKS!", LeaderboardIconConfig.RankMoveUpColor, 
                                                           LeaderboardIconConfig.RankNudgeShowInterval);
                        });
                });
            });
        });
    }

    private void StartArrowDownAnimation()
    {
        // Mirror of StartArrowUpAnimation, with the glow moving 82.2 units down.
        leaderboardRankDownBG.color = ColorConstants.ZeroAlphaWhiteColor;
        leaderboardRankDownBG.DOFade(1, 0.25f);
        
        rankDownGlowIcon.DOAnchorPosY(rankDownGlowIcon.anchoredPosition.y - 82.2f, LeaderboardIconConfig.ArrowGlowAnimationDuration, false).OnComplete(StartArrowDownAnimationCoroutine);
    }
    
    private void StartArrowDownAnimationCoroutine()
    {
        // Same guard as the up path, since no coroutine can start on an inactive object.
        if (!gameObject.activeInHierarchy)
            return;
        
        StartCoroutine(ArrowDownCoroutine());
    }

    /// <summary>
    /// Mirror of ArrowUpCoroutine with every vertical offset negated, so the down icons fly from
    /// above the center to below it.
    /// </summary>
    private IEnumerator ArrowDownCoroutine()
    {
        yield return new WaitForSeconds(LeaderboardIconConfig.ArrowGlowAnimationDuration);
        
        rankDownGlowIcon.DOAnchorPosY(rankDownGlowIcon.anchoredPosition.y - 82.2f, LeaderboardIconConfig.ArrowIconGlowHideDuration, false);

        yield return new WaitForSeconds(LeaderboardIconConfig.ArrowGlowHideToIconShowDelay);
        
        var iconIndex = 0;
        var time = 0f;
        while (time < LeaderboardIconConfig.ArrowIconActiveDuration)
        {
            var index = iconIndex;
            rankDownIconsList[iconIndex].DOAnchorPosY(rankDownIconsList[iconIndex].anchoredPosition.y - 164.4f, LeaderboardIconConfig.ArrowIconScaleSize, false).OnComplete(() =>
            {
                rankDownIconsList[index].anchoredPosition = rankDownIconsInitialPosition; 
            });
            iconIndex++;
            
            yield return new WaitForSeconds(LeaderboardIconConfig.ArrowIconActiveNextElementDelay);

            time += LeaderboardIconConfig.ArrowIconActiveNextElementDelay;
            if (iconIndex == rankDownIconsList.Count)
            {
                iconIndex = 0;
            }
        }
        
        rankDownIconsList[iconIndex].DOAnchorPosY(rankDownIconsList[iconIndex].anchoredPosition.y - LeaderboardIconConfig.ArrowIconFullUpByYPos, LeaderboardIconConfig.ArrowIconHideFullHideTime).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            rankDownIconsList[iconIndex].DOAnchorPosY(rankDownIconsList[iconIndex].anchoredPosition.y + LeaderboardIconConfig.ArrowIconSlightBackByYPos, LeaderboardIconConfig.ArrowIconBackToNormalDuration).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                rankDownIconsList[iconIndex].DOScale(0, LeaderboardIconConfig.ArrowIconScaleDuration).OnComplete(() =>
                {
                    ResetRankDownIcons();
                    ShowCenterRankOnLeaderboardIcon(() =>
                    {
                        // Same completion as the up path, with the move-down string and color.
                        leaderboardRankDownBG.DOFade(0, 0.3f)
                                            .SetDelay(LeaderboardIconConfig.ArrowLineBackgroundShowDelay);
                        ShowRankNudgeOnLeaderboardIcon(SyteNia.LanguageModule.GetTranslatedValue(LeaderboardUiAppStringKeyValues.LeaderboardMoveDown), 
                            rankDifference + " RANKS!", LeaderboardIconConfig.RankMoveDownColor, LeaderboardIconConfig.RankNudgeShowInterval);
                    });
                });
            });
        });
    }
    
    /// <summary>
    /// Pops the center rank text from 0 to 1.2, down to 0.8 and back to 1, runs the callback, then
    /// after 0.8 s shrinks the text and moves the icons inward.
    /// </summary>
    private void ShowCenterRankOnLeaderboardIcon(Action callback)
    {
        leaderboardIconCenterRankText.GetComponent<RectTransform>().localScale = Vector3.zero;
        leaderboardIconCenterRankText.gameObject.SetActive(true);
        
        leaderboardIconBG.DOScale(1, LeaderboardIconConfig.LeaderboardCenterRankShowDuration).SetEase(Ease.OutCubic);
        leaderboardIconCenterRankText.GetComponent<RectTransform>().DOScale(1.2f, LeaderboardIconConfig.LeaderboardCenterRankTextShowDuration).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            leaderboardIconCenterRankText.GetComponent<RectTransform>().DOScale(0.8f, LeaderboardIconConfig.LeaderboardCenterRankTextHoldDuration).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                leaderboardIconCenterRankText.GetComponent<RectTransform>().DOScale(1f, LeaderboardIconConfig.LeaderboardCenterRankTextHoldBackDuration).SetEase(Ease.OutCubic).OnComplete(() =>
                {
                    callback?.Invoke();
                    leaderboardIconCenterRankText.GetComponent<RectTransform>().DOScale(0, 0.5f)
                        .SetEase(Ease.OutCubic).SetDelay(0.8f).OnComplete(() =>
                        {
                            // myLastRank already holds the new rank here, since
                            // UpdateRankOnLeaderboardIcon stores it right after starting the
                            // sequence, so the inward move and the sprites follow the new rank.
                            ShowMoveIconsInwardAnimationBasedOnRank(() =>
                            {
                                // A null myLastRank compares false and takes the else branch; both
                                // branches clear isRankShiftAnimationInPlay and show the timer,
                                // ending the shift sequence.
                                if (myLastRank > 3)
                                {
                                    ShowLeaderBoardNormalRankAnimation();
                                }
                                else
                                {
                                    isRankShiftAnimationInPlay = false; 
                                    leaderboardTimerProgress.ShowLeaderBoardIconTimer();
                                }
                            });
                        });
                });
            });
        });
    }
    
    private void ResetRankUpIcons()
    {
        // Puts every up icon back at its start with full scale, including the one scaled to zero
        // in the finish; the glow shares the same start position.
        for (int i = 0; i < rankUpIconsList.Count; i++)
        {
            rankUpIconsList[i].anchoredPosition = rankUpIconsInitialPosition;
            rankUpIconsList[i].localScale = Vector3.one;
        }
        
        rankUpGlowIcon.anchoredPosition = rankUpIconsInitialPosition;
    }
    
    private void ResetRankDownIcons()
    {
        for (int i = 0; i < rankDownIconsList.Count; i++)
        {
            rankDownIconsList[i].anchoredPosition = rankDownIconsInitialPosition;
            rankDownIconsList[i].localScale = Vector3.one;
        }
        
        rankDownGlowIcon.anchoredPosition = rankDownIconsInitialPosition;
    }
    
    private void ShowMoveIconsInwardAnimationBasedOnRank(Action callback)
    {
        // Sets sprites for the current rank, with null treated as 0 and so falling to the default
        // case, then moves the matching icon pair: top-3 icons for ranks up to 3, ordinary icons
        // otherwise.
        UpdateSpritesForRank(myLastRank ?? 0);
        
        if (myLastRank is <= 3)
        {
            MoveLeaderboardIconsInwardForTop3Rank(callback);
        }
        else
        {
            MoveLeaderboardIconsInwardForOtherThanTop3Rank(callback);
        }
    }
    
    private void UpdateSpritesForRank(int rank)
    {
        // Ranks 1 to 3 each get their own background, star and base sprites; any other value only
        // restores the default background and leaves the top-3 sprites as they were.
        switch (rank)
        {
           case 1:
               UpdateLeaderboardIconsSpritesForTop3Rank(rank1StarBackground, rank1StarIcon, rank1LeaderboardIcon);
               break;
           
           case 2:
               UpdateLeaderboardIconsSpritesForTop3Rank(rank2StarBackground, rank2StarIcon, rank2LeaderboardIcon);
               break;
           
           case 3:
               UpdateLeaderboardIconsSpritesForTop3Rank(rank3StarBackground, rank3StarIcon, rank3LeaderboardIcon);
               break;
           default:
               leaderboardIconBG.GetComponent<Image>().sprite = leaderboardIconBgDefaultSprite;
               break;
        }
    }
    
    private void UpdateLeaderboardIconsSpritesForTop3Rank(Sprite bg, Sprite star, Sprite baseIcon)
    {
        leaderboardIconBG.GetComponent<Image>().sprite = bg;
        
        top3WinnerStarIcon.GetComponent<Image>().sprite = star;
        top3WinnerLeaderboardIconBase.GetComponent<Image>().sprite = baseIcon;
    }

    private void MoveLeaderboardIconsInwardForOtherThanTop3Rank(Action callback)
    {
        // The star first goes down by LeaderboardIconMovePositionY from its Awake position, then
        // to the same distance above it, while the base moves the opposite way; the callback fires
        // when the base's second tween ends, not the star's.
        starIcon.DOAnchorPosY(starIconInitPos.y - LeaderboardIconConfig.LeaderboardIconMovePositionY, 
            LeaderboardIconConfig.LeaderboardIconMoveInDuration).SetEase(Ease.OutCirc).OnComplete(() =>
        {
            starIcon.DOAnchorPosY(starIconInitPos.y + LeaderboardIconConfig.LeaderboardIconMovePositionY, 
                LeaderboardIconConfig.LeaderboardIconMoveBackDuration).SetEase(Ease.OutCirc);
        });
        
        leaderboardBaseIcon.DOAnchorPosY(leaderBoardIconBaseInitPos.y + LeaderboardIconConfig.LeaderboardIconMovePositionY, 
            LeaderboardIconConfig.LeaderboardIconMoveInDuration).SetEase(Ease.OutCirc).OnComplete(() =>
        {
            leaderboardBaseIcon.DOAnchorPosY(leaderBoardIconBaseInitPos.y - LeaderboardIconConfig.LeaderboardIconMovePositionY, 
                LeaderboardIconConfig.LeaderboardIconMoveBackDuration).SetEase(Ease.OutCirc).OnComplete(() =>
            {
                callback?.Invoke();
            });
        });
    }
    
    private void MoveLeaderboardIconsInwardForTop3Rank(Action callback)
    {
        // Same two-step movement as the ordinary icons, applied to the top-3 star and base from
        // their own Awake positions.
        top3WinnerStarIcon.DOAnchorPosY(top3WinnerStarIconInitPos.y - LeaderboardIconConfig.LeaderboardIconMovePositionY, 
            LeaderboardIconConfig.LeaderboardIconMoveInDuration).SetEase(Ease.OutCirc).OnComplete(() =>
        {
            top3WinnerStarIcon.DOAnchorPosY(top3WinnerStarIconInitPos.y + LeaderboardIconConfig.LeaderboardIconMovePositionY, 
                LeaderboardIconConfig.LeaderboardIconMoveBackDuration).SetEase(Ease.OutCirc);
        });
        
        top3WinnerLeaderboardIconBase.DOAnchorPosY(top3WinnerLeaderBoardIconBaseInitPos.y + LeaderboardIconConfig.LeaderboardIconMovePositionY, 
            LeaderboardIconConfig.LeaderboardIconMoveInDuration).SetEase(Ease.OutCirc).OnComplete(() =>
        {
            top3WinnerLeaderboardIconBase.DOAnchorPosY(top3WinnerLeaderBoardIconBaseInitPos.y - LeaderboardIconConfig.LeaderboardIconMovePositionY, 
                LeaderboardIconConfig.LeaderboardIconMoveBackDuration).SetEase(Ease.OutCirc).OnComplete(() =>
            {
                callback?.Invoke();
            });
        });
    }

    private void ShowMoveIconsOutwardAnimationBasedOnRank(Action callback)
    {
        // Hides the timer first, then picks the icon pair by the rank stored so far, which during
        // a shift is still the previous rank.
        leaderboardTimerProgress.HideLeaderBoardIconTimer();
        if (myLastRank is <= 3)
        {
            MoveIconsOutwardForTop3Rank(callback);
        }
        else
        {
            MoveIconsOutwardForOtherThanTop3Rank(callback);
        }
    }

    private void MoveIconsOutwardForOtherThanTop3Rank(Action callback)
    {
        // Sends the icons back to their outward positions; the callback waits for the star move
        // and then for the background to scale to 1.2, while the base tween runs unawaited.
        starIcon.DOAnchorPosY(starIconFinalPosition.y, LeaderboardIconConfig.LeaderboardIconMoveInDuration).
            SetEase(Ease.OutCubic).OnComplete(() =>
        {
            leaderboardIconBG.DOScale(1.2f, LeaderboardIconConfig.LeaderboardScaleTime).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                callback?.Invoke();
            });
        });
        leaderboardBaseIcon.DOAnchorPosY(leaderboardBaseIconFinalPosition.y, LeaderboardIconConfig.LeaderboardIconMoveInDuration).
            SetEase(Ease.OutCubic);
    }
    
    private void MoveIconsOutwardForTop3Rank(Action callback)
    {
        top3WinnerStarIcon.DOAnchorPosY(top3StarIconFinalPosition.y, LeaderboardIconConfig.LeaderboardIconMoveInDuration).
            SetEase(Ease.OutCubic).OnComplete(() =>
        {
            leaderboardIconBG.DOScale(1.2f, LeaderboardIconConfig.LeaderboardScaleTime).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                callback?.Invoke();
            });
        });
        top3WinnerLeaderboardIconBase.DOAnchorPosY(top3LeaderboardBaseIconFinalPosition.y, LeaderboardIconConfig.LeaderboardIconMoveInDuration).
            SetEase(Ease.OutCubic);
    }
    
    public void UpdateRankOnLeaderboardIcon(CentrifugeLBRankData lbRankData)
    {
        // Entry point for rank data. It is ignored while the user is not seated, while a shift
        // sequence plays, when the data or its Rank is null, or when the rank equals myLastRank.
        if (!isUserSeatedOnTable)
            return;
        
        bool isRankShifted = false;
        int rank = -1;
        
        if (!isRankShiftAnimationInPlay)
        {
            if (lbRankData != null && lbRankData.Rank != null)
            {
                rank = (int)lbRankData.Rank;

                if (myLastRank.HasValue && rank == myLastRank.Value)
                {
                    return;
                }

                // When CheckForRankAnimationToShow allows it, the full shift sequence runs;
                // otherwise the text and sprites change in place.
                if (leaderboardIconRank.CheckForRankAnimationToShow(rank))
                {
                    isRankShiftAnimationInPlay = true;

                    // The center text gets the new rank now, while the small rank text is replaced
                    // only after it has shrunk away.
                    leaderboardIconCenterRankText.SetText(rank.ToString());
                    HideLeaderBoardNormalRankAnimation(() =>
                    {
                        SetRankText(lbRankData.Rank.ToString());
                    });

                    // A first rank or a smaller number counts as moving up, so 10 to 4 is up and 4
                    // to 10 is down; the outward move uses the old rank because myLastRank is
                    // updated only further below.
                    if (!myLastRank.HasValue || myLastRank > rank)
                    {
                        ShowMoveIconsOutwardAnimationBasedOnRank(StartArrowUpAnimation);
                    }
                    else
                    {
                        ShowMoveIconsOutwardAnimationBasedOnRank(StartArrowDownAnimation);
                    }
                    
                    leaderboardIconRank.StartCoolDownTimer();

                    // Absolute difference, so 10 to 4 gives 6; on a first rank it keeps its
                    // earlier value, which is -1 after a reset.
                    if (myLastRank.HasValue)
                        rankDifference = (int)Math.Abs((float)myLastRank - rank);
                    
                    isRankShifted = true;
                }
                else
                {
                    SetRankText(lbRankData.Rank.ToString());
                    UpdateSpritesForRank(rank);
                }

                // A first rank without a shift still needs the normal rank animation so the timer
                // is shown.
                if (!isRankShifted)
                {
                    if (myLastRank == null)
                    {
                        ShowLeaderBoardNormalRankAnimation();
                    }
                }

                // Stored for every accepted update, including those that start a shift.
                myLastRank = rank;
            }
        }
    }

    private void SetRankText(string rankValue)
    {
        // The tooltip is translated with the rank string as its argument, so it is non-empty after
        // the first call and OnPointerEnter starts showing it.
        rankText.text = rankValue;
        SyteNia.LanguageModule.Translate(rankToolTipText, LeaderboardUiAppStringKeyValues.LeaderboardRankTooltip, FontStyleKey.Regular, false, rankValue);
    }

    private void ShowRankInfoMessageOnTable(CentrifugeLBRankData lbRankData)
    {
        // No toast while one is already timing; a PayJump message takes priority over a RankJump
        // one, and a RankJump is shown only when RankJumpCoins is also present.
        if (Scoped.Get<InfoToastComponent>().IsTimerRunning())
            return;
        
        if (lbRankData.PayJump != null)
        {
            Scoped.Get<InfoToastComponent>()
                .ShowAnimatedToastInfoText(
                    string.Format(LeaderboardIconConfig.PayJumpMsgInfo, lbRankData.PayJump));
            return;
        }

        if (lbRankData.RankJump != null)
        {
            if (lbRankData.RankJumpCoins != null)
            {
                // Coins are rounded to two decimals with the default to-even rule for decimal, so
                // 12.345 shows as 12.34.
                Scoped.Get<InfoToastComponent>()
                    .ShowAnimatedToastInfoText(
                        string.Format(LeaderboardIconConfig.RankJumpMsgInfo,
                            Math.Round((decimal)lbRankData.RankJumpCoins, 2), lbRankData.RankJump));
            }
        }
    }
}
