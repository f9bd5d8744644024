/*
 * Drives an RIT information bottom sheet. SetBottomSheetData copies each string of a config object
 * into its text field through LanguageModule.Translate, pairing the text with a config key by way
 * of GetInAppStaticFormat; the info rows take keys indexed by position. While the popup is enabled
 * it tells InputUtil.RaiseScrollGuard that a panel is open, and it clears that flag on disable.
 * Its two buttons play a tap sound and then either destroy the popup or redirect to the game
 * settings tab of the table settings.
 */
using System.Collections.Generic;
using SyteNia;
using Sentry.Unity;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.State;
using TMPro;
using UnityEngine;
using VGExtension;

public class RITInfoPopup : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI headerText;
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private List<BottomSheetInfoReferences> bottomSheetInfoDatas;
    [SerializeField] private TextMeshProUGUI footerText;
    [SerializeField] private TextMeshProUGUI buttonText;
    
    public void OnClickClose()
    {
        PlayButtonTapSound();
        // Destroying the object also disables it, so OnDisable clears the scroll guard state.
        Destroy(this.gameObject);
    }
    
    private void OnEnable()
    {
        InputUtil.RaiseScrollGuard.UpdatePanelState(true);
    }
    
    private void OnDisable()
    {
        InputUtil.RaiseScrollGuard.UpdatePanelState(false);
    }
    
    /// <summary>
    /// The popup is not closed here; the redirect leaves it in place.
    /// </summary>
    public void OnClickConfiguration()
    {
        PlayButtonTapSound();
        LobbyRedirectionManager.RedirectOnTableSettings(TableDataManager.GetTableSettingParams(TableSettingsTabs.GameSettings));
    }
    
    public  void SetBottomSheetData(AppStaticConfig.RitBottomSheetInfoConfig ritBottomSheetInfoConfig)
    {
        // A null config leaves every text unchanged.
        if (ritBottomSheetInfoConfig == null)
        {
            return;    
        }
        
        SetHeaderText(ritBottomSheetInfoConfig.HeaderText);
        SetTitleText(ritBottomSheetInfoConfig.TitleText);
        SetBottomSheetInfoText(ritBottomSheetInfoConfig.BottomSheetInfoDataList);
        SetFooterText(ritBottomSheetInfoConfig.FooterText);
        SetButtonText(ritBottomSheetInfoConfig.ButtonText);
    }

    private void SetHeaderText(string text)
    {
        LanguageModule.Translate(headerText, text.GetInAppStaticFormat(AppStringKey.AppStaticConfig_RitBottomSheetInfoConfig_HeaderText));
    }
    
    private void SetTitleText(string text)
    {
        LanguageModule.Translate(titleText, text.GetInAppStaticFormat(AppStringKey.AppStaticConfig_RitBottomSheetInfoConfig_TitleText));
    }

    private void SetBottomSheetInfoText(List<AppStaticConfig.BottomSheetInfoData> infoList)
    {
        // Row i of the config fills bottomSheetInfoDatas[i], so the serialized list needs at least
        // as many entries as infoList; any extra reference rows keep their current text. The row
        // index, as a string, becomes part of both config keys.
        for (int i = 0; i < infoList.Count; i++)
        {
            var titleText = infoList[i].TitleText;
            var index = i.ToString();
            LanguageModule.Translate(bottomSheetInfoDatas[i].title, titleText.GetInAppStaticFormat("RitBottomSheetInfoConfig.BottomSheetInfoDataList.TitleText", index));
            LanguageModule.Translate(bottomSheetInfoDatas[i].descriptionText, infoList[i].DescriptionText.GetInAppStaticFormat("RitBottomSheetInfoConfig.BottomSheetInfoDataList.DescriptionText", index));
        }
    }

    private void SetFooterText(string text)
    {
        LanguageModule.Translate(footerText, text.GetInAppStaticFormat(AppStringKey.AppStaticConfig_RitBottomSheetInfoConfig_FooterText));
    }

    private void SetButtonText(string text)
    {
        LanguageModule.Translate(buttonText, text.GetInAppStaticFormat(AppStringKey.AppStaticConfig_RitBottomSheetInfoConfig_ButtonText));
    }
    
    private void PlayButtonTapSound()
    {
        Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }
}

/// <summary>
/// One serialized title and description pair, set up in the inspector for each info row.
/// </summary>
[System.Serializable]
public class BottomSheetInfoReferences
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI descriptionText;
}
