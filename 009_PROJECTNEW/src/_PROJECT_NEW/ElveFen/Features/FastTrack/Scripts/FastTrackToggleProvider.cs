/*
 * Shows, updates or hides a lazily created fast-track toggle in response to waiting-list status
 * events, which it listens to only while enabled. Restricted-table rejections and an enabled CGWC
 * mode leave the toggle as it is. A closed-table error resets a visible toggle to unselected.
 * Otherwise the toggle appears only when both waiting-list flags allow it and the table is not
 * password protected. The info popup is attempted once per component instance, the first time the
 * toggle is shown.
 */
using NorneVel.TableEvents.Model;
using _PROJECT_NEW.ElveFen.Features.FastTrack;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.UI_Components;
using _PROJECT_NEW.Scripts.UnityUtils;
using static UserPrefs;
using UnityEngine;

namespace _PROJECT_NEW.ElveFen.Features.FastTrack.Scripts
{
    public class FastTrackToggleProvider : MonoBehaviour
    {
        private const int ClosedTableErrorCode = 6038;
        private const int VipClosedRejectErrorCode = 6011;
        private const int PromotionClosedRejectErrorCode = 6013;

        [SerializeField] private FastTrackToggle togglePrefab;
        [SerializeField] private Transform toggleParent;

        private FastTrackToggle mToggle;

        private bool _infoPopupAttempted;
        /// <summary>
        /// The prompt receives read and write access to a counter in the user prefs and a maximum
        /// read from the app config. The null-conditional chain yields null when either config
        /// level is missing.
        /// </summary>
        private readonly InfoPopupPrompt _infoPopupPrompt = new InfoPopupPrompt(
            PopupHandlerType.FastTrackInfo,
            prefs => prefs.fastTrackInfoPopupCount,
            (prefs, count) => prefs.fastTrackInfoPopupCount = count,
            () => TableDataManager.AppStaticConfig?.FastTrackConfig?.InfoPopupMaxCounter);

        private void OnEnable()
        {
            AppLevelEvents.OnWaitListStatus += OnWaitListStatus;
        }

        private void OnDisable()
        {
            AppLevelEvents.OnWaitListStatus -= OnWaitListStatus;
        }

        private void OnWaitListStatus(JoinWaitListBean joinWaitListBean)
        {
            if (joinWaitListBean == null)
            {
                return;
            }

            // Returning here leaves an existing toggle in whatever state it already had.
            if (IsRestrictedTableReject(joinWaitListBean) || TableDataManager.isCGWCEnabled)
            {
                return;
            }

            if (joinWaitListBean.errorCode == ClosedTableErrorCode)
            {
                // Only a toggle that is already active is reset, so a hidden or never-created
                // toggle stays hidden.
                if (mToggle != null && mToggle.gameObject.activeSelf)
                {
                    mToggle.Show(false);
                }

                return;
            }

            bool shouldShow = joinWaitListBean.showJoinWaitListButton
                              && joinWaitListBean.showFastTrackButton
                              && !TableDataManager.IsPasswordProtected;
            if (!shouldShow)
            {
                if (mToggle != null)
                {
                    mToggle.Hide();
                }
                return;
            }

            var toggle = GetOrCreateToggle();
            // This is null only when the prefab is unassigned.
            if (toggle == null)
            {
                UnityLogger.Instance.Error("[FastTrack] togglePrefab is unassigned on FastTrackToggleProvider", true);
                return;
            }

            toggle.Show(joinWaitListBean.userJoinedWaitingList);
            if (!_infoPopupAttempted)
            {
                // The flag is set before the call, so later status events never try the popup
                // again for this instance.
                _infoPopupAttempted = true;
                _infoPopupPrompt.ShowIfAllowed();
            }
        }

        private static bool IsRestrictedTableReject(JoinWaitListBean joinWaitListBean)
        {
            int code = joinWaitListBean.errorCode;
            return code == VipClosedRejectErrorCode
                   || code == PromotionClosedRejectErrorCode;
        }

        private FastTrackToggle GetOrCreateToggle()
        {
            // Unity's overloaded null check makes a destroyed toggle count as missing, so it is
            // created again.
            if (mToggle != null)
            {
                return mToggle;
            }

            if (togglePrefab == null)
            {
                UnityLogger.Instance.Error("[FastTrack] togglePrefab is unassigned on FastTrackToggleProvider, the FastTrack button cannot be shown.", true);
                return null;
            }

            // Without an assigned parent, the toggle is placed under this component's own
            // transform.
            Transform parent = toggleParent == null ? transform : toggleParent;
            // Passing false keeps the prefab's local position relative to the new parent.
            mToggle = Instantiate(togglePrefab, parent, false);
            return mToggle;
        }
    }
}
