using SyteNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace _PROJECT_NEW.ElveFen.Components
{
    /// <summary>
    /// Texts of an info panel, as string keys.
    /// </summary>
    public class InfoPanelContent
    {
        public AppStringKey header;
        public AppStringKey title;
        public AppStringKey description;
        public AppStringKey okButton;
    }

    /// <summary>
    /// Generic information panel (header, title, description and an OK button that closes it),
    /// made from a Resources prefab under the given parent.
    /// </summary>
    public class InfoPanelView : MonoBehaviour
    {
        private const string RESOURCE_PATH = "InfoPanelView";

        [SerializeField] private TextMeshProUGUI headerText;
        [SerializeField] private TextMeshProUGUI titleText;
        [SerializeField] private TextMeshProUGUI descriptionText;
        [SerializeField] private TextMeshProUGUI okButtonText;
        [SerializeField] private Button okButton;

        /// <summary>
        /// Returns null when the prefab cannot be loaded.
        /// </summary>
        public static InfoPanelView Show(Transform parent, InfoPanelContent content)
        {
            var prefab = Resources.Load<GameObject>(RESOURCE_PATH);
            var panel = prefab != null ? Instantiate(prefab, parent).GetComponent<InfoPanelView>() : null;
            if (panel == null)
            {
                _PROJECT_NEW.Scripts.UnityUtils.UnityLogger.Instance.Log("InfoPanelView prefab missing: " + RESOURCE_PATH, false);
                return null;
            }

            panel.headerText.Translate(content.header);
            panel.titleText.Translate(content.title);
            panel.descriptionText.Translate(content.description);
            panel.okButtonText.Translate(content.okButton);
            panel.okButton.onClick.AddListener(() => Destroy(panel.gameObject));
            return panel;
        }

        /// <summary>
        /// Replaces the translated description with a text from the server.
        /// </summary>
        public void SetDescription(string description)
        {
            LanguageModule.ClearFromLanguageMap(descriptionText);
            descriptionText.text = description;
        }
    }
}
