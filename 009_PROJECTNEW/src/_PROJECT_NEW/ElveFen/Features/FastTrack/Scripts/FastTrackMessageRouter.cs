/*
 * Listens for app-level table and wait-list events while enabled, and turns two fast-track table
 * messages into UI. A wait-list status with showFastTrackButton true sets an eligibility flag, and
 * nothing in this class resets it to false. A later seat-allotted message shows the animated view
 * only if that flag was set. A normal-player-kicked message always opens an info panel. Both
 * pieces of UI go under messageParent, or under this object's transform when messageParent is
 * unassigned.
 */
using _PROJECT_NEW.ElveFen.Components;
using _PROJECT_NEW.Scripts.UnityUtils;
using NorneVel.TableEvents.Enums;
using NorneVel.TableEvents.Model;
using UnityEngine;

namespace _PROJECT_NEW.ElveFen.Features.FastTrack.Scripts
{
    public class FastTrackMessageRouter : MonoBehaviour
    {
        [SerializeField] private FastTrackedMessageView fastTrackedMessagePrefab;
        [SerializeField] private Transform messageParent;

        /// <summary>
        /// Holds the most recent seat-allotted view so that showing a new one can remove the old
        /// one first. The view destroys itself, and Unity's overloaded == then reports this
        /// reference as null.
        /// </summary>
        private FastTrackedMessageView _fastTrackedMessageView;
        private bool _isFastTrackEligible;

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps the handlers attached only while
        /// the component is active. Each enable is matched by one disable, so handlers are never
        /// added twice.
        /// </summary>
        private void OnEnable()
        {
            AppLevelEvents.OnTableMessage += OnTableMessage;
            AppLevelEvents.OnWaitListStatus += OnWaitListStatus;
        }

        private void OnDisable()
        {
            AppLevelEvents.OnTableMessage -= OnTableMessage;
            AppLevelEvents.OnWaitListStatus -= OnWaitListStatus;
        }

        private void OnWaitListStatus(JoinWaitListBean joinWaitListBean)
        {
            // The property pattern also rejects a null bean. A null bean or a false flag leaves
            // the current eligibility unchanged.
            if (joinWaitListBean is { showFastTrackButton: true })
            {
                _isFastTrackEligible = true;
            }
        }

        private void OnTableMessage(MessageBean messageBean)
        {
            if (messageBean == null)
            {
                return;
            }

            switch (messageBean.messageID)
            {
                case GameMessages.FastTrackNormalPlayerKicked:
                    ShowKickedPanel(messageBean.message, messageBean.locId);
                    break;
                case GameMessages.FastTrackPlayerSeatAlloted:
                    if (_isFastTrackEligible)
                    {
                        ShowSeatAllottedMessage();
                    }

                    break;
            }
        }

        /// <summary>
        /// The panel keeps its localized description unless a raw message arrives with no locId.
        /// For example, message "x" with locId 5 keeps the localized text, while "x" with a null
        /// locId replaces it.
        /// </summary>
        private void ShowKickedPanel(string message, int? locId = null)
        {
            var content = new InfoPanelContent
            {
                header = AppStringKey.FastTrack_KickedPlayerInfo_Header,
                title = AppStringKey.FastTrack_KickedPlayerInfo_Title,
                description = AppStringKey.FastTrack_KickedPlayerInfo_Description,
                okButton = AppStringKey.FastTrack_KickedPlayerInfo_Okay
            };

            var panel = InfoPanelView.Show(ResolveParent(), content);

            if (panel != null && !string.IsNullOrEmpty(message) && locId == null)
            {
                panel.SetDescription(message);
            }
        }

        private Transform ResolveParent()
        {
            // Unity's null check treats an unassigned reference and a destroyed parent the same
            // way, so both fall back to this transform.
            return messageParent == null ? transform : messageParent;
        }

        private void ShowSeatAllottedMessage()
        {
            if (fastTrackedMessagePrefab == null)
            {
                UnityLogger.Instance.Log("[FastTrack] fastTrackedMessagePrefab is unassigned on FastTrackMessageRouter; the seat-allotted message cannot be shown.", true);
                return;
            }

            // Destroys the previous view so that at most one seat-allotted message is on screen at
            // a time.
            if (_fastTrackedMessageView != null)
            {
                Destroy(_fastTrackedMessageView.gameObject);
            }

            // Passing false for worldPositionStays keeps the prefab's local position and scale
            // relative to the resolved parent.
            _fastTrackedMessageView = Instantiate(fastTrackedMessagePrefab, ResolveParent(), false);
        }
    }
}
