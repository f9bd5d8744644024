/*
 * Fills the offload-chips info popup's description with the offload threshold from
 * TableDataManager when the base class calls BindContent during Awake.
 */
using _PROJECT_NEW.Scripts.UnityUtils;
using SyteNia;
using TMPro;
using UnityEngine;

namespace _PROJECT_NEW.Scripts.UI_Components
{
    public class OffloadChipsInfoPopup : GenericInfoPopup
    {
        [SerializeField] private TextMeshProUGUI descriptionText;

        protected override void BindContent()
        {
            // Without an assigned text, the popup still appears, keeping the prefab's own text
            // unchanged.
            if (descriptionText == null)
            {
                UnityLogger.Instance.Log("OffloadChipsInfoPopup: no description text assigned");
                return;
            }

            var offloadThreshold = TableDataManager.GetThresholdInBBForOffloadChips();

            descriptionText.ClearFromLanguageMap();
            descriptionText.Translate(
                AppStringKey.AppStaticConfig_ChipsOffloadConfig_ChipsOffloadInfo_Description,
                FontStyleKey.NONE,
                false,
                offloadThreshold);
        }
    }
}
