/*
 * Plays the mystery-bounty animations at a tournament table in response to app-level events. A
 * distribution event shows the intro Skottie animation with a counting total of the bounty pool,
 * then the grid animation and a spell effect on each active avatar. An elimination event collects
 * winner and loser seats, user ids and summed winnings, plays per-seat winner and loser animations
 * in parallel, then runs a coroutine that reveals each winner set in turn before showing winnings
 * on the players. Two shared handles serve single animations while per-seat pools grow on demand,
 * and a token counter discards completions from a superseded elimination set. The object starts
 * inactive in Awake and is activated by table init unless the feature is disabled; StopLottie
 * resets all playback state and runs before every new elimination and on table reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.UnityUtils;
using DG.Tweening;
using DTT.Utils.Extensions;
using Newtonsoft.Json;
using NorneVel.TableEvents.Model;
using NorneVel.TourneyLobbyEvents.Model;
using TMPro;
using UnityEngine;
using UnityEngine.Pool;
using UnityEngine.UI;
using static Utils.Conversions;
using VGExtension;
using static _PROJECT_NEW.Components.Player_Component.PlayerComponent;
using Debug = UnityEngine.Debug;

namespace TournamentComponents
{
    /// <summary>
    /// Drives the Mystery-Bounty in-table animation cycle: the intro and distribution animation when the
    /// mystery bounty starts, the elimination animation on the winner / loser seats, and the bounty reveal
    /// for every set of winners, followed by the winnings text on the players.
    /// </summary>
    public class MysteryBountyLottieComponent : MonoBehaviour
    {
        #region Inspector / Private Fields

        /// <summary>
        /// Instantiated for every pooled handle and expected to carry a SkottiePlayerV2; when
        /// unassigned, Awake stops early and PlayLottie reports failure through onComplete(false)
        /// instead of playing.
        /// </summary>
        [SerializeField] private GameObject lottiePrefab;
        /// <summary>
        /// Instantiated once per active avatar after the grid animation succeeds; these instances
        /// are not pooled, tracked or stopped by StopLottie.
        /// </summary>
        [SerializeField] private GameObject avatarSpellLottiePrefab;
        /// <summary>
        /// Faded by PlayBlackout and hidden by StopLottie and OnMysteryBountyRevealComplete; every
        /// use is null-checked, so leaving it unassigned disables the dimming.
        /// </summary>
        [SerializeField] private Image blackOutImage;
        /// <summary>
        /// Instantiated lazily on the first distribution into mysteryBountyGridAnimation and reused
        /// for every later one.
        /// </summary>
        [SerializeField] private MysteryBountyGridAnimation mysteryBountyGridAnimationPrefab;
        /// <summary>
        /// Applied to a loser's amount text when its bounty type is SPECIAL or MEGA;
        /// PurpleTextColorGradient is used for every other type.
        /// </summary>
        [SerializeField] private TMP_ColorGradient GoldenTextColorGradient;
        [SerializeField] private TMP_ColorGradient PurpleTextColorGradient;
        /// <summary>
        /// Its transform is the tween target for the amount panel; the reveal loop sets its alpha
        /// to 0 at the start of each winner set and SetBountyAmountWinningsText sets it back to 1
        /// when the amounts appear.
        /// </summary>
        [SerializeField] private CanvasGroup bountyAmountsParentCanvasGroup;
        /// <summary>
        /// One text per loser of a winner set, addressed by the loser's position, so the list needs
        /// at least as many entries as the largest losers count in any set.
        /// </summary>
        [SerializeField] private List<TextMeshProUGUI> bountyAmountsTextsPool;
        [SerializeField] private RectTransform totalBountyAmountTextParent;
        /// <summary>
        /// Counts up from 0 to totalBountyAmount during the intro, formatted with
        /// Extension.Taxonomy on every tween update.
        /// </summary>
        [SerializeField] private TextMeshProUGUI totalBountyAmountText;

        /// <summary>
        /// Base folder joined with a file name in GetLottiePath; the two elimination paths are full
        /// paths passed to the handles directly.
        /// </summary>
        private const string MysteryBountyPath            = "Lottie/MysteryBounty/";
        private const string EliminationWinnerPath        = "Lottie/MysteryBounty/eliminator_winner";
        private const string EliminationLoserPath         = "Lottie/MysteryBounty/elimination_loser";
        /// <summary>
        /// Used as the coroutine wait per reveal set; the gold reveal hides its amounts at 14.9 s,
        /// just inside this 15 s wait, while the normal reveal hides them exactly as its 10 s wait
        /// ends.
        /// </summary>
        private const float  SpecialBountyRevealDuration  = 15f;
        private const float  NormalBountyRevealDuration   = 10f;
        /// <summary>
        /// The amount panel rises from this local Y to BountyAmountRevealEndPositionY in 0.5 s, a
        /// 75-unit move.
        /// </summary>
        private const float  BountyAmountRevealStartPositionY = -35f;
        private const float  BountyAmountRevealEndPositionY   = 40f;

        /// <summary>
        /// Substituted when a seat list is null or empty, so at least one winner and one loser
        /// animation always play; ResolveSeatTransform places such an animation on this component's
        /// own transform.
        /// </summary>
        private const int NoSeatId = -1;

        /// <summary>On-demand handle pool used for winner / loser elimination lotties — see <see cref="LottiePlayerHandle"/>.</summary>
        private readonly List<LottiePlayerHandle> winnerHandles = new List<LottiePlayerHandle>();
        /// <summary>
        /// Index i of this pool is reused by the i-th eliminated seat of every set, so a handle is
        /// reconfigured rather than recreated between sets.
        /// </summary>
        private readonly List<LottiePlayerHandle> loserHandles  = new List<LottiePlayerHandle>();

        /// <summary>
        /// First choice of AcquireFreeHandle for intro and reveal animations; reserveHandle is only
        /// used while this one reports busy.
        /// </summary>
        private LottiePlayerHandle  generalHandle;
        private LottiePlayerHandle  reserveHandle;
        /// <summary>
        /// Created on the first distribution and kept; re-parented on every later distribution.
        /// </summary>
        private MysteryBountyGridAnimation mysteryBountyGridAnimation;
        /// <summary>
        /// Killed before a replay and in StopLottie, so two fades never drive the blackout image at
        /// the same time.
        /// </summary>
        private Sequence blackoutSequence;

        /// <summary>
        /// Only PlayElimination writes this, and its single call passes false, so the skip button
        /// is deactivated and gets no listener.
        /// </summary>
        private bool showSkipButton;

        /// <summary>
        /// Filled by CachePlayersComponent from ScriptReferenceManager; while the manager is
        /// missing it stays null, and every caller treats null as nothing to do.
        /// </summary>
        private PlayersComponent _playersComponentCache;

        // State of the currently playing elimination set; the token invalidates completions of an older set.
        private int      eliminationExpectedCount;
        private int      eliminationCompletedCount;
        private bool     eliminationAnyFailed;
        private Action<bool> eliminationCallback;
        /// <summary>
        /// Incremented by every PlayEliminationInternal and every StopLottie; completion lambdas
        /// capture the value at start and drop themselves once it moves. Example: set A starts at
        /// 4, StopLottie makes it 5, set B makes it 6, and A's late completions compare 4 with 6
        /// and return.
        /// </summary>
        private int      eliminationToken;

        #endregion

        #region Public API

        /// <summary>
        /// Set true by PlayElimination and false by StopLottie or OnMysteryBountyRevealComplete;
        /// the winner-effect completion checks it, so an elimination that was stopped never starts
        /// the reveal loop.
        /// </summary>
        public bool IsPlaying { get; private set; }
        /// <summary>Skip button lives on <see cref="LottieSkipButton"/> in the table scope; looked up on demand.</summary>
        private Button SkipButton => TableScope.GetOrNull<LottieSkipButton>()?.Button;
        /// <summary>
        /// The cast requires the canvas group to sit on a UI object with a RectTransform; this rect
        /// is what gets scaled and moved when amounts appear.
        /// </summary>
        public RectTransform BountyAmountsParentTextParent => (RectTransform)bountyAmountsParentCanvasGroup.transform;

        #endregion

        #region Unity Lifecycle

        /// <summary>
        /// Subscribes to table init before the prefab check, so activation can still happen; then
        /// builds the per-set collections and the two shared handles, subscribes to app events and
        /// deactivates the object until OnTableInitialised decides.
        /// </summary>
        private void Awake()
        {
            TableDataManager.OnTableInit += OnTableInitialised;
            CachePlayersComponent();

            // Returning here leaves the sets, shared handles and app-event subscriptions
            // uncreated, while the table-init subscription above stays in place.
            if (lottiePrefab == null)
            {
                UnityLogger.Instance.Error($"[{nameof(MysteryBountyLottieComponent)}] " +
                    $"{nameof(lottiePrefab)} is not assigned.");
                return;
            }

            // Kept hidden until the intro's onStarted callback scales it in.
            totalBountyAmountTextParent.gameObject.SetActive(false);
            eliminatorPlayerSeatIdsSet = new HashSet<int>();
            eliminatedPlayerSeatIdsSet = new HashSet<int>();
            winnersUserId = new HashSet<int>();
            losersUserId = new HashSet<int>();
            playerId_winningsMap = new Dictionary<int, int>();
            // Clears whatever text the pool entries carry from the scene, so none shows before a
            // reveal fills it.
            ResetBountyAmountPool();
            generalHandle = CreateHandle("GeneralLottiePlayer");
            reserveHandle = CreateHandle("ReserveLottiePlayer");
            SubscribeEvents(true);
            // The object stays inactive until OnTableInitialised; the app-event handlers are plain
            // C# delegates on a type, so they still run while the object is inactive.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// One-shot: unsubscribes itself first, so a later table init does not run it again.
        /// </summary>
        private void OnTableInitialised()
        {
            TableDataManager.OnTableInit -= OnTableInitialised;
            var config = TableDataManager.GetMysteryBountyConfig();
            // The comparison is true only when a config exists and its flag is false; a null
            // config leaves the events subscribed and activates the object.
            if (config?.EnableFeature == false)
            {
                SubscribeEvents(false);
                return;
            }
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Each += has a matching -= so passing false undoes the subscription; it runs with false
        /// both here and in OnDestroy, and removing a handler that is not attached is a no-op in
        /// C#.
        /// </summary>
        private void SubscribeEvents(bool subscribe)
        {
            if (subscribe)
            {
                AppLevelEvents.MysteryBountyStarted += OnMysteryBountyDistribution;
                AppLevelEvents.OnMysteryBountyLobbyData += OnMysteryBountyLobbyDataUpdate;
                AppLevelEvents.MysteryBountyElimination += OnMysteryBountyElimination;
                AppLevelEvents.OnTableReset += OnTableReset;
                AppLevelEvents.TournamentBreak += OnTournamentBreak;
                AppLevelEvents.MysteryBountyReconnectionNotification += OnMysteryBountyReconnectionNotification;
                AppLevelEvents.HoleCardsDealt += OnHoleCardsDealt;
            }
            else
            {
                AppLevelEvents.MysteryBountyStarted -= OnMysteryBountyDistribution;
                AppLevelEvents.OnMysteryBountyLobbyData -= OnMysteryBountyLobbyDataUpdate;
                AppLevelEvents.MysteryBountyElimination -= OnMysteryBountyElimination;
                AppLevelEvents.OnTableReset -= OnTableReset;
                AppLevelEvents.TournamentBreak -= OnTournamentBreak;
                AppLevelEvents.MysteryBountyReconnectionNotification -= OnMysteryBountyReconnectionNotification;
                AppLevelEvents.HoleCardsDealt -= OnHoleCardsDealt;
            }
        }

        private void OnMysteryBountyDistribution(MysteryBountyDistributionBean bean)
        {
            // Fetched again here because the players component may not have been available when
            // Awake ran.
            CachePlayersComponent();

            UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}: " +
                $"Tournament stage: {TableDataManager.TournamentLiveStage}");

            PlayIntroLottie(bean);
        }

        /// <summary>
        /// Latest bountyAmountPool from lobby data; null before the first update or when the update
        /// has no mystery-bounty block, and readers use GetValueOrDefault, so a missing value shows
        /// and animates as 0.
        /// </summary>
        private double? totalBountyAmount;

        private void OnMysteryBountyLobbyDataUpdate(DynamicLobbyDataBean dynamicLobbyDataBean)
        {
            // Overwritten on every update, including with null, so only the newest lobby data
            // counts.
            totalBountyAmount = dynamicLobbyDataBean.mysteryBountyData?.bountyAmountPool;
        }

        // HashSet<int>: eliminator / eliminated seat IDs.
        private HashSet<int> eliminatorPlayerSeatIdsSet;
        /// <summary>
        /// Seat ids as sent in the bean, treated as 1-based by ResolveSeatTransform; the set
        /// collapses duplicates, so a seat eliminated by two winners gets one loser animation.
        /// </summary>
        private HashSet<int> eliminatedPlayerSeatIdsSet;

        // user ids for each type of eliminator and eliminated
        private HashSet<int> winnersUserId;
        /// <summary>
        /// These user-id sets drive avatar highlighting and SetLosersSeatState, independently of
        /// the seat-id sets above.
        /// </summary>
        private HashSet<int> losersUserId;

        // map from the player Id to winnings.
        private Dictionary<int, int> playerId_winningsMap;

        /// <summary>
        /// Rebuilds the per-set seats and user ids from scratch, then starts the elimination. The
        /// winnings map is not cleared here, only in OnTableReset, so entries are overwritten per
        /// winner but survive across eliminations. Example: winner 17 with a SPECIAL elimination
        /// crediting 500 and one with an empty bountyType crediting 200 ends with 500 in the map.
        /// </summary>
        private void OnMysteryBountyElimination(BountyWinnerBean bountyWinnerBean)
        {
            CachePlayersComponent();
            ResetBountyAmountPool();
            eliminatorPlayerSeatIdsSet.Clear();
            eliminatedPlayerSeatIdsSet.Clear();

            winnersUserId.Clear();
            losersUserId.Clear();

            for (int i = 0; i < bountyWinnerBean.bountyWinnerData.Count; i++)
            {
                eliminatorPlayerSeatIdsSet.Add(bountyWinnerBean.bountyWinnerData[i].seatId);
                winnersUserId.Add(bountyWinnerBean.bountyWinnerData[i].playerId);

                int currentWinnerUserId = bountyWinnerBean.bountyWinnerData[i].playerId;
                int currentWinningAmount = 0;

                for (int j = 0; j < bountyWinnerBean.bountyWinnerData[i].eliminationDetails.Count; j++)
                {
                    var elim = bountyWinnerBean.bountyWinnerData[i].eliminationDetails[j];
                    eliminatedPlayerSeatIdsSet.Add(elim.elimSeatId);
                    losersUserId.Add(elim.elimPlayerId);
                    // Only eliminations that carry a bounty type add their credited amount to the
                    // winnings shown on the player; the seat and user id are recorded either way.
                    if (!string.IsNullOrEmpty(elim.bountyType))
                    {
                        currentWinningAmount += elim.bountyCreditedToWallet;
                    }
                }

                // Assignment rather than addition: a winner listed twice in bountyWinnerData keeps
                // only the sum from its last entry.
                playerId_winningsMap[currentWinnerUserId] = currentWinningAmount;
            }

            // The seat sets become lists inside PlayElimination; the skip button is turned off for
            // this flow.
            PlayElimination(false, bountyWinnerBean.mysteryBountyWinnerData);
        }

        /// <summary>
        /// Clears the winnings so the next ShowWinningsTextOnPlayer has nothing stale, restores the
        /// bank chips that a reconnection force-hid, and stops all playback with isCompleted true,
        /// which leaves audio running.
        /// </summary>
        private void OnTableReset()
        {
            playerId_winningsMap.Clear();
            CachePlayersComponent();
            _playersComponentCache?.bankChipsComponent?.SetForceHidden(false);
            StopLottie(true);
        }

        private void OnTournamentBreak(TournamentBreakBean tournamentBreakBean)
        {
            // Ordinal, case-sensitive comparison: only exactly "RUNNING" clears the notification
            // popup and winnings texts; any other status is ignored.
            if (string.Equals(tournamentBreakBean.breakStatus, "RUNNING"))
            {
                HideWinningsTextOnPlayer();
                HideTablePausedOnAnimationNotification();
            }
        }

        /// <summary>
        /// Hides hole cards, fades open boards to alpha 0 and hides pot and chip stacks; the bank
        /// chips stay force-hidden until OnTableReset or a hole-card deal outside init calls
        /// SetForceHidden(false).
        /// </summary>
        private void OnMysteryBountyReconnectionNotification(TournamentMessageBean tournamentMessageBean)
        {
            UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}: Reconnection notification");
            HideAllPlayerCards();
            HideAllBoardCards();
            HideAllChipStacksAndPots();
        }

        private void OnHoleCardsDealt(bool isFromInit, HoleCardsBean holeCardsBean)
        {
            // Deals with isFromInit true are ignored; only other deals clear the pause popup, the
            // winnings texts and the bank-chip hiding left by the mystery bounty.
            if (!isFromInit)
            {
                HideTablePausedOnAnimationNotification();
                HideWinningsTextOnPlayer();
                CachePlayersComponent();
                _playersComponentCache?.bankChipsComponent?.SetForceHidden(false);
            }
        }

        private void HideTablePausedOnAnimationNotification()
        {
            // The popup is hidden only when the current one is the mystery-bounty notification, so
            // an unrelated popup on screen is left alone.
            if (TournamentGenericPopup.Instance.GetCurrentPopupType() == TournamentPopupType.MysteryBountyNotification)
            {
                TournamentGenericPopup.Instance.HidePopup(TournamentPopupType.MysteryBountyNotification);
                UnityLogger.Instance.Log($"{nameof(TournamentGenericPopup)}." +
                    $"{nameof(HideTablePausedOnAnimationNotification)}: Got Called");
            }
        }

        /// <summary>
        /// Empties and deactivates every amount text; runs in Awake, at each elimination, in
        /// StopLottie, in OnDestroy and when the amounts are hidden after a reveal.
        /// </summary>
        private void ResetBountyAmountPool()
        {
            foreach (var bountyAmountText in bountyAmountsTextsPool)
            {
                bountyAmountText.SetText("");
                bountyAmountText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Unsubscribes the app events, cancels pending Invoke calls, kills the blackout tween and
        /// stops the shared and pooled handles and amount texts.
        /// </summary>
        private void OnDestroy()
        {
            SubscribeEvents(false);
            CancelInvoke();
            blackoutSequence?.Kill();
            generalHandle?.Stop();
            reserveHandle?.Stop();
            ResetBountyAmountPool();
            foreach (var handle in winnerHandles)
            {
                handle?.Stop();
            }
            foreach (var handle in loserHandles)
            {
                handle?.Stop();
            }
        }

        #endregion

        #region Lottie Handle Pool

        /// <summary>
        /// Every pool handle is an inactive instance of <see cref="lottiePrefab"/> together with its <c>SkottiePlayerV2</c>.
        /// </summary>
        private LottiePlayerHandle CreateHandle(string debugName)
        {
            // Parented under this component and left inactive until a Play call uses it.
            var go = Instantiate(lottiePrefab, transform);
            go.name = debugName;
            go.SetActive(false);
            var player = go.GetComponent<SkiaSharp.Unity.SkottiePlayerV2>();
            if (player == null)
            {
                UnityLogger.Instance.Error($"[{nameof(MysteryBountyLottieComponent)}] " +
                    $"{nameof(lottiePrefab)} is missing a SkottiePlayerV2 ({debugName}).");
            }
            return new LottiePlayerHandle(go, player);
        }

        /// <summary>Grows the winner-handle pool on demand to hold at least <paramref name="index"/> + 1 entries.</summary>
        private LottiePlayerHandle GetOrCreateWinnerHandle(int index)
        {
            while (winnerHandles.Count <= index)
            {
                winnerHandles.Add(CreateHandle($"WinnerLottiePlayer_{winnerHandles.Count}"));
            }
            return winnerHandles[index];
        }

        /// <summary>Same as <see cref="GetOrCreateWinnerHandle"/> for the loser pool.</summary>
        private LottiePlayerHandle GetOrCreateLoserHandle(int index)
        {
            while (loserHandles.Count <= index)
            {
                loserHandles.Add(CreateHandle($"LoserLottiePlayer_{loserHandles.Count}"));
            }
            return loserHandles[index];
        }

        #endregion

        #region Public Play Methods

        /// <summary>Plays a Skottie animation from the handle pool (parented under <see cref="transform"/> or an explicit parent). Non-Elimination types ignore the seat-id params; Elimination routes through <see cref="PlayEliminationInternal"/> for per-winner / loser placement.</summary>
        public void PlayLottie(
            MysteryBountyLottieType type,
            Action<bool> onComplete = null,
            Transform parentOverride = null,
            Action<double> onStarted = null,
            IReadOnlyList<int> eliminatorPlayerSeatIds = null,
            IReadOnlyList<int> eliminatedPlayerSeatIds = null)
        {
            if (lottiePrefab == null)
            {
                UnityLogger.Instance.Error(
                    $"[{nameof(MysteryBountyLottieComponent)}] " +
                    $"Cannot play '{type}': lottiePrefab missing.");
                onComplete?.Invoke(false);
                return;
            }

            // Elimination is routed before the path lookup because GetLottiePath has no case for
            // it and would return null.
            if (type == MysteryBountyLottieType.Elimination)
            {
                PlayEliminationInternal(eliminatorPlayerSeatIds, eliminatedPlayerSeatIds, onComplete);
                return;
            }

            string path = GetLottiePath(type);
            if (string.IsNullOrEmpty(path))
            {
                UnityLogger.Instance.Error(
                    $"[{nameof(MysteryBountyLottieComponent)}] " +
                    $"No path mapped for '{type}'.");
                onComplete?.Invoke(false);
                return;
            }

            // At most two non-elimination animations play at once; a third request while both
            // shared handles are busy is dropped with onComplete(false) and onStarted never fires.
            var slot = AcquireFreeHandle();
            if (slot == null)
            {
                UnityLogger.Instance.Error(
                    $"[{nameof(MysteryBountyLottieComponent)}] " +
                    $"All slots busy; dropped '{type}'.");
                onComplete?.Invoke(false);
                return;
            }

            // Without a parentOverride the animation is placed under this component.
            slot.Play(path, parentOverride != null ? parentOverride : transform, onComplete, onStarted: onStarted);
        }

        /// <summary>
        /// Plays the per-winner winner-effect lottie on each winner seat AND the loser-effect lottie
        /// on each eliminated seat in parallel. All play simultaneously; the LAST one to invoke its
        /// callback fires <paramref name="onComplete"/>.
        /// </summary>
        private void PlayEliminationInternal(
            IReadOnlyList<int> eliminatorPlayerSeatIds,
            IReadOnlyList<int> eliminatedPlayerSeatIds,
            Action<bool> onComplete)
        {
            var winners = (eliminatorPlayerSeatIds != null && eliminatorPlayerSeatIds.Count > 0)
                ? eliminatorPlayerSeatIds
                : new[] { NoSeatId };
            var losers  = (eliminatedPlayerSeatIds  != null && eliminatedPlayerSeatIds.Count  > 0)
                ? eliminatedPlayerSeatIds
                : new[] { NoSeatId };

            int winnersCount = winners.Count;
            int losersCount  = losers.Count;
            // The counters are armed before any Play call, so every completion is counted against
            // the full total of this set.
            eliminationExpectedCount  = winnersCount + losersCount;
            eliminationCompletedCount = 0;
            eliminationAnyFailed      = false;
            eliminationCallback       = onComplete;
            // The new token is captured by each completion lambda below, which compares it again
            // before counting.
            int token = ++eliminationToken;

            for (int i = 0; i < winnersCount; i++)
            {
                // Each concurrent winner gets its own handle.
                var handle   = GetOrCreateWinnerHandle(i);
                var seatTransform = ResolveSeatTransform(winners[i], fallbackChildIndex: i);
                // The cast requires the seat transform, or the fallback transform, to be a
                // RectTransform.
                var srcRT = (RectTransform)seatTransform;
                // The pivot's Y is mirrored because the handle is flipped with a Y scale of -1
                // below; a seat pivot of (0.5, 0) becomes (0.5, 1).
                handle.RectTransform.pivot = new Vector2(
                    srcRT.pivot.x,
                    1f - srcRT.pivot.y);
                handle.RectTransform.anchorMin = srcRT.anchorMin;
                handle.RectTransform.anchorMax = srcRT.anchorMax;
                // Size, scale and position are set after this call, so they are the layout the
                // handle keeps for this set.
                handle.Play(EliminationWinnerPath,
                    parent: seatTransform,
                    onComplete: success =>
                    {
                        if (token != eliminationToken) return;
                        eliminationAnyFailed |= !success;
                        TryCompleteElimination(token);
                    });

                // Frame the seat: flipped vertically, 1.4× the seat's larger edge, raised by the seat height.
                handle.RectTransform.localScale = new Vector3(1, -1, 1);
                float targetEdge            = Mathf.Max(srcRT.sizeDelta.x, srcRT.sizeDelta.y);
                // Example: a 200 by 160 seat gives a 280 by 280 handle, raised by 160 local units.
                handle.RectTransform.sizeDelta    = Vector2.one * (targetEdge * 1.40f);
                handle.RectTransform.localPosition = Vector3.up * (srcRT.sizeDelta.y * 1);
                // UI children draw in sibling order, so index 0 draws the animation before the
                // seat's other children.
                handle.RectTransform.SetSiblingIndex(0);
            }

            for (int i = 0; i < losersCount; i++)
            {
                // Same for the loser pool — one handle per eliminated seat.
                var handle    = GetOrCreateLoserHandle(i);
                // The fallback index continues after the winners, so losers never share an index
                // with a winner.
                var seatTransform = ResolveSeatTransform(losers[i], fallbackChildIndex: winnersCount + i);
                var srcRT = (RectTransform)seatTransform;
                handle.RectTransform.pivot = new Vector2(
                    srcRT.pivot.x,
                    1f - srcRT.pivot.y);
                handle.RectTransform.anchorMin = srcRT.anchorMin;
                handle.RectTransform.anchorMax = srcRT.anchorMax;
                // Completions use the same token check and shared counter as the winner handles,
                // so winners and losers finish one combined set.
                handle.Play(EliminationLoserPath,
                    parent: seatTransform,
                    onComplete: success =>
                    {
                        if (token != eliminationToken) return;
                        eliminationAnyFailed |= !success;
                        TryCompleteElimination(token);
                    });

                // Frame the seat: flipped vertically, 1.4× the seat's larger edge, raised by the seat height.
                handle.RectTransform.localScale = new Vector3(1, -1, 1);
                float targetEdge            = Mathf.Max(srcRT.sizeDelta.x, srcRT.sizeDelta.y);
                handle.RectTransform.sizeDelta    = Vector2.one * (targetEdge * 1.40f);
                handle.RectTransform.localPosition = Vector3.up * (srcRT.sizeDelta.y );
                handle.RectTransform.SetSiblingIndex(0);
            }
        }

        /// <summary>Counts every winner / loser lottie that has finished and invokes <see cref="eliminationCallback"/> exactly once when the last one completes.</summary>
        private void TryCompleteElimination(int token)
        {
            if (token != eliminationToken) return;
            eliminationCompletedCount++;
            if (eliminationCompletedCount < eliminationExpectedCount) return;

            // Clear-then-invoke so a re-entrant call from the callback can re-arm the next set cleanly.
            var callback = eliminationCallback;
            eliminationCallback = null;
            callback?.Invoke(!eliminationAnyFailed);
        }

        /// <summary>Resolves a 1-based <paramref name="seatId"/> to its on-screen seat <see cref="Transform"/>; falls back to <see cref="transform"/> when the seat is absent / invalid.</summary>
        private Transform ResolveSeatTransform(int seatId, int fallbackChildIndex)
        {
            if (seatId != NoSeatId)
            {
                var seat = _playersComponentCache?.GetPlayerBySeatNo(seatId - 1)?.StatsGameObject.transform;
                UnityLogger.Instance.Log($"[{nameof(MysteryBountyLottieComponent)}] Seat id {seatId - 1} " +
                    $"player transform name => {seat?.name} + -- + {seat?.parent?.name}. Eliminated seat id => {seatId}");
                if (seat != null) return seat;
                UnityLogger.Instance.Error($"[{nameof(MysteryBountyLottieComponent)}] Seat id {seatId - 1} " +
                    $"did not resolve to a player transform; falling back.");
            }
            return transform;
        }

        #endregion

        #region Slot Pool

        /// <summary>Pool pick order: general first, then reserve; null when both are busy.</summary>
        private LottiePlayerHandle AcquireFreeHandle()
        {
            if (generalHandle != null && !generalHandle.IsBusy) return generalHandle;
            if (reserveHandle != null && !reserveHandle.IsBusy) return reserveHandle;
            return null;
        }

        #endregion

        #region Private Methods — Lottie Resolution

        /// <summary>
        /// File names are appended to the base folder as they stand, spaces included; Elimination
        /// and any other type map to null, which PlayLottie reports as a failure.
        /// </summary>
        private static string GetLottiePath(MysteryBountyLottieType type)
        {
            switch (type)
            {
                case MysteryBountyLottieType.ITM_MysteryBounty:
                    return MysteryBountyPath + "ITM_Mystery Bounty";
                case MysteryBountyLottieType.Reveal_Gold:
                    return MysteryBountyPath + "Reveal animation gold";
                case MysteryBountyLottieType.Reveal_Normal:
                    return MysteryBountyPath + "Reveal animation normal";
                default:
                    return null;
            }
        }

        #endregion

        #region Public Stop / Skip API

        /// <param name="isCompleted">
        /// When false, the currently playing audio is stopped as well.
        /// </param>
        public void StopLottie(bool isCompleted = true)
        {
            // Cancels MonoBehaviour.Invoke calls on this component; StopAllCoroutines then ends a
            // running reveal loop.
            CancelInvoke();
            StopAllCoroutines();
            // Invalidate any in-flight elimination BEFORE killing handles so a stale completion can't fire on the NEXT set.
            eliminationToken++;
            eliminationCallback = null;
            eliminationExpectedCount = 0;
            eliminationCompletedCount = 0;
            eliminationAnyFailed = false;
            // Nulled because StopAllCoroutines already ended that coroutine, so the next
            // winner-effect completion does not try to stop it again.
            orbRevealCoRoutine = null;

            generalHandle?.Stop();     generalHandle?.GameObject?.SetActive(false);
            reserveHandle?.Stop();     reserveHandle?.GameObject?.SetActive(false);
            ResetBountyAmountPool();

            // Stop and deactivate any pooled winner / loser handles.
            foreach (var handle in winnerHandles)
            {
                handle?.Stop();
                handle?.GameObject?.SetActive(false);
            }
            foreach (var handle in loserHandles)
            {
                handle?.Stop();
                handle?.GameObject?.SetActive(false);
            }

            if (!isCompleted)
            {
                // Audio is stopped only when isCompleted is false; every call in this class passes
                // true.
                Scoped.Get<SoundComponent>()?.StopAudio();
            }
            // Listeners are removed so that a later PlayElimination does not stack a second
            // OnSkipButtonClick on the button.
            var skip = SkipButton;
            if (skip != null)
            {
                skip.onClick.RemoveAllListeners();
                skip.gameObject.SetActive(false);
            }

            blackoutSequence?.Kill();
            blackoutSequence = null;
            if (blackOutImage != null) blackOutImage.gameObject.SetActive(false);
            IsPlaying = false;
        }

        /// <summary>
        /// Fades to 0.7 alpha in 0.5 s, holds for stayDuration and fades out in 0.5 s: a stay of 3
        /// s lasts 4 s in total.
        /// </summary>
        private void PlayBlackout(float stayDuration)
        {
            if (blackOutImage == null) return;
            blackoutSequence?.Kill();
            blackoutSequence = DOTween.Sequence();
            var c = blackOutImage.color;
            // Alpha is reset to 0 with the colour kept, so every fade starts from transparent.
            blackOutImage.color = new Color(c.r, c.g, c.b, 0f);
            blackOutImage.gameObject.SetActive(true);
            blackoutSequence
                .Append(blackOutImage.DOFade(0.7f, 0.5f))
                .AppendInterval(stayDuration)
                .Append(blackOutImage.DOFade(0f, 0.5f));
            blackoutSequence.Play();
        }

        /// <summary>
        /// Looks the component up again on each call until it is found; once set, it is reused and
        /// not refreshed.
        /// </summary>
        private void CachePlayersComponent()
        {
            if (_playersComponentCache == null)
            {
                if (GenericMonoSingleton<ScriptReferenceManager>.Instance == null)
                {
                    UnityLogger.Instance.Log(
                        $"[{nameof(MysteryBountyLottieComponent)}] " +
                        $"{nameof(HideAllBoardCards)}: {nameof(ScriptReferenceManager)}." +
                        $"{nameof(ScriptReferenceManager.Instance)} is null");
                    return;
                }
                _playersComponentCache = GenericMonoSingleton<ScriptReferenceManager>.Instance.playersComponent;
            }
        }

        /// <summary>
        /// Does nothing unless the spotlight layer is already active; it sets the layer image's
        /// alpha to 0.8 and keeps its RGB.
        /// </summary>
        private void SetSpotLightColor()
        {
            CachePlayersComponent();
            if (_playersComponentCache == null)
            {
                UnityLogger.Instance.Error($"{nameof(MysteryBountyLottieComponent)}, {nameof(SetSpotLightColor)}" +
                    $" : No player component found, list null");
                return;
            }

            if (!_playersComponentCache.IsSpotlightActive) return;

            var colorBG = _playersComponentCache.SpotLightCGImage.color;
            colorBG.a = 0.8f;
            _playersComponentCache.SpotLightCGImage.color = colorBG;
        }

        /// <summary>
        /// Activates the spotlight layer under Canvas_2400_1755 when it is off, then re-parents
        /// every winner and loser avatar in the current set to SpotLightLayerTransform. User ids
        /// without a player are only logged.
        /// </summary>
        private void HighLightPlayerAvatars()
        {
            CachePlayersComponent();
            if (_playersComponentCache == null) return;
            if (!_playersComponentCache.IsSpotlightActive)
            {
                _playersComponentCache.ToggleSpotLightLayer(true, GenericMonoSingleton<ScriptReferenceManager>.Instance.Canvas_2400_1755.transform);
            }

            SetSpotLightColor();
            foreach (var winnerUserId in winnersUserId)
            {
                var player = _playersComponentCache?.GetPlayerByUserId(winnerUserId);
                if (player != null)
                {
                    player.SetParent(_playersComponentCache.SpotLightLayerTransform);
                    UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}: " +
                        $"{player.infoUsername}, is Eliminator and highlighted");
                }
                else
                {
                    UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}: " +
                        $"[{winnerUserId}] PlayerAvatar is null");
                }
            }

            foreach (var loserUserId in losersUserId)
            {
                var player = _playersComponentCache?.GetPlayerByUserId(loserUserId);
                if (player != null)
                {
                    player.SetParent(_playersComponentCache.SpotLightLayerTransform);
                    UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}: " +
                        $"{player.infoUsername}, is Eliminated and highlighted");
                }
                else
                {
                    UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}: " +
                        $"[{loserUserId}] PlayerAvatar is null");
                }
            }
        }

        /// <summary>
        /// Unlike HighLightPlayerAvatars, walks every player: listed ids move to the spotlight
        /// layer and all others return to their start parent, so each reveal set shows only its own
        /// winners highlighted.
        /// </summary>
        private void HighLightSpecificPlayerAvatars(List<int> playerIdsToHighlight)
        {
            CachePlayersComponent();
            if (_playersComponentCache == null) return;

            if (!_playersComponentCache.IsSpotlightActive)
            {
                _playersComponentCache.ToggleSpotLightLayer(true, GenericMonoSingleton<ScriptReferenceManager>.Instance.Canvas_2400_1755.transform);
            }

            SetSpotLightColor();
            var players = _playersComponentCache?.playerComponents;
            if (players == null)
            {
                UnityLogger.Instance.Error($"{nameof(MysteryBountyLottieComponent)}, {nameof(HighLightSpecificPlayerAvatars)}" +
                    $" : No player component found, list null");
                return;
            }

            // An empty list is only logged; the loop below then runs zero times.
            if (players.Count <= 0)
            {
                UnityLogger.Instance.Error($"{nameof(MysteryBountyLottieComponent)}, {nameof(HighLightSpecificPlayerAvatars)}" +
                    $" : No player component found, list empty)");
            }
            foreach (var item in players)
            {
                if (playerIdsToHighlight.Contains(item.userId))
                {
                    item.SetParent(_playersComponentCache.SpotLightLayerTransform);
                    UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}, " +
                        $"{nameof(HighLightSpecificPlayerAvatars)} : {item.infoUsername}, is Bounty winner" +
                        $" in this set and highlighted");
                }
                else
                {
                    item.SetToStartParentTransform();

                    UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}, " +
                        $"{nameof(HighLightSpecificPlayerAvatars)} : {item.infoUsername}, is not an Eliminator" +
                        $" in this set and unhighlighted");
                }
            }
        }

        /// <summary>
        /// With the defaults, avatars return to their start parent and the spotlight layer is
        /// switched off with a null parent; the reveal loop passes true and the canvas so the layer
        /// stays on between sets.
        /// </summary>
        private void SetPlayerAvatarsToOriginalParent(bool spotLightLayerActive = false, Transform spotlightParent = null)
        {
            CachePlayersComponent();
            if (_playersComponentCache == null) return;
            var players = _playersComponentCache?.playerComponents;
            if (players == null)
            {
                UnityLogger.Instance.Error($"{nameof(MysteryBountyLottieComponent)}, " +
                    $"{nameof(SetPlayerAvatarsToOriginalParent)}" +
                    $" : No player component found, list null");
            }
            else if (players.Count <= 0)
            {
                UnityLogger.Instance.Error($"{nameof(MysteryBountyLottieComponent)}, " +
                    $"{nameof(SetPlayerAvatarsToOriginalParent)}" +
                    $" : No player component found, list empty)");
            }
            else
            {
                foreach (var item in players)
                {
                    item.SetToStartParentTransform();

                    UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}, " +
                        $"{nameof(SetPlayerAvatarsToOriginalParent)} : {item.infoUsername}, is set to start parent");
                }
            }

            // Runs even when the player list is null or empty, so the spotlight state always
            // follows the arguments.
            _playersComponentCache?.ToggleSpotLightLayer(spotLightLayerActive, spotlightParent);

            if (spotLightLayerActive)
            {
                SetSpotLightColor();
            }
        }

        /// <summary>
        /// Applies the given PlayerState to every eliminated user in losersUserId; ids without a
        /// player are only logged.
        /// </summary>
        private void SetLosersSeatState(PlayerState stateToSet)
        {
            CachePlayersComponent();
            if (_playersComponentCache == null) return;

            foreach (var loserUserId in losersUserId)
            {
                var player = _playersComponentCache?.GetPlayerByUserId(loserUserId);
                if (player != null)
                {
                    player.SetPlayerState(stateToSet);

                    UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}: " +
                        $"{player.infoUsername}'s state is set to: {stateToSet}");
                }
                else
                {
                    UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}: " +
                        $"[{loserUserId}] PlayerAvatar is null");
                }
            }
        }

        private void HideAllPlayerCards()
        {
            CachePlayersComponent();
            if (_playersComponentCache == null)
            {
                UnityLogger.Instance.Log($"[{nameof(MysteryBountyLottieComponent)}] " +
                    $"{nameof(HideAllPlayerCards)}: playersComponent is null");
                return;
            }
            var players = _playersComponentCache.playerComponents;
            if (players == null)
            {
                UnityLogger.Instance.Log($"[{nameof(MysteryBountyLottieComponent)}] " +
                    $"{nameof(HideAllPlayerCards)}: playerComponents list is null");
                return;
            }
            // Null entries in the player list are skipped.
            foreach (var player in players)
            {
                if (player != null) player.HideCards();
            }
        }

        private void HideAllBoardCards()
        {
            CachePlayersComponent();
            if (_playersComponentCache == null)
            {
                UnityLogger.Instance.Log($"[{nameof(MysteryBountyLottieComponent)}] " +
                    $"{nameof(HideAllBoardCards)}: playersComponent is null");
                return;
            }

            // Only boards reporting IsBoardOpen are faded to alpha 0; absent or closed boards are
            // left as they are.
            if (_playersComponentCache.mainBoardOpenCards != null
                && _playersComponentCache.mainBoardOpenCards.IsBoardOpen)
            {
                _playersComponentCache.mainBoardOpenCards.SetAlpha(0);
            }

            if (_playersComponentCache.secondBoardOpenCards != null
                && _playersComponentCache.secondBoardOpenCards.IsBoardOpen)
            {
                _playersComponentCache.secondBoardOpenCards.SetAlpha(0);
            }

            if (_playersComponentCache.thirdBoardOpenCards != null
                && _playersComponentCache.thirdBoardOpenCards.IsBoardOpen)
            {
                _playersComponentCache.thirdBoardOpenCards.SetAlpha(0);
            }
        }

        private void HideAllChipStacksAndPots()
        {
            CachePlayersComponent();
            if (_playersComponentCache == null)
            {
                UnityLogger.Instance.Log($"[{nameof(MysteryBountyLottieComponent)}] " +
                    $"{nameof(HideAllPlayerCards)}: playersComponent is null");
                return;
            }

            // The bank chips are reset and force-hidden, and stay hidden until
            // SetForceHidden(false) runs in OnTableReset or on a hole-card deal outside init.
            _playersComponentCache.bankChipsComponent?.Reset();
            _playersComponentCache.bankChipsComponent?.SetForceHidden(true);

            var players = _playersComponentCache.playerComponents;
            if (players == null)
            {
                UnityLogger.Instance.Log($"[{nameof(MysteryBountyLottieComponent)}] " +
                    $"{nameof(HideAllPlayerCards)}: playerComponents list is null");
                return;
            }

            foreach (var player in players)
            {
                if (player != null)
                    player.userChipsComponent.Hide();
            }
        }

        /// <summary>
        /// Kills running tweens on the panel first so repeated calls do not fight, then scales it
        /// from 0 to 1 with InBack while moving it from -35 to 40 in the same 0.5 s. Exceptions are
        /// logged and swallowed, so they do not propagate into the DOTween delayed call that
        /// invokes this.
        /// </summary>
        private void SetBountyAmountWinningsText()
        {
            try
            {
                BountyAmountsParentTextParent.DOKill();
                bountyAmountsParentCanvasGroup.alpha = 1;
                BountyAmountsParentTextParent.localScale = Vector3.zero;
                BountyAmountsParentTextParent.DOScale(Vector3.one, 0.5f).SetEase(Ease.InBack).OnComplete(delegate
                {
                    UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}: " +
                        $"{nameof(SetBountyAmountWinningsText)}: " +
                        $"amount: {bountyAmountsTextsPool[0].text}, " +
                        $"active: {bountyAmountsTextsPool[0].gameObject.activeSelf}, " +
                        $"alpha: {bountyAmountsParentCanvasGroup.alpha}, " +
                        $"scale: {BountyAmountsParentTextParent.localScale}");
                });
                BountyAmountsParentTextParent.localPosition = new Vector3(0, BountyAmountRevealStartPositionY, 0);
                BountyAmountsParentTextParent.DOLocalMoveY(BountyAmountRevealEndPositionY, 0.5f).SetEase(Ease.Linear);
            }
            catch (Exception e)
            {
                UnityLogger.Instance.Error(e.ToString());
            }

        }

        private void HideBountyAmountWinningsText()
        {
            try
            {
                // Alpha goes back to 1 while the texts are emptied and deactivated; the reveal
                // loop sets it to 0 again at the start of the next set.
                bountyAmountsParentCanvasGroup.alpha = 1;
                ResetBountyAmountPool();
            }
            catch (Exception e)
            {
                UnityLogger.Instance.Error(e.ToString());
            }
        }

        #endregion

        #region Private Animation Sequencing

        private void OnSkipButtonClick()
        {
            // Treated as a completed stop, so audio keeps playing.
            StopLottie(true);
        }

        /// <summary>
        /// The try block only logs about the bean; the finally block always runs, so the intro
        /// plays even for a null bean. A null mysteryLevels makes the Count check throw, which the
        /// catch logs before finally still runs.
        /// </summary>
        private void PlayIntroLottie(MysteryBountyDistributionBean bean, Action<bool> onComplete = null)
        {
            try
            {
                if (bean == null)
                {
                    UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}: " +
                        $"{nameof(MysteryBountyDistributionBean)} is null");
                }

                if (bean?.mysteryLevels.Count == 0)
                {
                    UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}: " +
                        $"{nameof(MysteryBountyDistributionBean)} list is empty");
                }
            }
            catch (Exception e)
            {
                UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}: Exception: {e.Message}");
            }
            finally
            {
                CachePlayersComponent();
                if (_playersComponentCache != null)
                {
                    if (!_playersComponentCache.IsSpotlightActive)
                    {
                        // The spotlight layer is switched on under the same canvas the intro plays
                        // on and stays on until the intro completes.
                        _playersComponentCache.ToggleSpotLightLayer(true, GenericMonoSingleton<ScriptReferenceManager>.Instance.Canvas_2400_1755.transform);
                    }
                    SetSpotLightColor();
                }

                RectTransform parent = GenericMonoSingleton<ScriptReferenceManager>.Instance.Canvas_2400_1755.GetRectTransform();
                // On completion the spotlight is switched off and the distribution starts; a
                // failed intro reaches PlayDistributionAnimation with false, which returns at
                // once.
                PlayLottie(MysteryBountyLottieType.ITM_MysteryBounty,
                isIntroFinished => {
                    _playersComponentCache?.ToggleSpotLightLayer(false);
                    PlayDistributionAnimation(isIntroFinished, bean, parent, null, onComplete);
                },
                parent,
                duration => {
                    // onStarted receives the animation duration: the total text appears at scale
                    // 0, grows over 0.5 s after 1.5 s while counting from 0 to the pool in 1.2 s,
                    // and hides 0.25 s before the end. Example: a 6 s intro finishes counting at
                    // 2.7 s and hides the text at 5.75 s.
                    totalBountyAmountTextParent.localScale = Vector3.zero;
                    totalBountyAmountTextParent.gameObject.SetActive(true);
                    totalBountyAmountTextParent.SetAsLastSibling();
                    DOVirtual.DelayedCall(1.5f, () =>
                    {
                        totalBountyAmountTextParent.DOScale(Vector3.one, 0.5f);
                        displayedNumber = 0;
                        // A missing pool counts up to 0; the double is narrowed to float for the
                        // tween.
                        float target = (float)totalBountyAmount.GetValueOrDefault();
                        // displayedNumber is a field so the tween getter and setter share storage;
                        // each update reformats it into the text.
                        DOTween.To(() => displayedNumber, x => displayedNumber = x, target, 1.2f)
                            .OnUpdate(() =>
                            {
                                totalBountyAmountText.SetText(
                                Extension.Taxonomy(displayedNumber, CURRENCY.INTERNATIONAL, false, false, "DEFAULT", true)
                            );
                            });
                    });
                    DOVirtual.DelayedCall((float)duration - 0.25f, () =>
                    {
                        totalBountyAmountTextParent.gameObject.SetActive(false);
                    });
                });
                // The intro sound starts right after the intro is requested, whether or not a
                // handle was free.
                Scoped.Get<SoundComponent>().PlayAudioClip(SoundType.MBITMSound, true);
                UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}: Playing intro lottie");
            }
        }

        private void PlayDistributionAnimation(bool isIntroFinished, MysteryBountyDistributionBean bean,
            RectTransform parent, Action<bool> onHeaderAnimationComplete = null, Action<bool> onGridAnimationComplete = null)
        {
            // A failed intro skips the grid and the avatar spell effects entirely.
            if (!isIntroFinished) return;

            List<GridCellData> miniGridCellDatas = new List<GridCellData>();
            UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}, " +
                $"Levels count: {bean.mysteryLevels.Count}");
            // Null fields of each level fall back to their defaults, so a level with no values
            // becomes a non-special cell with zero count and zero amount.
            foreach (var data in bean.mysteryLevels)
            {
                GridCellData cellData = new GridCellData()
                {
                    IsSpecial = data.isSpecial.GetValueOrDefault(),
                    TotalCount = data.totalCount.GetValueOrDefault(),
                    AmountPerBounty = data.amountPerBounty.GetValueOrDefault()
                };
                miniGridCellDatas.Add(cellData);
            }
            if (mysteryBountyGridAnimation == null)
            {
                mysteryBountyGridAnimation = Instantiate(mysteryBountyGridAnimationPrefab, parent);
            }
            
            // SetParent keeps the reused instance under the given parent; with the default
            // worldPositionStays it keeps its world position.
            mysteryBountyGridAnimation.transform.SetParent(parent);

            // The header callback calls StopLottie(true), which stops every handle and resets the
            // elimination state and IsPlaying; only a successful grid callback spawns the avatar
            // spell effects.
            mysteryBountyGridAnimation.PlayAnimation(totalBountyAmount.GetValueOrDefault(), miniGridCellDatas, isIntroFinished =>
            {
                StopLottie(true);
                onHeaderAnimationComplete?.Invoke(isIntroFinished);
            }, isGridFinished =>
            {
                if (isGridFinished)
                {
                    PlayAvatarSpellLotties();
                }
            });

            UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}: Playing Distribution Animation");
        }

        private void PlayAvatarSpellLotties()
        {
            // Refreshed here because the grid callback can arrive after the players component was
            // first set up.
            CachePlayersComponent();

            if (_playersComponentCache == null)
            {
                UnityLogger.Instance.Error($"{nameof(MysteryBountyLottieComponent)}: {nameof(PlayAvatarSpellLotties)}: " +
                    $"Players component cache is null");
                return;
            }

            foreach (PlayerComponent playerComponent in _playersComponentCache.playerComponents)
            {
                RectTransform cachedRectTransform = playerComponent.activeHolder;

                // Only avatars whose activeHolder is active get an effect, and each one also plays
                // the post-ITM sound.
                if (cachedRectTransform.gameObject.activeSelf)
                {
                    GameObject lotGameObject = Instantiate(avatarSpellLottiePrefab, cachedRectTransform);
                    lotGameObject.transform.localPosition = Vector3.zero;
                    lotGameObject.transform.localRotation = Quaternion.identity;
                    // The negative Y scale flips the effect vertically at 1.35 times its size;
                    // SetAsLastSibling draws it after the avatar's other children.
                    lotGameObject.transform.localScale = new Vector3(1.35f, -1.35f, 1.35f);
                    lotGameObject.transform.SetAsLastSibling();
                    lotGameObject.SetActive(true);
                    Scoped.Get<SoundComponent>().PlayAudioClip(SoundType.MBPostITMSound, true);
                }
            }
        }

        private void PlayElimination(bool showSkip,
            IReadOnlyDictionary<string, MysteryBountyWinnerData> mysteryBountyWinnerData)
        {
            // Stopping first invalidates any earlier elimination set and clears skip listeners
            // before new ones are added.
            StopLottie(true);

            showSkipButton = showSkip;
            IsPlaying = true;
            var skip = SkipButton;
            if (skip != null)
            {
                skip.gameObject.SetActive(showSkipButton);
                if (showSkipButton) skip.onClick.AddListener(OnSkipButtonClick);
            }

            // Cards and boards are hidden and winners and losers highlighted before the per-seat
            // animations start.
            HideAllPlayerCards();
            HideAllBoardCards();

            HighLightPlayerAvatars();

            Scoped.Get<TournamentEvents>().ToggleDealButton(false);
            // Runs once, after every winner and loser animation has completed; its success flag is
            // not checked, so the reveal starts even when an animation failed. Any earlier reveal
            // coroutine is stopped before a new one starts.
            Action<bool> onCompletedWinnerEffect = (eliminationCompleted) =>
            {
                if (!IsPlaying) return;
                if (orbRevealCoRoutine != null)
                {
                    StopCoroutine(orbRevealCoRoutine);
                }
                orbRevealCoRoutine = StartCoroutine(PlayBountyOrbRevealLoop(mysteryBountyWinnerData));
            };

            // PlayLottie routes Elimination to the per-seat winner and loser handles instead of the
            // general and reserve slots.
            PlayLottie(
                MysteryBountyLottieType.Elimination,
                onCompletedWinnerEffect,
                eliminatorPlayerSeatIds: eliminatorPlayerSeatIdsSet?.ToList(),
                eliminatedPlayerSeatIds: eliminatedPlayerSeatIdsSet?.ToList());
            // The elimination sound starts as soon as the animations are requested.
            Scoped.Get<SoundComponent>().PlayAudioClip(SoundType.MBEliminationSound, true);

            UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}: Playing Elimination Lottie");
        }
        /// <summary>
        /// Handle of the running reveal loop, used to stop it before a new one starts; StopLottie
        /// nulls it.
        /// </summary>
        Coroutine orbRevealCoRoutine;
        float displayedNumber;
        /// <summary>
        /// Cached so every reveal set yields the same instance instead of allocating a new one.
        /// </summary>
        private WaitForSeconds waitForSpecialBountyReveal = new WaitForSeconds(SpecialBountyRevealDuration);
        private WaitForSeconds waitForNormalBountyReveal = new WaitForSeconds(NormalBountyRevealDuration);

        /// <summary>
        /// Each dictionary key is a JSON array of winner user ids, such as "[12,34]", which becomes
        /// the list {12, 34}. For each entry in the dictionary's enumeration order it resets the
        /// previous highlights and winnings text, highlights this set's winners, fills one amount
        /// text per loser, plays the gold or normal reveal and waits 15 or 10 s.
        /// </summary>
        private IEnumerator PlayBountyOrbRevealLoop(IReadOnlyDictionary<string, MysteryBountyWinnerData> mysteryBountyWinnerData)
        {
            if (mysteryBountyWinnerData != null && mysteryBountyWinnerData.Count > 0)
            {
                Scoped.Get<TournamentEvents>().ToggleDealButton(false);
                List<int> winnerIdsToHighlight = CollectionPool<List<int>, int>.Get();
                foreach (var item in mysteryBountyWinnerData)
                {
                    (string winnerIdsJson, MysteryBountyWinnerData bountyWinnerData) = item;
                    HideWinningsTextOnPlayer();

                    // All avatars return to their start parent while the spotlight layer stays on,
                    // so the previous set's highlights are gone before this set's winners are
                    // highlighted.
                    SetPlayerAvatarsToOriginalParent(spotLightLayerActive: true,
                        spotlightParent: GenericMonoSingleton<ScriptReferenceManager>.Instance.Canvas_2400_1755.transform);

                    // The amounts stay invisible until SetBountyAmountWinningsText sets the alpha
                    // back to 1 later in the reveal.
                    bountyAmountsParentCanvasGroup.alpha = 0.0f;

                    BountyAmountsParentTextParent.localScale = Vector3.one;

                    UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}: Winners id as key, {winnerIdsJson}");
                    winnerIdsToHighlight?.Clear();
                    // Deserialization replaces the list reference; JSON null yields null and an
                    // empty array yields an empty list, both only logged, and the reveal for the
                    // set still goes ahead.
                    winnerIdsToHighlight = JsonConvert.DeserializeObject<List<int>>(winnerIdsJson);

                    if (winnerIdsToHighlight == null)
                    {
                        UnityLogger.Instance.Error($"{nameof(MysteryBountyLottieComponent)}: List: winnerIdsToHighlight is null");
                    }
                    else if (winnerIdsToHighlight.Count <= 0)
                    {
                        UnityLogger.Instance.Error($"{nameof(MysteryBountyLottieComponent)}: List: winnerIdsToHighlight's count is zero or less");
                    }
                    else
                    {
                        HighLightSpecificPlayerAvatars(winnerIdsToHighlight);
                    }

                    // A set with no data or no losers is skipped without waiting, so the next set
                    // starts in the same frame.
                    if (bountyWinnerData == null || bountyWinnerData.losers.Count == 0) continue;

                    bool isSpecialMysteryBountyRevealType = false;

                    // losers, bountyType, bountyAmount and the text pool are matched by position.
                    // Example: types NORMAL and mega give a purple first text and a gold second
                    // text, and the set plays the gold reveal because the comparison ignores case.
                    for (int index = 0; index < bountyWinnerData.losers.Count; index++)
                    {
                        var bountyType = bountyWinnerData.bountyType[index];
                        bool isSpecialOrMegaBountyWinMade = bountyType.Equals("SPECIAL", StringComparison.InvariantCultureIgnoreCase) ||
                          bountyType.Equals("MEGA", StringComparison.InvariantCultureIgnoreCase);

                        // Once any loser in the set is SPECIAL or MEGA, the whole set uses the
                        // gold reveal and its longer wait.
                        isSpecialMysteryBountyRevealType = isSpecialMysteryBountyRevealType || isSpecialOrMegaBountyWinMade;

                        TMP_ColorGradient textColorGradient = isSpecialOrMegaBountyWinMade ? GoldenTextColorGradient : PurpleTextColorGradient;

                        TextMeshProUGUI currentTextMesh = bountyAmountsTextsPool[index];
                        currentTextMesh.colorGradientPreset = textColorGradient;
                        currentTextMesh.SetText(Extension.Taxonomy(bountyWinnerData.bountyAmount[index], CURRENCY.INTERNATIONAL, false, false, "DEFAULT", true));
                        currentTextMesh.gameObject.SetActive(true);
                    }

                    float amountShowTimeStamp = 0;
                    float amountHideTimeStamp = 0;
                    MysteryBountyLottieType mysteryBountyLottieType;
                    WaitForSeconds waitForSeconds;

                    if (isSpecialMysteryBountyRevealType)
                    {
                        mysteryBountyLottieType = MysteryBountyLottieType.Reveal_Gold;
                        waitForSeconds = waitForSpecialBountyReveal;
                        // Amounts show 11.75 s and hide 14.9 s after the gold reveal starts, both
                        // inside the 15 s wait; the normal reveal shows them at 7.25 s and hides
                        // them at 10 s.
                        amountShowTimeStamp = 11.75f;
                        amountHideTimeStamp = 14.9f;
                    }
                    else
                    {
                        mysteryBountyLottieType = MysteryBountyLottieType.Reveal_Normal;
                        waitForSeconds = waitForNormalBountyReveal;
                        amountShowTimeStamp = 7.25f;
                        amountHideTimeStamp = NormalBountyRevealDuration;
                    }

                    // The delays count from the moment playback starts, not from this call; if
                    // both shared handles are busy, onStarted never fires and no amounts appear,
                    // yet the wait below still elapses.
                    PlayLottie(mysteryBountyLottieType, onStarted: duration =>
                    {
                        // Clears MonoBehaviour Invoke calls on this component before the amount
                        // show and hide are scheduled.
                        CancelInvoke();
                        DOVirtual.DelayedCall(amountShowTimeStamp, SetBountyAmountWinningsText);
                        DOVirtual.DelayedCall(amountHideTimeStamp, HideBountyAmountWinningsText);
                    });

                    Scoped.Get<SoundComponent>().PlayAudioClip(mysteryBountyLottieType ==
                        MysteryBountyLottieType.Reveal_Gold ? SoundType.MBGoldenRevealSound : SoundType.MBNormalRevealSound, true);
                    UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}: " +
                        $"Playing Reveal lottie, reveal type: {mysteryBountyLottieType}");
                    // The wait is fixed by reveal type and does not track the animation's real
                    // length.
                    yield return waitForSeconds;
                }
                // The list is cleared and handed to CollectionPool before the final cleanup.
                winnerIdsToHighlight?.Clear();
                CollectionPool<List<int>, int>.Release(winnerIdsToHighlight);
                OnMysteryBountyRevealComplete();
            }
            else
            {
                yield return null;// no reveal runs when there are no winnings for mystery bounty; only the cleanup does.
                OnMysteryBountyRevealComplete();
            }
        }

        /// <summary>
        /// Stops all playback, clears the skip button and blackout, returns avatars to their start
        /// parent with the spotlight off, then shows the accumulated winnings on the players.
        /// </summary>
        private void OnMysteryBountyRevealComplete()
        {
            StopLottie(true);
            var skip = SkipButton;
            if (skip != null)
            {
                skip.onClick.RemoveAllListeners();
                skip.gameObject.SetActive(false);
            }
            blackoutSequence?.Kill();
            if (blackOutImage != null) blackOutImage.gameObject.SetActive(false);
            IsPlaying = false;
            SetPlayerAvatarsToOriginalParent();
            ShowWinningsTextOnPlayer();
            UnityLogger.Instance.Log($"{nameof(MysteryBountyLottieComponent)}: MysteryBountyRevealComplete");
        }

        private void ShowWinningsTextOnPlayer()
        {
            // Uses the cached players component without refreshing it; the map holds every winner
            // recorded since the last table reset, not only the last set.
            foreach (var (userId, amountWon) in playerId_winningsMap)
            {
                PlayerComponent player = _playersComponentCache?.GetPlayerByUserId(userId);
                if (player != null)
                {
                    player.ShowWinner(amountWon, false, true);
                }
            }
        }

        /// <summary>
        /// Hides the winner display on every player, not only on winners; a missing or empty player
        /// list makes this a no-op.
        /// </summary>
        private void HideWinningsTextOnPlayer()
        {
            CachePlayersComponent();
            var players = _playersComponentCache?.playerComponents;

            if (players == null || players.Count == 0) return;
            foreach (var player in players)
            {
                player.HideWinner();
            }
        }

        #endregion
    }
}
