/*
 * Shows a rebuy popup filled from a ReBuyTimerBean: balance, cost, and starting chips with their
 * big-blind count, plus an optional list of tickets. It then counts down the given time and closes
 * itself. Ticket rows are reused between showings: existing children are deactivated and queued,
 * and a row is instantiated only when the queue is empty. The chosen payment is held in
 * selectedTicketId, which SetSelectedTicketId sets and selecting cash clears to zero. Register
 * sends that id with the rebuy request and closes the popup, while Cancel only closes it.
 */
using NorneVel.TableEvents.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VGExtension;
using static Utils.Conversions;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.TableEventHandlers;

namespace TournamentComponents
{
    public class TournamentRebuyComponent : MonoBehaviour
    {
        [SerializeField] private Transform popup;
        [SerializeField] private RectTransform bgRect;
        [SerializeField] private TextMeshProUGUI timerText;
        [SerializeField] private Image timerFiller;
        [SerializeField] private TextMeshProUGUI balanceText;
        [SerializeField] private TextMeshProUGUI buyInText;
        [SerializeField] private TextMeshProUGUI startingChipsText;
        [SerializeField] private ToggleGroup toggleGroup;
        [SerializeField] private Toggle cashToggle;
        [SerializeField] private TextMeshProUGUI cashAmountText;
        [SerializeField] private Transform ticketPanel;
        [SerializeField] private RectTransform scrollRect;
        [SerializeField] private TextMeshProUGUI ticketsAvailableText;
        [SerializeField] private GameObject ticketDataPrefab;
        [SerializeField] private Transform ticketDataContainer;
        [SerializeField] private Button registerButton;
        [SerializeField] private Button cancelButton;
        /// <summary>
        /// Pool of ticket rows, rebuilt from the container's children on each showing that has
        /// tickets.
        /// </summary>
        private Queue<GameObject> ticketPool = new Queue<GameObject>();
        /// <summary>
        /// Scroll area height is 45 for exactly one ticket and 80 for two or more.
        /// </summary>
        private float singleTicketHeight = 45f;
        private float multiTicketHeight = 80f;
        /// <summary>
        /// Ticket id sent with the rebuy request; it is 0 after cash is selected.
        /// </summary>
        private long selectedTicketId;

        private Coroutine timerCoroutine;

        /// <summary>
        /// Listeners added here are removed in OnDestroy.
        /// </summary>
        private void Awake()
        {
            cancelButton.onClick.AddListener(OnCancelClick);
            registerButton.onClick.AddListener(OnRegisterClick);
            cashToggle.onValueChanged.AddListener(OnCashClick);
        }

        private void OnDestroy()
        {
            cancelButton.onClick.RemoveListener(OnCancelClick);
            registerButton.onClick.RemoveListener(OnRegisterClick);
            cashToggle.onValueChanged.RemoveListener(OnCashClick);
        }

        public void ShowRebuyModal(ReBuyTimerBean reBuyTimerBean)
        {
            timerText.text = reBuyTimerBean.time.ToString();
            timerFiller.fillAmount = 1;
            cashToggle.gameObject.SetActive(true);
            balanceText.text = reBuyTimerBean.balance.Taxonomy(currencyFormat: CURRENCY.INTERNATIONAL);
            buyInText.text = reBuyTimerBean.rebuyAmount.Taxonomy(currencyFormat: CURRENCY.INTERNATIONAL);
            // Example: 2000 chips with a big blind of 50 shows "2000 (40BB)", with the BB count
            // rounded down.
            startingChipsText.text = $"{reBuyTimerBean.rebuyChips} ({Math.Floor(reBuyTimerBean.rebuyChips / TableDataManager.GameBigBlind)}<size={UIConstants.bbDisplaySizeFactor}>BB)";
            cashAmountText.text = reBuyTimerBean.rebuyAmount.Taxonomy(currencyFormat: CURRENCY.INTERNATIONAL);

            List<ReBuyTimerBean.Ticket> ticketsData = reBuyTimerBean.tickets?.ticketsResponseDataList;
            // With no tickets, the ticket panel is hidden and cash is preselected.
            if (ticketsData == null || ticketsData.Count == 0)
            {
                ticketPanel.gameObject.SetActive(false);
                cashToggle.isOn = true;
            }
            else
            {
                // Unchecking cash and selecting the first ticket makes that ticket the default
                // payment.
                cashToggle.isOn = false;
                // Returns every previously shown row to the pool before the list is filled again.
                ClearTicketData();
                ticketsAvailableText.text = $"Tickets ({ticketsData.Count} available)";
                SetSelectedTicketId(ticketsData[0].id);
                AddTicketData(ticketsData[0], true);
                for (int i = 1; i < ticketsData.Count; i++)
                {
                    AddTicketData(ticketsData[i], false);
                }

                float newHeight = reBuyTimerBean.tickets.ticketsResponseDataList.Count == 1 ? singleTicketHeight : multiTicketHeight;
                scrollRect.sizeDelta = new Vector2(scrollRect.sizeDelta.x, newHeight);
                ticketPanel.gameObject.SetActive(true);
                // When the balance cannot cover the rebuy, the cash option is hidden so only
                // tickets remain. In the no-ticket branch, cash always stays visible.
                if (reBuyTimerBean.balance < reBuyTimerBean.rebuyAmount)
                {
                    cashToggle.gameObject.SetActive(false);
                }
            }

            popup.gameObject.SetActive(true);
            // Forces the background layout to resize at once to the changed texts and ticket
            // panel.
            LayoutRebuilder.ForceRebuildLayoutImmediate(bgRect);

            // Restarting the timer keeps an earlier countdown from closing a modal that has just
            // been shown again.
            if (timerCoroutine != null)
            {
                StopCoroutine(timerCoroutine);
            }

            timerCoroutine = StartCoroutine(TimerCoroutine(reBuyTimerBean.time));
        }

        private IEnumerator TimerCoroutine(float timeInSeconds)
        {
            float remainingTime = timeInSeconds;
            // Example: a time of 10 shows 9 with fill 0.9 after one second, and so on down to 0
            // with fill 0, then closes. A time of 0 closes at once.
            while (remainingTime > 0)
            {
                yield return new WaitForSeconds(1f);
                remainingTime--;
                timerText.text = remainingTime.ToString();
                timerFiller.fillAmount = remainingTime / timeInSeconds;
            }
            HideRebuyModal();
        }

        private void ClearTicketData()
        {
            ticketPool.Clear();
            // Rows beyond the new ticket count stay inactive in the queue.
            for (int i = 0; i < ticketDataContainer.childCount; i++)
            {
                GameObject ticketData = ticketDataContainer.GetChild(i).gameObject;
                ticketData.SetActive(false);
                ticketPool.Enqueue(ticketData);
            }
        }

        private void AddTicketData(ReBuyTimerBean.Ticket ticket, bool isTicketSelected)
        {
            GameObject ticketData = null;
            // Reuses pooled rows in queue order before instantiating new ones under the container.
            if (ticketPool.Count > 0)
            {
                ticketData = ticketPool.Dequeue();
            }
            else
            {
                ticketData = Instantiate(ticketDataPrefab, ticketDataContainer);
            }

            // Each row gets the shared toggle group, and only the first row is marked selected.
            ticketData?.GetComponent<TicketData>().InitializeData(ticket, toggleGroup, isTicketSelected);
        }

        private void OnCashClick(bool isSelected)
        {
            // Only selecting cash clears the ticket id; deselecting it leaves the id to the ticket
            // selection.
            if (isSelected)
            {
                selectedTicketId = 0;
            }
        }

        public void SetSelectedTicketId(long id)
        {
            selectedTicketId = id;
        }

        private void OnCancelClick()
        {
            HideRebuyModal();
        }

        private void OnRegisterClick()
        {
            LobbyTrackEventManager.ReBuyClicked(new AutoRebuyGAParam(TableDataManager.TourneyEntryFee, TableDataManager.TourneyTableProperties?.tourneyName, TableDataManager.TourneyTableProperties?.tournamentDesc));
            // Sends the chosen ticket id, or 0 for cash, then closes the popup without waiting for
            // a reply.
            ReBuyHandler.ReBuyRequest(true, false, false, selectedTicketId);
            HideRebuyModal();
        }

        public void HideRebuyModal()
        {
            popup.gameObject.SetActive(false);
        }
    }
}
