/*
 * Drives the dealing and showing of cards at the table. GameStart resets per-hand seat state and,
 * when the local player is not in the hand, deals face-down cards to opponents. DealHoleCards
 * deals the local player's faces, then the same number of cards to every other playing seat. After
 * a local deal, a coroutine waits out the deal animation and checks the shown faces, using a
 * counter so a later deal can be told apart. At showdown, the boards, pot chips and revealing
 * players move onto the spotlight layer before their cards flip.
 */
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.UnityUtils;
using NorneVel.TableEvents.Constants;
using NorneVel.TableEvents.Model;
using NorneVel.TableEvents.Utils;
using UnityEngine;
using VGExtension;
using TournamentComponents;

namespace _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI
{
    public class HoleCards : GenericMonoSingleton<HoleCards>
    {
        /// <summary>
        /// Static, so it is shared by every instance and only set in Start. Until then,
        /// DistributeCardsAmongOpponents returns without dealing.
        /// </summary>
        private static SoundComponent _soundComponent;

        [SerializeField] private PlayersComponent playersComponent;
        [SerializeField] private PlayerButtonsController playerButtonsController;
        [SerializeField] private LeaderBoardGamification leaderBoardGamification;

        /// <summary>
        /// Incremented for each scheduled face check. Each coroutine keeps the value it was given,
        /// so a newer deal can be told apart from its own.
        /// </summary>
        private int _faceCheckDeal;

        private void Start()
        {
            _soundComponent = Scoped.Get<SoundComponent>();
        }

        public void ShowDealerIcon(int seatId)
        {
            // Takes a 0-based index. GameStart passes dealerSeatId - 1, so a dealer seat of 0
            // becomes -1 and no dealer icon is updated.
            if (seatId < 0) return;

            playersComponent.UpdateDealerIconBlock(seatId);
        }

        public void GameStart(GameStartBean gameStartBean)
        {
            // A stage of 0 is treated as unset, so the theme reloads only when a tournament table
            // receives a non-zero stage.
            if (gameStartBean.tournamentCurrentStage != 0 && TableDataManager.IsTourney)
            {
                TableDataManager.CurrentTournamentStage = gameStartBean.tournamentCurrentStage;
                ThemeComponent.LoadTableTheme();
            }

            // Stored before any dealing, so face checks scheduled during this hand fall back to
            // this id.
            GameState.GameHandId = gameStartBean.gameHandId;

            ShowDealerIcon(gameStartBean.dealerSeatId - 1);

            foreach (var userSeatBean in GameState.GetPlayerList())
            {
                // Seat ids in GameState are 1-based, while player components are indexed from 0.
                var playerComponent = playersComponent.GetPlayerComponent(userSeatBean.seatId - 1);
                if (playerComponent == null) continue;

                //This is to handle if any user is moved from sitting out to play at start of new hand
                if (!userSeatBean.isPlaying)
                {
                    playerComponent.SetStatus(GameState.GetUserCaption(userSeatBean));
                }

                if (userSeatBean.caption == SeatCaption.Inuse)
                {
                    playerComponent.HideSittingOutStatus();
                }

                // Applies the current hand-strength setting to every listed seat at each hand
                // start.
                playerComponent.ToggleHandStrengthMeterForPlayer(
                    TableSettingsComponent.CurrentTableSettings.game.showHandsStrength);

                // Runs once per listed player, inside the loop.
                playersComponent.HandStrengthPrompt.ResetHighlight();
            }

            // When the local player is not in the hand, opponents' face-down cards are dealt here,
            // using the table's NumberOfCards.
            if (!GameState.IsCurrentPlayerPlaying())
            {
                DistributeCardsAmongOpponents(TableDataManager.NumberOfCards);
            }

            if (TableDataManager.IsTourney)
            {
                TournamentGenericPopup.Instance.HideHandForHand();
            }

            // User data is fetched for non-practice games, and for practice games when HUD stats
            // or the new HUD window are allowed. It is never fetched for anonymous games.
            if (!TableDataManager.IsPracticeGame() || TableDataManager.CanOpenHudStatsForPracticeGame() ||
                TableDataManager.IsNewHudWindowEnabled())
            {
                if (!TableDataManager.IsAnonymousGame())
                    TableDataManager.GetUserDataFromApi(GameState.GetPlayerIdsArray(), true);
            }
        }


        public void DealHoleCards(HoleCardsBean holeCardsBean, bool isFromInit = false, string initHandId = null)
        {
            var cards = Cards.GetFormattedCards(holeCardsBean.holeCards);

            var user = playersComponent.GetPlayerComponent(TableDataManager.UserName);
            if (user != null)
            {
                // If the local user has no seat component, the faces, the face check and the
                // squeeze are skipped, and only opponents are dealt.
                user.dealCardsComponent.DealCards(cards.ToArray(), true, cards.Count);
                ScheduleLocalFaceCheck(user.dealCardsComponent, cards.ToArray(), initHandId);
                // The card squeeze is shown only for live deals, not when isFromInit is true.
                if (!isFromInit && TableDataManager.IsCardSqueezeEnabled())
                {
                    playersComponent.ShowCardSqueezeComp(cards.ToArray(),
                        user.dealCardsComponent);
                }
            }

            // Opponents receive as many cards as the local hand holds.
            DistributeCardsAmongOpponents(cards.Count);
            AppLevelEvents.HoleCardsDealt?.Invoke(isFromInit, holeCardsBean);
        }

        private void ScheduleLocalFaceCheck(DealCardsComponent dealCards, string[] cardValues, string handId = null)
        {
            // Returns early on no cards, since there are no faces to check, and on an inactive
            // component, since Unity cannot start a coroutine there.
            if (cardValues == null || cardValues.Length == 0 || !isActiveAndEnabled) return;

            _faceCheckDeal++;

            // Init deals pass their own hand id; live deals fall back to the current hand.
            if (string.IsNullOrEmpty(handId)) handId = GameState.GameHandId;

            var deal = _faceCheckDeal;
            // The wait depends on the card count, the deal and flip animation timings, and whether
            // the performance-mode ease speed for 1f is positive.
            var delay = HoleCardFaceCheck.GetVerifyDelaySeconds(
                cardValues.Length,
                GameUtils.GetEaseSpeedInPerformanceMode(1f) > 0,
                AnimConstants.NextCardStagger,
                AnimConstants.DealFlightDuration,
                AnimConstants.CardShowDownFlipSpeed);
            // The captured deal number and hand id go with the coroutine, to be compared with the
            // live values once the delay ends.
            StartCoroutine(VerifyLocalFacesAfterDeal(dealCards, cardValues, handId, deal, delay));
        }

        private System.Collections.IEnumerator VerifyLocalFacesAfterDeal(
            DealCardsComponent dealCards,
            string[] cardValues,
            string handId,
            int deal,
            float delay)
        {
            yield return new WaitForSeconds(delay);

            // Stops if ShouldVerify rejects the captured and current hand ids or deal counters, or
            // if the deal component was destroyed during the wait. For example, if a new deal
            // raises _faceCheckDeal from 3 to 4, the coroutine holding 3 is compared against 4.
            if (!HoleCardFaceCheck.ShouldVerify(handId, GameState.GameHandId, deal, _faceCheckDeal) ||
                dealCards == null)
            {
                yield break;
            }

            var repair = dealCards.VerifyLocalCardsShowFaces(cardValues, out var report, out var wrongFaces);
            // Only repairs are logged; a check that finds every face correct stays silent.
            if (repair > 0)
            {
                UnityLogger.Instance.Log(
                    $"HoleCards :: face check repaired {repair}/{cardValues.Length} cards, wrongFaces={wrongFaces}, hand {handId}, previous hand {GameState.PreviousGameHandId}, {report}");
            }
        }

        public void DistributeCardsAmongOpponents(int count)
        {
            // Without the leaderboard reference or the sound component, no cards are dealt and
            // held leaderboard actions are not run.
            if (leaderBoardGamification == null || _soundComponent == null) return;

            // Pending leaderboard stack actions run before the deal sound and the opponents'
            // cards.
            leaderBoardGamification.PendingStackHandler?.ExecuteActionsOnHold();

            _soundComponent.PlayAudioClip(SoundType.CardDealSound);
            foreach (var userSeatBean in GameState.GetPlayerList())
            {
                // Skips the local player by name and every seat not in the hand.
                if (userSeatBean.userName == GameState.CurrentPlayerName) continue;

                if (!userSeatBean.isPlaying) continue;

                var playerComponent = playersComponent.GetPlayerComponent(userSeatBean.seatId - 1);

                if (playerComponent == null) continue;

                // Passes no card values, and false where the local deal passes true, so only the
                // count is supplied.
                playerComponent.dealCardsComponent.DealCards(null, false, count);
            }
        }

        public void RevealCardsFinalShowdown(RevealCardsBean revealCardsBean)
        {
            // A missing reference is logged and the rest of the showdown still runs.
            if (playerButtonsController != null)
                playerButtonsController.HideAdvanceActionPanel();
            else
                UnityLogger.Instance.Log("playerButtonsController is null");

            if (playersComponent != null)
                playersComponent.preflopExtraTimerComponent.ToggleVisibility(false);
            else
                UnityLogger.Instance.Log("playersComponent is null");

            // The advance-action panel and preflop timer are hidden even when nobody reveals. The
            // spotlight, sound and flips happen only if the map has entries.
            if (revealCardsBean.userCardListMap == null || revealCardsBean.userCardListMap.Count == 0) return;

            if (_soundComponent != null)
                _soundComponent.PlayAudioClip(SoundType.CardDealFlipSound, true, -1f, true);
            else
                UnityLogger.Instance.Log("soundcomponent is null");

            // The boards and pot chips are reparented onto the spotlight layer, together with each
            // revealing player below.
            playersComponent.ToggleSpotLightLayer(true);

            if (playersComponent.mainBoardOpenCards != null)
                playersComponent.mainBoardOpenCards.SetParent(playersComponent.SpotLightLayerTransform);
            else
                UnityLogger.Instance.Log("mainBoardOpenCards is null");

            if (playersComponent.secondBoardOpenCards != null)
                playersComponent.secondBoardOpenCards.SetParent(playersComponent.SpotLightLayerTransform);
            else
                UnityLogger.Instance.Log("secondBoardOpenCards is null");

            if (playersComponent.thirdBoardOpenCards != null)
                playersComponent.thirdBoardOpenCards.SetParent(playersComponent.SpotLightLayerTransform);
            else
                UnityLogger.Instance.Log("thirdBoardOpenCards is null");

            if (playersComponent.bankChipsComponent != null)
                playersComponent.bankChipsComponent.SetParent(playersComponent.SpotLightLayerTransform);
            else
                UnityLogger.Instance.Log("bankChipsComponent is null");

            if (revealCardsBean.userCardListMap != null)
            {
                foreach (var userCards in revealCardsBean.userCardListMap)
                {
                    // Map seat ids are 1-based, so 1 is subtracted.
                    var player = playersComponent.GetPlayerBySeatNo(userCards.seatId - 1);
                    if (player == null) continue;

                    // Every revealing player found is moved onto the spotlight layer and has its
                    // status badge hidden, even when its cards are not flipped below.
                    player.ToggleVpipStatus(true);
                    player.HideStatusBadge();
                    player.SetParent(playersComponent.SpotLightLayerTransform);
                    // The local player's own cards are already face up, so on this path they are
                    // not revealed again unless IsElveFen is true.
                    if (string.Equals(TableDataManager.UserName, player.infoUsername) &&
                        !Extension.IsElveFen()) continue;
                    player.dealCardsComponent.RevealHoleCardsForFinalShowdown(userCards.cards);
                }
            }
            else
                UnityLogger.Instance.Log("revealCardsBean.userCardListMap List is null");
        }

        public void UserSelectedRevealCards(ShowCardsBean showCardsBean)
        {
            if (showCardsBean == null || playersComponent == null || playersComponent.playerComponents == null)
                return;

            // seatId is 1-based. A seat of 0, or one past the component list, falls outside the
            // range and the reveal is dropped.
            var playerIndex = showCardsBean.seatId - 1;
            if (playerIndex < 0 || playerIndex >= playersComponent.playerComponents.Count)
                return;

            var player = playersComponent.playerComponents[playerIndex];
            if (player == null)
                return;

            // Reparented only while the spotlight is on, so a voluntary reveal during showdown
            // sits on the same layer as the other revealed players.
            if (playersComponent.IsSpotlightActive)
            {
                player.SetParent(playersComponent.SpotLightLayerTransform);
            }

            player.OnRevealSelectedCards(ref showCardsBean);
        }
    }
}
