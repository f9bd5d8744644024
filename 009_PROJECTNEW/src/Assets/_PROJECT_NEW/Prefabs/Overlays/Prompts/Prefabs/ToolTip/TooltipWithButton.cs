using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._PROJECT_NEW.Prefabs.Overlays.Prompts.Prefabs.ToolTip
{
    /// <summary>
    /// The shared tooltip with an action button under the message; GenericToolTip owns the one
    /// instance and listens to the button.
    /// </summary>
    public class TooltipWithButton : ToolTipGlobal
    {
        [SerializeField] private Button onClickButton;
        [SerializeField] private TextMeshProUGUI buttonText;

        public Button OnClickButton => onClickButton;

        public void SetButtonText(string text)
        {
            buttonText.text = text;
        }
    }
}
