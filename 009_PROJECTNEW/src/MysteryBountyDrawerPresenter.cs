/*
 * Keeps the latest lobby data, level distribution and top-winner list from two static app events,
 * so a drawer opened later can draw what has already arrived. Until a distribution arrives, the
 * view shows the pool and approximate top-bounty amounts. After the first one, it shows the level
 * list. Each later distribution is compared with the previous one so the view learns which level's
 * remaining count changed. Special-level winners are reapplied after distribution, lobby or scroll
 * updates. Dispose must be called to unsubscribe, because the static events otherwise keep holding
 * this presenter.
 */
using System.Collections.Generic;
using NorneVel.TourneyLobbyEvents.Model;

public class MysteryBountyDrawerPresenter
    {
        private readonly IMysteryBountyDrawerView _view;
        private readonly IMysteryBountyDrawerAnimator _animator;
        /// <summary>
        /// Set to true by the first non-null distribution and never cleared, which moves the drawer
        /// from pre-ITM amounts to the level list for good.
        /// </summary>
        private bool _distributionReceived;
        /// <summary>
        /// Always assigned together with _cachedDistribution. It serves as the previous snapshot
        /// for change detection and for locating the special level.
        /// </summary>
        private List<MysteryBountyLevelData> _lastDistribution;
        private DynamicLobbyDataBean _cachedLobbyData;
        private List<MysteryBountyLevelData> _cachedDistribution;
        private List<TopBountyWinner> _cachedTopBountyWinners;

        public MysteryBountyDrawerPresenter(
            IMysteryBountyDrawerView view,
            IMysteryBountyDrawerAnimator animator)
        {
            _view = view;
            _animator = animator;

            AppLevelEvents.OnMysteryBountyLobbyData += HandleLobbyData;
            AppLevelEvents.OnMysteryBountyDistribution += HandleDistribution;
        }

        /// <summary>
        /// A hidden drawer is shown and refilled from the cache; a visible one is only hidden.
        /// </summary>
        public void Toggle()
        {
            if (_animator.IsVisible)
            {
                _animator.Hide();
                return;
            }
            Show();
        }

        private void Show()
        {
            _animator.Show();

            // Distribution wins over lobby data. If neither has arrived, the drawer opens without
            // new content.
            if (_distributionReceived && _cachedDistribution != null)
            {
                _view.ShowDistribution(_cachedDistribution);
                ApplySpecialBountyWinners();
            }
            else if (_cachedLobbyData != null)
            {
                // When mysteryBountyData is missing, both amounts fall back to 0.
                _view.ShowPreItm(
                    _cachedLobbyData.mysteryBountyData?.bountyAmountPool ?? 0,
                    _cachedLobbyData.mysteryBountyData?.approxTopBountyAmount ?? 0);
            }
        }

        private void HandleLobbyData(DynamicLobbyDataBean bean)
        {
            _cachedLobbyData = bean;
            // The winner list is replaced even with null, so lobby data without bounty info clears
            // the winners.
            _cachedTopBountyWinners = bean.mysteryBountyData?.topBountyWinnerName;

            if (_animator.IsVisible && _distributionReceived)
            {
                ApplySpecialBountyWinners();
            }

            // Amounts are pushed only while visible and before any distribution, since afterwards
            // the level list owns the view.
            if (!_animator.IsVisible || _distributionReceived)
            {
                return;
            }

            _view.ShowPreItm(
                bean.mysteryBountyData?.bountyAmountPool ?? 0,
                bean.mysteryBountyData?.approxTopBountyAmount ?? 0);
        }

        private void HandleDistribution(MysteryBountyDistributionBean bean)
        {
            if (bean?.mysteryLevels == null)
            {
                return;
            }

            // Sorts the bean's own list in place. True compares greater than false, and comparing
            // b to a puts special levels first; a null isSpecial counts as not special.
            bean.mysteryLevels.Sort((a, b) =>
                (b.isSpecial == true).CompareTo(a.isSpecial == true));

            // The first distribution is shown only if the drawer is open; otherwise Show draws it
            // from the cache later.
            if (!_distributionReceived)
            {
                _distributionReceived = true;
                _lastDistribution = bean.mysteryLevels;
                _cachedDistribution = bean.mysteryLevels;

                if (_animator.IsVisible)
                {
                    _view.ShowDistribution(bean.mysteryLevels);
                    ApplySpecialBountyWinners();
                }
                return;
            }

            // This must run before _lastDistribution is overwritten, since it compares against the
            // previous list. Later updates reach the view even when hidden.
            var changedLevelId = FindChangedLevelId(bean.mysteryLevels);
            _lastDistribution = bean.mysteryLevels;
            _cachedDistribution = bean.mysteryLevels;
            _view.UpdateDistribution(bean.mysteryLevels, changedLevelId);
            ApplySpecialBountyWinners();
        }
        public void OnScrollInitialized()
        {
            ApplySpecialBountyWinners();
        }
        private void ApplySpecialBountyWinners()
        {
            // Because specials are sorted first, this is 0 when any special level exists and -1
            // otherwise, and then nothing is applied.
            var specialIndex = _lastDistribution?.FindIndex(
                l => l.isSpecial == true) ?? -1;

            if (specialIndex < 0)
            {
                return;
            }

            var gameId = _cachedLobbyData?.mysteryBountyData?.topBountyGameId;
            _view.SetSpecialBountyWinners(specialIndex, _cachedTopBountyWinners, gameId);

        }
        /// <summary>
        /// Compares remainingCount index by index and returns the first differing level's levelId.
        /// For example, old counts [5,3] and new [5,2] give index 1's levelId. It returns -1 with
        /// no previous list, no difference, or a null levelId, and only the first change is
        /// reported.
        /// </summary>
        private int FindChangedLevelId(
            List<MysteryBountyLevelData> newDistribution)
        {
            if (_lastDistribution == null)
            {
                return -1;
            }

            for (var i = 0; i < newDistribution.Count && i < _lastDistribution.Count; i++)
            {
                if (newDistribution[i].remainingCount != _lastDistribution[i].remainingCount)
                {
                    return newDistribution[i].levelId ?? -1;
                }
            }

            return -1;
        }

        public void Dispose()
        {
            AppLevelEvents.OnMysteryBountyLobbyData -= HandleLobbyData;
            AppLevelEvents.OnMysteryBountyDistribution -= HandleDistribution;
        }
    }
