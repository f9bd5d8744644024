/*
 * Shows the table's community cards when the server sends them. OpenTableCards clears the status
 * badges for the new street. When a dealer payload is present, it flattens each board's flop, turn
 * and river into formatted card strings through GetBoardCards and lays out one, two or three board
 * widgets, depending on which lists have cards. HandleRabbitCards shows rabbit cards on the main
 * board and the second board. Where a board has none, it shows a rabbit placeholder instead, and a
 * coroutine hides the placeholders after a fixed wait. RemoveCardsHighlighting clears highlights
 * on all three boards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Scripts.Composition;
using NorneVel.TableEvents.Constants;
using NorneVel.TableEvents.Model;
using NorneVel.TableEvents.Utils;
using SyteNia;
using UnityEngine;

namespace _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI
{
    public class BoardCards : GenericMonoSingleton<BoardCards>
    {
        /// <summary>
        /// One cached WaitForSeconds instance is reused by every WaitToDisableRabbitCard run, so no
        /// wait object is allocated per coroutine. It keeps the rabbit placeholder visible for 3.4
        /// seconds.
        /// </summary>
        private readonly WaitForSeconds _durationToShowRabbitCard = new WaitForSeconds(3.4f);
        
        [SerializeField]
        private PlayersComponent playersComponent = null;

        [SerializeField]
        private PlayerButtonsController playerButtonsController = null;

        private SoundComponent _soundComponent = null;

        public List<Card> SuperHoldemHighlightCards { get; set; } = null;

        private void Start()
        {
            _soundComponent = Scoped.Get<SoundComponent>();
        }
        
        #region Public Methods

        /// <summary>
        /// The advance-check button and the card peek are reset before the null check. Badge
        /// clearing also runs first, so a null bean still clears them. isFromTableInit is passed
        /// unchanged to every ShowCards and ShowRITCards call.
        /// </summary>
        public void OpenTableCards(DealerCardsBean dealerCardsBean, bool isFromTableInit = false)
        {
            playerButtonsController.ResetAdvanceActionCheckBtn();
            playersComponent.HideCardPeakComp();
            
            var playerList = GameState.GetPlayerList();
            
            foreach (var user in playerList)
            {
                // seatId is 1-based and the component list is 0-based, so seat 1 maps to index 0.
                // Seats past the end of the list are skipped, not indexed.
                var matchingSeat = user.seatId - 1;
                if (matchingSeat >= playersComponent.playerComponents.Count) continue;
                
                var player = playersComponent.playerComponents[matchingSeat];
                // Players marked Fold or AllIn keep their badge. Every other listed player has the
                // badge hidden as the board opens.
                switch (player.infoStatusLabel)
                {
                    case StatusLabel.Fold:
                    case StatusLabel.AllIn:
                        continue;
                    default:
                        player.HideStatusBadge();
                        break;
                }
            }

            // A null bean returns here, leaving FlopState and all boards unchanged.
            if (dealerCardsBean == null) return;
            
            GameState.FlopState = FlopState.PostFlop;

            // Each list holds flop, then turn, then river cards in payload order. A list is empty
            // when its board, or every street in it, is null.
            var MBCList = GetBoardCards(dealerCardsBean.dealerCards);
            var DBBCList = GetBoardCards(dealerCardsBean.dealerCardsDoubleBoard);
            var RITCList = GetBoardCards(dealerCardsBean.dealerCardsRit);
            var RIT2List = GetBoardCards(dealerCardsBean.dealerCardsRit2);
            // The default of 5 is kept whenever the first RIT payload has cards in both flop and
            // turn. With flop empty and turn [Kd], the first branch sets 2. With flop and turn
            // empty or null and river [2c], the second branch sets 1. The value only reaches the
            // two ShowRITCards calls.
            var roundToOpenCards = 5;
            var isNoCardsOnFirstRITArray = dealerCardsBean.dealerCardsRit?.FLOP == null || dealerCardsBean.dealerCardsRit.TURN == null ||
                (!(dealerCardsBean.dealerCardsRit.FLOP.Count > 0) || !(dealerCardsBean.dealerCardsRit.TURN.Count > 0));

            if (isNoCardsOnFirstRITArray && dealerCardsBean.dealerCardsRit?.TURN is { Count: > 0 })
            {
                roundToOpenCards = 2;
            }
            else if (isNoCardsOnFirstRITArray && dealerCardsBean.dealerCardsRit?.RIVER is { Count: > 0 })
            {
                roundToOpenCards = 1;
            }
            
            // The main board is always drawn, even from an empty list. The first boolean argument
            // is true only here.
            playersComponent.mainBoardOpenCards.ShowCards(MBCList.ToArray(), isFromTableInit, true, false);
            // RIT2 wins over the second-board check, giving layout code 2 with three positioned
            // boards. A double board or a first RIT run gives code 1 with two boards. Otherwise
            // the code is 0 and no board is repositioned.
            var isSecondBoardExists = DBBCList.Count > 0 || RITCList.Count > 0;
            if (RIT2List.Count > 0)
            {
                playersComponent.bankChipsComponent.UpdateBoardPotUI(2);
                playersComponent.mainBoardOpenCards.UpdatePositionOnTheBoard(0, 2);
                playersComponent.secondBoardOpenCards.UpdatePositionOnTheBoard(1, 2);
                playersComponent.thirdBoardOpenCards.UpdatePositionOnTheBoard(2, 2);
            }
            else if (isSecondBoardExists)
            {
                playersComponent.bankChipsComponent.UpdateBoardPotUI(1);
                playersComponent.mainBoardOpenCards.UpdatePositionOnTheBoard(0, 1);
                playersComponent.secondBoardOpenCards.UpdatePositionOnTheBoard(1, 1);
            }
            else
            {
                playersComponent.bankChipsComponent.UpdateBoardPotUI(0);
            }

            // The double board takes precedence on the second-board widget. When both double-board
            // and RIT cards are present, the RIT list is not drawn.
            if (DBBCList.Count > 0)
            {
                playersComponent.secondBoardOpenCards.ShowCards(DBBCList.ToArray(), isFromTableInit, false, false);
            }
            else if (RITCList.Count > 0)
            {
                playersComponent.secondBoardOpenCards.ShowRITCards(roundToOpenCards, RITCList.ToArray(), isFromTableInit);
            }

            // The third board widget only ever shows the second RIT run.
            if (RIT2List.Count > 0)
            {
                playersComponent.thirdBoardOpenCards.ShowRITCards(roundToOpenCards, RIT2List.ToArray(), isFromTableInit);
            }
        }

        /// <summary>
        /// rabbitRunCardsBean is dereferenced directly, so it must be non-null. The main board and
        /// the double board are handled independently. Each one either reveals its rabbit cards and
        /// closes the rabbit panel, or shows its placeholder.
        /// </summary>
        public void HandleRabbitCards(RabbitRunCardsBean rabbitRunCardsBean)
        {
            // The property pattern is also false when rabbitRunCards itself is null, which sends
            // the main board to the placeholder branch.
            if (rabbitRunCardsBean.rabbitRunCards is { RIVER: { Count: > 0 } })
            {
                playersComponent.mainBoardOpenCards.ToggleRabbitCard(false, Data.Instance.enableAnimations);
                playerButtonsController.ToggleRabbitPanel(false);

                var mbcList = GetBoardCards(rabbitRunCardsBean.rabbitRunCards);

                ToastRabitUsed(rabbitRunCardsBean.username);
                
                playersComponent.mainBoardOpenCards.ShowRabbitCards(mbcList.ToArray(), false);
            }
            else
            {
                playersComponent.mainBoardOpenCards.ToggleRabbitCard(true, false);
                // Each call starts its own coroutine. After the wait, that coroutine hides the
                // placeholders on both boards and closes the panel.
                StartCoroutine(WaitToDisableRabbitCard());
            }

            // The second board shows its placeholder only when the hand is a double-board hand.
            // Otherwise it is left untouched.
            if (rabbitRunCardsBean.rabbitRunCardsDoubleBoard?.RIVER is { Count: > 0 })
            {
                playersComponent.secondBoardOpenCards.ToggleRabbitCard(false, Data.Instance.enableAnimations);
                playerButtonsController.ToggleRabbitPanel(false);
                
                var dbbcList = GetBoardCards(rabbitRunCardsBean.rabbitRunCardsDoubleBoard);

                playersComponent.secondBoardOpenCards.ShowRabbitCards(dbbcList.ToArray(), false);
            }
            else
            {
                if (TableDataManager.IsDoubleBoardHand)
                {
                    playersComponent.secondBoardOpenCards.ToggleRabbitCard(true, false);
                }
            }
        }

        private void ToastRabitUsed(string usedBy)
        {
            // A default format and the username are passed to the translation lookup. The
            // resulting text goes to the table's toast component.
            var rabitToastText = LanguageModule.GetTranslatedValue(AppStringKey.RabbitConfig_RabbitUsedMsgInfo, "{0} used Rabbit", usedBy);
             Scoped.Get<InfoToastComponent>().SetToastInfoText(rabitToastText);
        }
        
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Returns a new list for every call, and a null payload yields an empty list. For example,
        /// a flop of three cards, a turn of one and a null river give four formatted strings.
        /// </summary>
        private List<string> GetBoardCards(DealerCards dealerCards)
        {
            var boardCards = new List<string>();

            if (dealerCards == null) return boardCards;
            
            if (dealerCards.FLOP != null)
            {
                foreach (var card in dealerCards.FLOP)
                {
                    boardCards.Add(Cards.GetFormattedCard(card));
                }
            }

            if (dealerCards.TURN != null)
            {
                foreach (var card in dealerCards.TURN)
                {
                    boardCards.Add(Cards.GetFormattedCard(card));
                }
            }

            if (dealerCards.RIVER != null)
            {
                foreach (var card in dealerCards.RIVER)
                {
                    boardCards.Add(Cards.GetFormattedCard(card));
                }
            }

            return boardCards;
        }

        private IEnumerator WaitToDisableRabbitCard()
        {
            yield return _durationToShowRabbitCard;
            playersComponent.mainBoardOpenCards.ToggleRabbitCard(false, isAnimEnabled: false);
            playersComponent.secondBoardOpenCards.ToggleRabbitCard(false, isAnimEnabled: false);
            playerButtonsController.ToggleRabbitPanel(false);
        }
        
        /// <summary>
        /// Clears highlighting on all three board widgets at once, whichever boards are in use.
        /// </summary>
        public void RemoveCardsHighlighting()
        {
            playersComponent.mainBoardOpenCards.DisableHighlighting();
            playersComponent.secondBoardOpenCards.DisableHighlighting();
            playersComponent.thirdBoardOpenCards.DisableHighlighting();
        }
        
        #endregion Private Methods
    }
}
