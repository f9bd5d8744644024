/*
 * Recolours a file row's four text labels whenever its toggle changes: white while the toggle is
 * on, black while it is off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DanielLochner.Assets.SimpleScrollSnap
{
    /// <summary>
    /// A UI element that displays file information:
    /// name, date modified, size, kind.
    /// </summary>
    public class FileUI : MonoBehaviour
    {
        #region Fields

        [SerializeField] private Toggle toggle;
        [Space]
        [SerializeField] private Text nameText;
        [SerializeField] private Text dateModifiedText;
        [SerializeField] private Text sizeText;
        [SerializeField] private Text kindText;

        #endregion

        #region Methods

        private void Awake()
        {
            // The listener is registered once in Awake, so the labels keep their authored colour
            // until the toggle's value first changes.
            toggle.onValueChanged.AddListener((isOn) =>
            {
                nameText.color = dateModifiedText.color = sizeText.color = kindText.color = (isOn ? Color.white : Color.black);
            });
        }

        #endregion
    }
}
