/*
 * Plays a Lottie prize-pool animation showing the total prize, then flies a star to each seated
 * winner and starts that player's winning-amount display. ShowPrizePoolAnimation stores the winner
 * data, and OnPrizePoolLottieFinish reads it when the player's finish event fires. Start
 * subscribes to that event and OnDestroy removes the subscription.
 */
using System.Collections.Generic;
using System.Globalization;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.UnityUtils;
using _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels;
using DG.Tweening;
using SkiaSharp.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Utils;
using VGExtension;

public class LeaderboardPrizePoolAnimation : MonoBehaviour
{
    [SerializeField] private SkottiePlayerV2         skottiePlayer;
    [SerializeField] private TextAsset               prizePoolLottie;
    [SerializeField] private TextMeshProUGUI         prizePoolAmountText;
    [SerializeField] private List<RectTransform> starIconsTransforms;
    [SerializeField] private RectTransform           starIconsParentHolder;
    /// <summary>
    /// Assigned by ShowPrizePoolAnimation and read in the finish handler, so it must be set before
    /// an animation ends.
    /// </summary>
    private                  CentrifugeLBWinners     centrifugeLBWinners;

    private void Start()
    {
        skottiePlayer.SetLottieFile(prizePoolLottie);
        skottiePlayer.LoadAnimation(prizePoolLottie.text);
        skottiePlayer.resetAfterFinished =  true;
        skottiePlayer.OnAnimationFinished += OnPrizePoolLottieFinish;
    }

    private void OnDestroy()
    {
        skottiePlayer.OnAnimationFinished -= OnPrizePoolLottieFinish;
    }

    public void ShowPrizePoolAnimation(CentrifugeLBWinners centrifugeLBWinners)
    {
        if (_PROJECT_NEW.Prefabs.Components.TableEventHandler.GameState.IsGameTableEmpty())
        {
            return;
        }
        this.centrifugeLBWinners = centrifugeLBWinners;
        skottiePlayer.gameObject.SetActive(true);
        prizePoolAmountText.alpha = 0;
        prizePoolAmountText.gameObject.SetActive(true);
        skottiePlayer.PlayAnimation();
        // The prize is cast to int before formatting, so any fractional part is dropped.
        prizePoolAmountText.SetText($"{StringUtility.AddCommasToNumber((int)centrifugeLBWinners.TotalPrizePool)}");
        // The amount fades in over 0.2 seconds after 0.3 seconds and fades out starting at 1.8
        // seconds, so it is fully visible from 0.5 to 1.8 seconds.
        prizePoolAmountText.DOFade(1, 0.2f).SetDelay(0.3f);
        prizePoolAmountText.DOFade(0, 0.2f).SetDelay(1.8f);
    }

    private void OnPrizePoolLottieFinish(string value)
    {
        skottiePlayer.gameObject.SetActive(false);
        prizePoolAmountText.gameObject.SetActive(false);
        var starIconCounter          = 0;
        var hasPlayedWinningSound    = false;
        // Dictionary keys are user ids held as strings. int.Parse throws on a key that is not
        // numeric.
        foreach (var entry in centrifugeLBWinners.WinnersList)
        {
            var id = entry.Key;
            var winner = entry.Value;
            var player   = ScriptReferenceManager.Instance.playersComponent.GetPlayerByUserId(int.Parse(id));
            // A winner not seated at this table gets no star and does not use up a star slot.
            if (player == default)
            {
                continue;
            }

            // Stars are taken in order for seated winners only, so starIconsTransforms needs at
            // least as many entries as there are seated winners.
            starIconsTransforms[starIconCounter].localScale = Vector3.zero;
            starIconsTransforms[starIconCounter].gameObject.SetActive(true);
            
            starIconsTransforms[starIconCounter].DOScale(1, 0.1f);
            // The target is the player's holder position expressed in the star's parent space, so
            // DOAnchorPos lands the star on the seat.
            var position = player.activeHolder.GetPositionRelativeToGivenReference(starIconsTransforms[starIconCounter].parent);
            starIconsTransforms[starIconCounter].GetComponent<UnityEngine.UI.Image>().DOFade(0, 0.3f).SetDelay(0.1f);
            // Copies the counter, so the completion callback uses this star's index and not the
            // value after later increments.
            var     index        = starIconCounter;
            starIconsTransforms[starIconCounter].DOAnchorPos(position, 0.5f).SetDelay(0.1f).OnComplete(() =>
            {
                starIconsTransforms[index].gameObject.SetActive(false);
                starIconsTransforms[index].GetComponent<UnityEngine.UI.Image>().DOFade(1, 0f);
                starIconsTransforms[index].anchoredPosition = starIconsParentHolder.anchoredPosition;
                // Remote players see their amount only after the star lands. The local player's
                // animation starts at once, with rank R.
                if (!player.IsLocalPlayer)
                {
                    if (double.TryParse(winner.P, NumberStyles.Any, CultureInfo.InvariantCulture, out var amountWon))
                    {
                        player.LeaderboardWinnerAnimation
                              .ShowWinningPoints(amountWon.Taxonomy(Conversions.CURRENCY.INTERNATIONAL, false, false, "DEFAULT", true, false));
                    }
                    else
                    {
                        UnityLogger.Instance.Log("Invalid winner.P Value  " + winner.P);
                    }
                }
            });
            
            if (player.IsLocalPlayer)
            {
                if (double.TryParse(winner.P, NumberStyles.Any, CultureInfo.InvariantCulture, out var amountWon))
                {
                    player.LeaderboardWinnerAnimation.StartLocalPlayerLeaderBoardWinnerAnimation(winner.R, amountWon.Taxonomy(Conversions.CURRENCY.INTERNATIONAL, false, false, "DEFAULT", true, false));
                }
                else
                {
                    UnityLogger.Instance.Log("Invalid winner.P Value  " + winner.P);
                }
            }

            // The reward sound plays once per finish, on the first seated winner.
            if (!hasPlayedWinningSound)
            {
                Scoped.Get<SoundComponent>().PlayAudioClip(SoundType.UserRewardAchievementSound);
                hasPlayedWinningSound = true;
            }
            starIconCounter++;
        }
    }
}
