/*
 * Displays one stat entry: a title set directly or through the language module, a percentage
 * label, a radial fill when isPieScheme is set, and an optional description held by
 * textInfoHolder.
 */
using ElveFen.Localisation;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class StatPrefab_HudStatsView : MonoBehaviour
{
    public bool isPieScheme;
    public TextMeshProUGUI title;
    public TextMeshProUGUI percentage;
    public Image fillImageColor;

    public TextInfoHolder_HudStatsView textInfoHolder;
    
    /// <summary>
    /// Without a textInfoHolder, both description setters do nothing.
    /// </summary>
    public void SetDescription(string description)
    {
        if (textInfoHolder != null)
        {
            textInfoHolder.descriptionText.text = description;
        }
    }
    
    public void SetDescriptionWithTranslation(AppStringKey descriptionKey)
    {
        if (textInfoHolder != null)
        {
            SyteNia.LanguageModule.Translate(textInfoHolder.descriptionText, descriptionKey);
        }
    }

    public void SetText(string text)
    {
        title.SetText(text);
    }
    
    /// <summary>
    /// Order: the title is cleared from the language map, given defaultText when that is non-empty,
    /// and then translated by key.
    /// </summary>
    public void SetTextWithTranslation(AppStringKey textKey, string defaultText)
    {
        SyteNia.LanguageModule.ClearFromLanguageMap(title);
        
        if(!string.IsNullOrEmpty(defaultText))
        {
            title.text = defaultText;
        }
        
        SyteNia.LanguageModule.Translate(title,textKey);
    }
    
    /// <summary>
    /// For example, 45 shows "45%" and, for pie schemes, fills 0.45 of the image.
    /// </summary>
    public void SetPercentage(int percentage)
    {
        this.percentage.text = $"{percentage}%";
        if (isPieScheme)
        {
            fillImageColor.fillAmount = percentage/100f;
        }
    }
}
