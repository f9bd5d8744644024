/*
 * Runs the end-of-hand display. ShowWinners starts a coroutine that clears turn UI and shows each
 * player's hand strengths, gathers the pot, waits 0.41 seconds and then pays out. After paying out
 * it marks the winners and ends with a mega splash popup or the local player's winner modal.
 * ShowUserBestHandCards adds the local player's best hands to selfWinnerDataList, and
 * ShowWinnerModal reduces that list to its best-ranked entry and then clears it, so only entries
 * added before that point reach the modal. ShowWinPercentage marks the leading hands per seat and
 * plays the equity sound once, until ShowWinners or ResetWinners re-arms it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NorneVel.TableEvents.Constants;
using NorneVel.TableEvents.Model;
using UnityEngine;
using UnityEngine.Serialization;
using Utils;
using VGExtension;
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.State;
using NorneVel.Utils;

namespace _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI
{
    public class Winner : GenericMonoSingleton<Winner>
    {
        [SerializeField] private BankChipsComponent bankChipsComponent;
        [SerializeField] private PlayersComponent playersComponent;
        [SerializeField] private PlayerButtonsController playerButtonsController;

        /// <summary>
        /// Resolved from TableScope on every access rather than cached.
        /// </summary>
        private WinnerModalComponent WinnerModal =>
            _PROJECT_NEW.Scripts.Composition.TableScope.Require<WinnerModalComponent>();

        /// <summary>
        /// Reused for the pause between the pot gathering animation and the chip payout.
        /// </summary>
        private WaitForSeconds _waitForSeconds = new WaitForSeconds(0.41f);
        /// <summary>
        /// The local player's best hands across boards or runs. It is emptied by ResetWinners and
        /// after the winner modal is shown.
        /// </summary>
        private readonly List<SelfWinnerData> selfWinnerDataList = new List<SelfWinnerData>();
        private SoundComponent _soundComponent;
        private Coroutine showWinnerCoroutine;
        /// <summary>
        /// Ensures the equity sound plays only once per hand across repeated win-percentage
        /// updates.
        /// </summary>
        private bool isEquitySoundPlayed;

        private void Start()
        {
            _soundComponent = Scoped.Get<SoundComponent>();
        }

        /// <summary>
        /// The coroutine handle is kept so ResetWinners can stop a payout that is still running.
        /// </summary>
        public void ShowWinners(WinnerInfoBean winnerInfoBean)
        {
            if (winnerInfoBean.IsNull()) return;

            playersComponent.HideCardPeakComp();
            isEquitySoundPlayed = false;
            LobbyTrackEventManager.GameResult();
            showWinnerCoroutine = StartCoroutine(ShowWinnersCoroutine(winnerInfoBean));
        }

        public void ResetWinners()
        {
            if (showWinnerCoroutine != null)
            {
                StopCoroutine(showWinnerCoroutine);
            }

            selfWinnerDataList.Clear();
            isEquitySoundPlayed = false;
        }

        private IEnumerator ShowWinnersCoroutine(WinnerInfoBean winnerInfoBean)
        {
            if (winnerInfoBean.winnersData == null)
                yield break;

            var isSelfPlayerWinner = false;

            // Whether the local player won anything is passed to WinChips.
            foreach (var winnerPlayer in winnerInfoBean.winnersData)
            {
                if (winnerPlayer != null && GameState.IsCurrentPlayer(winnerPlayer.userName))
                {
                    isSelfPlayerWinner = true;
                    break;
                }
            }

            playerButtonsController.HidePlayerActionPanel();

            // PlayerTurnSeatId is used directly as a list index, so a timer is hidden only when
            // the value is inside the range of playerComponents.
            if (GameState.PlayerTurnSeatId > -1 && GameState.PlayerTurnSeatId < playersComponent.playerComponents.Count)
            {
                playersComponent.playerComponents[GameState.PlayerTurnSeatId].HideTimer();
            }

            playerButtonsController.HideAdvanceActionPanel();

            foreach (var player in winnerInfoBean.playersData)
            {
                var playerComponent = playersComponent.GetPlayerComponent(player.playerName);

                if (playerComponent == null)
                    continue;

                // Collects up to four strengths in this order: main board, double board, first run
                // and second run; empty strings are skipped.
                var handStrengthList = new List<string>();

                if (player.handStrength.IsStringNotNullOrEmpty())
                    handStrengthList.Add(player.handStrength);
                if (player.handStrengthDoubleBoard.IsStringNotNullOrEmpty())
                    handStrengthList.Add(player.handStrengthDoubleBoard);
                if (player.handStrengthRit.IsStringNotNullOrEmpty())
                    handStrengthList.Add(player.handStrengthRit);
                if (player.handStrengthRit2.IsStringNotNullOrEmpty())
                    handStrengthList.Add(player.handStrengthRit2);

                playerComponent.handStrengthMeter.ShowWinnerHandStrength(handStrengthList.ToArray(),
                    playerComponent.SeatNumberAfterRearrangement, playersComponent.playersCount);
                playerComponent.handStrengthMeter.HideAndReset();

                playerComponent.userChipsComponent.Hide();
                playerComponent.HideWinPercentage();
            }

            // The pot is gathered first, then after the wait the chips are paid out to the
            // winners.
            bankChipsComponent.chipAcumulateAnim();

            yield return _waitForSeconds;

            bankChipsComponent.WinChips(winnerInfoBean.winnersData, isSelfPlayerWinner);

            List<string> splashPotWinners = new List<string>();

            // Builds a list of unique splash pot winners, with the local user's name always placed
            // first.
            foreach (var winnerData in winnerInfoBean.winnersData)
            {
                if (winnerData.isSplashPotWinner && !splashPotWinners.Contains(winnerData.userName))
                {
                    if (winnerData.userName == TableDataManager.UserName)
                    {
                        splashPotWinners.Insert(0, winnerData.userName);
                        continue;
                    }

                    splashPotWinners.Add(winnerData.userName);
                }

                var playerComponent = playersComponent.GetPlayerComponent(winnerData.userName);

                if (playerComponent != null)
                {
                    playerComponent.ShowWinner((float)winnerData.cumulativeProfitLoss, winnerData.isSplashPotWinner, false);
                }
            }

            // Mega splash hands show the popup with the pot totals, clear the flag and end here,
            // so the regular winner modal is not shown.
            if (TableDataManager.IsMegaSplash)
            {
                if (splashPotWinners != null)
                {
                    double totalPotAmount = bankChipsComponent.TotalPotAmount;
                    double totalSplashPotAmount = bankChipsComponent.TotalSplashPotAmount;

                    WinnerModal.ShowMegaSplashWinnerPopup(
                        totalPotAmount,
                        totalSplashPotAmount,
                        splashPotWinners);

                    TableDataManager.IsMegaSplash = false;
                }

                yield break;
            }

            // The regular modal needs the local player to be seated and listed among the winners.
            if (GameState.CurrentPlayerSeated)
            {
                if (winnerInfoBean.winnersData.Any(item => GameState.IsCurrentPlayer(item.userName)))
                {
                    ShowWinnerModal(winnerInfoBean);
                }
            }
        }

        /// <summary>
        /// Always records the local player's best hands. Cards are highlighted only for
        /// double-board or Super Holdem hands, using the first winner of the first data entry, and
        /// earlier highlights are removed first.
        /// </summary>
        public void ShowUserBestHandCards(WinnerHandStrengthInfoBean winnerHandStrengthInfo)
        {
            UpdateSelfWinnerDataList(winnerHandStrengthInfo);

            if (TableDataManager.IsDoubleBoardHand == false && TableDataManager.IsGameTypeSuperHoldem() == false)
                return;

            var userBestHand = winnerHandStrengthInfo
                ?.winnerDataList
                ?.FirstOrDefault()
                ?.winnerDetails
                ?.winnerList
                ?.FirstOrDefault()
                ?.userBestHand;

            if (userBestHand == null)
                return;

            playersComponent.RemoveCardsHighlighting();
            Scoped.Get<BoardCards>().RemoveCardsHighlighting();

            if (userBestHand.bestHandCards != null)
            {
                foreach (var bestCard in userBestHand.bestHandCards)
                {
                    var card = NorneVel.TableEvents.Utils.Cards.GetFormattedCard(bestCard);
                    AppLevelEvents.OnCardHighlight?.Invoke(card);
                }
            }

            // The board rank label is shown for double-board hands but not for Super Holdem.
            if (TableDataManager.IsGameTypeSuperHoldem() == false)
                playersComponent.ShowBoardCardRank(userBestHand.handRank);
        }

        /// <summary>
        /// The first pass finds the highest winChance and whether a tie exists. For 30 then 60, the
        /// max becomes 60 and the tie flag resets. For 40, 40, 20, the second 40 sets the tie flag,
        /// and any hand with tiePer above 50 that is not a new max also sets it. The max starts at
        /// 0, so all-zero chances count as a tie.
        /// </summary>
        public void ShowWinPercentage(WinningPercentageBean winningPercentageBean, bool isDoubleBoard)
        {
            if (isEquitySoundPlayed == false)
            {
                isEquitySoundPlayed = true;
                _soundComponent.PlayAudioClip(SoundType.Equity, true, -1f);
            }

            decimal winChanceMax = default;
            var isTiePresent = false;

            foreach (var item in winningPercentageBean.hands)
            {
                if (winChanceMax < item.winChance)
                {
                    winChanceMax = item.winChance;
                    isTiePresent = false;
                }
                else if (winChanceMax == item.winChance || item.tiePer > 50)
                {
                    isTiePresent = true;
                }
            }

            foreach (var item in winningPercentageBean.hands)
            {
                // The check uses >=, so every tied leader is marked as ahead.
                item.isAhead = item.winChance >= winChanceMax;

                // A single clear leader has its tie and win counts set to -1.
                if (item.winChance == winChanceMax && !isTiePresent)
                {
                    item.tieCount = -1;
                    item.winCount = -1;
                }

                // Seat ids are 1-based and are range-checked before the list is indexed.
                int playerComponentIndex = item.seatId - 1;

                if (playerComponentIndex >= 0 && playerComponentIndex < playersComponent.playerComponents.Count)
                {
                    var playerComponent = playersComponent.playerComponents[playerComponentIndex];

                    if (isDoubleBoard)
                        playerComponent.ShowSecondBoardWinPercentage(item, item.isAhead);
                    else
                        playerComponent.ShowMainBoardWinPercentage(item, item.isAhead);
                }
            }
        }

        /// <summary>
        /// With no game table config, the method returns without showing the modal and without
        /// clearing the list. Otherwise it passes the best-ranked self entry, which may be null,
        /// and clears the list.
        /// </summary>
        private void ShowWinnerModal(WinnerInfoBean winnerInfoBean)
        {
            var gameTableConfig = TableDataManager.AppStaticConfig?.GameTableConfig;
            if (gameTableConfig == null)
                return;

            var selfWinnerData = GetBestHandRankOfSelfUser(gameTableConfig, TableDataManager.IsShortDeck());

            WinnerModal.ShowWinnerModal(winnerInfoBean, selfWinnerData);
            selfWinnerDataList.Clear();
        }

        private void UpdateSelfWinnerDataList(WinnerHandStrengthInfoBean winnerHandStrengthInfo)
        {
            var winnerList = GetWinnerList(winnerHandStrengthInfo);

            if (winnerList != null && winnerList.Count > 0)
            {
                foreach (var item in winnerList.Where(item =>
                             item != null && item.userBestHand != null && GameState.IsCurrentPlayer(item.playerName)))
                {
                    var bestHand = item.userBestHand;
                    SetHandData(bestHand.handRank, bestHand.bestHandCards);
                }
            }
        }

        /// <summary>
        /// RIT and interactive RIT hands read only the first data entry's winner list. Other hand
        /// types flatten the lists of every entry that has one, and null input gives an empty list.
        /// </summary>
        private List<WinnerHandStrengthInfoBean.Winner> GetWinnerList(
            WinnerHandStrengthInfoBean winnerHandStrengthInfo)
        {
            if (IsHandTypeRIT(winnerHandStrengthInfo))
            {
                return (winnerHandStrengthInfo?.winnerDataList
                            ?.FirstOrDefault()?.winnerDetails?.winnerList
                       ?? new List<WinnerHandStrengthInfoBean.Winner>());
            }
                
            return (winnerHandStrengthInfo?.winnerDataList
                        ?.Where(winnerData => winnerData?.winnerDetails?.winnerList != null)
                        .SelectMany(winnerData => winnerData.winnerDetails.winnerList)
                        .ToList()
                    ?? new List<WinnerHandStrengthInfoBean.Winner>());
        }

        private bool IsHandTypeRIT(WinnerHandStrengthInfoBean winnerHandStrengthInfo) =>
            winnerHandStrengthInfo != null && winnerHandStrengthInfo.handType.IsStringNotNullOrEmpty() &&
            (winnerHandStrengthInfo.handType.Equals("RIT") || winnerHandStrengthInfo.handType.Equals("INTERACTIVERIT"));

        private void SetHandData(string handStrength, List<NorneVel.TableEvents.Utils.Card> bestHandCards)
        {
            // Entries with no strength text or no cards are dropped.
            if (string.IsNullOrEmpty(handStrength) || bestHandCards == null || bestHandCards.Count == 0)
                return;

            GetFormattedHandStrength(handStrength, out var formattedHandStrength, out var displayableHandStrength);

            selfWinnerDataList.Add(
                new SelfWinnerData
                {
                    handRank = handStrength,
                    formattedHandStrength = formattedHandStrength,
                    displayableHandStrength = displayableHandStrength
                });
        }

        /// <summary>
        /// Keeps the first and third parts of the formatted result and discards the middle one.
        /// </summary>
        private void GetFormattedHandStrength(string handStrength, out string formattedHandStrength,
            out AppStringKey displayableHandStrength)
        {
            (displayableHandStrength, _, formattedHandStrength) = StringUtility.GetFormattedPokerHandStrength(handStrength);
        }

        /// <summary>
        /// A lower Rank means a better hand: with ranks 5 and 2, the entry with rank 2 is chosen.
        /// Ties keep the earlier entry, entries the config cannot resolve are ignored, and the
        /// result is null when nothing matches.
        /// </summary>
        private SelfWinnerData GetBestHandRankOfSelfUser(AppStaticConfig.GameTableConfig gameTableConfig, bool isShortDeck)
        {
            var bestHandRank = int.MaxValue;
            var selectedIndex = -1;

            for (int i = 0; i < selfWinnerDataList.Count; i++)
            {
                var winnerData = selfWinnerDataList[i];

                if (gameTableConfig.TryGetHandDetails(winnerData.formattedHandStrength, isShortDeck,
                        out var handDetails))
                {
                    if (handDetails.Rank < bestHandRank)
                    {
                        bestHandRank = handDetails.Rank;
                        selectedIndex = i;
                    }
                }
            }

            if (selectedIndex > -1)
            {
                return selfWinnerDataList[selectedIndex];
            }

            return default;
        }

        /// <summary>
        /// Holds a hand's raw rank string, its formatted key used for the config lookup, and its
        /// display key.
        /// </summary>
        public class SelfWinnerData
        {
            public string handRank;
            public string formattedHandStrength;
            public AppStringKey displayableHandStrength;
        }
    }
}
