/*
 * Styles the clickable network-strength icon. SetNetworkType colours every bar and the popup
 * background with the colour registered for a quality label. UpdateNetworkStrength lights the
 * first N bars and dims the rest. Styles must be registered with AddNetworkIconStyle before
 * SetNetworkType can apply them.
 */
using System.Collections.Generic;
using _PROJECT_NEW.Scripts.State;
using UnityEngine;
using UnityEngine.UI;

namespace _PROJECT_NEW.Components.NetworkLatency {
    public class NetworkStrengthController : MonoBehaviour {
        [SerializeField] private Image[] networkStrengthBars;
        [SerializeField] private Image borderOutline;
        [SerializeField] private Image PopupBackground;
        [SerializeField] private Button knowMoreButton;

        private Dictionary<string, AppStaticConfig.NetworkIconButtonStyle> networkIconButtonStyles = new();

        public Button clickableArea = default;

        private void TurnOffBar(int i) {
            Color newColor = networkStrengthBars[i].color;
            // Dimming changes only the alpha, so the bar keeps its hue.
            newColor.a = 0.16f;
            networkStrengthBars[i].color = newColor;
        }

        private void TurnOnBar(int i) {
            Color newColor = networkStrengthBars[i].color;
            newColor.a = 1;
            networkStrengthBars[i].color = newColor;
        }

        public void SetNetworkType(string networkType) {
            if (!networkIconButtonStyles.TryGetValue(networkType, out var styleData)) {
                return;
            }

            // A style colour that fails to parse falls back to white.
            Color newBarColor = ColorUtility.TryParseHtmlString(styleData.Color, out var color) ? color : Color.white;

            foreach (Image strengthBar in networkStrengthBars) {
                strengthBar.color = newBarColor;
            }

            UpdateBorders(newBarColor);
        }

        public void UpdateNetworkStrength(int strength) {
            for (int i = 0; i < networkStrengthBars.Length; i++) {
                // For example, strength 2 with four bars lights indices 0 and 1 and dims 2 and 3;
                // a strength of 0 or less dims every bar.
                if (i < strength) {
                    TurnOnBar(i);
                }
                else {
                    TurnOffBar(i);
                }
            }
        }

        private void UpdateBorders(Color targetColor) {
            PopupBackground.color = targetColor;
        }
        
        public void AddNetworkIconStyle(AppStaticConfig.NetworkIconButtonStyle networkStatusNetworkIconButtonStyle, string networkStatusLabel) {
            // Dictionary.Add throws if the label is already registered, which is why
            // NetworkLatencyComponent registers styles only once.
            networkIconButtonStyles.Add(networkStatusLabel, networkStatusNetworkIconButtonStyle);
        }
    }
}
