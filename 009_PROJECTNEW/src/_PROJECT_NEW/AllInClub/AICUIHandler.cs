/*
 * Drives the AIC controls on a poker table from the shared `TableDataManager.AicMemberData`. It
 * shows or hides the table button, and lays that button out for tourney or cash tables. A hover
 * popup shows how many power-ups are left as text and as a bar of pooled images, and an activate
 * button switches to a countdown once a power-up runs. `Initialize` and `InitializePreTableData`
 * read the member data and decide visibility through `EnabledAIC`; they also set the seated
 * player's AIC status and unlock AIC emoji. The `Activate` overloads handle a power-up being
 * switched on, while `OnEnable`/`OnDisable` pair every event subscription and hover trigger with
 * its removal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using _PROJECT_NEW.Components;
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Prefabs.Components;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.GameUtilities;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.State;
using _PROJECT_NEW.Scripts.UnityUtils;
using LottiePlayer_Animation;
using LottiePlayer_Animation.Bridge;
using TMPro;

namespace _PROJECT_NEW.AllInClub
{
    public class AICUIHandler : MonoBehaviour
    {
        /// <summary>
        /// Used two ways: toggled in place by `ToggleRulesPopup` and cloned as a new child by
        /// `ShowAICInfoPopup`.
        /// </summary>
        [SerializeField] private GameObject allInPopupPrefab;
        [SerializeField] private GameObject aicBadgePrefab;
        [SerializeField] private GameObject aicMenuItem;

        [SerializeField] private GameObject aicTableButton;
        [SerializeField] private GameObject playersComponentAICPowerUpBackdrop;
        /// <summary>
        /// Lottie animation played by `PlayAnimation` when the current player's power-up turns on.
        /// </summary>
        [SerializeField] private LottiePlayerBridge SelfPowerUpLottiePlayer;

        /// <summary>
        /// Shows `rakeBackPowerUpRatio` with an "x" suffix, set in `Initialize`.
        /// </summary>
        [SerializeField] private TextMeshProUGUI powerUpMultiplierText;
        [SerializeField] private GameObject powerUpMultiplier;

        [Header("AIC Table Button Position - Tourney vs Cash")]
        [SerializeField] private RectTransform aicButtonRectTransform;
        [SerializeField] private RectTransform aicPowerUpPanelRectTransform;
        [SerializeField] private RectTransform tourneyParent;
        [SerializeField] private RectTransform cashParent;

        /// <summary>
        /// Holds the single instance made by `ShowAICInfoPopup`; while it is non-null, no further
        /// instance is created.
        /// </summary>
        private GameObject popupSceneReference;
        /// <summary>
        /// The trigger and its two entries are kept so that `RemoveAicMenuButtonHoverListeners` can
        /// remove exactly the entries that `AddAicMenuButtonHoverListeners` added.
        /// </summary>
        private EventTrigger _aicMenuButtonHoverTrigger;
        private EventTrigger.Entry _aicMenuButtonPointerEnterEntry;
        private EventTrigger.Entry _aicMenuButtonPointerExitEntry;

        [Header("Popup - with activate button and 'ends in' timer")]
        [SerializeField] private GameObject menuPowerUpPopup;
        [SerializeField] private Button activateButton;
        [SerializeField] private CountdownTimerComponent countdownTimerComponent;
        /// <summary>
        /// `activate` and `endsIn` are always set as opposites by `ToggleActivateButtonText`.
        /// </summary>
        [SerializeField] private GameObject onHoverLayer;
        [SerializeField] private GameObject activate;
        [SerializeField] private GameObject endsIn;

        [Space]
        [SerializeField] private TMP_Text activePowerUps;

        /// <summary>
        /// Cloned under `activePowerUpPrefabParent` whenever the bar needs more segments than the
        /// pool holds.
        /// </summary>
        [SerializeField] private GameObject activePowerUpPrefab;
        [SerializeField] private Image[] activePowerUpBarIcon;
        [SerializeField] private Transform activePowerUpPrefabParent;

        /// <summary>
        /// Bar segment pool, seeded in `Awake` from existing children and grown by `PowerUpsBar`.
        /// It never shrinks; extra entries are just hidden.
        /// </summary>
        private readonly List<Image> _pooledImages = new List<Image>();

        /// <summary>
        /// Tourney and cash layouts mirror each other. Tourney anchors the panel by its right edge
        /// at x = 55, and cash by its left edge at x = -55, both at y = -190.
        /// </summary>
        private static readonly Vector2 TourneyAicButtonSize = new Vector2(90, 90);
        private static readonly Vector2 CashAicButtonSize = new Vector2(100, 90);
        private static readonly Vector2 TourneyPowerUpPanelPivot = new Vector2(1, 0.5f);
        private static readonly Vector2 CashPowerUpPanelPivot = new Vector2(0, 0.5f);
        private static readonly Vector2 TourneyPowerUpPanelPos = new Vector2(55, -190);
        private static readonly Vector2 CashPowerUpPanelPos = new Vector2(-55, -190);

        private void Awake()
        {
            // Children without an `Image` are skipped, so the pool holds only usable bar segments
            // in sibling order.
            foreach (Transform child in activePowerUpPrefabParent)
            {
                var component = child.GetComponent<Image>();

                if (component != null)
                {
                    _pooledImages.Add(component);
                }
            }
        }

        private void OnEnable()
        {
            // Each enable adds fresh hover entries and event handlers. `OnDisable` removes the
            // same ones, so enable/disable cycles do not stack duplicates.
            AddAicMenuButtonHoverListeners();
            AppLevelEvents.OnCurrentPlayerLeaveTable += OnCurrentPlayerLeaveTable;
            TableEventHandler.UI.SeatInfo.onUserSeated += OnUserSeated;
        }

        private void AddAicMenuButtonHoverListeners()
        {
            // Reuses an `EventTrigger` already on the button, or adds one if none exists.
            _aicMenuButtonHoverTrigger = aicTableButton.GetComponent<EventTrigger>();
            if (_aicMenuButtonHoverTrigger == null)
            {
                _aicMenuButtonHoverTrigger = aicTableButton.AddComponent<EventTrigger>();
            }
            _aicMenuButtonPointerEnterEntry = new EventTrigger.Entry {eventID = EventTriggerType.PointerEnter};
            // Pointer enter asks to show the popup, which `ToggleMenuPowerUpPopup` ignores while
            // the current player is unseated; pointer exit always hides it.
            _aicMenuButtonPointerEnterEntry.callback.AddListener(_ => { ToggleMenuPowerUpPopup(true); });
            _aicMenuButtonHoverTrigger.triggers.Add(_aicMenuButtonPointerEnterEntry);
            _aicMenuButtonPointerExitEntry = new EventTrigger.Entry {eventID = EventTriggerType.PointerExit};
            _aicMenuButtonPointerExitEntry.callback.AddListener(_ => { ToggleMenuPowerUpPopup(false); });
            _aicMenuButtonHoverTrigger.triggers.Add(_aicMenuButtonPointerExitEntry);
        }

        private void RemoveAicMenuButtonHoverListeners()
        {
            // Guards a disable that happens before the listeners were ever added.
            if (_aicMenuButtonHoverTrigger == null)
            {
                return;
            }
            _aicMenuButtonHoverTrigger.triggers.Remove(_aicMenuButtonPointerEnterEntry);
            _aicMenuButtonHoverTrigger.triggers.Remove(_aicMenuButtonPointerExitEntry);
        }

        private void OnDisable()
        {
            // Clears the activate click handler; `ToggleActivateButtonText` re-adds it when the
            // activate state is shown again.
            activateButton.onClick.RemoveAllListeners();
            AppLevelEvents.OnCurrentPlayerLeaveTable -= OnCurrentPlayerLeaveTable;
            TableEventHandler.UI.SeatInfo.onUserSeated -= OnUserSeated;
            RemoveAicMenuButtonHoverListeners();
        }

        private void OnCurrentPlayerLeaveTable()
        {
            // Leaving the table closes the hover popup and hides the table button.
            menuPowerUpPopup.SetActive(false);
            Set3BetIconActive(false);
        }

        private void OnUserSeated(bool isSeated)
        {
            // Only seating is handled here; unseating leaves the button as it is.
            if (!isSeated) return;

            var aicMemberData = TableDataManager.AicMemberData;
            if (aicMemberData == null) return;

            var isAICActive = EnabledAIC(aicMemberData);
            Set3BetIconActive(isAICActive);
        }

        public void Set3BetIconActive(bool isActive)
        {
            aicTableButton.SetActive(isActive);
        }

        private void ToggleMenuPowerUpPopup(bool isActive)
        {
            // Only showing is blocked for an unseated player, so a hide request always goes
            // through.
            if (isActive && !TableEventHandler.GameState.CurrentPlayerSeated)
            {
                return;
            }

            if (onHoverLayer != null)
            {
                onHoverLayer.SetActive(isActive);
            }
            menuPowerUpPopup.SetActive(isActive);
        }

        public void SetMenuPowerUpPopupTimer(DateTime targetTime, bool isRunning = true, bool hasEnded = false)
        {
            // Shows hours and minutes; the override below switches to minutes and seconds once
            // `TimeLeft` drops under 3600.
            countdownTimerComponent.SetFormat(@"hh\h\:mm\m");
            countdownTimerComponent.ClearNotifications();
            // Notifications fire at the 30, 10 and 5 thresholds: the first in the warning colour,
            // the last two in the alert colour.
            countdownTimerComponent.AddNotificationTimestamp(30, AICConstants.WarningColor);
            countdownTimerComponent.AddNotificationTimestamp(10, AICConstants.AlertColor);
            countdownTimerComponent.AddNotificationTimestamp(5, AICConstants.AlertColor);

            // On completion, the power-up is treated as expired. When `used - total` is 0 (for
            // example 3 used of 3), no power-ups remain and the activate button is hidden;
            // otherwise, such as 1 used of 3, the activate label returns. The stored data is then
            // marked inactive with an empty end time, and the seated player's AIC status is
            // refreshed.
            countdownTimerComponent.onComplete += () =>
            {
                var data = TableDataManager.AicMemberData;
                if (data != null && data.powerUpUsedCount - data.totalPowerupCount == 0)
                {
                    activateButton.gameObject.SetActive(false);
                }
                else
                {
                    ToggleActivateButtonText(true);
                }
                countdownTimerComponent.ResetTimer();
                if (data != null)
                {
                    data.isPowerActive = false;
                    data.powerUpEndTime = "";
                }
                if (TableEventHandler.GameState.CurrentPlayerSeated)
                {
                    var player = GenericMonoSingleton<ScriptReferenceManager>.Instance.playersComponent.GetCurrentPlayerComponent();
                    if (player != null && player.aicPlayerComponent != null)
                    {
                        player.aicPlayerComponent.ToggleAICStatus(true, false, true, false);
                    }
                }
            };
            countdownTimerComponent.SetFormatOverrideCondition(() => countdownTimerComponent.TimeLeft < 3600, "mm\\:ss");
            countdownTimerComponent.SetTime(targetTime, isRunning, hasEnded);
        }

        public void SetActivePowerUpsCount(int activeCount, int totalCount, bool isPowerUpActive = false)
        {
            // While a power-up runs, the button's visibility is left alone. Otherwise it shows
            // only when both counts are non-zero, so `activeCount` 0 hides it.
            if (!isPowerUpActive)
            {
                activateButton.gameObject.SetActive(activeCount != 0 && totalCount != 0);
            }
            // A total of 0 blanks the text and hides every bar segment. Otherwise the text reads,
            // for example, "2/3" for 2 left of 3.
            if (totalCount != 0)
            {
                activePowerUps.text = $"{activeCount}/{totalCount}";
                PowerUpsBar(activeCount, totalCount);
            }
            else
            {
                activePowerUps.text = "";
                PowerUpsBar(0, 0);
            }
        }

        private void PowerUpsBar(int activeCount, int totalCount)
        {
            // Loops over whichever is larger, the pool or the total, so that pooled segments
            // beyond the total are reached and hidden.
            var maxCount = _pooledImages.Count < totalCount ? totalCount : _pooledImages.Count;
            for (var i = 0; i < maxCount; i++)
            {
                // For example, with 4 pooled segments, `total` 3 and `active` 1: segment 0 gets
                // the active colour, segments 1–2 the inactive colour, and segment 3 is hidden.
                // With 2 pooled and `total` 5, three new segments are cloned first.
                if (i < totalCount)
                {
                    if (_pooledImages.Count <= i)
                    {
                        var instance = Instantiate(activePowerUpPrefab, activePowerUpPrefabParent);
                        _pooledImages.Add(instance.GetComponent<Image>());
                    }
                    var image = _pooledImages[i];
                    image.gameObject.SetActive(true);
                    image.color = activeCount > i ? ColorUtils.ParseColor(AICConstants.PowerUpBarActiveColor) : ColorUtils.ParseColor(AICConstants.PowerUpBarDeActiveColor);
                }
                else
                {
                    _pooledImages[i].gameObject.SetActive(false);
                }
            }
        }

        public void ToggleRulesPopup(bool isActive)
        {
            allInPopupPrefab.SetActive(isActive);
        }

        // Add aic badge to emoji
        public void AddAICBadgeToEmoji(GameObject emoji)
        {
            var emojiSFX = emoji.transform.GetChild(0); //emoji sfx object

            // Adds the badge under the emoji's first child; `RemoveAICBadgeFromEmoji` expects it
            // to be that child's first child.
            Instantiate(aicBadgePrefab, emojiSFX);
        }

        public void RemoveAICBadgeFromEmoji(GameObject emoji)
        {
            var emojiSFX = emoji.transform.GetChild(0); //emoji sfx object
            // Destroys whatever is first under the emoji's first child, so this relies on the
            // badge having been added there.
            Destroy(emojiSFX.GetChild(0).gameObject); //AIC Badge Object
        }

        public void ShowActivatePowerUpPopup(bool isActive)
        {
            if (isActive)
            {
                // The first callback only closes the popup. The confirm callback sends the
                // activation request, closes the hover popup and then this popup.
                PopupManager.ShowPopUp(PopupManager.GetAICPopupData(), () =>
                {
                    PopupManager.HidePopUp();
                }, null, () =>
                {
                    LobbyApiRequestManager.ActivateAicPowerUp();
                    ToggleMenuPowerUpPopup(false);
                    PopupManager.HidePopUp();
                }, null, false, true, true, true, true, false, null, null, false);
                // The tracking event is sent when the confirmation popup is shown, not when the
                // player confirms.
                LobbyTrackEventManager.PowerUpActivation();
            }
            else
            {
                PopupManager.HidePopUp();
            }
        }

        public void ShowInviteOnlyPopup(bool isActive)
        {
            if (isActive)
            {
                // One flag picks both the button label and whether confirming redirects to the AIC
                // dashboard before closing.
                var isShowJoinNow = TableDataManager.IsShowJoinNowAIC();
                PopupManager.ShowPopUp(PopupManager.GetAICInviteOnlyPopupData(isShowJoinNow ? AppStringKey.Common_JoinNowLabel : AppStringKey.Common_OkayLabel), null,
                    null, () =>
                    {
                        if (isShowJoinNow)
                        {
                            LobbyRedirectionManager.RedirectOnAICDashboard();
                        }
                        PopupManager.HidePopUp();
                    }, null, false, true, true, true, true, false, null, null, true);
            }
            else
            {
                PopupManager.HidePopUp();
            }
        }

        public void ShowAICPowerUpInfoPopup(bool isActive)
        {
            if (isActive)
            {
                // Same label-and-redirect choice as `ShowInviteOnlyPopup`, applied to the power-up
                // info popup data.
                var isShowJoinNow = TableDataManager.IsShowJoinNowAIC();
                PopupManager.ShowPopUp(PopupManager.GetAICPowerUpInfoPopupData(isShowJoinNow ? AppStringKey.Common_JoinNowLabel : AppStringKey.Common_OkayLabel), null,
                    null, () =>
                {
                    if (isShowJoinNow)
                    {
                        LobbyRedirectionManager.RedirectOnAICDashboard();
                    }
                    PopupManager.HidePopUp();
                }, null, false, true, true, true, true, false, null, null, true);
            }
            else
            {
                PopupManager.HidePopUp();
            }
        }

        public void InitTest(bool aicActiveMember, bool isPowerActive, string endTime, int totalPowerupCount, int powerUpUsedCount)
        {
            // Replaces the shared member data outright. Fields not listed keep their defaults,
            // including `excludedBigBlindRanges` and `rakeBackPowerUpRatio`, which `EnabledAIC`
            // and `Initialize` read.
            TableDataManager.AicMemberData = new AicMemberData
            {
                aicActiveMember = aicActiveMember,
                isPowerActive = isPowerActive,
                powerUpEndTime = endTime,
                totalPowerupCount = totalPowerupCount,
                powerUpUsedCount = powerUpUsedCount
            };
        }

        private bool EnabledAIC(AicMemberData aicMemberData)
        {
            var result = false;

            // Each early return leaves the result false: table not initialised, freeroll tourney,
            // three-bet hidden, or a practice game.
            if (!TableEventHandler.GameState.TableInitialised) return result;
            if (TableDataManager.IsFreeRollTourney()) return result;

            if (TableDataManager.ShouldHideThreeBetOnTable()) return result;

            if (!TableDataManager.IsPracticeGame())
            {
                if (aicMemberData.aicActiveMember || aicMemberData.isPowerActive)
                {
                    // The big blind must fall in the half-open range [min, max). For example, with
                    // min 10 and max 1000, a big blind of 10 qualifies but 1000 does not.
                    if (aicMemberData.excludedBigBlindRanges.min <= TableDataManager.GameBigBlind && aicMemberData.excludedBigBlindRanges.max > TableDataManager.GameBigBlind) result = true;
                }

                // Repositions the button for every non-practice table that passes the early
                // returns, even when the result stays false.
                ChangeAicTableButtonPosition();
            }
            return result;
        }

        public void ChangeAicTableButtonPosition()
        {
            if (TableDataManager.IsTourney)
            {
                // `worldPositionStays` false keeps the local layout values, which are then
                // overwritten with the tourney size, pivot and position. Tourney puts the button
                // first among its siblings; cash puts it last.
                aicButtonRectTransform.SetParent(tourneyParent, false);
                aicButtonRectTransform.SetAsFirstSibling();
                aicButtonRectTransform.sizeDelta = TourneyAicButtonSize;
                aicPowerUpPanelRectTransform.pivot = TourneyPowerUpPanelPivot;
                aicPowerUpPanelRectTransform.anchoredPosition = TourneyPowerUpPanelPos;
                return;
            }
            aicButtonRectTransform.SetParent(cashParent, false);
            aicButtonRectTransform.SetAsLastSibling();
            aicButtonRectTransform.sizeDelta = CashAicButtonSize;
            aicPowerUpPanelRectTransform.pivot = CashPowerUpPanelPivot;
            aicPowerUpPanelRectTransform.anchoredPosition = CashPowerUpPanelPos;
        }

        public void InitializeFromTableInit()
        {
            Initialize();
        }

        public void InitializePreTableData()
        {
            // Unlike `Initialize`, this applies player status and emoji unlock even before the
            // table is initialised. `Initialize` then returns early in that case.
            var aicMemberData = TableDataManager.AicMemberData;
            if (aicMemberData == null) return;
            if (TableEventHandler.GameState.CurrentPlayerSeated)
            {
                var player = GenericMonoSingleton<ScriptReferenceManager>.Instance.playersComponent.GetCurrentPlayerComponent();
                // A seated player without an AIC component stops here, skipping the emoji unlock
                // and `Initialize`.
                if (player == null || player.aicPlayerComponent == null) return;
                player.aicPlayerComponent.ToggleAICStatus(aicMemberData.aicActiveMember, aicMemberData.isPowerActive, false, false);
            }
            Scoped.Get<Emoji>().UnlockAICContent(aicMemberData.aicActiveMember);
            Initialize();
        }

        public void Initialize()
        {
            var aicMemberData = TableDataManager.AicMemberData;
            if (aicMemberData == null || !TableEventHandler.GameState.TableInitialised) return;

            var isCurrentPlayerActiveMember = aicMemberData.aicActiveMember;
            var isPowerActive = aicMemberData.isPowerActive;

            var isAICActive = EnabledAIC(aicMemberData);
            // The button needs both an enabled AIC and a seated current player, a stricter check
            // than `OnUserSeated` makes.
            Set3BetIconActive(isAICActive && TableEventHandler.GameState.CurrentPlayerSeated);

            if (TableEventHandler.GameState.CurrentPlayerSeated)
            {
                var player = GenericMonoSingleton<ScriptReferenceManager>.Instance.playersComponent.GetCurrentPlayerComponent();
                // Returning here also skips the emoji unlock, the multiplier and the counts.
                if (player == null || player.aicPlayerComponent == null) return;
                player.aicPlayerComponent.ToggleAICStatus(isCurrentPlayerActiveMember, isPowerActive, false, false);
            }
            Scoped.Get<Emoji>().UnlockAICContent(isCurrentPlayerActiveMember);

            // Practice and hidden-three-bet tables hide the multiplier and stop, leaving counts,
            // timer and button labels untouched.
            if (TableDataManager.IsPracticeGame())
            {
                powerUpMultiplier.SetActive(false);
                return;
            }

            if (TableDataManager.ShouldHideThreeBetOnTable())
            {
                powerUpMultiplier.SetActive(false);
                return;
            }

            // A null ratio or a negative one hides the multiplier, while 0 shows "0x".
            if (aicMemberData.rakeBackPowerUpRatio != null && aicMemberData.rakeBackPowerUpRatio >= 0)
            {
                powerUpMultiplier.SetActive(true);
                powerUpMultiplierText.text = $"{aicMemberData.rakeBackPowerUpRatio}x";
            }
            else
            {
                powerUpMultiplier.SetActive(false);
            }

            if (isCurrentPlayerActiveMember || isPowerActive)
            {
                // Passes remaining = total − used, so 3 total with 1 used shows "2/3".
                SetActivePowerUpsCount(aicMemberData.totalPowerupCount - aicMemberData.powerUpUsedCount, aicMemberData.totalPowerupCount, isPowerActive);

                if (isPowerActive)
                {
                    // The timer starts only if the end time parses, but the label switches to
                    // "ends in" either way.
                    if (TryParsePowerUpEndTime(aicMemberData.powerUpEndTime, out var timerEndTime))
                    {
                        SetMenuPowerUpPopupTimer(timerEndTime);
                    }

                    ToggleActivateButtonText(false);
                }
                else
                {
                    ToggleActivateButtonText(true);
                }
            }
        }

        //Centrifuge formats powerUpEndTime as yyyy-MM-dd HH:mm:ss - reject anything else rather than silently falling back to local time
        private static bool TryParsePowerUpEndTime([CanBeNull] string value, out DateTime endTime)
        {
            // Ensures `endTime` is `default` whenever the method returns false.
            endTime = default;

            if (string.IsNullOrWhiteSpace(value))
            {
                UnityLogger.Instance.Log("AIC powerUpEndTime is null/empty - skipping timer setup");
                return false;
            }

            // Only this exact pattern is accepted, read with the invariant culture. Missing
            // seconds, or a "T" separator, fails. The result carries no UTC or local kind.
            if (!DateTime.TryParseExact(value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out endTime))
            {
                UnityLogger.Instance.Log($"AIC powerUpEndTime '{value}' does not match yyyy-MM-dd HH:mm:ss");
                return false;
            }

            return true;
        }

        private void PlayAnimation()
        {
            // Plays nothing unless the current player is seated and has an AIC component.
            if (!TableEventHandler.GameState.CurrentPlayerSeated) return;
            var currentPlayer = GenericMonoSingleton<ScriptReferenceManager>.Instance.playersComponent.GetCurrentPlayerComponent();
            if (currentPlayer == null || currentPlayer.aicPlayerComponent == null) return;
            currentPlayer.aicPlayerComponent.SetReferenceForBackdrop(playersComponentAICPowerUpBackdrop);
            // When the Lottie starts, the player's emoji is hidden while the self-activation
            // animation runs. When that animation finishes, the status becomes active and the
            // emoji returns. The Lottie is stopped explicitly when it completes.
            Scoped.Get<LottieAnimationController>().Play(SelfPowerUpLottiePlayer)
                .OnStarted(() =>
                {
                    currentPlayer.ToggleEmoji(false);
                    currentPlayer.aicPlayerComponent.PlaySelfPlayerActivateAnimation(() =>
                    {
                        currentPlayer.aicPlayerComponent.ToggleAICStatus(true, true, true, false);
                        currentPlayer.ToggleEmoji(true);
                    });
                })
                .OnComplete(() =>
                {
                    Scoped.Get<LottieAnimationController>().Stop(SelfPowerUpLottiePlayer);
                });
        }

        //total powerup count could be 0, won't show the power up
        public void Activate(bool? isActive, int? usedCount, int? total, [CanBeNull] string endTime)
        {
            // Nullable arithmetic turns a missing total or used count into 0. For example, total 3
            // with used null gives null, then 0. A null `isActive` counts as inactive.
            SetActivePowerUpsCount((total - usedCount) ?? 0, total ?? 0, isActive == true);
            if (isActive == true)
            {
                PlayAnimation();

                // As in `Initialize`, the "ends in" label is shown even if the end time fails to
                // parse.
                if (TryParsePowerUpEndTime(endTime, out var timerEndTime))
                {
                    SetMenuPowerUpPopupTimer(timerEndTime);
                }

                ToggleActivateButtonText(false);
            }
            else ToggleActivateButtonText(true);
        }

        //when one table is active in trashboard and others aren't, the activate text will not change because the event isn't called for the foreground currently active table
        public void Activate(bool? isActive, [CanBeNull] string endTime)
        {
            // Leaves counts untouched. Unlike the four-argument overload, the "ends in" label
            // changes here only when the end time parses.
            if (isActive == true)
            {
                PlayAnimation();

                if (TryParsePowerUpEndTime(endTime, out var timerEndTime))
                {
                    ToggleActivateButtonText(false);
                    SetMenuPowerUpPopupTimer(timerEndTime);
                }
            }
            else ToggleActivateButtonText(true);
        }

        public void ShowAICInfoPopup()
        {
            // Unity's null check also treats a destroyed instance as null, so the popup is
            // recreated and tracked again after it is destroyed.
            if (popupSceneReference == null)
            {
                popupSceneReference = Instantiate(allInPopupPrefab, transform);
                LobbyTrackEventManager.GameTableAICBenefitsModalViewed();
            }
        }

        private void ToggleActivateButtonText(bool isShowingActivateText)
        {
            // Clearing listeners on every call keeps at most one handler on the button. In the
            // "ends in" state, clicking does nothing.
            activate.SetActive(isShowingActivateText);
            endsIn.SetActive(!isShowingActivateText);
            activateButton.onClick.RemoveAllListeners();
            if (isShowingActivateText)
            {
                activateButton.onClick.AddListener(() =>
                {
                    ShowActivatePowerUpPopup(true);
                });
            }
        }

        public void ActivateSelfPowerUpCentrifuge(bool? isActivePowerUp, string expiryTime, bool? isAicActiveMember, string expiryDate)
        {
            // An active power-up goes through the two-argument `Activate`; anything else,
            // including null, restores the activate label.
            if (isActivePowerUp == true)
            {
                Activate(isActivePowerUp, expiryTime);
            }
            else
            {
                ToggleActivateButtonText(true);
            }
        }

        /// <summary>
        /// Flips between 0 and 1 on each call to `ChangeAICTableButtonPos`, which alternates
        /// between the tourney and cash layouts whatever the table type.
        /// </summary>
        private int TestPos;
        public void ChangeAICTableButtonPos()
        {
            if (TestPos == 0)
            {
                aicButtonRectTransform.SetParent(tourneyParent, false);
                aicButtonRectTransform.SetAsFirstSibling();
                aicButtonRectTransform.sizeDelta = TourneyAicButtonSize;
                aicPowerUpPanelRectTransform.pivot = TourneyPowerUpPanelPivot;
                aicPowerUpPanelRectTransform.anchoredPosition = TourneyPowerUpPanelPos;
                TestPos = 1;
            }
            else
            {
                aicButtonRectTransform.SetParent(cashParent, false);
                aicButtonRectTransform.SetAsLastSibling();
                aicButtonRectTransform.sizeDelta = CashAicButtonSize;
                aicPowerUpPanelRectTransform.pivot = CashPowerUpPanelPivot;
                aicPowerUpPanelRectTransform.anchoredPosition = CashPowerUpPanelPos;
                TestPos = 0;
            }
        }
    }
}
