/*
 * Turns table events (turns, seat actions, advance actions, hand strength, extra time, RIT and EV
 * chop data) into calls on the serialized PlayersComponent and PlayerButtonsController, reading
 * and updating GameState as it goes. ShowUserTurn starts a seat's turn timer and, when the turn is
 * the local player's, also shows extra time, focus, sound and the action panels. UpdateUserAction
 * ends that turn: it resets the local panels and applies the seat's new balance, bet chips and
 * status caption. The sound component is fetched in Start into a static field, so the sound calls
 * here depend on Start having run first.
 */
using System.Collections.Generic;
using NorneVel.TableEvents.Constants;
using NorneVel.TableEvents.Model;
using UnityEngine;
using Utils;
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.State;
using VGExtension;
using NorneVel.TableEvents.Enums;
using NorneVel.Utils;

namespace _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI
{
    public class UserAction : GenericMonoSingleton<UserAction>
    {
        /// <summary>
        /// Compared against the turn's timer name: this value switches the seat into the extra-time
        /// display, ticker and status.
        /// </summary>
        private const string extraTimerNameValue = "extraTimer";
        /// <summary>
        /// A turn with this timer name also puts the disconnect badge on the seat, before its timer
        /// is shown.
        /// </summary>
        private const string disconnectionTimerNameValue = "disconnectionTimer";

        [SerializeField] private PlayerButtonsController playerButtonsController;
        [SerializeField] private PlayersComponent playersComponent;

        /// <summary>
        /// Static, so one reference is shared by every instance; it stays null until Start assigns
        /// it.
        /// </summary>
        private static SoundComponent _soundComponent;

        private void Start()
        {
            _soundComponent = Scoped.Get<SoundComponent>();
        }

        /// <summary>
        /// Seat-specific work runs only if the seat is found, but the panel updates at the end run
        /// even when it is not. The seat number of the found seat is stored in
        /// GameState.PlayerTurnSeatId, which Winner later uses to hide that timer.
        /// </summary>
        public void ShowUserTurn(UserTurnBean userTurnBean)
        {
            var playerComponent = playersComponent.GetPlayerComponent(userTurnBean.whoseTurn);

            if (playerComponent != null)
            {
                var extraTimerEnabled = userTurnBean.timerName == extraTimerNameValue;

                if (userTurnBean.timerName == disconnectionTimerNameValue)
                {
                    playerComponent.SetDisconnectStatusBadge();
                }

                playerComponent.ShowTimer(userTurnBean.turnTime, extraTimerEnabled);

                // The extra-time label, border effect, window focus, turn sound, preflop timer and
                // card-squeeze auto-hide apply only when the turn belongs to the local player.
                if (GameState.CurrentPlayerName == userTurnBean.whoseTurn)
                {
                    // Before the flop the preflop allowance is shown; on later streets the general
                    // extra turn time is shown.
                    var extraTime = GameState.IsPreFlop()
                        ? userTurnBean.extraTimePreflop
                        : userTurnBean.extraTurnTime;
                    playersComponent.extraTimerComponent.Show(extraTime.ToString());

                    // With no game settings, the border highlight defaults to off, while window
                    // focus below defaults to on.
                    if (TableSettingsComponent.CurrentTableSettings.game?.shouldHighlightWindowAnimation ?? false)
                    {
                        GameBorderEffectHandler.gameBorderEffectHandler.Toggle(true);
                    }

                    // In a tournament, focus happens only if the local player is not sitting out;
                    // in other games it is always allowed.
                    if (TableDataManager.IsTourney == false ||
                        GameState.IsCurrentPlayerSitOut == false)
                    {
                        if (TableSettingsComponent.CurrentTableSettings.game?.shouldFocusWindowOnTurn ?? true)
                        {
                            WindowController.Instance.Focus();
                        }
                    }

                    _soundComponent.PlayAudioClip(SoundType.PlayerTurnActSound, true, -1f);

                    // The preflop extra timer appears only for a positive allowance; otherwise it
                    // is hidden, and it is also hidden whenever another player is acting.
                    if (userTurnBean.extraTimePreflop > 0)
                    {
                        playersComponent.preflopExtraTimerComponent.Show(userTurnBean.extraTimePreflop,
                            userTurnBean.extraTimerEnabled);
                    }
                    else
                    {
                        playersComponent.preflopExtraTimerComponent.ToggleVisibility(false);
                    }

                    playersComponent.StartCardSqueezeAutoHide(userTurnBean.turnTime);
                }
                else
                {
                    playersComponent.preflopExtraTimerComponent.ToggleVisibility(false);
                }

                // In the extra-time phase the local player gets a ticker over turnTime plus a
                // sound, while other seats just show an "ExtraTime" status; the preflop timer is
                // hidden in both cases.
                if (userTurnBean.timerName == extraTimerNameValue)
                {
                    if (playerComponent.infoUsername == GameState.CurrentPlayerName)
                    {
                        playersComponent.extraTimerComponent.StartTicker(userTurnBean.turnTime, true);
                        _soundComponent.PlayAudioClip(SoundType.PlayerTurnExtraTimeSound, true, -1f);
                    }
                    else
                    {
                        playerComponent.SetStatus("ExtraTime");
                    }

                    playersComponent.preflopExtraTimerComponent.ToggleVisibility(false);
                }

                GameState.PlayerTurnSeatId = playerComponent.SeatNumber;
            }

            // A KPoker action hides the advance, play-next and join-now panels. Otherwise the
            // action panel is shown only if turn options are present, and with neither, the panels
            // are left as they are.
            if (userTurnBean.IsKPokerActionPresent())
            {
                playerButtonsController.HideAdvanceActionPanel();
                playerButtonsController.HidePlayNextGamePanel();
                playerButtonsController.ToggleJoinNowPanel(false);
            }
            else if (userTurnBean.userTurnOptions != null)
            {
                playerButtonsController.HideAdvanceActionPanel();
                playerButtonsController.ShowPlayerActionPanel(userTurnBean);
            }
        }

        /// <summary>
        /// The order matters: the Inuse early return, the panel resets, balance and bets, caption
        /// rewriting, and finally the status, sound and timer all depend on the steps before them.
        /// </summary>
        public void UpdateUserAction(SeatActionBean seatActionBean)
        {
            var playerComponent = playersComponent.GetPlayerComponent(seatActionBean.userName);
            var isCurrentPlayerAction = seatActionBean.userName == GameState.CurrentPlayerName;

            // An unknown seat makes the whole update a no-op, including the join-now toggle for
            // the local player.
            if (playerComponent == null)
                return;

            if (seatActionBean.caption == SeatCaption.Inuse)
            {
                playerComponent.HideSittingOutStatus();
            }

            if (isCurrentPlayerAction && seatActionBean.caption == SeatCaption.Inuse)
            {
                GameState.IsCurrentPlayerAutoSitOut = false;
                playerButtonsController.ToggleJoinNowPanel(false);
            }

            // Checks the seat's label from before this action. An Inuse caption continues only if
            // that label is Sitout, AllIn or Raise; for any other label it stops after clearing
            // the sitting-out badge.
            switch (playerComponent.infoStatusLabel)
            {
                case StatusLabel.Sitout:
                case StatusLabel.AllIn:
                case StatusLabel.Raise:
                {
                    break;
                }

                default:
                {
                    if (seatActionBean.caption == SeatCaption.Inuse)
                    {
                        return;
                    }

                    break;
                }
            }

            // The local player's action stops the extra-time ticker and closes the action and
            // advance panels.
            if (isCurrentPlayerAction)
            {
                playersComponent.extraTimerComponent.StopTicker(-1);
                playerButtonsController.HidePlayerActionPanel();
                playerButtonsController.HideAdvanceActionPanel();

                if (seatActionBean.caption == SeatCaption.Sitout)
                {
                    // Going to sit-out with both the shown balance and the reported chips at zero
                    // offers join-now plus a rebuy popup. Otherwise join-now is offered unless
                    // this was an automatic sit-out in a non-tournament game.
                    if (playerComponent.infoBalanceAmount == 0 &&
                        Mathf.Approximately((float)seatActionBean.userChips, 0))
                    {
                        playerButtonsController.ToggleJoinNowPanel(true);
                        playerButtonsController.ShowRebuyPopUp();
                    }
                    else if (GameState.IsCurrentPlayerAutoSitOut == false || TableDataManager.IsTourney)
                    {
                        playerButtonsController.ToggleJoinNowPanel(true);
                    }
                }
            }

            playerComponent.SetBalance((double)seatActionBean.userChips);

            // Ante amounts are never drawn as bet chips, and neither is a zero bet.
            if (seatActionBean.betAmout > 0m && seatActionBean.caption != StatusLabel.Ante.ToString())
            {
                playerComponent.userChipsComponent.BetChips((double)seatActionBean.betAmout);
            }

            // Rewrites the incoming caption in place. A return from Sitout to Inuse becomes
            // WaitingForBlinds in cash games, while in tournaments it keeps Inuse and removes the
            // blackout. Disconnected becomes None, and an ante from a sitting-out tournament seat
            // becomes Sitout.
            if (playerComponent.infoStatusLabel == StatusLabel.Sitout && seatActionBean.caption == SeatCaption.Inuse)
            {
                if (TableDataManager.IsTourney == false)
                {
                    seatActionBean.caption = SeatCaption.WaitingForBlinds;
                }
                else
                {
                    playerComponent.blackOutManager.HideBlackOut();
                }
            }
            else if (seatActionBean.caption == SeatCaption.Disconnected)
            {
                seatActionBean.caption = SeatCaption.None;
            }
            else if ((playerComponent.infoStatusLabel == StatusLabel.Sitout) &&
                     seatActionBean.caption == StatusLabel.Ante.ToString() && TableDataManager.IsTourney)
            {
                seatActionBean.caption = SeatCaption.Sitout;
            }

            // A non-null newCaption that differs from the rewritten caption takes priority as the
            // shown status.
            if (seatActionBean.newCaption != null &&
                !string.Equals(seatActionBean.caption, seatActionBean.newCaption))
            {
                playerComponent.SetStatus(seatActionBean.newCaption);
            }
            else
            {
                playerComponent.SetStatus(seatActionBean.caption);
            }

            // The local player's own actions play no action sound here.
            if (isCurrentPlayerAction == false)
            {
                playerComponent.PlayPlayerActionSound();
            }

            // Every caption except None hides the timer, so a Disconnected caption, rewritten
            // above to None, leaves the timer running.
            if (seatActionBean.caption != SeatCaption.None)
            {
                playerComponent.HideTimer();
            }
        }

        /// <summary>
        /// A missing advanceActionId becomes -1 before the selection is updated.
        /// </summary>
        public void UpdateAdvanceAction(AdvanceActionBean advanceActionBean)
        {
            if (advanceActionBean.userTurnOptions != null)
            {
                playerButtonsController.ShowAdvanceActionPanel(advanceActionBean.userTurnOptions);
                UpdateAdvanceActionSelection(advanceActionBean.advanceActionId ?? -1);
            }
            else
            {
                playerButtonsController.HideAdvanceActionPanel();
            }
        }

        /// <summary>
        /// Hand strength always goes to the local seat's meter. Only Super Holdem tables also store
        /// the best-hand cards on BoardCards and raise the highlight event.
        /// </summary>
        public void ShowHandStrength(HandStrengthBean handStrengthBean)
        {
            var playerComponent = playersComponent.GetCurrentPlayerComponent();

            if (playerComponent == null)
                return;

            playerComponent.handStrengthMeter.UpdateData(handStrengthBean.userBestHand,
                handStrengthBean.userBestHandDoubleBoard);

            if (TableDataManager.IsGameTypeSuperHoldem() == false)
                return;

            Scoped.Get<BoardCards>().SuperHoldemHighlightCards = handStrengthBean?.userBestHand?.bestHandCards;
            AppLevelEvents.OnSuperHoldemCardHighlight?.Invoke(handStrengthBean?.userBestHand?.bestHandCards);
        }

        /// <summary>
        /// Null is mapped to -1 before the cast to AdvanceActionId.
        /// </summary>
        public void UpdateAdvanceActionSelection(int? advanceActionId)
        {
            playerButtonsController.UpdateAdvanceActionSelection((AdvanceActionId)(advanceActionId ?? -1));
        }

        /// <summary>
        /// A negative extraHandTime hides the label; zero or more shows it, using the preflop value
        /// before the flop and extraHandTime after it.
        /// </summary>
        public void ToggleExtraTimer(PlayerInfoBean playerInfoBean)
        {
            if (playerInfoBean.extraHandTime >= 0)
            {
                var extraTime = GameState.IsPreFlop() ? playerInfoBean.extraTimePreflop : playerInfoBean.extraHandTime;
                playersComponent.extraTimerComponent.Show(extraTime.ToString());
            }
            else
            {
                playersComponent.extraTimerComponent.Hide();
            }
        }

        public void ShowInteractiveRITOption(InteractiveRITOptionsBean ritData)
        {
            playerButtonsController.InteractiveUI.ShowUI(ritData);
        }

        public void ShowInteractiveRITMessageOnInit(InteractiveRITMessageBean ritData)
        {
            playerButtonsController.InteractiveUI.ShowRITMessage(ritData);
        }

        public void ShowRITInfo(RitInfoBean ritDetail)
        {
            Scoped.Get<Chips>().ShowRITIcon(ritDetail);
        }

        public void UpdateEvCashOut(EvChopBean evChopBean)
        {
            playerButtonsController.EVCashoutComponent.UpdateEvCashOutUi(evChopBean);
        }

        /// <summary>
        /// Seat ids are 1-based: seat 3 maps to playerComponents[2]. Ids of 0 or below, or above
        /// the seat count, are skipped.
        /// </summary>
        public void ShowEVChopDecisionOnPlayer(EvChopOptedActionBean evChopOptedActionBean)
        {
            foreach (var evChopOptedActionBeanItem in evChopOptedActionBean.optedEvChopActionData)
            {
                if (evChopOptedActionBeanItem.seatId > 0
                    && evChopOptedActionBeanItem.seatId <= playersComponent.playerComponents.Count)
                {
                    var playerComponent = playersComponent.playerComponents[evChopOptedActionBeanItem.seatId - 1];
                    playerButtonsController.EVCashoutComponent.ShowEVChopOnPlayer(
                        playerComponent, evChopOptedActionBeanItem.optedForEVChop);
                }
            }
        }

        /// <summary>
        /// Same 1-based seat mapping and range check as the other overload, but reading a plain
        /// list of players.
        /// </summary>
        public void ShowEVChopDecisionOnPlayer(List<EvChopPlayersListBean> evChopPlayersListBean)
        {
            foreach (var evChopPlayersListBeanItem in evChopPlayersListBean)
            {
                if (evChopPlayersListBeanItem.seatId > 0
                    && evChopPlayersListBeanItem.seatId <= playersComponent.playerComponents.Count)
                {
                    var playerComponent = playersComponent.playerComponents[evChopPlayersListBeanItem.seatId - 1];
                    playerButtonsController.EVCashoutComponent.ShowEVChopOnPlayer(
                        playerComponent, evChopPlayersListBeanItem.optedForEVChop);
                }
            }
        }

        /// <summary>
        /// Clears the EV chop marker from every seat, whatever its state.
        /// </summary>
        public void HideEVChopDecisionOnPlayer()
        {
            foreach (var playerComponent in playersComponent.playerComponents)
            {
                playerButtonsController.EVCashoutComponent.HideEVChopOnPlayer(playerComponent);
            }
        }
    }
}
