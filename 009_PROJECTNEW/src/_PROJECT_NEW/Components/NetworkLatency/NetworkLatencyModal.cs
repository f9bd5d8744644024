/*
 * Popup listing the network quality tiers. AddNetworkItem creates one NetworkItem per tier under
 * networkItemParent. UpdateValues hands each reading to the NetworkLinkStatus on this same
 * GameObject and highlights the tier whose latency range holds it. The close and accept buttons
 * both just hide the container.
 */
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.State;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace _PROJECT_NEW.Components.NetworkLatency {
    public class NetworkLatencyModal : MonoBehaviour {
        [SerializeField] private Button closeButton = default;
        [SerializeField] private Button acceptButton = default;
        [SerializeField] private GameObject container = default;

        [SerializeField] private GameObject networkItemPrefab = default;
        
        [SerializeField] private Transform networkItemParent = default;

        NetworkLatencyComponent LatencyComponent => TableScope.Require<NetworkLatencyComponent>();
        private List<NetworkItem> networkItems = new();
        private NetworkLinkStatus linkStatus;

        public NetworkLinkStatus LinkStatus {
            get {
                if (linkStatus == null) {
                    linkStatus = GetComponent<NetworkLinkStatus>();
                }
                return linkStatus;
            }
        }

        private void Awake() {
            closeButton.onClick.AddListener(Hide);
            acceptButton.onClick.AddListener(Hide);
        }

        private void OnDestroy() {
            closeButton.onClick.RemoveListener(Hide);
            acceptButton.onClick.RemoveListener(Hide);
        }

        public void AddNetworkItem(AppStaticConfig.QualityConfig networkStatus) {
            NetworkItem networkItem = Instantiate(networkItemPrefab, networkItemParent).GetComponent<NetworkItem>();
            networkItem.UpdateNetworkItem(networkStatus);
            networkItems.Add(networkItem);
        }

        public void Show() {
            // The monitor has no quality reading yet, so the status panel shows its loader instead
            // of old values.
            if (string.IsNullOrEmpty(LatencyComponent.networkLatencyMonitor.GetNetworkQuality())) {
                LinkStatus.ShowLatencyLoader();
            }
            container.SetActive(true);
            // The name and avatar are refreshed on every open.
            LinkStatus.UpdateAvatarAndUsername();
        }

        public void Hide() {
            container.SetActive(false);
        }

        public void UpdateValues(string strength, double latency) {
            LinkStatus.SetNetworkLatency(strength, latency);
            // Latency is truncated here, so 120.9 ms is matched as 120.
            SetListingStatus((int)latency);
        }

        private void SetListingStatus(int latency) {
            foreach (NetworkItem target in networkItems) {
                // Ranges include both ends. A reading that falls in no range leaves every item
                // off, and overlapping ranges switch on more than one item.
                target.Toggle(latency >= target.minLatency && latency <= target.maxLatency);
            }
        }
    }
}
