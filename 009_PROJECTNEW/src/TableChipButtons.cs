/*
 * Shows, hides and wires the table's chip buttons: top-up, chip offload, and a second offload
 * button used when TableDataManager.IsAllInFold() is true. The seated flag from
 * SeatInfo.onUserSeated is stored and gates every toggle, so any toggle made while unseated hides
 * its button. Clicks play a tap sound and hand off to TopUpLoadHandler or to the table's
 * OffloadChipsComponent popup. ApplyTransactionWinnings and ApplyTableConfig switch the buttons
 * from outside.
 */
using LottiePlayer_Animation;
using LottiePlayer_Animation.Bridge;
using NorneVel.TableEvents.Model;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using UnityEngine;
using UnityEngine.UI;
using Composition = _PROJECT_NEW.Scripts.Composition;
using LobbyUtils = _PROJECT_NEW.Scripts.LobbyUtils;

public class TableChipButtons : MonoBehaviour
{
    [SerializeField] private Button TopUpButton;
    [SerializeField] private LottiePlayerBridge TopUpSuccessLottiePlayer;
    [SerializeField] private Button OffloadChipsButton;
    [SerializeField] private Button OffloadChipsAOFButton;
    /// <summary>
    /// Holds the last value from SeatInfo.onUserSeated; it is false until that event fires.
    /// </summary>
    private bool isUserSeated;
    
    private void OnEnable()
    {
        TopUpButton.onClick.AddListener(OnTopUpBtnClick);
        OffloadChipsButton.onClick.AddListener(OnOffloadChipsBtnClick);
        OffloadChipsAOFButton.onClick.AddListener(OnOffloadChipsAOFBtnClick);
        SeatInfo.onUserSeated             += OnUserSeated;
    }
    
    private void OnDisable()
    {
        TopUpButton.onClick.RemoveListener(OnTopUpBtnClick);
        OffloadChipsButton.onClick.RemoveListener(OnOffloadChipsBtnClick);
        OffloadChipsAOFButton.onClick.RemoveListener(OnOffloadChipsAOFBtnClick);
        SeatInfo.onUserSeated             -= OnUserSeated;
    }

    private void PlayButtonTapSound()
    {
        Composition.Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }
    
    private void OnTopUpBtnClick()
    {
        PlayButtonTapSound();
        TopUpLoadHandler.TopUpLoadRequest(false);
    }

    private void OnOffloadChipsBtnClick()
    {
        PlayButtonTapSound();
        // Records the offload choice with the tourney entry fee, game name and tourney lobby name,
        // then opens the popup with GameState.OffloadChips.
        LobbyUtils.LobbyTrackEventManager.ChipOffloadSelected(
            new LobbyUtils.Models.AutoRebuyGAParam(
                TableDataManager.TourneyEntryFee,
                TableDataManager.GameName,
                TableDataManager.TourneyLobbyName
            )
        );
        
        Composition.TableScope.Require<OffloadChipsComponent>().ShowOffloadPopup(GameState.OffloadChips);
    }

    private void OnOffloadChipsAOFBtnClick()
    {
        PlayButtonTapSound();
        // The AOF popup offers the player's whole current balance as the amount.
        double offLoadAmount = GameState.GetCurrentPlayerInfoBalance();
        Composition.TableScope.Require<OffloadChipsComponent>().ShowOffloadPopup(offLoadAmount);
    }

    private void OnUserSeated(bool isSeated)
    {
        isUserSeated = isSeated;
        // On IsAllInFold tables only OffloadChipsAOFButton follows seating. Otherwise the top-up
        // button follows it, and the regular offload button is hidden on standing up but shown
        // only through ApplyTransactionWinnings.
        if (TableDataManager.IsAllInFold())
        {
            ToggleOffloadChipsAOFButton(isSeated);
        }
        else
        {
            ToggleTopButton(isSeated);
            if (!isSeated)
                ToggleOffloadChipsButton(false);
        }
    }
    #region Public Methods

    public void ToggleTopButton(bool isActive)
    {
        // Needs a Ring list type, the caller's request and a seated user; for example, a seated
        // user at a non-Ring table never sees top-up.
        TopUpButton.gameObject.SetActive(TableDataManager.ListType == "Ring" && isActive && isUserSeated);
    }

    public void ToggleOffloadChipsButton(bool isActive)
    {
        OffloadChipsButton.gameObject.SetActive(isActive && !TableDataManager.IsAllInFold() && isUserSeated);
    }

    public void ToggleOffloadChipsAOFButton(bool isActive)
    {
        OffloadChipsAOFButton.gameObject.SetActive(isActive && TableDataManager.IsAllInFold() && isUserSeated);
    }

    public void ApplyTransactionWinnings(TransactionWinningBean transactionWinningBean)
    {
        // Swaps the two buttons. With transaction winnings, top-up hides and offload may show;
        // without them, it is the reverse.
        ToggleTopButton(!transactionWinningBean.isTransactionWinnings);
        ToggleOffloadChipsButton(transactionWinningBean.isTransactionWinnings);
    }

    public void ApplyTableConfig()
    {
        // Tourney tables hide both top-up and offload, whatever the seating.
        if (!TableDataManager.IsTourney)
            return;
        
        ToggleTopButton(false);
        ToggleOffloadChipsButton(false);
    }
    
    public void PlayTopUpSuccessAnimation()
    {
        // The Lottie object is active only while its animation plays. A missing player skips the
        // animation.
        if (TopUpSuccessLottiePlayer != null)
        {
            TopUpSuccessLottiePlayer.gameObject.SetActive(true);
            
            Composition.Scoped.Get<LottieAnimationController>().Play(TopUpSuccessLottiePlayer)
                .OnComplete(() => TopUpSuccessLottiePlayer.gameObject.SetActive(false));
        }
    }
    #endregion
}
