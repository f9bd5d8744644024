/*
 * Rules popup spawned by BombThePotComponent, with all of its setup done in Awake. It increments
 * and saves the user's show count, fills its texts from the bomb-pot config through the
 * translation module, and fades in its CanvasGroup. The parent compares that saved count with
 * rulesModalMaxOpenCount before showing the popup automatically. Enabling and disabling toggle a
 * panel state on the raise scroll guard, and closing destroys the parent's current view.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using SyteNia;
using TMPro;
using UnityEngine;
using VGExtension;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.State;

public class BombThePotInfoPopup : MonoBehaviour
{
    [SerializeField]
    private RectTransform mainHolderRectTransform;
    [SerializeField]
    private TextMeshProUGUI titleText;
    [SerializeField]
    private TextMeshProUGUI primaryButtonText;
    [SerializeField]
    private TextMeshProUGUI noteText;
    [SerializeField]
    private InfoSectionUI infoSectionUI1;

    private CanvasGroup canvasGroup;
    private BombThePotComponent bombThePotComponent;
    private AppStaticConfig.BombThePotConfig bombThePotConfig;

    private void Awake()
    {
        bombThePotComponent = GetComponentInParent<BombThePotComponent>();
        canvasGroup = GetComponent<CanvasGroup>();

        // The count is saved before setup, so it rises even when config is missing and SetupUI
        // returns early.
        HandleShowCount();
        SetupUI();
        Anim();
    }

    private void OnEnable()
    {
        InputUtil.RaiseScrollGuard.UpdatePanelState(true);
    }

    private void OnDisable()
    {
        InputUtil.RaiseScrollGuard.UpdatePanelState(false);
    }

    private void HandleShowCount()
    {
        // Every show counts, forced ones included, and the count is persisted under the current
        // user name.
        UserPrefs.CurrentUserPrefData.currentBombThePotInfoPopupShowCount++;
        UserPrefs.SetUserPrefData(TableDataManager.UserName, UserPrefs.CurrentUserPrefData);
    }

    private void SetupUI()
    {
        if (TableDataManager.AppStaticConfig == null)
        {
            return;
        }

        bombThePotConfig = TableDataManager.AppStaticConfig.BombThePotConfig;

        if (bombThePotConfig == null)
        {
            return;
        }

		//---- Generic Texts ----//

		// Title Text
		LanguageModule.Translate(titleText, AppStringKey.AppStaticConfig_BombPotConfig_RulesModalData_Title, fontStyleKey: FontStyleKey.SMALL_BUTTON);

		// Primary Button Text
		var primaryText = bombThePotConfig.rulesModalData.primaryButtonText;
        LanguageModule.Translate(primaryButtonText, primaryText.GetInAppStaticFormat(AppStringKey.AppStaticConfig_BombPotConfig_RulesModalData_PrimaryButtonText), fontStyleKey: FontStyleKey.SMALL_BUTTON);
        
        // Footer Text
        var footerText = bombThePotConfig.rulesModalData.footerDescription ?? "";
        // A null footer becomes an empty string before formatting.
        LanguageModule.Translate(noteText, footerText.GetInAppStaticFormat(AppStringKey.AppStaticConfig_BombPotConfig_RulesModalData_FooterDescription), fontStyleKey: FontStyleKey.SMALL_BUTTON);

        //---- Specific Text UIs ----//
        if (JToken.FromObject(bombThePotConfig.rulesModalData.bodyContent) is not JArray)
        {
            // If bodyContent does not serialize to a JSON array, the description text is left
            // unset.
            return;
        }

        //Info Text 1 - I 
        LanguageModule.Translate(infoSectionUI1.infoText, AppStringKey.AppStaticConfig_BombPotConfig_RulesModalData_BombPotDescriptionText, fontStyleKey: FontStyleKey.SMALL_BUTTON);
    }

    /// <summary>
    /// Fades to full opacity, starting from whatever alpha the prefab's CanvasGroup has.
    /// </summary>
    private void Anim()
    {
        //fading in holder
        canvasGroup.DOFade(1, AnimConstants.easeInSpeed).SetEase(Ease.Linear);
    }

    public void OnCloseClick()
    {
        PlayButtonTapSound();
        bombThePotComponent.DestroyCurrentView();
    }

    private void PlayButtonTapSound()
    {
        Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }

    /// <summary>
    /// Of these fields, only infoText is set by this class.
    /// </summary>
    [System.Serializable]
    private struct InfoSectionUI
    {
        public TextMeshProUGUI titelText;
        public TextMeshProUGUI infoText;
    }
}
