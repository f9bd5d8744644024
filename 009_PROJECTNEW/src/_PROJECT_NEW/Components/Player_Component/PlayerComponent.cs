/*
 * Drives the UI of one table seat: which of its empty, reserved or active holders shows, the
 * player's avatar, name, balance and status badge, the turn timer, the winner amount and
 * particles, win-equity labels, the dealer icon, the bounty panel and a special-tag badge with its
 * reveal intro. A PlayersComponent calls Initialize with the seat number, then UpdatePlayerUI
 * after each rearrangement; that places the child widgets by the side of the table the seat ends
 * up on. Setters such as SetBalance, SetStatus, ShowWinner and ShowTimer update the seat as play
 * goes on, and ResetPlayerData returns it to an empty baseline. Shared state in TableDataManager,
 * GameState and TableSettingsComponent decides what is visible. The special-tag code shares the
 * seat slot with the power-up or action-multiplier icon of aicPlayerComponent, so the two are
 * shown, hidden and restored together.
 */
using DG.Tweening;
using LottiePlayer_Animation.Bridge;
using LottiePlayer_Animation;
using PimDeWitte.UnityMainThreadDispatcher;
using NorneVel.TableEvents.Model;
using Sirenix.OdinInspector;
using SkiaSharp.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils;
using VGExtension;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.GameUtilities;
using _PROJECT_NEW.Scripts.UnityUtils;
using _PROJECT_NEW.Scripts.SpecialPlayerTag;
using GameUtilities;
using Newtonsoft.Json;

namespace _PROJECT_NEW.Components.Player_Component
{
    public class PlayerComponent : SerializedMonoBehaviour
    {
        /// <summary>
        /// Passed as the fifth argument to Extension.Taxonomy whenever the balance text is built,
        /// in both SetBalance and ConvertStacks, so the two stay consistent.
        /// </summary>
        private const string userAmountBBDisplay = "30%";

            private const string userWinAmountBBDisaply = "30%";

                /// <summary>
                /// Fraction of remaining time (the timer fill amount) at or below which the timer
                /// switches to red sprites and the local player's side clock counts down. With a 20
                /// second timer this begins when 8 seconds remain.
                /// </summary>
                private const float timerEndWarningLimit = 0.4f;

                    /// <summary>
                    /// Fill fraction at or below which the outline rotation tween restarts once per
                    /// turn. PlayEliminatedLottie also uses this value as the delay in seconds
                    /// before HidePlayer runs.
                    /// </summary>
                    private const float timerOutlineReverseLimit = 0.2f;

                        /// <summary>
                        /// Scale the timer's fill edge tweens toward, yoyo-looping, while a turn
                        /// runs. The timer coroutine restores timerFillEdgeDefaultSize at the end.
                        /// </summary>
                        private const float timerFillEdgeZoomSize = 0.19f;

                            private const float timerFillEdgeDefaultSize = 0.15f;

                                /// <summary>
                                /// Duration in seconds of the outline's rotation tween toward
                                /// timerOutlineRotAnim.
                                /// </summary>
                                private const float timerOutlineEffectEaseSpeed = 10f;

                                    /// <summary>
                                    /// Delay in seconds before the emoji parent appears while the
                                    /// pointer hovers an opponent. Initialize also uses it as the
                                    /// duration of the seat's scale-in tween.
                                    /// </summary>
                                    private const float hoverDurationForEmojiParent = 0.25f;

                                        private const float delayTimeEvChopDecisionUI = 2f;

                                            [SerializeField]
        public AICPlayerComponent aicPlayerComponent;

                                                [SerializeField]
                                                    private StatusHandler statusHandler;

                                                            public BlackOutManager blackOutManager;

                                                                [SerializeField]
                                                                    private Image playerBoxOutline;

                                                                        [Header("Info")]
        public int infoAvatarNumber;

            public int userId;

                public string infoUsername;

                    public double infoBalanceAmount;

                        public double infoBountyAmount;

                            public StatusLabel infoStatusLabel;

                                    [Header("References")]
        [Header("Child Components")]
        public DealCardsComponent dealCardsComponent;

            public UserChipsComponent userChipsComponent;

                public ChatBubbleComponent chatBubbleComponent;

                    [SerializeField]
                    private DealFlagComponent dealFlagComponent;

                            public HandStrengthMeterComponent handStrengthMeter;

                                [SerializeField]
                                private HorizontalLayoutGroup playerWiningEquityLG;

                            public WinningEquity mainBoardWinningEquity;

                        public WinningEquity secondBoardWinningEquity;

                    [SerializeField]
                    private HoverOnAvatar hoverOnAvatar;

                [SerializeField]
                public PlayerEmojiButtonComponent emojiButtonComponent;

            [Header("Dealer Icon")]
                [SerializeField]
                    private RectTransform dealerIcon;

                [SerializeField]
                    private List<RectTransform> dealerIconPositions6P;

            [SerializeField]
                private List<RectTransform> dealerIconPositions8P;

        [Header("Child Components Positions")]
                public Dictionary<RectTransform, RectTransform> topPositions;

            public Dictionary<RectTransform, RectTransform> rightPositions;

                public Dictionary<RectTransform, RectTransform> bottomPositions;

                    public Dictionary<RectTransform, RectTransform> leftPositions;

                        [Header("Layout")]
        [SerializeField]
        public RectTransform emptyHolder;

            public GameObject buyInText;

                public GameObject emptyText;

                    public RectTransform reservedHolder;

                        public RectTransform activeHolder;

                            [SerializeField]
                            private Transform stroke;

                                [Header("Buttons")]
        public Button emptyBtn;

            public Button reservedBtn;

                public Image playerEmojiOutline;

                    public RectTransform userEmojiBtnPositionRectTransform;

                        [SerializeField]
                        private TextMeshProUGUI balanceChipsAmount;

                            [Header("Base")]
        [SerializeField]
        private RawImage avatar;

            [SerializeField]
            private TextMeshProUGUI username;

                [Header("Timer")]
        [SerializeField]
        private GameObject turnParticleEffectObject;

            [SerializeField]
            private GameObject winnerBurstParticleEffect;

                [SerializeField]
                private GameObject winnerLoopParticleEffect;

                    [SerializeField]
                    private Image timerBackImage;

                        [SerializeField]
                        private Sprite blueTimerFillSprite;

                            [SerializeField]
                            private Sprite redTimerFillSprite;

                                [SerializeField]
                                private Sprite blueTimerEdgeSprite;

                                    [SerializeField]
                                    private Sprite redTimerEdgeSprite;

                                        [SerializeField]
                                        private Sprite redLinearGradient;

                                            [SerializeField]
                                            private Sprite blueLinearGradient;

                                                [SerializeField]
                                                private Image timerFillEdgeImage;

                                                    [SerializeField]
                                                    private Image timerOutlineImage;

                                                        [SerializeField]
                                                        private Image timerFrontImage;

                                                        [SerializeField]
                                                            private TextMeshProUGUI winnerAmount;

                                                                [Header("Chip Leader Icon")]
        [SerializeField]
        private List<Sprite> chipLeaderRankSprites;

            [SerializeField]
            private Image chipLeaderIcon;

                [Header("VPip")]
        [SerializeField]
        public RectTransform vpipStats;

            [SerializeField]
            public TextMeshProUGUI vpipStatsText;

                /// <summary>
                /// Target local rotation for the outline tween. It is used with
                /// RotateMode.FastBeyond360, so it spins as given rather than by the shortest path.
                /// </summary>
                private Vector3 timerOutlineRotAnim = new(0, 0, -180);

                /// <summary>
                /// Set by ToggleWinner (false only for bounty winnings) and read again by
                /// ConvertStacks. A later stack-display change then formats the win text the same
                /// way it was first shown.
                /// </summary>
                private bool shouldConvertWinnerAmountToBB = true;

                /// <summary>
                /// Scale for both equity labels when a second board's label joins the layout group.
                /// </summary>
                private Vector3 winEquityShrinkScale = new(0.82f, 0.82f, 0.82f);

                        [Header("Info panel")]
    [SerializeField]
    public RectTransform noteIcon;

        [SerializeField]
        private Image noteIconOutline;

    [SerializeField]
    private int seatNumber;

        [SerializeField]
        private PlayerEVCashout playerEVCashout;

            [SerializeField]
                private Transform playerSplashWinHolder;
            [SerializeField]
                private Transform playerSplashWinTextHolder;
        [SerializeField] private PlayerSplashAnimation playerSplashAnimation;
        [SerializeField]
            private RectTransform anteChipAnimationRectTransform;

                [SerializeField]
                    private Image anteChipAnimationIcon;

                            [SerializeField]
                            private SharedSplashAnimation sharedSplashAnimation;
        [SerializeField]
        private RectTransform chipsCollectionReference;
        [SerializeField]
        private LeaderboardWinnerAnimation leaderboardWinnerAnimation;

        [field: SerializeField]
                                public GameObject StatsGameObject { get; private set; }

                                    public SharedSplashAnimation SharedSplashAnimation => sharedSplashAnimation;
                                public RectTransform ChipsCollectionReference => chipsCollectionReference;
                            public LeaderboardWinnerAnimation LeaderboardWinnerAnimation => leaderboardWinnerAnimation;

                        /// <summary>
                        /// Seat index handed to UpdatePlayerUI after rearrangement. Chips, chat
                        /// bubble, dealer icon and extra-timer tag placement read it, while
                        /// SeatNumber stays the index given to Initialize.
                        /// </summary>
                        public int SeatNumberAfterRearrangement => updatedSeatNumber;
                    public int SeatNumber => seatNumber;

                private int updatedSeatNumber;

        [SerializeField]
            private ParticleSystem offloadChipParticleSystem;

                [SerializeField]
                    private GameObject eliminatedLottiePrefab;

                    private PlayersComponent playersComponent;

                /// <summary>
                /// Non-null only while this seat owns the shared timer shown by
                /// playerTimerComponent. HideTimer acts only when it is set.
                /// </summary>
                private RectTransform timeEntityRef;
        /// <summary>
        /// Found once in Awake with FindFirstObjectByType, so every seat shares the same timer and
        /// dealer block instances.
        /// </summary>
        private PlayerTimerComponent playerTimerComponent;

            private RectTransform dealerIconEntityRef;
        private DealerBlockComponent dealerBlockComponent;

        /// <summary>
        /// Makes AnteAnimation play at most once until Reset clears it.
        /// </summary>
        private bool isCurrentAnteAnimationPlayed;

        public PlayersComponent PlayersComponent => playersComponent;

        public PlayerSplashAnimation SpawnedPlayerSplashAnimation { get; private set; }

        public TablePosition PositionOnTable => currentPositionOnTable;

        /// <summary>
        /// Last amount passed to ToggleWinner, kept so ConvertStacks can rebuild the winner text.
        /// </summary>
        private double _winnerAmount;

        private bool allowFoldHoveEffect;
                    /// <summary>
                    /// Stack plus chips already in front of the player this round; the bet counts
                    /// as 0 when userChipsComponent is null. Example: balance 1000 with 200 bet
                    /// gives 1200.
                    /// </summary>
                    public double UserSeatBalance => infoBalanceAmount + (userChipsComponent?.currentBetAmount ?? 0d);

        const string elimatedLottiePath = "Lottie/PlayerEliminated/eliminated";

        // Lottie animation
        private SkottiePlayerV2 skottiePlayer;

        private Color redTintColor;

        [SerializeField]

            private BountyPanelHandler bountyPanelHandler;

            /// <summary>
            /// Set by UpdateChildrenPosition. Until then it holds the enum's first member, Top.
            /// </summary>
            private TablePosition currentPositionOnTable;

            public PlayerStatsHandler playerStatsHandler;
            /// <summary>
            /// Captured in Awake before anything reparents the seat. SetToStartParentTransform puts
            /// the seat back there during ResetPlayerData.
            /// </summary>
            private Transform startParentTransform;

            private int startSiblingIndex;

            /// <summary>
            /// True between pointer enter and exit. It blocks duplicate enter handling and lets the
            /// delayed EnableEmojiParentOnHover check the pointer is still over the seat.
            /// </summary>
            private bool isPointerHove;

                private GameObject myExtraTimerTagObject;

                    /// <summary>
                    /// Evaluated on each access from infoUsername, so it changes as soon as the
                    /// name is set or cleared.
                    /// </summary>
                    public bool IsLocalPlayer =>  GameState.IsCurrentPlayer(infoUsername);
                    /// <summary>
                    /// Held so ShowWinner and HideWinner can stop a running winner coroutine before
                    /// starting a new one. ToggleWinner clears it when it finishes.
                    /// </summary>
                    private Coroutine toggleWinnerCoroutine;
            private Coroutine showTimerCoroutine;

            /// <summary>
            /// Side of the table, taken from which axis of the seat's anchored position is larger.
            /// </summary>
            public enum TablePosition
            {
                Top,
                Right,
                Bottom,
                Left
            }

            /// <summary>
            /// Selects which single holder SetPlayerState shows.
            /// </summary>
            public enum PlayerState
            {
                Empty,
                Reserved,
                Active
            }

            [Header("Special Palyer TAG")]
            [SerializeField]
            private GameObject playerSpecialTagImageObj;
            [SerializeField]
            private GameObject playerLiveTagImageObj;
        [SerializeField]
        private GameObject powerUpShimmer;
        [SerializeField]
        private GameObject specialTagShimmer;
        [SerializeField]
        private GameObject actionMultiplierShimmer;
        [SerializeField]
        private GameObject livePlayerRing;
        /// <summary>
        /// SpecialPlayerTagBadge attached to playerSpecialTag prefab's PlayerSpecialTagImageObj.
        /// Keeps Avatar/AIC+/AIC booster pairing state, fade in/out (and flip when enabled).
        /// </summary>
        public SpecialPlayerTagBadge _specialTagBadge;

            [Header("Special Palyer TAG Animation Obj Ref")]
            [Tooltip("Reveal played when a tagged player sits down. Owns its own panel, lottie and timings.")]
            [SerializeField]
                private SpecialPlayerTagIntro specialPlayerTagIntro;

                /// <summary>
                /// Server live flag. The live tag shows only while this is true and no intro or
                /// entrance animation holds it back.
                /// </summary>
                private bool _isSpecialPlayerLive;
        /// <summary>
        /// True from ShowSpecialPlayerTagAfterIntro until its entrance callback.
        /// HideSpecialPlayerTag, KillSpecialPlayerTagIntro and OnDisable also clear it.
        /// </summary>
        private bool _isSpecialTagEntranceRunning;

        [SerializeField]
            private LottiePlayerBridge specialTagLottie;

            #region Animation Methods
            public bool IsSpecialPlayerTagIntroPlaying =>
               specialPlayerTagIntro != null && specialPlayerTagIntro.IsPlaying;
            /// <summary>
            /// Returns whether the intro actually started. The companion icon is hidden for the
            /// intro and put back to its earlier enabled state, either in the finish callback or at
            /// once if Play refuses. On start the action multiplier is held and the live tag
            /// re-applied, which keeps it hidden while the intro plays.
            /// </summary>
            public bool PlaySpecialPlayerTagIntro(System.Action onPanelFinished)
            {
                if (specialPlayerTagIntro == null) return false;

                // AIC companion shares this seat slot (hidden below when a tag intro is on)
                var companion = CompanionBadgeIcon;
                // Capture the state before disabling it, so both the callback and the refused path
                // restore what was there rather than forcing the icon on.
                bool wasCompanionVisible = companion != null && companion.enabled;
                if (companion != null) companion.enabled = false;

                bool started = specialPlayerTagIntro.Play(userId, () =>
                {
                    if (companion != null) companion.enabled = wasCompanionVisible;
                    onPanelFinished?.Invoke();
                });
                if (!started && companion != null) companion.enabled = wasCompanionVisible;
                if (started)
                {
                    HoldActionMultiplierForSpecialTag(true);
                    ApplySpecialPlayerLiveTag();
                }
                return started;
            }

            /// <summary>
            /// The entrance flag is raised before ShowSpecialPlayerTag so the live tag it applies
            /// stays hidden during the entrance. With no active badge the flag is dropped and the
            /// live tag shown at once. Otherwise, after PlayRevealEntrance completes, the flag
            /// clears, the live tag appears and the badge flips.
            /// </summary>
            public void ShowSpecialPlayerTagAfterIntro(_PROJECT_NEW.Scripts.SpecialPlayerTag.SpecialPlayerTagUser tag, Sprite badgeSprite)
            {
                _isSpecialTagEntranceRunning = true;
                ShowSpecialPlayerTag(tag, badgeSprite);
                if (SpecialTagBadge == null || !SpecialTagBadge.gameObject.activeSelf)
                {
                    _isSpecialTagEntranceRunning = false;
                    ApplySpecialPlayerLiveTag();
                    return;
                }
                SpecialTagBadge.PlayRevealEntrance(() =>
                {
                    _isSpecialTagEntranceRunning = false;
                    ApplySpecialPlayerLiveTag();
                    FlipSpecialPlayerTagBadge();
                });
            }

            /// <summary>
            /// Stops the intro, clears the entrance flag, re-enables the companion icon outright
            /// (unlike a normal intro end, which restores the earlier state) and resets the tag
            /// image scale. It does nothing at all when no intro component is assigned.
            /// </summary>
            public void KillSpecialPlayerTagIntro()
            {
                if (specialPlayerTagIntro == null) return;
                specialPlayerTagIntro.Stop();
                _isSpecialTagEntranceRunning = false;
                var companion = CompanionBadgeIcon;
                if (companion != null) companion.enabled = true;
                if (playerSpecialTagImageObj != null)
                    playerSpecialTagImageObj.transform.localScale = Vector3.one;
            }
            #endregion
            /// <summary>
            /// Lazily fetches the badge component from playerSpecialTagImageObj and caches it in
            /// _specialTagBadge. If the object lacks the component the lookup repeats on every
            /// access and returns null.
            /// </summary>
            private SpecialPlayerTagBadge SpecialTagBadge
            {
                get
                {
                    if (_specialTagBadge == null && playerSpecialTagImageObj != null)
                    {
                        _specialTagBadge = playerSpecialTagImageObj.GetComponent<SpecialPlayerTagBadge>();
                    }
                    return _specialTagBadge;
                }
            }
            /// <summary>
            /// A null tag or sprite tears everything down. Otherwise the live flag is applied
            /// first, even with no badge, and then the badge shows with the current companion icon
            /// and shimmers. The action multiplier is held only if the badge ended up active.
            /// </summary>
            public void ShowSpecialPlayerTag(SpecialPlayerTagUser tag, Sprite badgeSprite)
            {
                if (tag == null || badgeSprite == null)
                {
                    KillSpecialPlayerTagIntro();
                    HideSpecialPlayerTag();
                    return;
                }
                ShowSpecialPlayerLiveTag(tag.IsLive);
                if (SpecialTagBadge == null) return;
                SpecialTagBadge.Show(badgeSprite, CompanionBadgeIcon, IsCompanionBadgeActive,
                                     specialTagShimmer, CompanionBadgeShimmer);
                HoldActionMultiplierForSpecialTag(SpecialTagBadge.gameObject.activeSelf);
            }
            public void ShowSpecialPlayerLiveTag(bool isLive)
            {
                _isSpecialPlayerLive = isLive;
                ApplySpecialPlayerLiveTag();
            }

            /// <summary>
            /// True while the intro or the entrance animation runs; the live tag is suppressed for
            /// that whole span.
            /// </summary>
            private bool IsLiveTagHeldForReveal => IsSpecialPlayerTagIntroPlaying || _isSpecialTagEntranceRunning;

                /// <summary>
                /// Visible equals live and not held. Example: live true during an intro gives
                /// hidden; the intro's start path and the entrance callback re-apply, giving shown
                /// once nothing holds it. The ring goes through the badge when one exists,
                /// otherwise it is toggled directly.
                /// </summary>
                private void ApplySpecialPlayerLiveTag()
                {
                    bool isVisible = _isSpecialPlayerLive && !IsLiveTagHeldForReveal;
                    if (playerLiveTagImageObj != null)
                        playerLiveTagImageObj.SetActive(isVisible);
                    if (SpecialTagBadge != null)
                        SpecialTagBadge.SetLiveRing(livePlayerRing, isVisible);
                    else if (livePlayerRing != null)
                        livePlayerRing.SetActive(isVisible);
                }

                /// <summary>
                /// Both flags are cleared before hiding, so any later ApplySpecialPlayerLiveTag
                /// keeps the live tag off until ShowSpecialPlayerLiveTag(true) is called again.
                /// Without a badge component the tag object is simply deactivated.
                /// </summary>
                public void HideSpecialPlayerTag()
                {
                    _isSpecialPlayerLive = false;
                    _isSpecialTagEntranceRunning = false;
                    if (playerLiveTagImageObj != null)
                        playerLiveTagImageObj.SetActive(false);
                    if (SpecialTagBadge != null)
                    {
                        SpecialTagBadge.Hide();
                    }
                    else if (playerSpecialTagImageObj != null)
                        playerSpecialTagImageObj.SetActive(false);
                    HoldActionMultiplierForSpecialTag(false);
                }
                /// <summary>
                /// Updates the companion face without flipping. Awake wires it to both AIC badge
                /// visibility events, and it also runs after the AIC self-activation animation.
                /// </summary>
                public void RefreshSpecialPlayerTagFlip()
                {
                    if (SpecialTagBadge == null || !SpecialTagBadge.gameObject.activeSelf) return;
                    SpecialTagBadge.UpdateCompanionFace(CompanionBadgeIcon, IsCompanionBadgeActive, CompanionBadgeShimmer);
                }

                /// <summary>
                /// Does nothing while the badge is inactive or the intro plays. The companion face
                /// is always refreshed first; the flip is skipped only when the power-up icon is
                /// active and its flip animation flag is off.
                /// </summary>
                public void FlipSpecialPlayerTagBadge()
                {
                    if (SpecialTagBadge == null ||
                        !SpecialTagBadge.gameObject.activeSelf) return;
                    if (IsSpecialPlayerTagIntroPlaying) return;

                    SpecialTagBadge.UpdateCompanionFace(CompanionBadgeIcon, IsCompanionBadgeActive, CompanionBadgeShimmer);

                    if (IsAicPowerUpIconActive &&
                        !SpecialPlayerTagManager.EnablePowerUpSpecialTagFlipAnimation) return;

                    SpecialTagBadge.FlipNow();
                }

                private UnityEngine.UI.Image AicPowerUpIcon
                    => aicPlayerComponent == null ? null : aicPlayerComponent.PowerUpIcon;

                private bool IsAicPowerUpIconActive
                {
                    get
                    {
                        return aicPlayerComponent != null && aicPlayerComponent.IsPowerUpIconActive;
                    }
                }
                // Power-up icon wins when active, else the action multiplier icon (flag-gated); null when neither shows.
                private UnityEngine.UI.Image CompanionBadgeIcon
                {
                    get
                    {
                        if (aicPlayerComponent == null) return null;
                        if (aicPlayerComponent.IsPowerUpIconActive) return aicPlayerComponent.PowerUpIcon;
                        if (!SpecialPlayerTagManager.EnableActionMultiplierSpecialTagFlipAnimation ||
                            !aicPlayerComponent.IsActionMultiplierIconActive) return null;
                        return aicPlayerComponent.ActionMultiplierIcon;
                    }
                }

                /// <summary>
                /// True whenever CompanionBadgeIcon resolves to an icon, so it follows the same
                /// priority and flag rules.
                /// </summary>
                private bool IsCompanionBadgeActive => CompanionBadgeIcon != null;

                /// <summary>
                /// Matches CompanionBadgeIcon's priority: the power-up shimmer when that icon is
                /// active, otherwise the action-multiplier shimmer, even if the multiplier icon
                /// itself is not shown.
                /// </summary>
                private GameObject CompanionBadgeShimmer =>
                    IsAicPowerUpIconActive ? powerUpShimmer : actionMultiplierShimmer;
                /// <summary>
                /// The multiplier is held only when its flip animation flag is off; with the flag
                /// on it takes part as the companion face instead. Example: isHeld true and flag
                /// false gives held true; flag true always gives false.
                /// </summary>
                private void HoldActionMultiplierForSpecialTag(bool isHeld)
                {
                    if (aicPlayerComponent != null)
                        aicPlayerComponent.SetActionMultiplierHeldBySpecialTag(
                            isHeld && !SpecialPlayerTagManager.EnableActionMultiplierSpecialTagFlipAnimation);
                }

                #region OVERRIDDEN METHODS ########################################################################
                /// <summary>
                /// Caches the original parent and sibling index before any reparenting, hands this
                /// seat to the chips component and finds the shared timer and dealer block. The
                /// subscriptions here last for the object's lifetime and are undone in OnDestroy,
                /// unlike the stack subscription, which follows enable and disable.
                /// </summary>
                void Awake()
        {
            startParentTransform = transform.parent;
            startSiblingIndex = transform.GetSiblingIndex();
            userChipsComponent.Initialize(this);
            playerTimerComponent = FindFirstObjectByType<PlayerTimerComponent>();
            dealerBlockComponent = FindFirstObjectByType<DealerBlockComponent>();
            // The parse result is copied out even when parsing fails, so redTintColor then holds
            // whatever TryParseHtmlString wrote to its out parameter.
            ColorUtility.TryParseHtmlString(ColorConstants.timerGlowEdgeWarningColor, out var parsedRedTintColor);
            redTintColor = parsedRedTintColor;

                // Subscribe centrally to an indirect UI of bounty
                TableDataManager.OnTourneyRoomPropertiesLoaded += UpdateBountyUI;

            if (aicPlayerComponent != null)
            {
                aicPlayerComponent.OnPowerUpIconVisibilityChanged += OnAicPowerUpIconVisibilityChanged;
            }
            if (aicPlayerComponent != null)
            {
                // Both AIC visibility events go to the same handler, since either can change which
                // icon is the companion face.
                aicPlayerComponent.OnActionMultiplierBadgeVisibilityChanged += OnAicPowerUpIconVisibilityChanged;
            }
        }

                /// <summary>
                /// The visibility flag is ignored; the face is recomputed from the AIC component's
                /// current state.
                /// </summary>
                private void OnAicPowerUpIconVisibilityChanged(bool isBadgeVisible)
        {
            RefreshSpecialPlayerTagFlip();
        }

                /// <summary>
                /// Mirrors Awake: stops any intro and removes both event subscriptions, and also
                /// cancels any cooldown still pending on emptyBtn.
                /// </summary>
                private void OnDestroy()
        {
            KillSpecialPlayerTagIntro();
            Extension.CancelButtonCooldown(emptyBtn);
               // Unsubscribe centrally from the indirect UI of bounty
               TableDataManager.OnTourneyRoomPropertiesLoaded -= UpdateBountyUI;

            if (aicPlayerComponent != null)
            {
                aicPlayerComponent.OnPowerUpIconVisibilityChanged -= OnAicPowerUpIconVisibilityChanged;
            }
            if (aicPlayerComponent != null)
            {
                aicPlayerComponent.OnActionMultiplierBadgeVisibilityChanged -= OnAicPowerUpIconVisibilityChanged;
            }
        }

        /// <summary>
        /// Activates the seat before reparenting. Transform.SetParent keeps the world position, and
        /// the default of -1 leaves the new sibling position to Unity, which is last.
        /// </summary>
        public void SetParent(Transform newParent, int siblingIndex = -1)
        {
            gameObject.SetActive(true);
            transform.SetParent(newParent);

            if (siblingIndex != -1)
            {
                transform.SetSiblingIndex(siblingIndex);
            }
        }

        public void SetToStartParentTransform()
        {
            SetParent(startParentTransform, startSiblingIndex);
        }

        /// <summary>
        /// Only enabled seats react to stack display changes; OnDisable removes the handler so
        /// disabled seats do not update their text.
        /// </summary>
        void OnEnable()
        {
            AppLevelEvents.OnStackChange += ConvertStacks;
        }

        void OnDisable()
        {
            AppLevelEvents.OnStackChange -= ConvertStacks;
            // Clears the entrance flag so that an entrance interrupted by disabling no longer
            // holds the live tag hidden.
            _isSpecialTagEntranceRunning = false;
        }

        /// <summary>
        /// Rebuilds the balance and winner texts when the stack display changes. The winner text
        /// takes the same branch ToggleWinner used, via shouldConvertWinnerAmountToBB, and is
        /// prefixed with "+".
        /// </summary>
        private void ConvertStacks()
        {
            string convertedStackData = Extension.Taxonomy(infoBalanceAmount, Conversions.CURRENCY.INTERNATIONAL, true, false, userAmountBBDisplay, false);
            balanceChipsAmount.text = convertedStackData;

            string convertedWinAmountData = shouldConvertWinnerAmountToBB ? Extension.Taxonomy(_winnerAmount, Conversions.CURRENCY.INTERNATIONAL, true, false, userWinAmountBBDisaply, false) : Extension.Taxonomy(_winnerAmount, Conversions.CURRENCY.INTERNATIONAL, false, false, userWinAmountBBDisaply, true);

            winnerAmount.text = $"+" + convertedWinAmountData;
        }

        public void OnGameSettingsUpdate(TableSettingsComponent.GameSettingsData gameSettings)
        {
            if (gameSettings == null)
                return;
            // Must have this dispatch due to:
            // Kick->RefreshGameSettings->_clientSmartFoxObject.Send() causes the issue that when I leave the round,
            // the message will be sent, and all the game settings will be refreshed again which is not controllable.
            // So by dispatch the call, kick still will be called and game settings will not be refreshed.
            UnityMainThreadDispatcher.Dispatch(() =>
            {
                // Unity's overloaded equality reports a destroyed component as null, so a seat
                // destroyed before the queued action runs is skipped.
                if (this == null)
                {
                    UnityLogger.Instance.Log("HANDLED: PlayerComponent destroyed, skipping game settings update");
                    return;
                }
                ToggleHandStrengthMeterForPlayer(gameSettings.showHandsStrength);
                // The fold hover reveal is allowed only when the table does not already keep
                // folded cards visible for the player.
                ToggleAllowFoldHoveEffect(!gameSettings.showFoldedCardsForSelf);
                HandleEmojiGameSettingsUpdate(ref gameSettings);
            });
        }
        #endregion
        /// <summary>
        /// Stores the fixed seat number and the parent component, gives the deal cards component
        /// this seat, and tweens the scale to one over hoverDurationForEmojiParent.
        /// </summary>
        public void Initialize(int seatNumber, PlayersComponent playersComponent)
        {
            this.seatNumber = seatNumber;
            this.playersComponent = playersComponent;
            dealCardsComponent.Initialize(this);
            transform.DOScale(Vector3.one, hoverDurationForEmojiParent);
        }

        public void UpdatePlayerUI(int updatedSeatNumber, int playersCount)
        {
            // Stored first, because the chip, chat-bubble, dealer-icon and extra-timer placement
            // that follow all read the rearranged seat index.
            this.updatedSeatNumber = updatedSeatNumber;
            userChipsComponent.UpdatePosition(updatedSeatNumber);
            chatBubbleComponent.UpdateBubblePosition(updatedSeatNumber, playersCount);
            UpdateChildrenPosition();
            // Only the seat currently holding the dealer icon re-places it for the new player
            // count.
            if (dealerIconEntityRef != null)
            {
                ShowDealerIcon(playersCount);
            }

            // Re-applies the current game settings, since hand-strength and emoji visibility
            // depend on who now sits here.
            OnGameSettingsUpdate(TableSettingsComponent.CurrentTableSettings.game);

            if (IsLocalPlayer)
            {
                emojiButtonComponent.ToggleEmojiParent(true);
            }

            if (TableDataManager.IsTourney)
            {
                // In tournaments the deal flag is placed from the seat's horizontal local
                // position.
                dealFlagComponent.SetupFlagPosition(transform.localPosition.x);

                    // We check this bounty panel can open or not
                    UpdateBountyUI();
            }
        }

        public void ShowEvChopDecisionInUI(bool value)
        {
            playerEVCashout.ShowEVCashoutOnPlayer(value);
        }

        public void HideEvChopDecisionInUI()
        {
            playerEVCashout.HideEVChopDecision();
        }

        public void OnLocalPlayerLeft()
        {
            emojiButtonComponent.ToggleEmojiParent(false);
        }

        public void ToggleStrokeAnim(bool isActive)
        {
            stroke.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// The larger axis picks the side. Example: anchored (300, -120) has |−120| &lt; |300|, so
        /// the x axis wins and x &gt; 0 gives Right. Ties, including (0, 0), fall to the x branch,
        /// and (0, 0) gives Left. That side's dictionary then moves the children, and the stats
        /// popup is told the side.
        /// </summary>
        public void UpdateChildrenPosition()
        {
            RectTransform rectTransform = GetComponent<RectTransform>();

            if (Mathf.Abs(rectTransform.anchoredPosition.y) > Mathf.Abs(rectTransform.anchoredPosition.x))
            {
                currentPositionOnTable = rectTransform.anchoredPosition.y > 0 ? TablePosition.Top : TablePosition.Bottom;
            }
            else
            {
                currentPositionOnTable = rectTransform.anchoredPosition.x > 0 ? TablePosition.Right : TablePosition.Left;
            }

            switch (currentPositionOnTable)
            {
                case TablePosition.Top:
                    foreach (var entry in topPositions)
                    {
                        entry.Value.anchoredPosition = entry.Key.anchoredPosition;
                    }
                    break;

                case TablePosition.Right:
                    foreach (var entry in rightPositions)
                    {
                        entry.Value.anchoredPosition = entry.Key.anchoredPosition;
                    }
                    break;

                case TablePosition.Bottom:
                    foreach (var entry in bottomPositions)
                    {
                        entry.Value.anchoredPosition = entry.Key.anchoredPosition;
                    }
                    break;

                case TablePosition.Left:
                    foreach (var entry in leftPositions)
                    {
                        entry.Value.anchoredPosition = entry.Key.anchoredPosition;
                    }
                    break;
            }

            UpdateHUDPopupPosition();
        }

        private void UpdateHUDPopupPosition()
        {
            playerStatsHandler.UpdatePosition(currentPositionOnTable);
        }

        /// <summary>
        /// The sound depends on infoStatusLabel. In all-in-fold mode all-in uses the all-in sound
        /// and fold the dealer fold sound; otherwise they use the bet and normal fold sounds.
        /// Labels not listed play nothing.
        /// </summary>
        public void PlayPlayerActionSound()
        {
            SoundComponent soundComponent = Scoped.Get<SoundComponent>();
            switch (infoStatusLabel)
            {
                case StatusLabel.AllIn:
                    soundComponent.PlayAudioClip(
                            TableDataManager.IsAllInFold() ? SoundType.PlayerAllInSound : SoundType.PlayerBetSound
                        , true
                        );
                    break;

                case StatusLabel.Call:
                case StatusLabel.Raise:
                    soundComponent.PlayAudioClip(SoundType.PlayerBetSound, true);
                    break;

                case StatusLabel.Check:
                    soundComponent.PlayAudioClip(SoundType.PlayerCheckSound, true);
                    break;

                case StatusLabel.Fold:
                    soundComponent.PlayAudioClip(TableDataManager.IsAllInFold() ? SoundType.PlayerFoldDealerSound : SoundType.PlayerFoldSound, true);
                    break;
            }
        }

        /// <summary>
        /// Enables card clicks and turns on highlight on all three boards;
        /// UnSubscribePlayerCardsFeature undoes each step.
        /// </summary>
        public void SubscribePlayerCardsFeature()
        {
            dealCardsComponent.SubscribeDealCardsClick();

            playersComponent.mainBoardOpenCards.ToggleCardHighlightForSuperHoldem(true);
            playersComponent.secondBoardOpenCards.ToggleCardHighlightForSuperHoldem(true);
            playersComponent.thirdBoardOpenCards.ToggleCardHighlightForSuperHoldem(true);
        }

        public void UnSubscribePlayerCardsFeature()
        {
            dealCardsComponent.UnsubscribeDealCardsClick();

            playersComponent.mainBoardOpenCards.ToggleCardHighlightForSuperHoldem(false);
            playersComponent.secondBoardOpenCards.ToggleCardHighlightForSuperHoldem(false);
            playersComponent.thirdBoardOpenCards.ToggleCardHighlightForSuperHoldem(false);
        }

        /// <summary>
        /// Skips everything when no settings are loaded; the hand-strength meter is touched only
        /// when game settings exist.
        /// </summary>
        public void UpdateFromTableSettings()
        {
            TableSettingsComponent.TableSettings tableSettings = TableSettingsComponent.CurrentTableSettings;
            if (tableSettings == null)
                return;

            SetAvatar(tableSettings.avatar.avatarID);
            if (tableSettings.game != null)
            {
                ToggleHandStrengthMeterForPlayer(tableSettings.game.showHandsStrength);
            }
        }

        public void ShowPlayer()
        {
            // Each equity label is told when the showdown reveal finishes, which re-shows labels
            // hidden while it animated. HidePlayer removes both handlers.
            dealCardsComponent.OnRevealCardsFinalShowdownAnimationComplete += mainBoardWinningEquity.EnableWinEquityOnRevealCardsComplete;
            dealCardsComponent.OnRevealCardsFinalShowdownAnimationComplete += secondBoardWinningEquity.EnableWinEquityOnRevealCardsComplete;
            ToggleActivePlayerHolder(Vector3.one, AnimConstants.easeInSpeed);
        }

                /// <summary>
                /// Forced off in practice or anonymous games, for the local player and during
                /// showdown reveal, whatever value is passed in.
                /// </summary>
                public void ToggleVpipStatus(bool value)
        {
            if (TableDataManager.IsPracticeGame() || TableDataManager.IsAnonymousGame() || IsLocalPlayer || dealCardsComponent.IsInSHowdownReveal)
                value = false;

            vpipStats.gameObject.SetActive(value);
        }

        public void HidePlayer()
        {
            dealCardsComponent.OnRevealCardsFinalShowdownAnimationComplete -= mainBoardWinningEquity.EnableWinEquityOnRevealCardsComplete;
            dealCardsComponent.OnRevealCardsFinalShowdownAnimationComplete -= secondBoardWinningEquity.EnableWinEquityOnRevealCardsComplete;
            activeHolder.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns the seat to its empty baseline. The seat is re-activated under its original
        /// parent, and identity fields are cleared last, so the HUD calls, the local-player check
        /// and IsLocalPlayer-based visibility still see the departing player.
        /// </summary>
        public void ResetPlayerData()
        {
                // Remove HUD data
                    if (GenericMonoSingleton<ScriptReferenceManager>.Instance)
                    {
                        TableScope.Require<HudStatsView>().RemoveSkillScoreDataPojo(this.userId);
                        TableScope.Require<HudStatsView>().HideHudWhenUserRemove(this.userId);
                    }

            // Runs while infoUsername still names the leaving player, so the local player's own
            // vpip stays hidden.
            ToggleVpipStatus(true);

            ToggleAllowFoldHoveEffect(false);

            SetToStartParentTransform();
            emojiButtonComponent.ToggleEmojiParent(false);

            infoStatusLabel = StatusLabel.None;
                userChipsComponent.Reset();
            HideWinPercentage();
            dealCardsComponent.Reset();
            HideTimer();
            HideWinner();
            UnParentDealerIcon();
            handStrengthMeter.HideAndReset();
            handStrengthMeter.HideWinnerHandStrength();
            GenericMonoSingleton<ScriptReferenceManager>.Instance.gameStatPromptOnHover?.HideCurrent(infoUsername);
            HideStatusBadge();
            HideBlackOut();
            // Resets the outline to the default grey, which UpdatePlayerOutline also falls back
            // to.
            UpdatePlayerOutline("#393939");
            RemoveNoteIcon();
            SetVpipStats();
            HideChipLeaderRank();
            aicPlayerComponent?.ResetAicMemberData();
            aicPlayerComponent?.ToggleAICStatus(false, false, false, false);
            HideSpecialPlayerTag();
            bountyPanelHandler?.ResetBountyPanel();

            // Evaluated before infoUsername is cleared, so it applies only when the leaving player
            // is the local one.
            if (IsLocalPlayer)
            {
                GameState.IsAutoBuyoutEnabled = TableDataManager.IsAllInFold();
            }

            // It somehow stucks in tutorial scene when loading again, so reset to 0
            infoBountyAmount = infoBalanceAmount = 0;
            infoUsername = "";
            anteChipAnimationRectTransform.gameObject.SetActive(false);
            anteChipAnimationRectTransform.anchoredPosition = Vector2.zero;
            userId = 0;
        }

        /// <summary>
        /// Removes the blackout only for seats not currently shown as sitting out.
        /// </summary>
        public void RemoveBlackoutForPlayingUsers()
        {
            if (blackOutManager.isBlackedOut && statusHandler.ActiveStatusLabel != StatusLabel.Sitout)
            {
                HideBlackOut();
            }
        }
        private void HideBlackOut()
        {
            blackOutManager.HideBlackOut();
        }
        /// <summary>
        /// Avatar number is set when avatar is send with the player data when JOIN and SWITCH_TABLE request is made.
        /// </summary>
        /// <param name="avatarNumber"></param>
        public void SetAvatar(int avatarNumber)
        {
            infoAvatarNumber = avatarNumber;

            // Zero is treated as no avatar and replaced with the default avatar number.
            if (infoAvatarNumber == 0)
            {
                infoAvatarNumber = AppConstants.DEFAULT_AVATAR;
            }

                // Capture the requested number so a stale async load (seat switched
                // before the response, or an empty sprite) never overwrites the
                // current avatar.
                var requestedAvatarNumber = infoAvatarNumber;
                PlayerAvatarStore.GetAvatar(requestedAvatarNumber, (sprite) =>
                {
                    if (this == null || sprite == null || requestedAvatarNumber != infoAvatarNumber)
                    {
                        UnityLogger.Instance.Log($"HANDLED: Skipping avatar {requestedAvatarNumber}, seat destroyed: {this == null}, sprite missing: {sprite == null}, superseded: {requestedAvatarNumber != infoAvatarNumber}");
                        return;
                    }
                    // The same texture is given to the HUD, keyed by the userId at the moment the
                    // callback runs.
                    avatar.texture = sprite.texture;
                    TableScope.Require<HudStatsView>().SetAvatarTexture(sprite.texture, userId);
                });
            }

        // Spawns this seat's own copy of the win splash under its holders; torn down by HideWinner.
        public void SpawnSplashOnTablePlayers()
        {
            // Works on a fresh copy of the prefab. Its win and text transforms are reparented into
            // two separate holders, and their local scale is reset to one after the moves.
            var defaultPlayerSplashAnimation = Instantiate(playerSplashAnimation);
            defaultPlayerSplashAnimation.PlayerSplashWinTransform.SetParent(playerSplashWinHolder);
            defaultPlayerSplashAnimation.PlayerSplashWinTransform.localScale = Vector3.one;
            defaultPlayerSplashAnimation.PlayerSplashWinTextTransform.transform.SetParent(playerSplashWinTextHolder);
            defaultPlayerSplashAnimation.PlayerSplashWinTextTransform.localScale = Vector3.one;
            defaultPlayerSplashAnimation.Initialize();
            SpawnedPlayerSplashAnimation = defaultPlayerSplashAnimation;
        }
        /// <summary>
        /// Formats with the same Taxonomy arguments as ConvertStacks, so the text matches whichever
        /// path set it last.
        /// </summary>
        public void SetBalance(double balance)
        {
            infoBalanceAmount = balance;
            this.balanceChipsAmount.text = Extension.Taxonomy(infoBalanceAmount, Conversions.CURRENCY.INTERNATIONAL, true, false, userAmountBBDisplay, false);
        }

        public void SetUserName(string username)
        {
            infoUsername = username;
            this.username.text = infoUsername;
        }

        public void SetUserId(int userUserId)
        {
            userId = userUserId;
        }
        public void SetNoteIcon()
        {
            noteIcon.gameObject.SetActive(true);
        }

        public void RemoveNoteIcon()
        {
            noteIcon.gameObject.SetActive(false);
        }

        /// <summary>
        /// The two-argument Enum.TryParse is case-sensitive; on failure it leaves infoStatusLabel
        /// at the enum's zero value. CheckIfBlackOut is called for its effect on blackOutManager,
        /// and its result only drives a log line. A fold runs fold handling first, then the badge
        /// is set from the parsed label.
        /// </summary>
        public void SetStatus(string statusLabel)
        {
            Enum.TryParse(statusLabel, out infoStatusLabel);
            if (blackOutManager.CheckIfBlackOut(infoStatusLabel))
                UnityLogger.Instance.Log("user blacked out");

            if (infoStatusLabel == StatusLabel.Fold)
            {
                HandleFoldState();

                // Play the grey-out on folded cards
                if (TableDataManager.IsTourney)
                {
                    // Greying the folded hole cards applies only to the local player in
                    // tournaments.
                    if (IsLocalPlayer)
                    {
                        dealCardsComponent.GreyOutHoleCardsVisibility();
                    }
                }
            }
            SetStatusBadge();
        }
        /// <summary>
        /// Set VPIP stats after spectator switch table
        /// </summary>
        /// <param name="_vpipStats"></param>
        public void SetVpipStats(int _vpipStats = 0)
        {
            vpipStatsText.SetText(_vpipStats == 0 ? "-" : _vpipStats.ToString());
            ToggleVpipStatus(true);
        }

                /// <summary>
                /// Show the disconnected status badge
                /// </summary>
                public void SetDisconnectStatusBadge()
        {
            infoStatusLabel = StatusLabel.Disconnected;
            SetStatusBadge();
        }


        /// <summary>
        /// Marks the current user as sitting out when their own seat gets Sitout; only
        /// HideSittingOutStatus clears that flag.
        /// </summary>
        public void SetStatusBadge()
        {
            statusHandler.SetStatus(infoStatusLabel);
            if (infoUsername == TableDataManager.UserName && infoStatusLabel == StatusLabel.Sitout)
            {
                GameState.IsCurrentPlayerSitOut = true;
            }
        }

        public void HideSittingOutStatus()
        {
            statusHandler.HideSittingOutStatus();
            if (infoUsername == TableDataManager.UserName)
                GameState.IsCurrentPlayerSitOut = false;
        }

        public void HideStatusBadge()
        {
            statusHandler.HideActiveStatus(true);
        }

        /// <summary>
        /// Stops any earlier winner coroutine; a positive amount shows the amount and particles.
        /// While the seat is inactive in the hierarchy nothing starts, so the stale coroutine is
        /// simply stopped.
        /// </summary>
        public void ShowWinner(double amount, bool isSplashWinner, bool isBountyWinnings = false)
        {
            if (toggleWinnerCoroutine != null)
                StopCoroutine(toggleWinnerCoroutine);
            bool shouldShowWinAmount = amount > 0;

            if (gameObject.activeInHierarchy)
                toggleWinnerCoroutine = StartCoroutine(ToggleWinner(shouldShowWinAmount, true, isSplashWinner, amount, isBountyWinnings));
        }

        /// <summary>
        /// Stops any winner coroutine, hides this seat's own splash copy, then runs ToggleWinner
        /// with no amount, which hides the particles and the amount text.
        /// </summary>
        public void HideWinner()
        {
             if (toggleWinnerCoroutine != null)
                StopCoroutine(toggleWinnerCoroutine);

                // Tear down this player's own splash copy
                if (SpawnedPlayerSplashAnimation != null)
            {
                SpawnedPlayerSplashAnimation.HidePlayerSplashWin();
                SpawnedPlayerSplashAnimation = null;
            }

            if (gameObject.activeInHierarchy)
                toggleWinnerCoroutine = StartCoroutine(ToggleWinner(false, false, false, 0));
        }

        /// <summary>
        /// The label stays hidden while the showdown reveal animates; the reveal-complete handler
        /// wired in ShowPlayer brings it back.
        /// </summary>
        public void ShowMainBoardWinPercentage(UserWinData userWinData, bool isAhead)
        {
            mainBoardWinningEquity.ShowPercentage(userWinData);
            mainBoardWinningEquity.ChangeWinEquityBGColor(isAhead);
            if (dealCardsComponent.IsShowdownRevealAnimating)
                mainBoardWinningEquity.ToggleVisiblity(false);
        }

                public void ShowSecondBoardWinPercentage(UserWinData userWinData, bool isAhead)
        {
            // Both labels shrink and the second is activated, then the layout is rebuilt so both
            // fit side by side before the text is set.
            mainBoardWinningEquity.ChangeScale(winEquityShrinkScale);
            secondBoardWinningEquity.ChangeScale(winEquityShrinkScale);
            secondBoardWinningEquity.gameObject.SetActive(true);

            playerWiningEquityLG.transform.AsRectTransform().Rebuild();
            secondBoardWinningEquity.ShowPercentage(userWinData);
            secondBoardWinningEquity.ChangeWinEquityBGColor(isAhead);
            if (dealCardsComponent.IsShowdownRevealAnimating)
            {
                mainBoardWinningEquity.ToggleVisiblity(false);
                secondBoardWinningEquity.ToggleVisiblity(false);
            }
        }

                /// <summary>
                /// Deactivates the second label; the shrink scale from ShowSecondBoardWinPercentage
                /// is not restored here.
                /// </summary>
                public void HideWinPercentage()
        {
            mainBoardWinningEquity.HidePercentage();
            secondBoardWinningEquity.gameObject.SetActive(false);
            secondBoardWinningEquity.HidePercentage();
        }

        public void HandleEmojiGameSettingsUpdate(ref TableSettingsComponent.GameSettingsData gameSettingsData)
        {
            // Applies only to opponents' seats and only while the local player is seated. With
            // throwables on hover, the emoji parent is hidden until hovered; otherwise it stays
            // visible.
            if (IsLocalPlayer || !GameState.CurrentPlayerSeated)
                return;
            emojiButtonComponent.ToggleEmojiParent(!gameSettingsData.showThrowablesOnHover);
        }

        private void HandleFoldState()
        {
            // Marks the local player as out of the hand before the card visibility is decided.
            if (IsLocalPlayer)
                Scoped.Get<SeatInfo>().IsLocalPlayerActiveInHand = false;

            dealCardsComponent.IsCardsFolded = true;
            // If the local player keeps folded cards visible, the cards stay shown and hover
            // reveal is not enabled. Any other case enables the hover reveal and hides the hole
            // cards.
            if (IsLocalPlayer && TableSettingsComponent.CurrentTableSettings.game.showFoldedCardsForSelf)
                return;
            ToggleAllowFoldHoveEffect();
            dealCardsComponent.ToggleHoleCardHolder(false);
        }

        /// <summary>
        /// Plays the particles and waits 0.7 s only for a positive, non-splash win while active;
        /// otherwise the particles are hidden. It then formats the amount (bounty winnings take the
        /// second Taxonomy branch), shows it only if positive, and optionally punches its scale
        /// while setting its height by tournament type.
        /// </summary>
        private IEnumerator ToggleWinner(bool shouldShowWinAmount, bool shouldShowWinAnimation, bool isSplashWinner, double amount, bool isBountyWinnings = false)
        {
            if (shouldShowWinAmount && !isSplashWinner && gameObject.activeInHierarchy)
            {
                StartCoroutine(PlayWinnerParticle());
                yield return new WaitForSeconds(0.7f);
            }
            else
            {
                HideWinnerParticle();
            }

            _winnerAmount = amount;

            shouldConvertWinnerAmountToBB = !isBountyWinnings;
            string convertedWinAmountData = shouldConvertWinnerAmountToBB ? Extension.Taxonomy(_winnerAmount, Conversions.CURRENCY.INTERNATIONAL, true, false, userWinAmountBBDisaply, false) : Extension.Taxonomy(_winnerAmount, Conversions.CURRENCY.INTERNATIONAL, false, false, userWinAmountBBDisaply, true);

            winnerAmount.SetText($"+" + convertedWinAmountData);
            winnerAmount.gameObject.SetActive(shouldShowWinAmount);
            if (Data.Instance.enableAnimations && shouldShowWinAnimation)
            {
                var tween = winnerAmount.transform.DOScale(1.2f, 0.1f);

                    // But for the bounty tournament, increase it slightly...
                    var bountyTransform = winnerAmount.transform as RectTransform;
                    if (bountyTransform != null)
                    {
                        bountyTransform.anchoredPosition = new Vector2(0, TableDataManager.IsBountyTournament() ? 420f : 366f);
                    }

                    yield return tween.WaitForCompletion();
            }
            else
            {
                // With animations off, or when hiding, the scale is reset to one so a later show
                // starts from normal size.
                winnerAmount.transform.localScale = Vector3.one;
            }
            toggleWinnerCoroutine = null;
        }

        /// <summary>
        /// The burst is simulated to 80% of its duration with restart, then resumed, so it starts
        /// near its end. The loop effect follows 0.9 s later. This coroutine is not tracked, so
        /// HideWinnerParticle turns both objects off directly.
        /// </summary>
        private IEnumerator PlayWinnerParticle()
        {
            ToggleStrokeAnim(true);
            winnerBurstParticleEffect.SetActive(true);
            var burstParticle = winnerBurstParticleEffect.GetComponentInChildren<ParticleSystem>();
            if (burstParticle != null)
            {
                burstParticle.Stop();
                burstParticle.Simulate(burstParticle.main.duration * 0.8f, true, true);
                burstParticle.Play();
            }
            yield return new WaitForSeconds(0.9f);
            winnerLoopParticleEffect.SetActive(true);
        }

        private void HideWinnerParticle()
        {
            ToggleStrokeAnim(false);
            winnerBurstParticleEffect.SetActive(false);
            winnerLoopParticleEffect.SetActive(false);
        }

        public void ShowTimer(float seconds, bool isExtraTimer)
        {
            // The shared timer component shows the timer under this seat's activeHolder; the
            // returned reference marks this seat as the owner.
            timeEntityRef = playerTimerComponent.ShowTimer(seconds, isExtraTimer, IsLocalPlayer, activeHolder);
            ShowExtraTimer(isExtraTimer);
        }

        void ShowExtraTimer(bool isExtraTimer)
        {
           if(isExtraTimer)
            {
                if (myExtraTimerTagObject)
                {
                    myExtraTimerTagObject = null;
                }
                // The tag is keyed by the rearranged seat index and placed at the seat's world
                // position.
                myExtraTimerTagObject = playersComponent.ExtraTimerTagComponent.SpwnExtraTimerTag(updatedSeatNumber, transform.AsRectTransform().position);
            }
        }

        public void HideTimer()
        {
            // Guarded so a HideTimer call on a seat that never showed the timer does not hide the
            // shared timer another seat is using.
            if(timeEntityRef != null)
            {
                playerTimerComponent.HideTimer();
                timeEntityRef = null;
                RemoveMyExtraTimerTag();
                RemoveGameBorderEffect();
            }
        }

        void RemoveGameBorderEffect()
        {
            // Only local player can see the time is running out border effect, so we disable it if hide timer was called and get back to normal border.
            if (!IsLocalPlayer)
                return;

            GameBorderEffectHandler.gameBorderEffectHandler.Toggle(false);
        }

        void RemoveMyExtraTimerTag()
        {
            // GameObject truthiness is false for null or destroyed objects, so nothing is removed
            // when no tag exists.
            if (!myExtraTimerTagObject)
                return;

            myExtraTimerTagObject = null;
            playersComponent.ExtraTimerTagComponent.RemoveMyTimerTag();
        }

        public void ToggleActivePlayerHolder(Vector3 scaleValue, float easeInSpeed)
        {
            // Starts from the animation's start scale so each activation visibly tweens in.
            activeHolder.localScale = AnimConstants.defaultScaleAnimStartValue;
            SetPlayerState(PlayerState.Active);
            activeHolder.DOScale(scaleValue, easeInSpeed).SetEase(Ease.InOutSine);
        }

        public void ToggleHandStrengthMeterForPlayer(bool isEnabled)
        {
            if (handStrengthMeter == null || infoUsername == null)
                return;

            // The meter shows only on the seat of the current player, and only when the setting is
            // on.
            if (isEnabled && string.Equals(GameState.CurrentPlayerName, infoUsername))
                handStrengthMeter.Enable();
            else
                handStrengthMeter.Disable();
        }

        public void OnPointerEnter()
        {
            if (isPointerHove)
                return;

            // The flag is set before the seated check, so a later exit still resets it even when
            // no handling ran.
            isPointerHove = true;
            if (!GameState.CurrentPlayerSeated)
                return;
            if (IsLocalPlayer)
            {
                HandleHoveOnSelf(true);
            }
            else
            {
                HandleHoveOnOpnt(true);
            }
        }

        public void OnPointerExit()
        {
            isPointerHove = false;
            if (!GameState.CurrentPlayerSeated)
                return;
            if (IsLocalPlayer)
                HandleHoveOnSelf(false);
            else
                HandleHoveOnOpnt(false);
        }

        public void OnRevealSelectedCards(ref ShowCardsBean showCardsBean)
        {
            // Turns off the fold hover reveal so revealed cards are not hidden again when the
            // pointer leaves.
            ToggleAllowFoldHoveEffect(false);
            dealCardsComponent.ToggleHoleCardHolder(true);
            if (IsLocalPlayer)
                dealCardsComponent.EyeIconRevealCardsForCurrentUser(showCardsBean.showCardsList);
            else
                dealCardsComponent.EyeIconRevealCardsForOpponents(showCardsBean);
        }

        public void OnUserPanelPointerDown(BaseEventData baseEventData)
        {
            PointerEventData pointerEventData = baseEventData as PointerEventData;

            // A left click goes to the avatar hover handler; a right click plays the tap sound and
            // toggles the stack display conversion.
            if (pointerEventData.button == PointerEventData.InputButton.Left)//Left click
            {
                hoverOnAvatar.OnPointerClick(pointerEventData);
            }
            else if (pointerEventData.button == PointerEventData.InputButton.Right)//Right click
            {
                PlayButtonTapSound();
                TableSettingsComponent.ToggleStackConversion();
            }
        }
        #region Protected/Private Functions
        private void HandleHoveOnOpnt(bool enter)
        {
            if (!TableSettingsComponent.CurrentTableSettings.game.showThrowablesOnHover)
                return;

            // Entering schedules the emoji parent after hoverDurationForEmojiParent; leaving
            // cancels that pending call and hides the parent right away.
            if (enter)
                Invoke(nameof(EnableEmojiParentOnHover), hoverDurationForEmojiParent);
            else
            {
                CancelInvoke(nameof(EnableEmojiParentOnHover));
                emojiButtonComponent.ToggleEmojiParent(false);
            }
        }

        private void HandleHoveOnSelf(bool enter)
        {
            // Hovering shows or hides the player's own folded cards only when the fold reveal is
            // allowed.
            if (statusHandler.ActiveStatusLabel == StatusLabel.Fold && allowFoldHoveEffect)
                dealCardsComponent.ToggleHoleCardHolder(enter);
        }

        private void EnableEmojiParentOnHover()
        {
            if (!isPointerHove)
                return;
            emojiButtonComponent.ToggleEmojiParent(true);
        }

        private void ToggleAllowFoldHoveEffect(bool toggleValue = true)
        {
            allowFoldHoveEffect = toggleValue;
        }

        void PlayButtonTapSound()
        {
            Scoped.Get<SoundComponent>().PlayButtonTapSound();
        }
        #endregion

        #region Player Timer
        /// <summary>
        /// Runs the turn timer. i counts down from seconds - 1 by frame time, and fill is i /
        /// seconds; for 15 s the bar starts near 0.933. It goes red once fill is at most 0.4 (i ≤
        /// 6, side text then shows (int)i + 1) and reverses the outline once at 0.2 (i ≤ 3). It
        /// then hides the visuals and invokes the callback.
        /// </summary>
        private IEnumerator ShowTimerCoroutine(float seconds, bool isExtraTimer, Action callback)
        {
            turnParticleEffectObject.SetActive(true);
            turnParticleEffectObject.GetComponentInChildren<CanvasGroup>().alpha = IsLocalPlayer ? 1 : 0.65f;
            timerBackImage.gameObject.SetActive(true);
            timerFrontImage.gameObject.SetActive(true);
            timerFillEdgeImage.sprite = blueTimerEdgeSprite;
            timerOutlineImage.sprite = blueLinearGradient;
            timerFillEdgeImage.transform.DOKill();
            // Resets the outline's rotation so each turn's rotation tween starts from the same
            // angle.
            timerOutlineImage.transform.localRotation = Quaternion.identity;
            timerFillEdgeImage.transform.DOScale(new Vector3(timerFillEdgeZoomSize, timerFillEdgeZoomSize, timerFillEdgeZoomSize), AnimConstants.easeInSpeed + 0.5f)
                .SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

            PlayTimerOutlineEffect();

            timerFrontImage.sprite = blueTimerFillSprite;
            bool isTimerOutlineReversed = false;

            for (var i = seconds - 1; i >= 0; i -= Time.deltaTime)
            {
                var fillAmount = i / seconds;
                timerFrontImage.fillAmount = fillAmount;
                if (fillAmount <= timerEndWarningLimit)
                {
                    ChangeToRedTimerFillSprite();
                    if (IsLocalPlayer && !isExtraTimer)
                        PlayerTurnTimerClockUI.playerTurnTimerClockUI.UpdateSideTimerText($"{(int)i + 1}");
                }

                if (fillAmount <= timerOutlineReverseLimit && !isTimerOutlineReversed)
                {
                    isTimerOutlineReversed = true;
                    PlayTimerOutlineEffect();
                }
                yield return null;
            }
            turnParticleEffectObject.SetActive(false);
            timerBackImage.gameObject.SetActive(false);
            timerFrontImage.gameObject.SetActive(false);
            timerFillEdgeImage.transform.localScale = new Vector3(timerFillEdgeDefaultSize, timerFillEdgeDefaultSize, timerFillEdgeDefaultSize);
            showTimerCoroutine = null;
            PlayerTurnTimerClockUI.playerTurnTimerClockUI.ToggleClockState(false);
            callback?.Invoke();
        }
        /// <summary>
        /// Kills any running rotation tween first, so a second call restarts the effect rather than
        /// stacking tweens.
        /// </summary>
        private void PlayTimerOutlineEffect()
        {
            timerOutlineImage.transform.DOKill();
            timerOutlineImage.transform.DOLocalRotate(timerOutlineRotAnim, timerOutlineEffectEaseSpeed, RotateMode.FastBeyond360).SetEase(Ease.OutSine);
        }

        private void ChangeToRedTimerFillSprite()
        {
            // Called every frame below the warning limit, so this guard makes the fade happen
            // once: it skips if the image is already tweening or already red. The image fades to
            // half, the sprites swap to red, then it fades back in.
            if (DOTween.IsTweening(timerFrontImage) || timerFrontImage.sprite == redTimerFillSprite)
                return;
            timerFrontImage.DOFade(0.5f, AnimConstants.easeInSpeed + 0.25f).SetEase(Ease.Linear).OnComplete(() =>
            {
                timerFillEdgeImage.sprite = redTimerEdgeSprite;
                timerOutlineImage.sprite = redLinearGradient;
                timerFrontImage.sprite = redTimerFillSprite;
                timerFrontImage.DOFade(1, AnimConstants.easeInSpeed + 0.25f).SetEase(Ease.Linear);
            });
        }
        #endregion

        public void SetUserIdForHUD(int id)
        {
            // RefreshStats later copies this id back into userId.
            playerStatsHandler.stats.userId = id;
        }

        /// <summary>
        /// Per-hand reset: re-arms the ante animation, hides any winner display and re-applies vpip
        /// visibility.
        /// </summary>
        public void Reset()
        {
            isCurrentAnteAnimationPlayed = false;
            HideWinner();
            ToggleVpipStatus(true);
        }

        #region Static Methods

        public Texture GetAvatarTexture()
        {
            return avatar.texture;
        }

        #endregion

        #region Top Header Statistics

        public void RefreshStats(bool isSetFromDropdown = false)
        {
            // userId is overwritten from the stats handler, so the HUD id set by SetUserIdForHUD
            // becomes the seat's id.
            userId = playerStatsHandler.stats.userId;
            var gamePrefix = TableDataManager.GetGameIdNumber();

            if (TableDataManager.UsersData.msg.ContainsKey(userId.ToString()))
            {
                global::Type tempUserData = TableDataManager.UsersData.msg[userId.ToString()];
                // Picks the stats block for the current game id; any id not listed falls back to
                // Holdem. A null block ends the refresh without changing vpip.
                global::Stats gameData = gamePrefix switch
                {
                    "1" => tempUserData.Holdem,
                    "2" => tempUserData.Plo4,
                    "17" => tempUserData.Plo5,
                    "18" => tempUserData.TexasSixPlus,
                    "20" => tempUserData.Plo6,
                    "21" => tempUserData.SuperHoldem,
                    _ => tempUserData.Holdem
                };

                if (gameData == null) { return; }
                playerStatsHandler.UpdateRatio(gameData);
                // A dropdown-triggered refresh updates only the ratios. Otherwise the vpip label
                // shows the vpip field, or the allin field in all-in-fold mode.
                if (!isSetFromDropdown)
                {
                    if (!TableDataManager.IsAllInFold())
                        SetVpipStats(playerStatsHandler.stats.vpip);
                    else
                        SetVpipStats(playerStatsHandler.stats.allin);
                }
            }
        }

        public void RefreshNotes()
        {
            var noteUserId = playerStatsHandler.stats.userId.ToString();
            // The id goes through string and back to int for comparison. With no note for this
            // user, the icon and outline keep their current state.
            UserNote note = TableDataManager.PlayerNotes.Find(x => x.UserId == int.Parse(noteUserId));

            if (note == null) { return; }

            playerStatsHandler.UpdateNotes(note.Color, note.Message);
            // A null or empty message hides the note icon; the outline color comes from the note
            // either way.
            if (note.Message != null && note.Message.Length > 0)
            {
                SetNoteIcon();
            }
            else
            {
                RemoveNoteIcon();
            }

            UpdatePlayerOutline(note.Color);
        }

        #endregion
        /// <summary>
        /// Invalid colors become the default grey. When the color counts as default the box outline
        /// is hidden and the fixed greys are used; otherwise the note outline takes the parsed
        /// color, with "#80828A" only as parse fallback.
        /// </summary>
        private void UpdatePlayerOutline(string valueColor = "#393939")
        {
            valueColor = ColorUtils.IsValidColor(valueColor) ? valueColor : "#393939";

            Color parsedOutlineColor = ColorUtils.ParseColor(valueColor, "#393939");
            Color parsedNoteIconOutlineColor = ColorUtils.ParseColor(valueColor, "#80828A");

            bool shouldShowDefaultOutline = ColorUtils.IsDefaultColor(valueColor);

            playerBoxOutline.gameObject.SetActive(!shouldShowDefaultOutline);

            if (shouldShowDefaultOutline)
            {
                parsedOutlineColor = ColorUtils.ParseColor("#393939", "#393939");
                parsedNoteIconOutlineColor = ColorUtils.ParseColor("#80828A", "#80828A");
            }

            playerBoxOutline.color = parsedOutlineColor;
            playerEmojiOutline.color = parsedOutlineColor;
            noteIconOutline.color = parsedNoteIconOutlineColor;
        }

        public void ToggleEmptySeatHolder(bool isVisible)
        {
            // Tournaments never show the empty seat holder
            if (TableDataManager.IsTourney)
                isVisible = false;

            emptyHolder.gameObject.SetActive(isVisible);
        }

        /// <summary>
        /// Exactly one holder is active for Reserved and Active. For Empty in a tournament,
        /// ToggleEmptySeatHolder suppresses the empty holder, so nothing shows.
        /// </summary>
        public void SetPlayerState(PlayerState state)
        {
            switch (state)
            {
                case PlayerState.Empty:
                    ToggleEmptySeatHolder(true);
                    reservedHolder.gameObject.SetActive(false);
                    activeHolder.gameObject.SetActive(false);
                    break;
                case PlayerState.Reserved:
                    ToggleEmptySeatHolder(false);
                    reservedHolder.gameObject.SetActive(true);
                    activeHolder.gameObject.SetActive(false);
                    break;
                case PlayerState.Active:
                    ToggleEmptySeatHolder(false);
                    reservedHolder.gameObject.SetActive(false);
                    activeHolder.gameObject.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Spawns the animation under this seat and loads its text asynchronously; a missing file
        /// leaves the object scaled to zero. On load it plays with a sound and destroys itself when
        /// finished, while HidePlayer runs after timerOutlineReverseLimit seconds and the seat goes
        /// Empty after 2.1 s.
        /// </summary>
        public void PlayEliminatedLottie()
        {
            var lottieObj = Instantiate(eliminatedLottiePrefab, transform);
            skottiePlayer = lottieObj.GetComponent<SkottiePlayerV2>();

            ResourceLoader.LoadText(elimatedLottiePath, delegate (TextAsset lottieText)
            {
                if (lottieText == null)
                {
                    skottiePlayer.transform.localScale = Vector3.zero;
                    return;
                }

                lottieObj.gameObject.SetActive(true);
                skottiePlayer.SetLottieFile(lottieText);
                skottiePlayer.LoadAnimation(lottieText.text);
                skottiePlayer.PlayAnimation();
                Scoped.Get<SoundComponent>().PlayAudioClip(SoundType.FTEliminationSound, true);
                skottiePlayer.OnAnimationFinished += OnAnimationFinished;
                Invoke("HidePlayer", timerOutlineReverseLimit);
                Invoke("SetEmptyPlayerState", 2.1f);
            }, true);
        }

        /// <summary>
        /// Same end state as PlayEliminatedLottie, applied at once without animation or sound.
        /// </summary>
        public void EliminatePlayer()
        {
            HidePlayer();
            SetEmptyPlayerState();
        }

        private void SetEmptyPlayerState()
        {
            SetPlayerState(PlayerState.Empty);
        }

        /// <summary>
        /// Destroys the spawned animation object when its animation reports completion.
        /// </summary>
        private void OnAnimationFinished(string value)
        {
            if (skottiePlayer != null)
            {
                Destroy(skottiePlayer.gameObject);
            }

            skottiePlayer.OnAnimationFinished -= OnAnimationFinished;
        }

        /// <summary>
        /// Ranks are 1-based into chipLeaderRankSprites: rank 1 uses index 0. With three sprites,
        /// rank 0 or 4 hides the icon. The sprite and active state are written only when they
        /// change.
        /// </summary>
        public void SetChipLeaderRank(int rank)
        {
            if (rank < 1 || rank > chipLeaderRankSprites.Count)
            {
                HideChipLeaderRank();
                return;
            }

            Sprite rankSprite = chipLeaderRankSprites[rank - 1];

            if (chipLeaderIcon.sprite != rankSprite)
            {
                chipLeaderIcon.sprite = rankSprite;
            }

            if (!chipLeaderIcon.gameObject.activeInHierarchy)
            {
                chipLeaderIcon.gameObject.SetActive(true);
            }
        }


        public void HideChipLeaderRank()
        {
            if (chipLeaderIcon.gameObject.activeInHierarchy)
            {
                chipLeaderIcon.gameObject.SetActive(false);
            }
        }

        public void ShowDealerIcon(int totalCount)
        {
            // The shared dealer block places the icon for this seat and count under activeHolder;
            // the returned reference marks this seat as the holder.
            dealerIconEntityRef = dealerBlockComponent.UpdatePosition(updatedSeatNumber, totalCount, activeHolder);
        }

        public void HideDealerIcon()
        {
            if (dealerIconEntityRef != null)
            {
                dealerBlockComponent.HideDealerIcon();
                dealerIconEntityRef = null;
            }
        }

        void UnParentDealerIcon()
        {
            if (dealerIconEntityRef != null)
            {
                dealerBlockComponent.UnparentDealerIcon();
            }
        }

        public void SetDealerIconPos(int seat, bool toggle, bool is6p)
        { 
            // seat indexes the 6-player or 8-player position list, chosen by is6p.
            dealerIcon.anchoredPosition = is6p ? dealerIconPositions6P[seat].anchoredPosition : dealerIconPositions8P[seat].anchoredPosition;
        }

        public void OffloadChipAnimationRippleEffect()
        {
            offloadChipParticleSystem.Play();
        }

        /// <summary>
        /// Plays once per hand. The chip starts at the seat and moves over 0.2 s to the first pot
        /// stack's position, expressed relative to activeHolder, then hides.
        /// </summary>
        public void AnteAnimation(Sprite chipIcon)
        {
            if (isCurrentAnteAnimationPlayed)
                return;

            anteChipAnimationIcon.sprite = chipIcon;
            anteChipAnimationRectTransform.gameObject.SetActive(true);
            anteChipAnimationRectTransform.anchoredPosition = Vector2.zero;
            isCurrentAnteAnimationPlayed = true;
            Vector2 pos = playersComponent.bankChipsComponent.potsChipsStacks[0].stackingArea.GetComponent<RectTransform>().GetPositionRelativeToGivenReference(activeHolder);
            anteChipAnimationRectTransform.DOAnchorPos(pos, 0.2f).OnComplete(() =>
            {
                anteChipAnimationRectTransform.gameObject.SetActive(false);
            });
        }

        public void RegisterEmojiCallbacks(bool isOwner)
        {
            // Uses the current infoUsername, so the name must be set before this is called.
            emojiButtonComponent.RegisterEmojiCallbacks(isOwner, infoUsername, this);
        }

        public void PlaySelfPlayerAICAnimation()
        {
            // The AIC status and the tag's companion face are refreshed only after the activation
            // animation completes.
            aicPlayerComponent.PlaySelfPlayerActivateAnimation(() =>
            {
                aicPlayerComponent.ToggleAICStatus(true, true, true, false);
                RefreshSpecialPlayerTagFlip();
            });
        }

        public void ToggleDealFlag(bool isActive)
        {
            dealFlagComponent.ToggleDealFlag(isActive);
        }

        public void ToggleEmoji(bool toggle)
        {
            emojiButtonComponent.ToggleEmojiParent(toggle);
        }

        public void DisableWinnerAmount()
        {
            winnerAmount.gameObject.SetActive(false);
        }

        public void HideCards()
        {
            dealCardsComponent.ToggleHoleCardHolder(false);
        }

        /// <summary>
        /// Also runs on the tourney room properties loaded event from Awake, so a call deferred
        /// here for missing properties is retried then. The panel shows only in bounty tournaments
        /// that are not mystery bounty.
        /// </summary>
        public void UpdateBountyUI()
        {
            if (!bountyPanelHandler)
                return;

            bool isBountyTournament = TableDataManager.IsBountyTournament();
            if (isBountyTournament && TableDataManager.TourneyRoomProperties is null)
            {
                UnityLogger.Instance.Log($"[PlayerComponent] UpdateBountyUI: deferring for seat {SeatNumber} (userId={userId}), TourneyRoomProperties not yet loaded");
                return;
            }

            bool isMysteryBounty = TableDataManager.IsMysteryBountyTournament();
            if (isBountyTournament && !isMysteryBounty)
            {
                UnityLogger.Instance.Log($"[PlayerComponent] UpdateBountyUI: showing bounty panel for seat {SeatNumber} (userId={userId})");
                bountyPanelHandler.gameObject.SetActive(true);
                bountyPanelHandler.Setup(this);
                return;
            }

            UnityLogger.Instance.Log($"[PlayerComponent] UpdateBountyUI: hiding bounty panel for seat {SeatNumber} (userId={userId}, isBountyTournament={isBountyTournament}, isMysteryBounty={isMysteryBounty})");
            bountyPanelHandler.gameObject.SetActive(false);
        }

        public void SetSelfBounty(float? bounty)
        {
            if (!bounty.HasValue)
                return;

            // A null bounty is ignored, and the text is left alone while a bounty animation is
            // playing so that animation is not overwritten.
            if (!bountyPanelHandler.IsBountyAnimationPlaying())
            {
                bountyPanelHandler.UpdateBountyText(bounty, false);
            }
        }

        /// <summary>
        /// Editor context-menu entry: activates specialTagLottie and plays it through the scoped
        /// LottieAnimationController.
        /// </summary>
        [ContextMenu("PlayeLottieTest")]
        public void PlayeLottieTest()
        {
            specialTagLottie.gameObject.SetActive(true);
            Scoped.Get<LottieAnimationController>().Play(specialTagLottie);
        }
    }
}
