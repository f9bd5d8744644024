/*
 * Slides one tournament notification banner in from the left while pushing an info panel out, then
 * reverses the slide after a configured time. ShowNotification first asks CanShowNotification,
 * which reads the nudge config from TableDataManager by live stage and notification type. It then
 * resets any banner in flight, shows the icon for the type, fills the message and redirect button,
 * and tweens both transforms with DOTween. When the slide-in ends, NotificationCompleteAction
 * starts type-specific animations, and a delayed Invoke of HideNotification slides the banner
 * back. Start must run first: it measures the banner and stores the rest positions that later
 * tweens return to.
 */
using System;
using System.Text.RegularExpressions;
using _PROJECT_NEW.Prefabs.Components;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.BridgeUtils;
using _PROJECT_NEW.Scripts.State;
using _PROJECT_NEW.Scripts.UnityUtils;
using SyteNia;
using DG.Tweening;
using DTT.Utils.Extensions;
using NorneVel;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace TournamentComponents
{
    public class TournamentNotificationComponent : SerializedMonoBehaviour
    {
        [SerializeField] private Transform infoTransform;
        [SerializeField] private Transform notificationTransform;
        [SerializeField] private ITMAnimComponent iTMAnimComponent;
        [SerializeField] private Transform stroke;
        [SerializeField] private Image chipLeaderIcon;
        [SerializeField] private Transform inTheMoneyIcon;
        [SerializeField] private Transform itmPlacesIcon;
        [SerializeField] private Image playerRegistrationIcon;
        [SerializeField] private Transform rankUpIcon;
        [SerializeField] private Transform rankDownIcon;
        [SerializeField] private Transform specialBountyIcon;
        [SerializeField] private NotificationIconAnimations notificationIconAnimations;
        [SerializeField] private Transform animatedIconsContainer;
        [SerializeField] private NotificationData currentNotification;
        [SerializeField] private TextMeshProUGUI messageText;
        [SerializeField] private Button redirectButton;
        [SerializeField] private Transform ticketIcon;

        /// <summary>
        /// These defaults apply only when Start cannot read a positive banner width; otherwise
        /// Start recomputes hidePosition and strokeTargetPosX.
        /// </summary>
        private Vector3 hidePosition = new Vector3(-1050f, 0, 0f);
        private float moveDuration = 0.5f;
        private float strokeMoveDuration = 2f;
        private float strokeTargetPosX = 600f;

        /// <summary>
        /// Rest positions are captured in Start from the scene layout, and the slide tweens move
        /// back to these x values.
        /// </summary>
        private Vector3 _notificationRestPos;
        private Vector3 _infoRestPos;

        private void Start()
        {
            // Layout is forced first so rect.width is current when it is measured below.
            Canvas.ForceUpdateCanvases();
            var notificationRect = notificationTransform.GetRectTransform();
            if (notificationRect != null && notificationRect.rect.width > 0)
            {
                // The banner is hidden its full width plus 150 units to the left, and the stroke
                // sweep spans half the width each side. Example: a 900-wide banner gives a hide x
                // of -1050 and a sweep from -450 to 450.
                hidePosition = new Vector3(-(notificationRect.rect.width + 150), 0, 0);
                strokeTargetPosX = notificationRect.rect.width / 2;
            }
            
            // Rest positions are captured before the banner is moved off-screen on the next lines,
            // so they hold the authored layout positions.
            _notificationRestPos = notificationTransform.localPosition;
            _infoRestPos         = infoTransform.localPosition;
            notificationTransform.localPosition = hidePosition;
            ResetCurrentNotification();
        }

        public bool ShowNotification(NotificationType notificationType, string message,
            Action redirectAction = null, float duration = 3f, bool isNextPayOutTicket = false)
        {
            // Returning here leaves the current banner untouched, so a blocked type never cuts off
            // one already showing.
            if (!CanShowNotification(notificationType))
                return false;

            // This kills running tweens and snaps both panels back, so a new notification can
            // interrupt one that is mid-slide.
            ResetCurrentNotification();

            if (currentNotification == null)
                return false;

            NotificationStartAction(notificationType);
            SetData(GetFormattedMessage(message), redirectAction);
            ticketIcon.gameObject.SetActive(isNextPayOutTicket);
            // Both tweens run together over moveDuration: the info panel leaves toward the hide x
            // while the banner arrives at its rest x.
            infoTransform.DOLocalMoveX(hidePosition.x, moveDuration);
            currentNotification.gameObject.SetActive( true);
            notificationTransform.DOLocalMoveX(_notificationRestPos.x, moveDuration).OnComplete(() =>
            {
                NotificationCompleteAction(notificationType);
            });
            
            // CancelInvoke with no arguments cancels every pending Invoke on this component, so a
            // hide scheduled by an earlier notification cannot close this one early.
            CancelInvoke();
            // The caller's duration is only a fallback; a positive configured duration replaces
            // it.
            Invoke(nameof(HideNotification), GetNudgeDuration(duration));
            return true;
        }

        private float GetNudgeDuration(float fallback = 3f)
        {
            // The configured Duration is in milliseconds, and a missing config or a value of 0 or
            // less uses the fallback. Example: 2500 gives 2500 / 1000 = 2.5 s, while 0 gives the
            // fallback, which is 3 s by default.
            int ms = TableDataManager.AppStaticConfig?.TournamentNudgeConfig?.Duration ?? 0;
            return ms > 0 ? ms / TournamentConstants.MillisecondsPerSecond : fallback;
        }

        private bool CanShowNotification(NotificationType notificationType)
        {
            var nudgeConfig = TableDataManager.AppStaticConfig?.TournamentNudgeConfig;
     
            // With no nudge config at all, every type is allowed.
            if (nudgeConfig == null)
            {
                UnityLogger.Instance.Log($"[TournamentNudge] CanShow {notificationType}: nudgeConfig null → allowed");
                return true;
            }
     
            if (!nudgeConfig.Enabled)
            {
                UnityLogger.Instance.Log($"[TournamentNudge] CanShow {notificationType}: globally disabled");
                return false;
            }
     
            _PROJECT_NEW.Scripts.State.AppStaticConfig.TournamentNudgeStageConfig stageConfig = null;
            var stage = TableDataManager.TournamentLiveStage;
            // Stage configs are keyed by the stage's ToString() text. If Stages is null or has no
            // entry, stageConfig stays null and the stage-based checks below default to true.
            nudgeConfig.Stages?.TryGetValue(stage.ToString(), out stageConfig);
            UnityLogger.Instance.Log($"[TournamentNudge] CanShow {notificationType} | stage: {stage} | stageConfigFound: {stageConfig != null}");
     
            // A found stage config can switch off every table nudge for that stage, overriding the
            // per-type flags.
            if (stageConfig != null && !stageConfig.TableNudgeEnabled)
            {
                UnityLogger.Instance.Log($"[TournamentNudge] CanShow {notificationType}: tableNudgeEnabled=false for stage {stage}");
                return false;
            }
     
            // Rank, chip-leader, pay-jump and places-left come from the stage config, and
            // star-player uses the global flag. In-the-money uses the mystery-bounty flag when
            // mystery bounty is on, otherwise the global one. The special bounty alert depends
            // only on golden bounty being enabled, and any other type is allowed.
            bool canShowNotification = notificationType switch
            {
                NotificationType.RankUp        => stageConfig?.ShowRankUp ?? true,
                NotificationType.RankDown      => stageConfig?.ShowRankDown ?? true,
                NotificationType.ChipLeaderUpdate => stageConfig?.ShowChipLeaderChanged ?? true,
                NotificationType.PayJump      => stageConfig?.ShowPayJump ?? true,
                NotificationType.ITMPlaces      => stageConfig?.ShowPlacesLeftForITM ?? true,
                NotificationType.StarPlayerRegistration => nudgeConfig.ShowStarPlayerJoined,
                NotificationType.InTheMoney             => TableDataManager.IsMysteryBountyEnable()
                    ? TableDataManager.IsMysteryBountyShowYouAreInITMEnabled()
                    : nudgeConfig.ShowYouAreInITM,
                NotificationType.SpecialBountyAlert     => TableDataManager.IsMysteryBountyGoldenBountyEnabled(),
                _                               => true
            };
     
            UnityLogger.Instance.Log($"[TournamentNudge] CanShow {notificationType}: {canShowNotification}");
            return canShowNotification;
        }

        private void ResetCurrentNotification()
        {
            // Tweens are killed before positions are set; otherwise a running slide would keep
            // moving the transform after the snap.
            notificationTransform.DOKill();
            currentNotification?.gameObject.SetActive(false);
            infoTransform.DOKill();
            notificationTransform.localPosition = hidePosition;
            // This does not cancel a pending HideNotification; ShowNotification does that
            // separately.
            infoTransform.localPosition = _infoRestPos;
        }

        private string GetFormattedMessage(string message)
        {
            // Null or empty input yields an empty string, which SetData treats as no text and
            // hides the label.
            if (string.IsNullOrEmpty(message))
                return string.Empty;
            
            // Replace <normal></normal> with <font=Roboto-Medium SDF>

            message = Regex.Replace(message, @"<normal>(.*?)</normal>", match =>
                $"<font=Roboto-Medium SDF>{match.Groups[1].Value}</font>");

            // Both patterns are lazy, so each opening tag pairs with its nearest closing tag.
            // Since "." does not match a newline, a pair split across lines is left unchanged.
            // Example: "<gradient>Top 10</gradient>" becomes "<gradient=Notification>Top
            // 10</gradient>".
            message = Regex.Replace(message, @"<gradient>(.*?)</gradient>", match =>
                $"<gradient=Notification>{match.Groups[1].Value}</gradient>");

            return message;
        }

        private void NotificationStartAction(NotificationType notificationType)
        {
            // All icons are switched off and the leaderboard icons are repositioned first, so only
            // this type's icons show.
            ResetIcons();

            // Rank and places-left types also enable the shared animated icons container, and
            // types not listed here show no icon.
            switch (notificationType)
            {
                case NotificationType.ChipLeaderUpdate:
                    ToggleIcon(chipLeaderIcon.transform, true);
                    break;

                case NotificationType.InTheMoney:
                case NotificationType.PayJump:
                    ToggleIcon(inTheMoneyIcon, true);
                    break;

                case NotificationType.ITMPlaces:
                    ToggleIcon(animatedIconsContainer, true);
                    ToggleIcon(itmPlacesIcon, true);
                    break;

                case NotificationType.StarPlayerRegistration:
                    ToggleIcon(playerRegistrationIcon.transform, true);
                    break;

                case NotificationType.RankDown:
                    ToggleIcon(animatedIconsContainer, true);
                    ToggleIcon(rankDownIcon, true);
                    break;

                case NotificationType.RankUp:
                    ToggleIcon(animatedIconsContainer, true);
                    ToggleIcon(rankUpIcon, true);
                    break;
                case NotificationType.SpecialBountyAlert:
                    ToggleIcon(specialBountyIcon, true);
                    break;
            }
        }

        private void ToggleIcon(Transform iconTransform, bool isActive)
        {
            // A null transform is skipped, so an unassigned icon does not stop the rest of the
            // setup.
            if (iconTransform == null)
                return;

            iconTransform.gameObject.SetActive(isActive);
        }

        private void ITMAction()
        {
            UnityLogger.Instance.Log("Playing In The Money Animation for " +
                                    $"{TableEventHandler.GameState.GetPlayerList().Count} players");
            foreach (var item in TableEventHandler.GameState.GetPlayerList())
            {
                // seatId is shifted down by one, so seat 1 plays at index 0.
                iTMAnimComponent.PlayITMAnimation(item.seatId - 1);
            }
        }

        private void PlayStrokeAnim()
        {
            // The sweep restarts from the left each time, then tweens to the mirrored x over
            // strokeMoveDuration (2 s).
            stroke.localPosition = new Vector3(-strokeTargetPosX, 0f, 0f);
            stroke.DOLocalMoveX(strokeTargetPosX, strokeMoveDuration);
        }

        public void SetData(string message, Action redirectCallBack)
        {
            // The label is hidden for null or empty text, and in that case its previous text is
            // left as it was.
            messageText.gameObject.SetActive(!string.IsNullOrEmpty(message));

            // Set messageText Data
            if (!string.IsNullOrEmpty(message))
            {
                messageText.text = message;
                // This runs after the text is assigned, so the font asset matches the current
                // language.
                LanguageModule.SetTMP_FontAssetForLanguage(messageText, false);
            }

            
            // Check Redirect call back and visibility
            if (redirectCallBack != null)
            {
                redirectButton.gameObject.SetActive(true);
                // Listeners are cleared before adding, so only the latest callback runs instead of
                // one more piling up for each notification.
                redirectButton.onClick.RemoveAllListeners();
                redirectButton.onClick.AddListener(redirectCallBack.Invoke);
            }
            else
            {
                redirectButton.gameObject.SetActive(false);
                // Listeners are cleared even while the button is hidden, so a callback from an
                // earlier notification cannot linger.
                redirectButton.onClick.RemoveAllListeners();
            }
        }

        private void NotificationCompleteAction(NotificationType notificationType)
        {
            // This runs only once the slide-in tween completes, so these animations start with the
            // banner at rest; other types get none.
            switch (notificationType)
            {
                case NotificationType.InTheMoney:
                    ITMAction();
                    PlayStrokeAnim();
                    break;
                case NotificationType.ITMPlaces:
                    notificationIconAnimations.MoveLeaderboardIconsIn();
                    notificationIconAnimations.ShowITMPlacesLeftTextAnimation();
                    break;
                case NotificationType.RankDown:
                    notificationIconAnimations.StartArrowDownAnimation();
                    break;
                case NotificationType.RankUp:
                    notificationIconAnimations.StartArrowUpAnimation();
                    break;
            }
        }

        private void HideNotification()
        {
            // HideNotification is called by name through Invoke. The banner is deactivated only
            // after it has slid fully out, while the info panel slides back to rest at the same
            // time.
            notificationTransform.DOLocalMoveX(hidePosition.x, moveDuration).OnComplete(() =>
            {
                currentNotification.gameObject.SetActive(false);
            });
            infoTransform.DOLocalMoveX(_infoRestPos.x, moveDuration);
        }

        private void ResetIcons()
        {
            ToggleIcon(chipLeaderIcon.transform, false);
            ToggleIcon(inTheMoneyIcon, false);
            ToggleIcon(itmPlacesIcon, false);
            ToggleIcon(playerRegistrationIcon.transform, false);
            ToggleIcon(rankUpIcon, false);
            ToggleIcon(rankDownIcon, false);
            ToggleIcon(specialBountyIcon, false);
            ToggleIcon(animatedIconsContainer, false);
            // Repositioning the leaderboard icons here lets the places-left slide-in start from
            // the same place each time.
            notificationIconAnimations.SetupLeaderBoardIconsInitialPosition();
        }

        public void SetITMPlacesLeftText(int placesLeft)
        {
            // This only updates the animated text and does not show a notification.
            notificationIconAnimations.SetITMPlacesLeftText(placesLeft.ToString());
        }
        
        public void SetChipLeaderAvatar(int avatarId)
        {
            // The sprite arrives through a callback, possibly after the banner is already visible.
            // A null or destroyed sprite tests false, leaving the current icon unchanged.
            PlayerAvatarStore.GetAvatar(avatarId, (Sprite sprite) =>
            {
                if (sprite)
                {
                    chipLeaderIcon.sprite = sprite;
                }
            });
        }

        public void SetStarPlayerAvatar(int avatarId)
        {
            // This works as in SetChipLeaderAvatar, but for the star-player icon.
            PlayerAvatarStore.GetAvatar(avatarId, (Sprite sprite) =>
            {
                if (sprite)
                {
                    playerRegistrationIcon.sprite = sprite;
                }
            });
        }
    }
}
