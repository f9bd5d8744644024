/*
 * Fills and shows the tournament result popup for one player: rank, total players, user name,
 * tournament name, and either a ticket or a prize and bounty breakdown. ShowPopup stops any
 * ITMLottieComponent playback and picks the ticket, cash or burst-out path from its flags. It then
 * activates the popup, plays the reward sound and sets GameState.IsRankPopupActive, which only
 * HidePopup clears. The close, save and redirect buttons each send a winner-popup tracking event
 * before they act. State kept between calls is modalName, read by HidePopup, and the parent
 * tournament data, read by the redirect.
 */
using System;
using NorneVel.TableEvents.Model;
using NorneVel.TourneyLobbyEvents.Model;
using SyteNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using static Utils.Conversions;
using VGExtension;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.LobbyUtils.Params;
using _PROJECT_NEW.Scripts.UnityUtils;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Scripts.Composition;
using System.IO;
using _PROJECT_NEW.Overlays;

namespace TournamentComponents
{
    public class TournamentRankComponent : MonoBehaviour
    {
        /// <summary>
        /// Root of the visible popup. ShowPopup activates it and HidePopup deactivates it, while
        /// this component itself stays alive.
        /// </summary>
        [SerializeField] private Transform popup;
        [SerializeField] private TextMeshProUGUI rankValueText;
        [SerializeField] private TextMeshProUGUI totalPlayerText;
        [SerializeField] private TextMeshProUGUI userNameText;
        [SerializeField] private RectTransform rectTransformForLayoutRebuild;
        [SerializeField] private TextMeshProUGUI totalPrizeAmountText;
        /// <summary>
        /// Used for the total amount in every case except a bounty-only win, where
        /// onlyBountyPrizeGradient replaces it.
        /// </summary>
        [SerializeField] private TMP_ColorGradient          prizeGradient;
        [SerializeField] private TMP_ColorGradient          onlyBountyPrizeGradient;
        [SerializeField] private TextMeshProUGUI totalPrizeText;
        [SerializeField] private TextMeshProUGUI prizeAmountText;
        [SerializeField] private TextMeshProUGUI bountyAmountText;
        [SerializeField] private TextMeshProUGUI ticketNameText;
        [SerializeField] private TextMeshProUGUI ticketDateText;
        [SerializeField] private Button redirectButton;
        /// <summary>
        /// Shown only when a prize was won. onlyBountyWonStars is the alternate set for a
        /// bounty-only win.
        /// </summary>
        [SerializeField] private Transform stars;
        [SerializeField] private Transform onlyBountyWonStars;
        [SerializeField] private Transform plusIcon;
        [SerializeField] private Transform totalPrizePanel;
        [SerializeField] private Transform prizeSplitUIPanel;
        [SerializeField] private Transform prizePanel;
        [SerializeField] private Transform bountyPanel;
        [SerializeField] private Transform ticketPanel;
        /// <summary>
        /// The trophy image and its gradient give way to trophyTicket on ticket wins outside
        /// multi-day tournaments.
        /// </summary>
        [SerializeField] private Image trophy;
        [SerializeField] private Transform trophyGradient;
        [SerializeField] private Transform trophyTicket;
        /// <summary>
        /// Rects moved by the anchor helpers to centre one panel or split the prize and bounty
        /// panels.
        /// </summary>
        [SerializeField] private RectTransform prizeRectTransform;
        [SerializeField] private RectTransform bountyRectTransform;
        [SerializeField] private TextMeshProUGUI tournamentNameText;
        
        [SerializeField] private Button closeButton;
        [SerializeField] private Button saveButton;

        /// <summary>
        /// Stored by ShowPopup for RedirectToParentTournament. It comes straight from the message
        /// and may be null, as the check in HandleTicketWinning shows.
        /// </summary>
        private TourneyDetailsBean.ParentTournamentData _parentTournamentData;
        /// <summary>
        /// Set to Ticket or Amount by the matching handler and sent by HidePopup as the modal type.
        /// The burst-out path sets neither, so the field keeps its earlier value.
        /// </summary>
        private ModalName                               modalName;
        private float                                   klcFontSize = 16f;

        /// <summary>
        /// Listeners are added once here and removed in OnDestroy. redirectButton may be
        /// unassigned, hence the conditional access.
        /// </summary>
        private void Awake()
        {
            closeButton.onClick.AddListener(HidePopup);
            saveButton.onClick.AddListener(OnSaveButtonClick);
            redirectButton?.onClick.AddListener(OnRedirectButtonClick);
        }

        private void OnDestroy()
        {
            closeButton.onClick.RemoveListener(HidePopup);
            saveButton.onClick.RemoveListener(OnSaveButtonClick);
            redirectButton?.onClick.RemoveListener(OnRedirectButtonClick);
        }

        /// <summary>
        /// Show the tournament rank popup
        /// </summary>
        /// <param name="tournamentMessageBean"> Tournament Data </param>
        /// <param name="isTicket"> Is Ticket Tournament </param>
        /// <param name="isBurstOut"> Is Burst Out Case </param>
        public void ShowPopup(TournamentMessageBean tournamentMessageBean, bool isTicket, bool isBurstOut)
        {
            // Stop already playing Lottie
            if (ScriptReferenceManager.Instance != null && ScriptReferenceManager.Instance.ITMLottieComponent != null)
            {
                ScriptReferenceManager.Instance.ITMLottieComponent.StopLottie();
            }
            
            rankValueText.text = tournamentMessageBean.rank.ToString();
            // Shown as a suffix to the rank, e.g. rank 3 of 120 reads 3 and /120.
            totalPlayerText.text = $"/{tournamentMessageBean.totalTournamentParticipants}";
            userNameText.text = TableDataManager.UserName;
            // Kept for the redirect button whichever path below runs.
            _parentTournamentData = tournamentMessageBean.parentTournamentData;
            
            // A ticket win takes precedence over the burst-out flag. isBurstOut is read only for
            // cash results.
            if (isTicket)
            {
                HandleTicketWinning(tournamentMessageBean);
            }
            else
            {
                if (!isBurstOut)
                {
                    HandleAmountWinning(tournamentMessageBean);
                    // A null prize is tracked as 0. The cast to int drops the fraction,
                    // so 12.75 is tracked as 12.
                    LobbyTrackEventManager.TournamentWinningsCredited(new WinningsCreditedGAParams(TableDataManager.TourneyEntryFee, tournamentMessageBean.tournamentName, TableDataManager.ListType, (int)(tournamentMessageBean.prize ?? 0)));
                }
                else if (isBurstOut)
                {
                    // Lifted comparison: a null bounty is not greater than zero, so a burst-out
                    // with no bounty leaves every prize panel as the prefab has it and leaves
                    // modalName unset.
                    if (tournamentMessageBean.totalUserBounty > 0)
                    {
                        prizePanel?.gameObject.SetActive(false);
                        plusIcon?.gameObject.SetActive(false);
                        bountyPanel?.gameObject.SetActive(true);
                        // PSL tournaments use their own prize formatter, and all others format as
                        // international currency through Taxonomy. The forced Value is reached
                        // only after the positive check.
                        string bountyAmount = !TableDataManager.IsPslTournament
                            ? ((double)tournamentMessageBean.totalUserBounty!.Value).Taxonomy(CURRENCY.INTERNATIONAL)
                            : StringUtility.GetFormattedPrizeAmountPSL((double)tournamentMessageBean.totalUserBounty!.Value);
                        if (bountyAmountText != null)
                        {
                            bountyAmountText.text = bountyAmount;
                        }
                    }
                }
            }

            // Multi-day qualifier tables take the name from the room properties rather than from
            // the message.
            if (TableDataManager.IsMultiDayQualifierTable())
            {
                tournamentNameText.SetText(TableDataManager.TourneyRoomProperties.tournamentName);
            }
            else
            {
                tournamentNameText.SetText(tournamentMessageBean.tournamentName);
            }
            // The popup becomes visible only after all its text and panels are set.
            popup.gameObject.SetActive(true);
            Scoped.Get<SoundComponent>().PlayAudioClip(SoundType.UserRewardAchievementSound);
            GameState.IsRankPopupActive = true;
        }

        /// <summary>
        /// Ticket result: hides the cash panels and stars. When parent data is present, it records
        /// that data in TableDataManager and shows the parent's name and start time. Without parent
        /// data, the ticket panel keeps its prefab state.
        /// </summary>
        private void HandleTicketWinning(TournamentMessageBean tournamentMessageBean)
        {
            modalName = ModalName.Ticket;
            prizePanel.gameObject.SetActive(false);
            bountyPanel.gameObject.SetActive(false);
            stars.gameObject.SetActive(false);
            if (tournamentMessageBean.parentTournamentData != null)
            {
                TableDataManager.ParentTourneyDetails = tournamentMessageBean.parentTournamentData;

                ticketPanel.gameObject.SetActive(true);
                ticketNameText.text = tournamentMessageBean.parentTournamentData.tournamentName;
                // startTime is passed to the converter as a string, and the converter returns
                // local-time text.
                ticketDateText.text = GameUtils.ConvertTimestampToLocalTime(tournamentMessageBean.parentTournamentData.startTime.ToString());
            }

            // Outside multi-day tournaments, the trophy image and its gradient are hidden and the
            // ticket trophy is shown instead.
            if (!TableDataManager.IsMultiDayTournament)
            {
                trophy.enabled = false;
                trophyGradient.gameObject.SetActive(false);
                trophyTicket.gameObject.SetActive (true);
            }
        }

        /// <summary>
        /// Cash result: sums prize and bounty into one total, then shows either a prize-plus-bounty
        /// split or a single labelled total.
        /// </summary>
        private void HandleAmountWinning(TournamentMessageBean tournamentMessageBean)
        {
            if (tournamentMessageBean == null)
            {
                UnityLogger.Instance.Log ($"{nameof(TournamentRankComponent)}: {nameof (TournamentMessageBean)} is null");
                return;
            }
            
            modalName = ModalName.Amount;
            ticketPanel.gameObject.SetActive(false);

            // Lifted comparisons: a null prize or bounty counts as not won. E.g. prize 100 with a
            // null bounty gives hasPrize true and hasBounty false.
            bool hasPrize       = tournamentMessageBean.prize            > 0;
            bool hasBounty      = tournamentMessageBean.totalUserBounty  > 0;

            decimal totalPrizeAmount = 0;
            string  newPrizeAmount   = string.Empty;
            string  bountyAmount     = string.Empty;
            string prizeAmountFormat = string.Empty;

            // Only positive parts are added, so a negative value never lowers the total. E.g.
            // prize 100 with bounty 25 gives 125, and prize 0 with bounty 25 gives 25.
            if (hasPrize)
            {
                totalPrizeAmount += tournamentMessageBean.prize ?? 0;
            }

            if (hasBounty)
            {
                totalPrizeAmount += tournamentMessageBean.totalUserBounty ?? 0;
            }

            // The total is formatted even when both parts are zero, which shows a zero amount
            // under the Prize label.
            prizeAmountFormat = TableDataManager.IsPslTournament ? StringUtility.GetFormattedPrizeAmountPSL((double)totalPrizeAmount) : ((double)totalPrizeAmount).Taxonomy(CURRENCY.INTERNATIONAL);
            totalPrizeAmountText.SetText(prizeAmountFormat);

            // The split view needs both parts. E.g. prize 100 with bounty 25 shows 100, a plus
            // icon and 25, and hides the separate total label.
            if (hasPrize && hasBounty)
            {
                newPrizeAmount = TableDataManager.IsPslTournament ? StringUtility.GetFormattedPrizeAmountPSL((double)tournamentMessageBean.prize!.Value) : ((double)tournamentMessageBean.prize!.Value).Taxonomy(CURRENCY.INTERNATIONAL);
                bountyAmount = TableDataManager.IsPslTournament ? StringUtility.GetFormattedPrizeAmountPSL((double)tournamentMessageBean.totalUserBounty!.Value) : ((double)tournamentMessageBean.totalUserBounty!.Value).Taxonomy(CURRENCY.INTERNATIONAL);

                prizeAmountText.SetText(newPrizeAmount);
                bountyAmountText.SetText(bountyAmount);
                plusIcon.gameObject.SetActive(true);
                bountyPanel.gameObject.SetActive (true);
                prizePanel.gameObject.SetActive (true);
                prizeSplitUIPanel.gameObject.SetActive(true);
                totalPrizeText.gameObject.SetActive(false);
            }
            else
            {
                // With only one part, or none, the split panels are hidden and totalPrizeText
                // labels the single total.
                plusIcon.gameObject.SetActive(false);
                bountyPanel.gameObject.SetActive (false);
                prizePanel.gameObject.SetActive (false);
                prizeSplitUIPanel.gameObject.SetActive (false);
                totalPrizeText.gameObject.SetActive(true);
            }

            // The total panel is shown in every cash case.
            totalPrizePanel.gameObject.SetActive(true);

            stars.gameObject.SetActive(hasPrize); // show stars only if won prize
            // A bounty-only win gets its own stars, gradient and Bounty Prize label. Every other
            // case, including no win at all, uses the regular gradient and the Prize label.
            if (!hasPrize && hasBounty)
            {
                onlyBountyWonStars.gameObject.SetActive(true);
                totalPrizeAmountText.colorGradientPreset = onlyBountyPrizeGradient;
                totalPrizeText.SetText(LanguageModule.GetTranslatedValue(AppStringKey.EndResultPopup_Bounty, "Bounty Prize"));
            }
            else
            {
                onlyBountyWonStars.gameObject.SetActive(false);
                totalPrizeAmountText.colorGradientPreset = prizeGradient;
                totalPrizeText.SetText(LanguageModule.GetTranslatedValue(AppStringKey.Common_PrizeLabel, "Prize"));
            }
        }

        private void HandleBurstOutCase()
        {
            stars.gameObject.SetActive(true);
            plusIcon.gameObject.SetActive(false);
            bountyPanel.gameObject.SetActive(false);
            prizePanel.gameObject.SetActive(false);
            ticketPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Closing sends the modal type and win amount, then hides the popup and clears the active
        /// flag. The GameObject is not destroyed.
        /// </summary>
        public void HidePopup()
        {
            CelebrationModalClickedGAParam celebrationParams = new CelebrationModalClickedGAParam(modalName.ToString());
            // For tickets, the win amount is the ticket's tournament name. Otherwise it is
            // prizeAmountText, which ShowPopup writes only when both a prize and a bounty were
            // won.
            celebrationParams.win_amount = modalName == ModalName.Ticket ? ticketNameText?.text : prizeAmountText?.text;
            FireWinnerPopupCTEvent("closed");
            LobbyTrackEventManager.CelebrationModalCloseClicked(celebrationParams);
            popup.gameObject.SetActive(false);
            GameState.IsRankPopupActive = false;
        }

        /// <summary>
        /// Tracks the save first, then captures the screen.
        /// </summary>
        public void OnSaveButtonClick()
        {
            FireWinnerPopupCTEvent("saved");
            CaptureAndSaveScreenshot();
        }

        public void OnRedirectButtonClick()
        {
            FireWinnerPopupCTEvent("redirect");
            RedirectToParentTournament();
        }

        /// <summary>
        /// Freeroll tables and other tournaments report under separate events, with the action as
        /// the only argument. Callers here pass closed, saved or redirect.
        /// </summary>
        private void FireWinnerPopupCTEvent(string action)
        {
            if (TableDataManager.IsFreeRollTourney())
            {
                LobbyTrackEventManager.WinnerPopupFreeroll(action);
            }
            else
            {
                LobbyTrackEventManager.WinnerPopupTournament(action);
            }
        }
        
        /// <summary>
        /// Opens the parent tournament's lobby. It brings the host window to the front, then
        /// redirects with the parent id and a title prefixed by a dash, e.g. name Finals gives "-
        /// Finals".
        /// </summary>
        private void RedirectToParentTournament()
        {
            string tournamentName = _parentTournamentData.tournamentName;
            
            TournamentLobbyRedirectionParams tournamentLobbyRedirectionParams = new TournamentLobbyRedirectionParams(TableDataManager.ListType, "", _parentTournamentData.tournamentId, "", "- " + tournamentName);
            
            CustomTitlebar.TitlebarHandler.BringElectronWindowToFront();
            
            LobbyRedirectionManager.RedirectOnTournamentLobby(tournamentLobbyRedirectionParams);
        }

        /// <summary>
        /// Writes a PNG named from the game name and the local time to the second, in the pattern
        /// GameName_yyyyMMdd_HHmmss.png, to the user's desktop, then shows a saved notification.
        /// Two saves in the same second produce the same file name.
        /// </summary>
        public void CaptureAndSaveScreenshot()
        {
            string screenshotFileName = TableDataManager.GameName + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png";
            string screenshotFolderPath = GetDesktopPath();
            ScreenCapture.CaptureScreenshot(Path.Combine(screenshotFolderPath, screenshotFileName));

            NotificationHandler.ShowNotification(LanguageModule.GetTranslatedValue(AppStringKey.TournamentConstant_WinnerPopupSaved, ""));
        }

        /// <summary>
        /// DesktopDirectory resolves to the current user's desktop folder on the running platform.
        /// </summary>
        private string GetDesktopPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        }

        #region Managing Anchors based upon Activeness

        private void SetAnchorLeftMiddle(RectTransform target)
        {
            SetAnchor(target, new Vector2(0, 0.5f));
        }

        private void SetAnchorRightMiddle(RectTransform target)
        {
            SetAnchor(target, new Vector2(1, 0.5f));
        }

        private void SetAnchorCenter(RectTransform target)
        {
            SetAnchor(target, new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// Anchor min, anchor max and pivot all take the same normalised point, and the offset is
        /// zeroed, so the rect sits exactly on that point of its parent. E.g. (1, 0.5) puts its
        /// right-middle on the parent's right-middle.
        /// </summary>
        private void SetAnchor(RectTransform target, Vector2 anchor)
        {
            target.anchorMin = anchor;
            target.anchorMax = anchor;
            target.pivot = anchor;
            target.anchoredPosition = Vector2.zero;
        }

        /// <summary>
        /// Lays out the prize and bounty rects from which panels are active in the hierarchy. When
        /// the plus icon shows and both panels are active, prize is anchored right and bounty left.
        /// When only one panel is active, that panel is centred. Other combinations leave the
        /// anchors unchanged.
        /// </summary>
        private void SetAnchorAlignment()
        {
            if (plusIcon != null)
            {
                if (plusIcon.gameObject.activeInHierarchy)
                {
                    if (prizePanel.gameObject.activeInHierarchy && bountyPanel.gameObject.activeInHierarchy)
                    {
                        SetAnchorRightMiddle(prizeRectTransform);
                        SetAnchorLeftMiddle(bountyRectTransform);
                    }
                }
                else
                {
                    if (prizePanel.gameObject.activeInHierarchy && !bountyPanel.gameObject.activeInHierarchy)
                    {
                        SetAnchorCenter(prizeRectTransform);
                    }
                    else if (!prizePanel.gameObject.activeInHierarchy && bountyPanel.gameObject.activeInHierarchy)
                    {
                        SetAnchorCenter(bountyRectTransform);
                    }
                }
            }
            else
            {
                // Without a plus icon, the single-panel centring still applies, provided both
                // panels are assigned.
                if (prizePanel != null && bountyPanel != null)
                {
                    if (prizePanel.gameObject.activeInHierarchy && !bountyPanel.gameObject.activeInHierarchy)
                    {
                        SetAnchorCenter(prizeRectTransform);
                    }
                    else if (!prizePanel.gameObject.activeInHierarchy && bountyPanel.gameObject.activeInHierarchy)
                    {
                        SetAnchorCenter(bountyRectTransform);
                    }
                }
            }
        }
        #endregion
    }
}
