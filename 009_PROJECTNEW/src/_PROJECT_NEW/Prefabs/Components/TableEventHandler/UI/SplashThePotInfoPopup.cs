using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using SyteNia;
using TMPro;
using UnityEngine;
using VGExtension;

/// <summary>
/// Splash-the-pot rules popup. Each SetupUI counts one showing toward the configured maximum, so
/// the automatic opening stops once the player has seen it that many times.
/// </summary>
public class SplashThePotInfoPopup : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI rulesText;
    [SerializeField] private TextMeshProUGUI footerText;

    public void SetupUI()
    {
        // Counted and saved before the texts, so a failed setup still uses up a showing.
        if (UserPrefs.CurrentUserPrefData != null)
        {
            UserPrefs.CurrentUserPrefData.currentSplashInfoPopupShownCount++;
            UserPrefs.SetUserPrefData(TableDataManager.UserName, UserPrefs.CurrentUserPrefData);
        }

        var introData = TableDataManager.AppStaticConfig?.SplashThePotConfig?.RulesModalIntroData;
        if (introData == null)
            return;

        var rulesContent = introData.RulesContent;
        var rulesDescription = rulesContent != null && rulesContent.Count > 0 ? rulesContent[0].Description : "";
        rulesText.Translate((rulesDescription ?? "").GetInAppStaticFormat(AppStringKey.AppStaticConfig_SplashThePotConfig_RulesModalIntroData_RulesContentDescription));
        footerText.Translate((introData.FooterDescription ?? "").GetInAppStaticFormat(AppStringKey.AppStaticConfig_SplashThePotConfig_RulesModalIntroData_FooterDescription));
    }

    public void OnCloseClick()
    {
        GetComponentInParent<SplashThePotComponent>().DestroyCurrentView();
    }
}
