/*
 * Drives one expandable row of the table specification panel. SetFeatureSpecificationData fills
 * the row from a SpecsInfoData. It hides the row when the feature is disabled, translates the name
 * and the description, starts an icon download and fills up to three top-part slots. The toggle
 * expands or collapses the row, rebuilds the layout and tells featureUnlockDisplay so it can
 * update its new-feature markers. The tooltip setters and SetBottomPartDescription let
 * TableSpecificationComponent add values that exist only in table data, after the row data has
 * been applied.
 */
using System;
using System.Collections.Generic;
using _PROJECT_NEW.Prefabs.Components;
using _PROJECT_NEW.Scripts.Composition;
using SyteNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpecificationItemPrefab : MonoBehaviour
{
    /// <summary>
    /// Content shown only while the row is expanded. OnToggleClicked switches it together with
    /// activeBG, both dropdown icons and the row separator.
    /// </summary>
    [SerializeField] private GameObject active;
    [SerializeField] private GameObject ShowDropdownIcon, HideDropdownIcon;
    [SerializeField] private Toggle toggle;
    [SerializeField] private GameObject activeStatus;
    [SerializeField] private GameObject inactiveStatus;
    [SerializeField] private RectTransform layoutRoot;
    /// <summary>
    /// Holds one slot per top-part entry, matched by index. It must hold at least as many slots as
    /// the data supplies, and the data supplies at most three.
    /// </summary>
    [SerializeField] private List<SpecificationItemTopPart> topPartLayoutItemsItems;
    [SerializeField] private TextMeshProUGUI specificationFeatureName;
    [SerializeField] private GameObject seperator;
    [SerializeField] private PopupHandlerType popupHandlerType;
    [SerializeField] private ToolTipListener topPart1ToolTipListener;
    [SerializeField] private ToolTipListener topPart2ToolTipListener;
    [SerializeField] private ToolTipListener topPart3ToolTipListener;
    [SerializeField] private TableSpecsNewFeatureDisplay featureUnlockDisplay;
    [SerializeField] private TextMeshProUGUI descriptionText;
    [SerializeField] private GameObject activeBG;
    [SerializeField] private GameObject specificationSeperatorObj;
    [SerializeField] private GameObject topPartItemSeperatorObj;
    [SerializeField] private Image featureIcon;

    /// <summary>
    /// Set once a downloaded sprite has been applied. After that ApplyIcon starts no new download
    /// and late download callbacks are ignored.
    /// </summary>
    private bool _isDownloadedSprite;

    void Start()
    {
        // The listener is added in Start, so toggle changes made before Start never reach
        // OnToggleClicked.
        toggle.onValueChanged.AddListener(OnToggleClicked);
    }

    private void ApplyIcon(string iconUrl)
    {
        if (_isDownloadedSprite || featureIcon == null || string.IsNullOrWhiteSpace(iconUrl))
        {
            return;
        }

        ResourceDownloader.DownloadImage(iconUrl, OnIconDownloaded);
    }

    private void OnIconDownloaded(Sprite sprite)
    {
        // The download callback can arrive after this object has been destroyed. Unity's
        // overloaded null check on this catches that case before featureIcon is touched.
        if (sprite == null || this == null || featureIcon == null || _isDownloadedSprite)
        {
            return;
        }

        _isDownloadedSprite = true;
        featureIcon.sprite = sprite;
    }

    void ToggleActive(bool state)
    {
        activeStatus.SetActive(state);
        inactiveStatus.SetActive(!state);
    }

    private void OnToggleClicked(bool state)
    {
        PlayButtonTapSound();
        active.SetActive(state);
        activeBG.SetActive(state);
        specificationSeperatorObj.SetActive(!state);
        ShowDropdownIcon.SetActive(!state);
        HideDropdownIcon.SetActive(state);
        // Children that were just switched on or off change the row height. Rebuilding now gives
        // the parent layout correct sizes in this frame instead of the next one.
        LayoutRebuilder.ForceRebuildLayoutImmediate(layoutRoot);
        if (state)
        {
            featureUnlockDisplay.OnExpandFeatureDescription();
        }
        else
        {
            featureUnlockDisplay.OnCollapseFeatureDescription();
        }
    }

    public void SetBottomPartDescription(string textValue)
    {
        // The font asset for the current language is chosen first, so the already translated
        // string renders with matching glyphs.
        LanguageModule.SetTMP_FontAssetForLanguage(descriptionText);
        descriptionText.SetText(textValue);
    }

    public void OnClickKnowMore()
    {
        PlayButtonTapSound();
        AppLevelEvents.OnTableCenterActivity?.Invoke();
        AppLevelEvents.ShowPopupType?.Invoke(popupHandlerType);
    }

    public void SetTopPart1ToolTipText(AppStringKey toolTipKey, float arg)
    {
        topPart1ToolTipListener.gameObject.SetActive(true);
        // The translated text takes arg as its format value, such as a pot threshold. The tooltip
        // listener is switched on here because nothing else in this class activates it.
        var toolTip = LanguageModule.GetTranslatedValue(toolTipKey, string.Empty, arg);
        topPart1ToolTipListener.SetMessageText(toolTip);
    }

    public void SetTopPart2ToolTipText(AppStringKey toolTipKey, float arg)
    {
        topPart2ToolTipListener.gameObject.SetActive(true);
        var toolTip = LanguageModule.GetTranslatedValue(toolTipKey, string.Empty, arg);
        topPart2ToolTipListener.SetMessageText(toolTip);
    }

    public void SetTopPart3ToolTipText(AppStringKey toolTipKey, float arg)
    {
        topPart3ToolTipListener.gameObject.SetActive(true);
        var toolTip = LanguageModule.GetTranslatedValue(toolTipKey, string.Empty, arg);
        topPart3ToolTipListener.SetMessageText(toolTip);
    }

    public void SetFeatureSpecificationData(SpecsInfoData specsInfoData)
    {
        bool atLeastOneTopPartItemIsVisible = false;

        if (specsInfoData == null)
        {
            return;
        }

        // Visibility follows IsFeatureEnabled. A null argument returns earlier and leaves the row
        // as it was.
        gameObject.SetActive(specsInfoData.IsFeatureEnabled);

        if (!specsInfoData.IsFeatureEnabled)
        {
            return;
        }

        // The value is always true at this point, so the active status marker is shown and the
        // inactive one is hidden.
        ToggleActive(specsInfoData.IsFeatureEnabled);

        // EmptyHolder means there is no description, and descriptionText then keeps whatever it
        // showed before.
        if (specsInfoData.BottomPartDescription != AppStringKey.EmptyHolder)
        {
            LanguageModule.Translate(descriptionText, specsInfoData.BottomPartDescription);
        }

        LanguageModule.Translate(specificationFeatureName, specsInfoData.FeatureName);
        ApplyIcon(specsInfoData.IconUrl);

        if (specsInfoData.TopPartLayout == null)
            return;

        // Slots are filled only when the list has three or fewer entries. With four or more the
        // loop does not run and no slot changes. An entry whose Description IsEmpty hides its
        // slot: entries [filled, empty] show slot 0 and hide slot 1.
        for (var i = 0; i < specsInfoData.TopPartLayout.Count && specsInfoData.TopPartLayout.Count <= 3; i++)
        {
            if (!specsInfoData.TopPartLayout[i].Description.IsEmpty)
            {
                topPartLayoutItemsItems[i].gameObject.SetActive(true);
                topPartLayoutItemsItems[i].SetTitleText(specsInfoData.TopPartLayout[i].Title);
                topPartLayoutItemsItems[i].SetDescription(specsInfoData.TopPartLayout[i].Description);
                atLeastOneTopPartItemIsVisible = true;
            }
            else
            {
                topPartLayoutItemsItems[i].gameObject.SetActive(false);
            }
        }

        // The separator under the top part is hidden when no slot became visible. The ante row is
        // left out of this rule.
        if (specsInfoData.FeatureName != AppStringKey.AppStaticConfig_AnteConfig_TableSpecInfo_FeatureName && topPartItemSeperatorObj != null)
        {
            topPartItemSeperatorObj.SetActive(atLeastOneTopPartItemIsVisible);
        }
    }

    private void PlayButtonTapSound()
    {
        Scoped.Get<SoundComponent>()
            .PlayButtonTapSound();
    }
}
