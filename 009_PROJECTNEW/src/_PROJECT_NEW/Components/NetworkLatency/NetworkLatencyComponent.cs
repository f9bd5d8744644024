/*
 * Drives the table's network-quality indicator. It passes each latency reading both to the
 * NetworkLatencyModal resolved from TableScope and to the NetworkStrengthController. It opens the
 * modal when the strength icon is clicked, and pulses the latency button with a DOTween scale.
 * Initialize must run first: it registers each quality tier as a modal list item, an icon style
 * and a link-status entry, all keyed by label. The label-based styling in SetNetworkLatency finds
 * nothing for unregistered labels.
 */
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.State;
using DG.Tweening;
using SyteNia;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace _PROJECT_NEW.Components.NetworkLatency {
    public class NetworkLatencyComponent : MonoBehaviour {
        [SerializeField] private NetworkStrengthController networkStrengthController;
        public NetworkLatencyMonitor networkLatencyMonitor;


        private NetworkLatencyModal LatencyModal =>
            TableScope.Require<NetworkLatencyModal>();

        private NetworkLinkStatus linkStatus;

        /// <summary>
        /// Unlike the Require-based LatencyModal, this getter uses GetOrNull, so it returns null
        /// while no modal is registered and tries again on the next access.
        /// </summary>
        public NetworkLinkStatus LinkStatus {
            get {
                if (linkStatus == null) {
                    var modal = TableScope.GetOrNull<NetworkLatencyModal>();
                    if (modal != null)
                        linkStatus = modal.LinkStatus;
                }
                return linkStatus;
            }
        }

        [SerializeField] private GameObject networkLatencyButton = default;
        [SerializeField] private GameObject tweenParent;



        /// <summary>
        /// Set after the first Initialize so that later calls skip AddNetworkIconStyle, whose
        /// Dictionary.Add throws on a label that is already present.
        /// </summary>
        private bool _networkColorConfigCached;

        private void Awake() {
            networkStrengthController.clickableArea.onClick.AddListener(() => {
                LatencyModal.Show();
            });
        }

        private void OnDestroy() {
            networkStrengthController.clickableArea.onClick.RemoveAllListeners();
        }

        public void Show() {
            networkLatencyButton.SetActive(true);
            tweenParent.transform.localScale = Vector3.one;
            // The scale is reset to one first, so every Show starts from the base size. Three
            // one-second yoyo loops go to 1.05, back, and to 1.05 again.
            tweenParent.transform.DOScale(targetScale, 1f).SetLoops(3, LoopType.Yoyo);
        }

        public void Hide() {
            networkLatencyButton.SetActive(false);
            networkLatencyButton.transform.DOKill();
        }

        public void SetNetworkLatency(string value, double lagValue) {
            LatencyModal.UpdateValues(value, lagValue);
            networkStrengthController.SetNetworkType(value);
        }
        private Vector3 targetScale = new Vector3(1.05f, 1.05f, 1.05f);

        public void Initialize(AppStaticConfig.NetworkQualityVsConfig pNetworkQualityVsConfig) {

            if (pNetworkQualityVsConfig == null) {
                return;
            }

            AppStaticConfig.QualityConfig excellentConfig = pNetworkQualityVsConfig.Excellent;
            AppStaticConfig.QualityConfig goodConfig = pNetworkQualityVsConfig.Good;
            AppStaticConfig.QualityConfig averageConfig = pNetworkQualityVsConfig.Average;
            AppStaticConfig.QualityConfig badConfig = pNetworkQualityVsConfig.Bad;

            // Tiers are handled in the order Excellent, Good, Average, Bad, which is also the
            // order the modal items are created in; null tiers are skipped.
            foreach (var config in new[] { excellentConfig, goodConfig, averageConfig, badConfig }) {
                if (config != null) {
                    LatencyModal.AddNetworkItem(config);

                    if (!_networkColorConfigCached) {
                        networkStrengthController.AddNetworkIconStyle(config.NetworkIconButtonStyle, config.Label);
                    }

                    var linkStatus = LinkStatus;
                    if (linkStatus != null) {
                        linkStatus.UpdateLinkStatus(config);
                    }
                }
            }

            _networkColorConfigCached = true;
        }
    }
}
