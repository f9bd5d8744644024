/*
 * Drives the tournament deal pop-up. The deal button requests details, and each DealDetailsBean
 * passed to UpdateDealPopUpData refreshes the rows, buttons, bottom message and countdown. While
 * no deal is running, the user toggles agreement and may close the pop-up. While one runs, a
 * reject button replaces the toggle and a timer counts down to start time plus acceptance window,
 * then hides the pop-up. Agreement changes are sent through DealMakingHandler.MakeDeal.
 */
using DG.Tweening;
using NorneVel.TableEvents.Model;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using VGExtension;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;

namespace TournamentComponents
{
    public class TournamentDealComponent : MonoBehaviour
    {
        [SerializeField] private Transform popup;
        [SerializeField] private Toggle agreeButton;
        [SerializeField] private Button rejectButton;
        [SerializeField] private TextMeshProUGUI bottomMessageText;
        [SerializeField] private Button dealButton;
        [SerializeField] private Button closeButton;
        [SerializeField] private Transform timer;
        [SerializeField] private TextMeshProUGUI timerText;
        [SerializeField] private Image timerFiller;
        [SerializeField] private RectTransform bgRect;
        /// <summary>
        /// Rows are filled by index, so there must be at least as many as dealData entries or
        /// UpdateDealPopUpData indexes past the end.
        /// </summary>
        [SerializeField] private List<DealPlayerData> dealPlayersData = new();

        private bool IsDealAccepted = false;
        private readonly WaitForSeconds _waitOneSecond = new(1);

        /// <summary>
        /// Set when the user presses the deal button and cleared whenever the pop-up hides, so
        /// other updates open the pop-up only while a deal is running.
        /// </summary>
        private bool _openDealPopUp;

        /// <summary>
        /// Kept so a new countdown stops the previous one instead of two coroutines writing the
        /// timer.
        /// </summary>
        private Coroutine timerCoroutine = null;

        private void Awake()
        {
            agreeButton.onValueChanged.AddListener(OnAgreeButtonClicked);
            dealButton.onClick.AddListener(OnDealButtonClicked);
            closeButton.onClick.AddListener(OnCloseButtonClicked);
            rejectButton.onClick.AddListener(RejectDeal);
        }

        private void OnDestroy()
        {
            agreeButton.onValueChanged.RemoveListener(OnAgreeButtonClicked);
            dealButton.onClick.RemoveListener(OnDealButtonClicked);
            closeButton.onClick.RemoveListener(OnCloseButtonClicked);
            rejectButton.onClick.RemoveListener(RejectDeal);
        }

        public void TogglePopUp(bool show)
        {
            popup.gameObject.SetActive(show);
            if (!show)
            {
                _openDealPopUp = false;
            }
        }

        /// <summary>
        /// Both inputs are Unix seconds, for example started 1000, acceptance 30, now 1010 gives
        /// 20; the result goes negative once the deadline has passed.
        /// </summary>
        public int GetDealMakingTime(long startedTime, int acceptanceTime)
        {
            var deadlineTimestamp = startedTime + acceptanceTime; 
            var currentTimestamp = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return (int)(deadlineTimestamp - currentTimestamp);
        }

        public void UpdateDealPopUpData(DealDetailsBean dealDetailsBean)
        {
            ResetDealPlayersData();
            for (var i = 0; i < dealDetailsBean.dealData.Count; ++i)
            {
                dealPlayersData[i].SetData(dealDetailsBean.dealData[i]);

                // This only switches the toggle on, never off, and skips notification so the
                // server's own state is not sent back through MakeDeal.
                if (dealDetailsBean.dealData[i].player == TableDataManager.UserName && dealDetailsBean.dealData[i].deal)
                {
                    if (!agreeButton.isOn)
                        agreeButton.SetIsOnWithoutNotify(dealDetailsBean.dealData[i].deal);
                }
            }
            // Shown if the user asked for it or a deal is running; otherwise TogglePopUp(false)
            // also clears the request flag.
            TogglePopUp(_openDealPopUp || dealDetailsBean.isDealRunning);
            var dealRunning = dealDetailsBean.isDealRunning;
            closeButton.gameObject.SetActive(!dealRunning);
            timer.gameObject.SetActive(dealRunning);
            agreeButton.gameObject.SetActive(!dealRunning);
            rejectButton.gameObject.SetActive(dealRunning);
            SyteNia.LanguageModule.Translate(bottomMessageText, dealRunning ? AppStringKey.TournamentConstant_DealRejectMessage : AppStringKey.DealMaking_BottomText);

            if (dealRunning)
            {
                // A remaining time of zero or less makes the coroutine skip its loop and hide the
                // pop-up at once.
                var remainingSeconds = GetDealMakingTime(dealDetailsBean.dealStartTime, dealDetailsBean.dealAcceptanceTime);
                timerText.SetText("{0}", remainingSeconds);
                timerFiller.fillAmount = 1.0f;
                if (timerCoroutine != null)
                    StopCoroutine(timerCoroutine);
                timerCoroutine = StartCoroutine(TimerCoroutine(remainingSeconds));
            }
            bgRect.Rebuild();
        }

        /// <summary>
        /// Each tick waits a full second before decrementing; from 20 it shows 19 with fill 0.95
        /// after one second, reaching 0 after 20.
        /// </summary>
        private IEnumerator TimerCoroutine(float timeInSeconds)
        {
            var remainingTime = timeInSeconds;
            while (remainingTime > 0)
            {
                yield return _waitOneSecond;
                --remainingTime;
                timerText.SetText("{0}", remainingTime);
                timerFiller.fillAmount = remainingTime / timeInSeconds;
            }

            // Reaching zero hides the pop-up, which also clears _openDealPopUp.
            TogglePopUp(false);
        }

        private void OnAgreeButtonClicked(bool isSelected)
        {
            DealMakingHandler.MakeDeal(isSelected);
        }

        private void RejectDeal()
        {
            // Clearing without notification keeps OnAgreeButtonClicked from firing, so only this
            // one MakeDeal(false) is sent.
            agreeButton.SetIsOnWithoutNotify(false);
            DealMakingHandler.MakeDeal(false);
        }

        private void ResetDealPlayersData()
        {
            foreach (var dealPlayerData in dealPlayersData)
            {
                dealPlayerData.ResetData();
            }
        }

        /// <summary>
        /// Hiding the deal button also closes the pop-up.
        /// </summary>
        public void ToggleDealButton(bool isActive)
        {
            dealButton.gameObject.SetActive(isActive);
            if (!isActive)
            {
                OnCloseButtonClicked();
            }
        }

        private void OnDealButtonClicked()
        {
            // The flag is set before requesting details, so the next UpdateDealPopUpData shows the
            // pop-up even with no deal running.
            _openDealPopUp = true;
            LobbyTrackEventManager.DealButtonClicked(new DealButtonGAParam(TableDataManager.TourneyEntryFee, TableDataManager.GameName, TableDataManager.ListType));
            DealMakingHandler.GetDetails();
        }

        private void OnCloseButtonClicked()
        {
            TogglePopUp(false);
        }
    }
}
