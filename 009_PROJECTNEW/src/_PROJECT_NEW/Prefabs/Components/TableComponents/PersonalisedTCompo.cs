/*
 * Shows a short tooltip nudge for the personalised target held in
 * TableDataManager.PersonalizedTargetDetails. On enable, and whenever HandlePersonalisedTargetData
 * copies new totals in, PersonalisedTargetToolTipData finds the active milestone and computes
 * progress with CalculatePtProgress. It then picks one message from progress thresholds and the
 * time remaining. Instance flags stop each message from repeating. ShowMissionToolTip scales the
 * tooltip in and schedules HideToolTip; a click hides it and redirects to the target.
 */
using UnityEngine;
using TMPro;
using System.Linq;
using System.Collections.Generic;
using System;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Params.Models;
using _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels;
using Utils;
using CURRENCY = Utils.Conversions.CURRENCY;
using _PROJECT_NEW.Scripts.UnityUtils;
using VGExtension;
using DG.Tweening;

namespace _PROJECT_NEW.Prefabs.Components.TableComponents
{
    /// <summary>
    /// Numbers produced by CalculatePtProgress. Percentages are on a 0–100 scale.
    /// </summary>
    public class PtProgressResult
    {
        /// <summary>
        /// When this is zero, every value is measured in hands instead of coins.
        /// </summary>
        public double ActiveMilestoneCoins { get; set; }
        /// <summary>
        /// The average of coin and hand progress when the milestone sets both; otherwise the same
        /// as ProgressPercentage.
        /// </summary>
        public double CombinedProgress { get; set; }
        public double EligibleValue { get; set; }
        /// <summary>
        /// The amount still needed. It is clamped so it is never negative.
        /// </summary>
        public double ValuesToEarn { get; set; }
        public double ProgressPercentage { get; set; }
        /// <summary>
        /// The first Active milestone not yet passed in coins or hands. Null when every milestone
        /// has been reached.
        /// </summary>
        public Milestone NextTarget { get; set; }
    }
    public class PersonalisedData
    {
        public string MainText;
        public string SecondaryText;
        public int MessageID;
        
        public PersonalisedData(string mainText, string secondText, int messageID)
        {
            MainText = mainText;
            SecondaryText = secondText;
            MessageID = messageID;
        }
    }
    
    public class PersonalisedTCompo : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI mainText;
        [SerializeField] private TextMeshProUGUI secondaryText;
        private bool _targetAchieved = false;
        /// <summary>
        /// 0 means no "away" message has been shown yet, 1 means the 50% message was shown, and 2
        /// means the 75% message was shown.
        /// </summary>
        private int _coinsAway = 0;
        private bool _expiringSoon = false;
        private RectTransform _rectTransform;
        private Tween _currentTween;
        /// <summary>
        /// Stays true until either the live tag or the expiring message has been shown, so "MISSION
        /// LIVE" appears at most once per instance.
        /// </summary>
        private bool isShowMissionLiveTag = true;
        [SerializeField] private float duration = 0.25f;
        private float nudgeShowingDuration = 3f;

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }


        private int pointerHoverCount;
        private Coroutine _disableCoroutine;

        private void OnEnable()
        {
            PersonalisedTargetToolTipData();
        }

        /// <summary>
        /// Sets the scale to zero at once. The hide tween runs only while the object is active. The
        /// redirect and the click event need target details.
        /// </summary>
        public void OnPersonalisedTargetClick()
        {
            pointerHoverCount = 0;
            transform.localScale = Vector3.zero;
            if (gameObject.activeInHierarchy)
                HideToolTip();
            
            if (TableDataManager.PersonalizedTargetDetails == null) return;

            LobbyRedirectionManager.RedirectOnPersonalisedTarget(new PersonalisedTargetParams(
                TableDataManager.PersonalizedTargetDetails.TargetId.ToString()));
            LobbyTrackEventManager.PTNudgeClicked();
        }
        
        /// <summary>
        /// Waits disableTime seconds, tweens the scale to one over 0.4 s, and sets it to zero when
        /// the tween completes.
        /// </summary>
        private System.Collections.IEnumerator DisableMe(float disableTime)
        {
            yield return new WaitForSeconds(disableTime);
            transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.Linear).onComplete += () => { transform.localScale = Vector3.zero; };
        }
        
        /// <summary>
        /// Works on net values (earned minus consumed) and returns the first milestone whose coin
        /// target is at least net coins or whose hand target is at least net hands. For example,
        /// with net 500 coins and 20 hands, and milestones {300, 10} and {1000, 50}, the second is
        /// returned. Because the test is &gt;=, a milestone met exactly stays active, so progress
        /// can reach 100.
        /// </summary>
        public Milestone FindActiveMilestone(PersonalizedTargetDetailsResponse item)
        {
            if (item?.Active == null) return null;
            var netCoins = item.TotalCoinsEarned - item.TotalCoinsConsumed;
            var netHands = item.TotalHandsPlayed - item.TotalHandsConsumed;
            return item.Active.Find(milestone => milestone.Coins >= netCoins || milestone.Hands >= netHands);
        }

        private void PersonalisedTargetToolTipData()
        {
            if (TableDataManager.PersonalizedTargetDetails == null || TableDataManager.IsPracticeGame()) return;
            if (TableDataManager.ShouldHidePersonalizedTargetOnTable()) return;
            
            // Any status other than "active" hides the target icon instead.
            if (TableDataManager.PersonalizedTargetDetails.Status == "active")
            {
                // Stored on the shared details because CalculatePtProgress reads the milestone
                // from there, so this must run first.
                TableDataManager.PersonalizedTargetDetails.ActiveMilestone = FindActiveMilestone(TableDataManager.PersonalizedTargetDetails);
                
                if (TableDataManager.PersonalizedTargetDetails.ActiveMilestone == null) 
                { UnityLogger.Instance.LogWithFunctionName("ActiveMilestone is Null", nameof(PersonalisedTargetToolTipData)); 
                    return; 
                }

                var progress = CalculatePtProgress();
                var remainingPercentage = GetPTRemainingTimePercentage();

                // Branches are checked in priority order (claim, 75%, 50%, expiring, live), and at
                // most one runs per call.
                if (progress.CombinedProgress >= 100 && !_targetAchieved)
                {
                    mainText.GetComponent<HorizontalGradientPerLine>().ApplyGradient();
                    mainText.text = "CLAIM REWARDS";
                    // The unit shown is Coins when the milestone has a coin target, otherwise
                    // Hands.
                    secondaryText.text = progress.EligibleValue.TaxonomyNoPrefix(CURRENCY.INTERNATIONAL, true) + " " + (progress.ActiveMilestoneCoins > 0 ? "Coins" : "Hands");
                    _targetAchieved = true;
                    _coinsAway = 0;
                    ShowMissionToolTip();
                }
                else if (progress.ProgressPercentage >= 75 && _coinsAway != 2 && progress.ValuesToEarn > 0)
                {
                    // Setting _coinsAway to 2 also blocks the 50% branch. For example, a 1000-coin
                    // target with 800 eligible gives 80% and shows "200" above "Coins Away".
                    mainText.text = $"{progress.ValuesToEarn.TaxonomyNoPrefix(CURRENCY.INTERNATIONAL, true)}";
                    mainText.GetComponent<HorizontalGradientPerLine>().RemoveGradient();
                    secondaryText.text = (progress.ActiveMilestoneCoins > 0 ? "Coins" : "Hands") + " Away";
                    _coinsAway = 2;
                    ShowMissionToolTip();
                }
                else if (progress.ProgressPercentage >= 50 && _coinsAway == 0 && progress.ValuesToEarn > 0)
                {
                    // Runs only while _coinsAway is 0, so it never appears after the 75% message.
                    mainText.text = $"{progress.ValuesToEarn.TaxonomyNoPrefix(CURRENCY.INTERNATIONAL, true)}";
                    mainText.GetComponent<HorizontalGradientPerLine>().RemoveGradient();
                    secondaryText.text = (progress.ActiveMilestoneCoins > 0 ? "Coins" : "Hands") + " Away";
                    _coinsAway = 1;
                    ShowMissionToolTip();
                }
                else if (remainingPercentage <= 20 && !_expiringSoon)
                {
                    ShowMissionToolTip();
                    mainText.GetComponent<HorizontalGradientPerLine>().RemoveGradient();
                    mainText.text = "EXPIRING SOON";
                    secondaryText.text = TimeUntilPTExpiry();
                    // The text is amber when the remaining time is counted in days, and white for
                    // hours, minutes or seconds.
                    if (TimeUntilPTExpiry().Contains("Day", StringComparison.OrdinalIgnoreCase))
                    {
                        secondaryText.color = new Color32(251, 169, 40, 255);
                    }
                    else
                    {
                        secondaryText.color = Color.white;
                    }
                    _expiringSoon = true;
                    isShowMissionLiveTag = false;
                }
                else if (isShowMissionLiveTag)
                {
                    mainText.GetComponent<HorizontalGradientPerLine>().RemoveGradient();
                    mainText.text = "MISSION LIVE";
                    secondaryText.text = "Check";
                    isShowMissionLiveTag = false;
                    ShowMissionToolTip();
                }
                // This flag is recomputed on every call, so the claim branch can fire again later
                // while a next milestone still exists.
                _targetAchieved = progress.NextTarget == null;
            }
            else
            {
                ScriptReferenceManager.Instance.tableComponentAnim.TogglePTIcon(false);
            }
        }

        /// <summary>
        /// ToDate is compared with UtcNow, so it is treated as UTC. Returns "" if parsing fails or
        /// the time has passed. For example, 1 day 3 h gives "1Day", 2 days gives "2Days", 5 h 7 m
        /// gives "5h:7m", and 42 s gives "42s".
        /// </summary>
        private string TimeUntilPTExpiry()
        {
            if (!DateTime.TryParseExact(TableDataManager.PersonalizedTargetDetails.ToDate, "yyyy-MM-dd HH:mm:ss",
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out DateTime toDate))
                return "";
            DateTime now = DateTime.UtcNow;
            var timeLeft = toDate - now;
            if (timeLeft.TotalSeconds <= 0) return "";
            int days = (int)Math.Floor(timeLeft.TotalDays);
            int hours = timeLeft.Hours;
            int minutes = timeLeft.Minutes;
            int seconds = timeLeft.Seconds;
            if (days >= 1) return $"{days}Day{(days != 1 ? "s" : "")}";
            if (hours > 0 || minutes > 0) return $"{hours}h:{minutes}m";
            if (minutes == 0 && seconds > 0) return $"{seconds}s";
            return "";
        }

        /// <summary>
        /// Both dates are cut to midnight, so the result moves in whole days. For example, 2 days
        /// left of a 10-day window gives 20. ParseExact throws FormatException if either date does
        /// not match the format.
        /// </summary>
        private double GetPTRemainingTimePercentage()
        {
            string dateFormat = "yyyy-MM-dd HH:mm:ss";
            DateTime fromDate = DateTime.ParseExact(TableDataManager.PersonalizedTargetDetails.FromDate, dateFormat, System.Globalization.CultureInfo.InvariantCulture).Date;
            DateTime toDate = DateTime.ParseExact(TableDataManager.PersonalizedTargetDetails.ToDate, dateFormat, System.Globalization.CultureInfo.InvariantCulture).Date;
            DateTime currentDate = DateTime.UtcNow.Date;

            TimeSpan remainingTime = toDate - currentDate;
            TimeSpan totalDuration = toDate - fromDate;

            double remainingMinutes = remainingTime.TotalMinutes;
            double totalMinutes = totalDuration.TotalMinutes;

            // A zero-length window divides by 1 instead of 0.
            return (remainingMinutes / (totalMinutes == 0 ? 1 : totalMinutes)) * 100;
        }

        private PtProgressResult CalculatePtProgress()
        {
            if (TableDataManager.PersonalizedTargetDetails == null)
                return new PtProgressResult();

            var activeCoins = TableDataManager.PersonalizedTargetDetails.ActiveMilestone?.Coins ?? 0;
            var activeHands = TableDataManager.PersonalizedTargetDetails.ActiveMilestone?.Hands ?? 0;

            var eligibleCoins = TableDataManager.PersonalizedTargetDetails.TotalCoinsEarned - TableDataManager.PersonalizedTargetDetails.TotalCoinsConsumed;
            var eligibleHands = TableDataManager.PersonalizedTargetDetails.TotalHandsPlayed - TableDataManager.PersonalizedTargetDetails.TotalHandsConsumed;

            var eligibleValue = activeCoins > 0 ? eligibleCoins : eligibleHands;
            // The result is 100 only when the target is actually reached; otherwise it is capped
            // at 99.99 and floored at 0. For example, 30 of 40 hands gives 75.
            var progressPercentage = (activeCoins > 0 ? eligibleValue >= activeCoins : eligibleValue >= activeHands) ? 100 :
                Math.Max(Math.Min(100 * (double)eligibleValue / (activeCoins > 0 ? activeCoins : activeHands > 0 ? activeHands : 1), 99.99), 0);

            var valuesToEarn = Math.Max(activeCoins > 0 ? activeCoins - eligibleCoins : activeHands - eligibleHands, 0);
            var coinsProgress = Math.Max(Math.Min(100 * (double)eligibleCoins / (activeCoins > 0 ? activeCoins : 1), 100), 0);
            var handsProgress = Math.Max(Math.Min(100 * (double)eligibleHands / (activeHands > 0 ? activeHands : 1), 100), 0);
            // For example, 50% coin progress and 100% hand progress average to 75.
            var combinedProgress = (activeCoins > 0 && activeHands > 0) ? (coinsProgress + handsProgress) / 2 : progressPercentage;

            // Uses strict >, unlike FindActiveMilestone, so a milestone met exactly does not count
            // as next.
            var nextTarget = TableDataManager.PersonalizedTargetDetails.Active
                .FirstOrDefault(m => m.Coins > eligibleCoins || m.Hands > eligibleHands);

            return new PtProgressResult
            {
                ActiveMilestoneCoins = activeCoins,
                CombinedProgress = combinedProgress,
                EligibleValue = eligibleValue,
                ValuesToEarn = valuesToEarn,
                ProgressPercentage = progressPercentage,
                NextTarget = nextTarget,
            };
        }

        /// <summary>
        /// Finds the entry whose TargetId matches as a string, copies its totals, re-evaluates the
        /// tooltip, and stops at the first match.
        /// </summary>
        public void HandlePersonalisedTargetData(List<CentrifugeMyMissionEarnedCoins> centrifugeMyMissionEarnedCoins)
        {
            if (TableDataManager.PersonalizedTargetDetails == null)
            {
                UnityLogger.Instance.LogWithFunctionName("PersonalizedTargetDetails is null", nameof(HandlePersonalisedTargetData));
                return;
            }
            foreach (var earnedCoins in centrifugeMyMissionEarnedCoins)
            {
                if (TableDataManager.PersonalizedTargetDetails.TargetId.ToString() == earnedCoins.TargetId)
                {
                    TableDataManager.PersonalizedTargetDetails.TotalCoinsEarned = Convert.ToDouble(earnedCoins.TotalCoinsEarned);
                    TableDataManager.PersonalizedTargetDetails.TotalHandsPlayed = earnedCoins.TotalHandsPlayed;
                    TableDataManager.PersonalizedTargetDetails.TotalCoinsConsumed = Convert.ToDouble(earnedCoins.TotalCoinsConsumed);
                    TableDataManager.PersonalizedTargetDetails.TotalHandsConsumed = Convert.ToInt32(earnedCoins.TotalHandsConsumed);
                    PersonalisedTargetToolTipData();
                    break;
                }
            }
        }

        /// <summary>
        /// Cancels any pending timed hide and kills the running tween before shrinking, so two
        /// scale tweens never compete.
        /// </summary>
        public void HideToolTip()
        {
            CancelInvoke(nameof(HideToolTip));
            _currentTween?.Kill();
            _currentTween = _rectTransform.DOScale(Vector3.zero, duration)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    mainText.GetComponent<HorizontalGradientPerLine>().RemoveGradient();
                });
        }

        /// <summary>
        /// Restarts from zero scale each time. The hide is scheduled only after the grow finishes,
        /// and the appeared event fires on every call. The RectTransform is fetched again if Awake
        /// has not run yet.
        /// </summary>
        public void ShowMissionToolTip()
        {
            _currentTween?.Kill();
            if (_rectTransform == null)
                _rectTransform = GetComponent<RectTransform>();
            _rectTransform.localScale = Vector3.zero;
            _currentTween = _rectTransform.DOScale(Vector3.one, duration)
                .SetEase(Ease.Linear).OnComplete(
                    () =>
                    {
                        CancelInvoke(nameof(HideToolTip));
                        Invoke(nameof(HideToolTip), nudgeShowingDuration);
                    });
            LobbyTrackEventManager.PTNudgeAppeared();
        }
    }
}
