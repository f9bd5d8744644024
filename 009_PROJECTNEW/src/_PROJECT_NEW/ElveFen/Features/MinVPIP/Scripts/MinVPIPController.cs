/*
 * Shows the Min VPIP rule to the local player, using room properties, join replies, table messages
 * and seat-roster updates that it subscribes to only while enabled. Room properties are stored in
 * the static MinVPIPState first, and every later decision reads them from there: whether the info
 * popup may show, and whether the seat readout appears. A join or wait-list reply with error 6009
 * opens a popup showing the remaining ban time, and a VPIPCriteriaNotMatched table message opens
 * the kicked-out popup. Each roster update looks for the local player's row and passes its VPIP
 * and hand count to a readout that is created once and then reused.
 */
using NorneVel.TableEvents.Constants;
using NorneVel.TableEvents.Enums;
using NorneVel.TableEvents.Model;
using PBNamedPipe;
using UnityEngine;
using _PROJECT_NEW.Scripts.UnityUtils;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Managers;

namespace _PROJECT_NEW.ElveFen.Features.MinVPIP.Scripts
{
    using System.Collections.Generic;
    using _PROJECT_NEW.Scripts.LobbyUtils;
    using _PROJECT_NEW.Scripts.State;
    using _PROJECT_NEW.Scripts.UI_Components;

    /// <summary>
    /// Min VPIP popups and seat readout, driven off <see cref="UserSeatBean"/>:
    /// the player's VPIP — <see cref="UserSeatBean.vpipPercentage"/> — and hands played —
    /// <see cref="UserSeatBean.sessionHandsPlayed"/>.
    /// </summary>
    public class MinVPIPController : MonoBehaviour
    {
        //  MinVpipUserRestrictedError 6009
        private const int BanErrorCode = 6009;

        [SerializeField, Tooltip("\"Min VPIP Info  Obj\" — instantiated once we take a seat on a table that has the rule. Its root must carry MinVPIPSeatInfo.")]
        private GameObject minVpipPlayerInfoObjPrefab;

        [SerializeField, Tooltip("Where the readout is placed. Leave empty to parent it to this object instead.")]
        private RectTransform minVpipPlayerInfoObjTransform;

        /// <summary>
        /// The two lambdas read and write the minVpipInfoPopupCount preference that counts how
        /// often the popup was shown, and the third supplies the cap from the app static config;
        /// the cap evaluates to null when either the config or its MinVpipConfig is missing.
        /// </summary>
        private readonly InfoPopupPrompt _infoPopupPrompt = new InfoPopupPrompt(
            PopupHandlerType.MinVPIP,
            prefs => prefs.minVpipInfoPopupCount,
            (prefs, count) => prefs.minVpipInfoPopupCount = count,
            () => TableDataManager.AppStaticConfig?.MinVpipConfig?.InfoPopupMaxCounter);

        /// <summary>
        /// Created on first need by ResolveSeatInfo and kept for later updates, which only show or
        /// hide it; it stays null when the prefab is unassigned or lacks MinVPIPSeatInfo, so the
        /// next update tries again.
        /// </summary>
        private MinVPIPSeatInfo _seatInfo;

        private void OnEnable()
        {
            AppLevelEvents.OnRoomProperties += OnRoomProperties;
            AppLevelEvents.OnReserveSeat += OnReserveSeat;
            AppLevelEvents.OnWaitListStatus += OnWaitListStatus;
            AppLevelEvents.OnTableMessage += OnTableMessage;
            SeatInfo.OnSeatDataUpdated += OnSeatDataUpdated;
        }

        private void OnDisable()
        {
            AppLevelEvents.OnRoomProperties -= OnRoomProperties;
            AppLevelEvents.OnReserveSeat -= OnReserveSeat;
            AppLevelEvents.OnWaitListStatus -= OnWaitListStatus;
            AppLevelEvents.OnTableMessage -= OnTableMessage;
            SeatInfo.OnSeatDataUpdated -= OnSeatDataUpdated;
            // Runs after all handlers are removed, so the rule values of this table are not read
            // by whatever comes next.
            MinVPIPState.Reset();
        }

        private void OnRoomProperties(RoomPropertiesBean roomProperties)
        {
            // The state is updated before the log line and the popup check, so both see the new
            // rule and not the previous table's.
            MinVPIPState.Apply(roomProperties);

            UnityLogger.Instance.Log(
                $"[MinVPIP] rule: enabled={MinVPIPState.IsFeatureEnabled} " +
                $"vpip={MinVPIPState.MinVpipPercent} hands={MinVPIPState.HandCountThreshold}", true);

            if (MinVPIPState.IsFeatureEnabled)
            {
                _infoPopupPrompt.ShowIfAllowed();
            }
        }
        
        //  Refused join — ReserveSeat.errorCode == MinVpipUserRestrictedError
        private void OnReserveSeat(ReserveSeatBean bean)
        {
            if (bean != null)
            {
                // A missing ban time becomes 0, which FormatBanRemaining renders as an empty
                // string.
                HandleJoinAttempt(bean.errorCode, bean.minVpipBanRemainingTime ?? 0L);
            }
        }

        //  Refused join from the wait list — JoinWaitList.errorCode == MinVpipUserRestrictedError
        private void OnWaitListStatus(JoinWaitListBean bean)
        {
            if (bean != null)
            {
                HandleJoinAttempt(bean.errorCode, bean.minVpipBanRemainingTime ?? 0L);
            }
        }

        private void HandleJoinAttempt(int errorCode, long banRemaining)
        {
            // Every other error code is ignored here, so only the Min VPIP refusal opens the ban
            // popup.
            if (errorCode != BanErrorCode) return;

            UnityLogger.Instance.Log($"[MinVPIP] join refused, ban remaining={banRemaining}", true);
            ShowMinVPIPKickedUserTableJoinPopUp(true, banRemaining);
        }

        //  mid-hand kick — TABLE_MESSAGE / VIOLATE_MIN_VPIP_REQ (14)
        private void OnTableMessage(MessageBean messageBean)
        {
            if (messageBean != null && messageBean.messageID == GameMessages.VPIPCriteriaNotMatched)
            {
                ShowMinVPIPUserKickedOutPopUp(true);
            }
        }

        //  Per-player VPIP + hands readout, driven off the seat roster.
        //  The readout is updated in place rather than torn down and respawned on every update.
        private void OnSeatDataUpdated(List<UserSeatBean> users)
        {
            if (users == null)
            {
                return;
            }

            // With the rule off, any readout already on screen is hidden; the null-conditional
            // covers the case where none was ever created.
            if (!MinVPIPState.IsFeatureEnabled)
            {
                _seatInfo?.Hide();
                return;
            }

            // Null when the local player has no row in the list or the row still reads "Reserved".
            var self = FindSeatedSelf(users);
            if (self == null)
            {
                _seatInfo?.Hide();
                return;
            }

            ShowSeatReadout(self);
        }

        //  The row for our own seat; a seat that still reports the caption "Reserved" counts as none.
        private static UserSeatBean FindSeatedSelf(List<UserSeatBean> users)
        {
            foreach (var user in users)
            {
                if (user == null || !IsSelf(user))
                {
                    continue;
                }

                // The first row that matches decides the result, so a reserved self row returns
                // null without checking the rows after it.
                return string.Equals(user.caption, SeatCaption.Reserved) ? null : user;
            }

            return null;
        }

        //  Matched by name first, then by account id, then by the seat the current player holds.
        private static bool IsSelf(UserSeatBean user)
        {
            // The checks run from name to account id to seat; the seat test applies only while the
            // current player is seated.
            if (GameState.IsCurrentPlayer(user.userName))
            {
                return true;
            }

            if (!string.IsNullOrEmpty(TableDataManager.UserId) &&
                string.Equals(user.userId.ToString(), TableDataManager.UserId))
            {
                return true;
            }

            return GameState.CurrentPlayerSeated && GameState.CurrentUserSeatId == user.seatId;
        }

        private void ShowSeatReadout(UserSeatBean user)
        {
            var seatInfo = ResolveSeatInfo();
            if (seatInfo == null) return;

            // Missing values are shown as 0, while the log prints "null" so a missing value can be
            // told apart from a real zero.
            var vpip = user.vpipPercentage ?? 0;
            var handsPlayed = user.sessionHandsPlayed ?? 0;

            UnityLogger.Instance.Log(
                $"[MinVPIP] seat {user.seatId} readout: vpip={user.vpipPercentage?.ToString() ?? "null"} " +
                $"hands={user.sessionHandsPlayed?.ToString() ?? "null"}/{MinVPIPState.HandCountThreshold}", false);

            // The hands row stays visible until the threshold is met: with a threshold of 30, 12
            // hands shows "12/30", and at 30 hands the row is hidden.
            seatInfo.Show(vpip, handsPlayed, MinVPIPState.HandCountThreshold,
                showHandsRow: MinVPIPState.HasClearedHandCount(handsPlayed) == false);
        }

        private MinVPIPSeatInfo ResolveSeatInfo()
        {
            if (_seatInfo != null) return _seatInfo;

            if (minVpipPlayerInfoObjPrefab == null)
            {
                UnityLogger.Instance.Error(
                    "[MinVPIP] minVpipPlayerInfoObjPrefab is unassigned on MinVPIPController — the readout cannot be shown.", true);
                return null;
            }

            var parent = minVpipPlayerInfoObjTransform != null
                ? minVpipPlayerInfoObjTransform
                : transform;

            // Kept inactive until MinVPIPSeatInfo.Show activates it.
            var readout = Instantiate(minVpipPlayerInfoObjPrefab, parent, false);
            // The copy starts inactive so that nothing is visible until Show fills it and turns it
            // on.
            readout.SetActive(false);

            _seatInfo = readout.GetComponent<MinVPIPSeatInfo>();
            if (_seatInfo == null)
            {
                UnityLogger.Instance.Error(
                    "[MinVPIP] the prefab assigned to minVpipPlayerInfoObjPrefab has no MinVPIPSeatInfo on its root — the readout cannot be shown.", true);
                // The copy without the component is destroyed, and _seatInfo stays null, so the
                // next call instantiates the prefab again.
                Destroy(readout);
            }

            return _seatInfo;
        }

        // ============================================================ popups ====

        public void ConfirmQuitWithoutNotify()
        {
            UnityLogger.Instance.Log("QuitConfirmation: MinVPIP close the table", true);
            // The quitting flag is set before QuitManager.Quit is called.
            WindowCloseConfirmation.isQuitting = true;
            QuitManager.Quit(true, true, true);
        }

        //  Mid-hand kick — the first button only closes the popup,
        //  the second leaves the table for the cash-games lobby.
        public void ShowMinVPIPUserKickedOutPopUp(bool isActive)
        {
            if (!isActive)
            {
                PopupManager.HidePopUp();
                return;
            }

            // The primary button only dismisses the popup, and the danger button dismisses it,
            // quits the table and then opens the cash-games lobby, in that order.
            PopupManager.ShowPopUp(
                popupData: PopupManager.GetMinVPIPKickedOutPopupData(),
                primaryButtonHandler: () => { PopupManager.HidePopUp(); },
                dangerButtonHandler: () =>
                {
                    PopupManager.HidePopUp();
                    ConfirmQuitWithoutNotify();
                    LobbyRedirectionManager.RedirectToCashGamesLobby();
                });
        }

        //  Refused join — the popup carries the remaining ban time.
        public void ShowMinVPIPKickedUserTableJoinPopUp(bool isActive, long banRemaining = 0)
        {
            // Passing false hides whatever popup PopupManager currently shows.
            if (!isActive)
            {
                PopupManager.HidePopUp();
                return;
            }

            // BanRemainingText formats only when its ToString runs, so the hours and minutes text
            // is translated when the popup is shown. The popup gets no primary handler, and its
            // danger button only closes it.
            PopupManager.ShowPopUp(
                popupData: PopupManager.GetMinVPIPKickedUserJoinPopupData(
                    new MinVPIPState.BanRemainingText(banRemaining)),
                primaryButtonHandler: null,
                dangerButtonHandler: () => { PopupManager.HidePopUp(); });
        }
    }
}
