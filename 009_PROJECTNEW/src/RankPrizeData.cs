/*
 * Fills one row of a tournament prize list. Alternate rows get a background, ticket prizes show an
 * icon instead of an amount, and cash amounts use the PSL formatter when the table is a PSL
 * tournament.
 */
using NorneVel.TableEvents.Model;
using NorneVel.TourneyLobbyEvents.Model;
using TournamentComponents;
using TMPro;
using UnityEngine;
using Utils;

public class RankPrizeData : MonoBehaviour
    {
        [SerializeField] private Transform bg;
        [SerializeField] private TextMeshProUGUI rankText;
        [SerializeField] private TextMeshProUGUI prizeText;
        [SerializeField] private Transform ticketIcon;

        private int ticketPrizeId = TournamentConstants.TicketPrizeId;
        public void InitializeData(string rank, TourneyPrizeListBean.Prize prize, int rankCount)
        {
            // The background is on for even rankCount values such as 0, 2 and 4, which gives
            // striped rows.
            bg.gameObject.SetActive(rankCount % 2 == 0);
            rankText.text = rank;
            // Prizes whose coin type equals the ticket prize id hide the amount text entirely.
            if (prize.coinTypeId == ticketPrizeId)
            {
                prizeText.gameObject.SetActive(false);
                ticketIcon.gameObject.SetActive(true);
            }
            else
            {
                prizeText.text = TableDataManager.IsPslTournament
                    ? StringUtility.GetFormattedPrizeAmountPSL((double?)prize.amount, true)
                    : StringUtility.GetFormattedPrizeAmount((double?)prize.amount);
                prizeText.gameObject.SetActive(true);
                ticketIcon.gameObject.SetActive(false);
            }

            gameObject.SetActive(true);
        }
    }
