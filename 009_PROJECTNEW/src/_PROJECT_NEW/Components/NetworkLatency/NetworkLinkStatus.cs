/*
 * Fills the detail panel of the network popup: a status strip with the quality label and latency,
 * coloured backgrounds and wifi icon, a translated notification message, and the player's name and
 * avatar. UpdateLinkStatus registers each quality tier's message, status colour and notification
 * style under its label. SetNetworkLatency looks up the reported label and applies that styling.
 * ShowLatencyLoader blanks the strip and hides the message while no reading exists;
 * HideLatencyLoader shows the message again.
 */
using _PROJECT_NEW.Scripts.State;
using SyteNia;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using VGExtension;

namespace _PROJECT_NEW.Components.NetworkLatency {
    public class NetworkLinkStatus : MonoBehaviour {
        [SerializeField] private RawImage playerIconImage = default;
        [SerializeField] private TMP_Text playerNameText = default;
        [SerializeField] private FlippingText networkStatusText = default;
        [SerializeField] private Image wifiIcon = default;
        [SerializeField] private Image wifiIconBG = default;
        [SerializeField] private Image statusBg = default;
        [SerializeField] private GameObject notificationMessageObj;
        [SerializeField] private LoaderManager loader = default;
        [FormerlySerializedAs("statusBGColor")]
        [SerializeField] private Image notificationMessageBgColor = default;
        [SerializeField] private TMP_Text networkMessageText = default;
        

        private string defaultStatusBgColor = "#202125";

        /// <summary>
        /// Keyed by quality label. The first registration of a label wins and later ones are
        /// ignored.
        /// </summary>
        private readonly Dictionary<string, (string message, string statusColor, AppStaticConfig.NotificationStyle notificationStyling)> statusColors = new();

        public void SetNetworkLatency(string strength, double latency) {
            SetNetworkLinkStatus(strength, (int)latency);
        }

        public void ShowLatencyLoader() {
            if (loader) {
                ColorUtility.TryParseHtmlString(defaultStatusBgColor, out Color defaultColor);
                statusBg.color = defaultColor;
                LanguageModule.ClearFromLanguageMap(networkStatusText.GetText());
                networkStatusText.GetText().text = "";
                loader.IsShowLoader(true);
            }
            notificationMessageObj.SetActive(false);
        }

        public void HideLatencyLoader() {
            // The loader is told to hide only while its GameObject is active; the message object
            // is shown in either case.
            if (loader && loader.gameObject.activeSelf) {
                loader.IsShowLoader(false);
            }
            notificationMessageObj.SetActive(true);
        }
        
        /// <summary>
        /// Tries the given hex first, then the fallback hex, and returns Color.clear if both fail
        /// to parse. For example, a malformed configured colour with fallback "#353535" gives the
        /// fallback.
        /// </summary>
        private Color ParseColor(string hex, string fallbackHex) {
            return ColorUtility.TryParseHtmlString(hex, out Color color)
                ? color
                : ColorUtility.TryParseHtmlString(fallbackHex, out Color fallback) ? fallback : Color.clear;
        }

        private void SetNetworkLinkStatus(string strength, int latency) {
            // Labels never registered through UpdateLinkStatus are ignored, so the previous
            // styling stays on screen.
            if (!statusColors.ContainsKey(strength)) {
                return;
            }
            
            const string fallbackBGColor = "#353535";
            const string fallbackTextColor = "#F2F2F2";

            (string message, string statusColor, AppStaticConfig.NotificationStyle notificationStyling) = statusColors[strength];
            // The stored message goes through GetInAppStaticFormat with the DefaultNetworkStatus
            // key, and the result is then passed to LanguageModule for translation.
            message = LanguageModule.GetTranslatedValue(message.GetInAppStaticFormat(AppStringKey.DefaultNetworkStatus));

            notificationMessageBgColor.color = ParseColor(notificationStyling.BackgroundColor, fallbackBGColor);
            wifiIcon.color = ParseColor(notificationStyling.IconBackgroundColor, fallbackTextColor);
            statusBg.color = ParseColor(statusColor, fallbackTextColor);
            string statusColorHex = "#FFFFFF";
            // The status text is black only for latency 101 to 300 inclusive, for example 150 ms.
            // At 100 or below, or 301 and above, it stays white. The same colour also tints the
            // wifi icon background.
            if (latency > 100 && latency < 301) {
                statusColorHex = "#000000";
            }
            var networkStatusTextTextColor = ParseColor(statusColorHex, "#FFFFFF");
            networkStatusText.GetText().color = networkStatusTextTextColor;
            wifiIconBG.color = networkStatusTextTextColor;
            networkMessageText.SetTMP_FontAssetForLanguage();
            networkMessageText.SetText(message);
          
            // Shows the label beside the latency with an "ms" suffix, so a latency of 85 shows as
            // "85ms".
            networkStatusText.SetText(strength, latency + "ms");
        }

        public void UpdateAvatarAndUsername() {
            playerNameText.SetText(TableDataManager.UserName, true);
            // The avatar arrives through a callback. A null sprite leaves the previous texture in
            // place.
            PlayerAvatarStore.GetAvatar(
                TableSettingsComponent.CurrentTableSettings.avatar.avatarID,
                delegate(Sprite sprite) {
                    if (!sprite)
                        return;
                    
                    playerIconImage.texture = sprite.texture;
                });
        }
        
        /// <summary>
        /// Updates the link status with the provided quality configuration.
        /// This method checks if the network status label already exists in the statusColors dictionary.
        /// If the label does not exist, it adds a new entry with the label, message, and background color.
        /// </summary>
        /// 
        /// <param name="networkStatus">
        /// The quality configuration of the network, containing the status label, message, and status background color.
        /// </param>
        
        public void UpdateLinkStatus(AppStaticConfig.QualityConfig networkStatus) {
            if (!statusColors.ContainsKey(networkStatus.Label)) {
                statusColors.Add(networkStatus.Label, (networkStatus.Message, networkStatus.StatusBgColor, networkStatus.NotificationStyle));
            }
        }
    }
}
