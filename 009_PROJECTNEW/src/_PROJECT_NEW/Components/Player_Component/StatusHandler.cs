/*
 * Shows one status tag at a time over a player seat. SetStatus hides the tag tracked in
 * activeStatus, records the new label, then switches on the matching GameObject and tracks it so
 * the next call can hide it. HideActiveStatus resets the recorded label to None only when it
 * actually hides a tracked tag. The tournament sitting-out tag is handled apart: it is shown
 * untracked and cleared by HideSittingOutStatus.
 */
using UnityEngine;
using VGExtension;

namespace _PROJECT_NEW.Components.Player_Component {
    public class StatusHandler : MonoBehaviour {
        [Header("Status")]
        [SerializeField] private GameObject activeStatus;
        [SerializeField] private GameObject BB;
        [SerializeField] private GameObject SB;
        [SerializeField] private GameObject Call;
        [SerializeField] private GameObject Fold;
        [SerializeField] private GameObject Straddle;
        [SerializeField] private GameObject AllIn;
        [SerializeField] private GameObject Check;
        [SerializeField] private GameObject Raise;
        [SerializeField] private GameObject Disconnected;
        [SerializeField] private GameObject SittingOut;
        [SerializeField] private GameObject ExtraTime;
        [SerializeField] private GameObject Muck;
        [SerializeField] private GameObject Bet;
        [SerializeField] private GameObject Pot;
        [SerializeField] private GameObject WaitingForReBuy;
        [SerializeField] private GameObject BTB;
        private StatusLabel activeStatusLabel;
        public StatusLabel ActiveStatusLabel {
            get { return activeStatusLabel; }
        }

        public void SetStatus(StatusLabel status) {
            // Hiding first keeps only one tag visible. This also resets activeStatusLabel, which
            // the next line then overwrites with the new label.
            HideActiveStatus();
            activeStatusLabel = status;
            switch (status) {
                // None, WaitingForBlinds and unmatched labels show nothing. The first
                // HideActiveStatus already cleared the tracked tag, so the second call finds
                // nothing and activeStatusLabel keeps the new label, for example WaitingForBlinds.
                case StatusLabel.None:
                    HideActiveStatus();
                    break;
                case StatusLabel.BB:
                    BB.SetActive(true);
                    activeStatus = BB;
                    break;
                case StatusLabel.SB:
                    SB.SetActive(true);
                    activeStatus = SB;
                    break;
                case StatusLabel.Call:
                    Call.SetActive(true);
                    activeStatus = Call;
                    break;
                case StatusLabel.Fold:
                    Fold.SetActive(true);
                    activeStatus = Fold;
                    break;
                case StatusLabel.Straddle:
                    Straddle.SetActive(true);
                    activeStatus = Straddle;
                    break;
                case StatusLabel.AllIn:
                    AllIn.SetActive(true);
                    activeStatus = AllIn;
                    break;
                case StatusLabel.Check:
                    Check.SetActive(true);
                    activeStatus = Check;
                    break;
                case StatusLabel.Raise:
                    Raise.SetActive(true);
                    activeStatus = Raise;
                    break;
                case StatusLabel.Disconnected:
                    // ElveFen tournaments show no Disconnected tag; the label is still recorded.
                    if (!IsElveFenTournament()) {
                        Disconnected.SetActive(true);
                        activeStatus = Disconnected;
                    }
                    break;
                case StatusLabel.ExtraTime:
                    // ExtraTime is tracked but not switched on here; the next HideActiveStatus
                    // will still deactivate it.
                    activeStatus = ExtraTime;
                    break;

                case StatusLabel.Muck:
                    Muck.SetActive(true);
                    activeStatus = Muck;
                    break;

                case StatusLabel.Sitout:
                    // In non-ElveFen tourneys the tag shows but is not tracked, so
                    // HideActiveStatus leaves it up; HideSittingOutStatus clears it.
                    if (!IsElveFenTournament()) {
                        SittingOut.SetActive(true);
                        // Outside tournaments the tag is tracked like the others, so the next
                        // SetStatus hides it.
                        if (!TableDataManager.IsTourney)
                            activeStatus = SittingOut;
                    }
                    break;

                case StatusLabel.WaitingForBlinds:
                    HideActiveStatus();
                    break;

                case StatusLabel.WaitingForReBuy:
                    WaitingForReBuy.SetActive(true);
                    activeStatus = WaitingForReBuy;
                    break;

                case StatusLabel.Bet:
                    Bet.SetActive(true);
                    activeStatus = Bet;
                    break;

                case StatusLabel.Pot:
                    Pot.SetActive(true);
                    activeStatus = Pot;
                    break;

                case StatusLabel.BTB:
                    BTB.SetActive(true);
                    activeStatus = BTB;
                    break;

                default:
                    HideActiveStatus();
                    break;
            }
        }

        /// <summary>
        /// With isSittingOut true, a tracked tag whose GameObject is named "Sitting Out" stays
        /// visible and tracked. The check relies on that object's name, so renaming it changes this
        /// behaviour.
        /// </summary>
        public void HideActiveStatus(bool isSittingOut = false) {
            if (activeStatus != null) {
                //avoid hiding sitting out in case it is set
                if (isSittingOut && activeStatus.gameObject.name == "Sitting Out") {
                    return;
                }

                activeStatus.SetActive(false);
                activeStatus = null;
                // The label is reset only when a tag was tracked; with nothing tracked,
                // activeStatusLabel is left as it was.
                activeStatusLabel = StatusLabel.None;
            }
        }

        //extra handling to hide SittingOutStatus after all cleanup operations
        public void HideSittingOutStatus() {
            // Only tournaments need this, since only there does SetStatus show the tag without
            // tracking it.
            if (TableDataManager.IsTourney)
                SittingOut.SetActive(false);
        }

        private bool IsElveFenTournament() {
            // True only for the CP app variant during a tournament; it stops the Disconnected and
            // Sitout tags from showing.
            return Extension.GetAppVarient() == AppVarient.CP && TableDataManager.IsTourney;
        }
    }
}
