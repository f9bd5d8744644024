/*
 * Shows and hides a fraud-warning popup and reports whether it is up. The instance stores itself
 * in a static field on Awake and clears it on OnDestroy so other code can reach it. Showing fills
 * the title and message texts and activates the canvas. The try-again button sends a re-check
 * event through BridgeEventManager and then hides the popup. IsFraudSuspicious is set by the same
 * toggle that changes visibility, so it stays true from show until hide.
 */
using _PROJECT_NEW.Scripts.BridgeUtils;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FraudComp
{
    public class FraudHandlingComp : MonoBehaviour
    {
        [SerializeField] TextMeshProUGUI titleText;
        [SerializeField] TextMeshProUGUI messageText;
        [Space]
        [SerializeField] GameObject fraudCanvasObject;
        [SerializeField] RectTransform parent;

        public bool IsFraudSuspicious { get; private set; } = false;

        public static FraudHandlingComp fraudHandlingComp;

        private void Awake()
        {
            fraudHandlingComp = this;
        }

        private void OnDestroy()
        {
            fraudHandlingComp = null;
        }

        public void ShowFraudActivityPopup(string title = "", string message = "")
        {
            titleText.text = title;
            messageText.text = message;

            ToggleFraudObject();
        }

        public void HideFraudActivityPopup()
        {
            ToggleFraudObject(false);
        }

        [UsedImplicitly]
        public void OnClickTryAgainButton()
        {
            BridgeEventManager.SendFraudReCheckEvent();
            HideFraudActivityPopup();
        }

        private void ToggleFraudObject(bool toggleValue = true)
        {
            IsFraudSuspicious = toggleValue;

            if (toggleValue)
            {
                fraudCanvasObject.SetActive(true);
                // The layout is rebuilt right after activation so the parent's size reflects the
                // new texts in the same frame.
                LayoutRebuilder.ForceRebuildLayoutImmediate(parent);
            }
            else
            {
                fraudCanvasObject.SetActive(false);
            }
        }
    }
}
