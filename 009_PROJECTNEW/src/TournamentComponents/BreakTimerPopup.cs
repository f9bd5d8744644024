using System.Collections;
using SyteNia;
using TMPro;
using UnityEngine;

namespace TournamentComponents.Bubble
{
    /// <summary>
    /// Countdown popup for a tournament break, a final-table break or a deal in progress. The
    /// header names the kind of break; the timer counts down once a second and the popup hides
    /// itself at zero.
    /// </summary>
    public class BreakTimerPopup : MonoBehaviour
    {
        [SerializeField] private GameObject popup;
        [SerializeField] private TextMeshProUGUI headerText;
        [SerializeField] private TextMeshProUGUI timeText;

        private readonly WaitForSeconds _waitOneSecond = new WaitForSeconds(1f);
        private Coroutine _timerCoroutine;

        public void ShowTournametBreakPopup(int timeInSeconds)
        {
            ShowPopup(AppStringKey.TournamentConstant_TournamentBreakMessage, timeInSeconds);
        }

        public void ShowFTBreakPopup(int timeInSeconds)
        {
            ShowPopup(AppStringKey.TournamentConstant_FtBreakHeader, timeInSeconds);
        }

        public void ShowDealBreakPopup(int timeInSeconds)
        {
            ShowPopup(AppStringKey.TournamentConstant_DealHeader, timeInSeconds);
        }

        public void HidePopup()
        {
            StopTimer();
            popup.SetActive(false);
        }

        /// <summary>
        /// A new call while the popup is showing restarts the countdown from the new time; zero or
        /// less only hides it.
        /// </summary>
        private void ShowPopup(AppStringKey headerKey, int timeInSeconds)
        {
            StopTimer();
            if (timeInSeconds <= 0)
            {
                HidePopup();
                return;
            }

            gameObject.SetActive(true);
            popup.SetActive(true);
            headerText.Translate(headerKey);
            _timerCoroutine = StartCoroutine(TimerCoroutine(timeInSeconds));
        }

        private IEnumerator TimerCoroutine(int timeInSeconds)
        {
            for (int remaining = timeInSeconds; remaining > 0; remaining--)
            {
                timeText.text = GameUtils.ConvertSecondsToMinutes(remaining, 0);
                yield return _waitOneSecond;
            }

            _timerCoroutine = null;
            HidePopup();
        }

        private void StopTimer()
        {
            if (_timerCoroutine == null) return;
            StopCoroutine(_timerCoroutine);
            _timerCoroutine = null;
        }
    }
}
