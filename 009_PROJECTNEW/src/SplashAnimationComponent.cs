/*
 * Drives two splash-the-pot celebrations across the table's player seats.
 * DistributeSplashPrizeToPlayers first plays the offload animation for the local player if they
 * appear in the shared-bonus list. It then shows each listed player's "+amount" popup through
 * their SharedSplashAnimation. WinnerPlayerAnimation spawns the splash on the winner's seat, then
 * flies six coin prefabs into that seat's holder, one every 0.15 s, and destroys them all once the
 * last one lands. winCoinsList holds the coins in flight and is shared between the coroutine and
 * its tween callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Scripts.UnityUtils;
using DG.Tweening;
using Sentry;
using UnityEngine;

public class SplashAnimationComponent : MonoBehaviour
{
    #region SERIALIZE_FIELDS
    
    [SerializeField] private RectTransform winCoinsListParent;
    [SerializeField] private GameObject splashWinCoinPrefab;

    #endregion
    #region PRIVATE_VARIABLES
    
    private List<GameObject> winCoinsList = new List<GameObject>();
    /// <summary>
    /// Cached and reused for every coin, so no new wait object is allocated per step.
    /// </summary>
    private WaitForSeconds delayToStartOnAvatarSplashWinAnimation = new WaitForSeconds(0.15f);

    /// <summary>
    /// Limits the unresolved-seat report to once per component instance.
    /// </summary>
    private bool _badSplashWinnerSeatReported;

    #endregion

    #region PUBLIC_METHODS

    public void DistributeSplashPrizeToPlayers(SplashInfoSharedBonusBean splashInfoSharedBonusBean)
    {
        StartCoroutine(DistributeSplashPrizeToPlayersCoroutine(splashInfoSharedBonusBean));
    }

    private IEnumerator DistributeSplashPrizeToPlayersCoroutine(SplashInfoSharedBonusBean splashInfoSharedBonusBean)
    {
        int playerCounter = 0;
        bool isLocalPlayerPlaying = false;

        foreach (var sharedSplashResponse in splashInfoSharedBonusBean.playerSplashSharedBonusDataList)
        {
            // seatId is shifted down by one before the lookup, so seat 3 becomes index 2.
            PlayerComponent playerComponent = ScriptReferenceManager.Instance.playersComponent.GetPlayerComponent(sharedSplashResponse.seatId - 1);

            if (playerComponent != null && playerComponent.IsLocalPlayer)
            {
                isLocalPlayerPlaying = true;
                playerComponent.SharedSplashAnimation.PlayOffloadAnimation();
                // Only the first local player found gets the offload animation; the 1.6 s pause
                // lets it play before any popups appear.
                yield return new WaitForSeconds(1.6f);
                break;
            }
        }

        foreach (var sharedSplashResponse in splashInfoSharedBonusBean.playerSplashSharedBonusDataList)
        {
            PlayerComponent playerComponent = ScriptReferenceManager.Instance.playersComponent.GetPlayerComponent(sharedSplashResponse.seatId - 1);

            if (playerComponent != null)
            {
                // Popups stay 2.3 s after a local offload and 2.8 s otherwise; one frame passes
                // between players, so the popups start staggered.
                playerComponent.SharedSplashAnimation.ShowWinningPoints(sharedSplashResponse.sharedBonusAmount.ToString(), (isLocalPlayerPlaying) ? 2.3f : 2.8f);
                yield return null;
                playerCounter++;
            }
        }
    }
    
    public void WinnerPlayerAnimation(int seatId)
    {
        winCoinsList.Clear();
        PlayerComponent playerComponent = ScriptReferenceManager.Instance.playersComponent.GetPlayerComponent(seatId);
        // A null player means the seat id did not resolve. The coin animation is skipped, and a
        // log line plus a warning-level capture message are sent only the first time.
        if (playerComponent == null)
        {
            if (!_badSplashWinnerSeatReported)
            {
                _badSplashWinnerSeatReported = true;

                UnityLogger.Instance.Log(
                    $"tableSize: {TableDataManager.NumberOfPlayers}"
                );
                
                GameUtils.SendCaptureMessage("Splash winner seat out of range", SentryLevel.Warning);
            }
            
            return;
        }
        playerComponent.SpawnSplashOnTablePlayers();
        
        StartCoroutine(WinnerPlayerAnimationCoroutine(playerComponent));
    }

    private IEnumerator WinnerPlayerAnimationCoroutine(PlayerComponent playerComponent)
    {
        bool isAvatarSplashWinAnimPlayed = false;
        for (int i = 0; i < 6; i++)
        {
            // Stops spawning if the player or its holder was destroyed during one of the waits.
            if (playerComponent == null || playerComponent.activeHolder == null)
            {
                yield break;
            }

            GameObject winCoin = Instantiate(splashWinCoinPrefab);
            // The coin is placed at the centre of the list parent and then reparented to the seat
            // holder. Because SetParent keeps world position by default, the 0.5 s tween to anchor
            // zero carries it from the list parent into the holder.
            winCoin.transform.SetParent(winCoinsListParent);

            RectTransform winCoinRect = winCoin.GetComponent<RectTransform>();
            winCoinRect.anchoredPosition = Vector2.zero;
            winCoinRect.localScale = Vector3.one;
            var index = i;
            winCoin.transform.SetParent(playerComponent.activeHolder);
            // First sibling, so the coin draws beneath the holder's other children.
            winCoin.transform.SetAsFirstSibling();
            
            winCoinRect.DOAnchorPos(Vector2.zero, 0.5f).OnComplete(() =>
            {
                // Cleanup is tied to the last coin. Coins are added at 0, 0.15 … 0.75 s and each
                // tween takes 0.5 s, so earlier coins finish while later ones are still being
                // added and fail this check. Index 5 finishes at about 1.25 s, when the list holds
                // six, so all six are destroyed together.
                if (index == (winCoinsList.Count - 1))
                {
                    ResetWinCoinsPosition();
                }
            });
            
            winCoinsList.Add(winCoin);
            yield return delayToStartOnAvatarSplashWinAnimation;
            // The avatar win-text Lottie plays only once, after the first coin's 0.15 s wait.
            if (!isAvatarSplashWinAnimPlayed)
            {
                if (playerComponent != null && playerComponent.SpawnedPlayerSplashAnimation != null)
                {
                    playerComponent.SpawnedPlayerSplashAnimation.PlaySplashWinTextLottie();
                }
                isAvatarSplashWinAnimPlayed = true;
            }
        }
    }

    private void ResetWinCoinsPosition()
    {
        for (int i = 0; i < winCoinsList.Count; i++)
        {
            Destroy(winCoinsList[i]);
        }
        winCoinsList.Clear();
    }

    #endregion
}
