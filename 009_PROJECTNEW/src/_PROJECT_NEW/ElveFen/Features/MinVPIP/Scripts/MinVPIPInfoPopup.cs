/*
 * Fills the one-time Min VPIP info popup by translating its points text with the table's ban
 * interval passed as an argument.
 */
using _PROJECT_NEW.Scripts.UI_Components;
using _PROJECT_NEW.Scripts.UnityUtils;
using SyteNia;
using TMPro;
using UnityEngine;

namespace _PROJECT_NEW.ElveFen.Features.MinVPIP.Scripts
{
    /// <summary>
    /// The one-time VPIP info popup.
    /// </summary>
    public class MinVPIPInfoPopup : GenericInfoPopup
    {
        [SerializeField]
        private TextMeshProUGUI pointsText;

        protected override void BindContent()
        {
            if (pointsText == null)
            {
                // With no text assigned, the popup keeps its authored content and only a log line
                // is written.
                UnityLogger.Instance.Log("MinVPIPInfoPopup: no points text assigned", false);
                return;
            }

            LanguageModule.ClearFromLanguageMap(pointsText);

            // BanInterval is taken as minutes and turned into seconds: 90 becomes 5400, which
            // FormatBanRemaining splits into 1 hour plus 30 minutes.
            var banInterval = new MinVPIPState.BanRemainingText(MinVPIPState.BanInterval * 60L);
            LanguageModule.Translate(pointsText, AppStringKey.AppStaticConfig_MinVPIPConfig_InfoPopup_PointsText, default(FontStyleKey), false, banInterval);
        }
    }
}
